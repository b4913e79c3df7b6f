/*
 * Drives the campaign screens by pressing buttons at hierarchy paths through the test host. Each
 * test then checks the view on top of the context stack, the shared StrategyGameData, PlayerPrefs
 * or a shown text. A test boots a fresh engine either through EnterHome, which is imported with
 * View by the using static of HomeTests, or through EnterHomeAs, which picks the mode the home
 * scene opens in. Values such as gold, progress or clearance are written into the data or
 * PlayerPrefs before the screen that reads them is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game.Tests.HomeTests;

namespace Game.Tests
{
    /// <summary>Mode choice, campaign map, stage info, team setup, tower and skills.</summary>
    public class CampaignTests
    {
        static StrategyGameData Data
        {
            get { return StrategyGameData.Instance; }
        }

        static string Top
        {
            // The name of the view on top of the context stack, compared with view names such as
            // MapView or LevelInfo.
            get { return ContextManager.Instance.PeekStackTopView(); }
        }

        static void Click(string path)
        {
            // The host's Click returns false when the path cannot be pressed. This fails the test
            // with the path in the message, while MapOpensTheFirstStageOfANewGame calls the host
            // directly to expect false.
            Assert.True(Play.Host.Click(path), "cannot press " + path);
        }

        static string TextOf(string path)
        {
            // The Text component's text on the object at that path.
            return View(path).GetComponent<Text>().text;
        }

        /// <summary>The home scene entered as after a fight, in the given mode.</summary>
        static void EnterHomeAs(EnterHomeSceneMode mode)
        {
            Engine.Fresh();
            // Set after Fresh and before Start, so the boot's entry into the home scene sees the
            // chosen mode. Settle then runs the host after the boot before the test looks at the
            // stack.
            HomeSceneManager.enterHomeSceneMode = mode;
            Assert.Equal(LoadEvenetType.SUCCESS, Play.Host.Start());
            Play.Host.Settle();
        }

        static void OpenMap()
        {
            // The play button opens ChooseView, and Quick in it opens the map; the first test
            // below checks both steps.
            Click("HomeSceneMainMenuView/play");
            Click("ChooseView/ButtonPanel/ButtonQuick");
        }

        [Fact]
        public void ChooseShowsTheBestScoreQuickOpensTheMapEndlessSetsItsMode()
        {
            EnterHome();
            // The high score is stored before ChooseView opens, so the Endless button's label
            // shows 321. Endless is set first so that Quick's switch to MainMission can be seen.
            PlayerPrefs.SetInt("HighScore", 321);
            Data.currentGameMode = GameMode.Endless;
            Click("HomeSceneMainMenuView/play");
            Assert.Equal("321", TextOf("ChooseView/ButtonPanel/ButtonEndless/Text (2)"));

            Click("ChooseView/ButtonPanel/ButtonQuick");
            Assert.Equal("MapView", Top);
            Assert.Equal(GameMode.MainMission, Data.currentGameMode);

            // Returning from the map lands back on ChooseView, where Endless sets its own mode.
            Click("MapView/return");
            Click("ChooseView/ButtonPanel/ButtonEndless");
            Assert.Equal(GameMode.Endless, Data.currentGameMode);
        }

        [Fact]
        public void BackFromAFightInMapModeTheMapIsOpenAgain()
        {
            // In HomeView_Map mode the home scene opens with the map on top. Return then shows
            // ChooseView, so the map was pushed above it.
            EnterHomeAs(EnterHomeSceneMode.HomeView_Map);
            Assert.Equal("MapView", Top);
            Click("MapView/return");
            Assert.Equal("ChooseView", Top);
        }

        [Fact]
        public void MapOpensTheFirstStageOfANewGame()
        {
            EnterHome();
            OpenMap();
            // On a new game stage 1002 cannot be pressed at all, while 1001 opens LevelInfo with a
            // coin label of 100.
            Assert.False(Play.Host.Click("MapView/stages/1002"));
            Click("MapView/stages/1001");
            Assert.Equal("LevelInfo", Top);
            Assert.Equal("100", TextOf("LevelInfo/bg/txt_coin/txt_coin"));
            Click("LevelInfo/bg/btn_close");
            Assert.Equal("MapView", Top);
        }

        [Theory]
        [InlineData("1003", 0, "1001 1002 1003", ChestState.Preview)]
        [InlineData("1003", 1, "1001 1002 1003", ChestState.Unreceived)]
        public void MapOpensStagesUpToTheProgressAndTheChestOnceTheChapterIsCleared(string progress, int clearance, string open, ChestState chest)
        {
            // Both rows open stages 1001 to 1003 with progress 1003 and differ only in
            // ClearanceStage: 0 leaves the chapter 1 chest in Preview, and 1 makes it Unreceived.
            EnterHome();
            Data.profile.MainMissionProgress = progress;
            PlayerPrefs.SetInt("ClearanceStage", clearance);
            OpenMap();
            foreach (string stage in new[] { "1001", "1002", "1003" })
            {
                // open.Contains is a substring test on the space-separated list. An open stage has
                // an interactable button and its lock object hidden, and a closed stage the
                // reverse.
                Assert.Equal(open.Contains(stage), View("MapView/stages/" + stage).GetComponent<Button>().interactable);
                Assert.Equal(!open.Contains(stage), View("MapView/stages/" + stage + "/lock").gameObject.activeSelf);
            }
            Click("MapView/chest");
            Assert.Equal("ChestRewardView", Top);
            Assert.Equal(1, ChestRewardContext.Instance.chapter);
            Assert.Equal(chest, ChestRewardContext.Instance.chestState);
        }

        [Fact]
        public void AClaimedChestShowsAsReceived()
        {
            EnterHome();
            PlayerPrefs.SetInt("ClearanceStage", 1);
            OpenMap();
            Click("MapView/chest");
            // Confirming the chest leaves 1500 gold and returns to the map. Reopening the chest
            // then reports Received.
            Click("ChestRewardView/bg/btn_makesure");
            Assert.Equal(1500, Data.profile.Gold);
            Assert.Equal("MapView", Top);
            Click("MapView/chest");
            Assert.Equal(ChestState.Received, ChestRewardContext.Instance.chestState);
        }

        [Fact]
        public void StageInfoOpensTeamSetupAndStartSetsTheStageAndMode()
        {
            EnterHome();
            Data.profile.MainMissionProgress = "1002";
            OpenMap();
            Click("MapView/stages/1002");
            // In LevelInfo, Button (1) opens team setup, whose return comes back to LevelInfo.
            // Button starts the stage, setting the stage id and MainMission even when Endless was
            // set.
            Click("LevelInfo/bg/Button (1)");
            Assert.Equal("FightCharacterSelectView", Top);
            Click("FightCharacterSelectView/return");
            Assert.Equal("LevelInfo", Top);

            Data.currentGameMode = GameMode.Endless;
            Click("LevelInfo/bg/Button");
            Assert.Equal("1002", Data.currentStageId);
            Assert.Equal(GameMode.MainMission, Data.currentGameMode);
        }

        [Fact]
        public void TeamSetupBuysASlotAndSavesTheChosenUnits()
        {
            EnterHome();
            // Unit 102 is unlocked so it can be chosen. With one slot open, pressing 102 and then
            // 101 saves only 102.
            Data.characterDataConfig.characterDataDictionary["102"].Unlock = true;
            Click("HomeSceneMainMenuView/embattle");
            Click("FightCharacterSelectView/box/characters/102");
            Click("FightCharacterSelectView/box/characters/101");
            Assert.Equal(new[] { "102" }, PlayerPrefsX.GetStringArray(KeyCenter.FightCandidateConfigKey));

            // Pressing slot1 opens BuySlotView. Buying leaves 500 gold, stores 1 as the slot id
            // and returns to team setup.
            Click("FightCharacterSelectView/box/characterSlots/slot1");
            Click("BuySlotView/box_down/main_slot/buyslot/gold/Button_gold");
            Assert.Equal(500, Data.profile.Gold);
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentCombatCharacterSlotId"));
            Assert.Equal("FightCharacterSelectView", Top);

            Click("FightCharacterSelectView/box/characters/101");
            Click("FightCharacterSelectView/box/characterSlots/slot0");
            // The choice is checked in two places, the saved string array and the in-memory fight
            // candidate list, and both must read 101.
            Assert.Equal(new[] { "101" }, PlayerPrefsX.GetStringArray(KeyCenter.FightCandidateConfigKey));
            Assert.Equal(new[] { "101" }, Data.fightCandidateConfig.FightCandidateList);
        }

        [Fact]
        public void ASlotCostingMoreGoldThanThePlayerHasOpensTheTip()
        {
            EnterHome();
            // 100 gold is set so that the price of the slot is not covered. The press on slot2
            // still fills BuySlotContext with type Magic and id 1.
            Data.profile.Gold = 100;
            Click("HomeSceneMainMenuView/embattle");
            Click("FightCharacterSelectView/box/magicSlots/slot2");
            Assert.Equal(FightCombatSlotType.Magic, BuySlotContext.Instance.fightCombatSlotType);
            Assert.Equal("1", BuySlotContext.Instance.id);
            Click("BuySlotView/box_down/main_slot/buyslot/gold/Button_gold");
            // The failed buy leaves gold and the stored slot id unchanged and opens the tip with
            // text key 14. The tower test expects the same key when its gold runs short.
            Assert.Equal(100, Data.profile.Gold);
            Assert.Equal(0, PlayerPrefs.GetInt("CurrentCombatMagicSlotId"));
            Assert.Equal("14", CommonTipContext.Instance.textKey);
        }

        [Fact]
        public void TowerUpgradeMovesTheWeaponToItsNextLevelWhileTheGoldLasts()
        {
            // In HomeView_Character mode the home scene opens on TheBasicInformationView.
            EnterHomeAs(EnterHomeSceneMode.HomeView_Character);
            Assert.Equal("TheBasicInformationView", Top);
            // The first buy moves the weapon to 300101 and leaves 500 gold. Unit 998 reaches Level
            // 1 while the label reads 等级.2.
            Click("TheBasicInformationView/box_down/mainDefense/buyweapon/gold/Button_gold");
            Assert.Equal("300101", Data.profile.WeaponId);
            Assert.Equal(500, Data.profile.Gold);
            Assert.Equal(1, Data.characterDataConfig.characterDataDictionary["998"].Level);
            Assert.Equal("等级.2", TextOf("TheBasicInformationView/box_down/mainDefense/equip_before/level"));

            // A second buy with 500 gold left changes neither the weapon nor the gold, and shows
            // tip 14.
            Click("TheBasicInformationView/box_down/mainDefense/buyweapon/gold/Button_gold");
            Assert.Equal("300101", Data.profile.WeaponId);
            Assert.Equal(500, Data.profile.Gold);
            Assert.Equal("14", CommonTipContext.Instance.textKey);
        }

        [Fact]
        public void ASkillIsUnlockedThenUpgraded()
        {
            EnterHomeAs(EnterHomeSceneMode.HomeView_Character);
            // Shared prefix of the skill panel, which BtnSkill opens.
            string skills = "TheBasicInformationView/box_down/mianSkill/";
            Click("TheBasicInformationView/box_down/BtnSkill");
            // Before the unlock the level text of skill 10001 reads 未解锁. The first Confirm unlocks
            // the skill and leaves 700 gold.
            Click(skills + "BGRoot/BG_Skill/Skills/Skills/10001/Button");
            Assert.Equal("未解锁", TextOf(skills + "Instruction/Level/Text"));
            Click(skills + "Instruction/Pay/GoldPay/Confirm");
            AttackData skill = Data.attackDataConfig.attackDataDictionary["10001"];
            Assert.True(skill.Unlock);
            Assert.Equal(700, Data.profile.Gold);

            // The second Confirm upgrades the skill to Level 1 for 400 gold (700 − 300). Its
            // button label then reads 等级.2.
            Click(skills + "Instruction/Pay/GoldPay/Confirm");
            Assert.Equal(1, skill.Level);
            Assert.Equal(300, Data.profile.Gold);
            Assert.Equal("等级.2", TextOf(skills + "BGRoot/BG_Skill/Skills/Skills/10001/Button/ImgLV/Text"));
        }

        [Fact]
        public void ThePlayerScreenUpgradesTheEquipment()
        {
            EnterHome();
            // Nothing in the game pushes this context yet; a caller that does opens this screen.
            ContextManager.Instance.Push(new UpgradePlayerContext());
            // Settle lets the host build the pushed view before its buttons are pressed.
            // Button_cutpage2 switches to the equipment page.
            Play.Host.Settle();
            Click("UpgradePlayerView/box_down/Button_cutpage2");
            Click("UpgradePlayerView/box_down/main_equip/buyequip/gold/Button_gold");
            Assert.Equal("400101", Data.profile.EquipId);
            Assert.Equal(700, Data.profile.Gold);
            Assert.Equal(1, Data.characterDataConfig.characterDataDictionary["998"].Level);
            // The attack label is read only after the host's wait 3 command has run.
            Play.Host.Command("wait 3");
            Assert.Equal("800", TextOf("UpgradePlayerView/information_left/attack (2)/Text (1)"));
        }
    }
}
