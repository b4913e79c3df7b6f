/*
 * Holds the fight helpers the other test classes import, and the fight tests that use them. Data,
 * Fight and Top wrap the game's singletons; EnterFight primes guide keys and the team lists the
 * battle reads, then StartStage loads the fight scene and runs one frame. QuietField stops the
 * stage's spawning, Spawn places a unit through the loader, and RunUntil and Click assert so that
 * a timeout or a refused press fails the test. BreakBase sets a base to one hit point and puts an
 * attacker at its gate, giving both the win and the lose ending.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game.Tests.HomeTests;

namespace Game.Tests
{
    /// <summary>The fight: stage start, units, hits, the battle HUD, win and lose.</summary>
    public class FightTests
    {
        internal static StrategyGameData Data
        {
            get { return StrategyGameData.Instance; }
        }

        internal static FightSceneManager Fight
        {
            get { return FightSceneManager.Instance; }
        }

        internal static string Top
        {
            // The name of the top view on the context stack, compared against names such as
            // "FightView".
            get { return ContextManager.Instance.PeekStackTopView(); }
        }

        /// <summary>The stage's fight, entered as the stage info's Start does.</summary>
        internal static void StartStage(string stageId)
        {
            // Stage id and mode are set before loading, since the fight scene reads them when it
            // starts.
            Data.currentStageId = stageId;
            Data.currentGameMode = GameMode.MainMission;
            SMSceneManager.Instance.LoadScreen(SceneType.FIGHTSCENE);
            // One frame so the loaded scene is set up before a test looks at it.
            PlayerLoop.RunFrame();
        }

        /// <summary>
        /// From the home menu into stage 1, with these units and spells deployed as the team screen leaves them
        /// (the units saved for the loader, both lists in the candidate config the battle bar reads).
        /// </summary>
        internal static void EnterFight(string[] units = null, string[] spells = null, bool guidesDone = true)
        {
            EnterHome();
            // The guide steps a win starts are GuideTests'; here they are done already.
            foreach (string guide in guidesDone ? new[] { "11006", "14006", "17006", "17001" } : new string[0])
            {
                // A guide key set to 1 counts as done; GuideTests passes guidesDone false to leave
                // them unset.
                PlayerPrefs.SetInt(guide, 1);
            }
            // No units given means an empty team, not a null list.
            units = units ?? new string[0];
            // Saved under the candidate key for the loader, and set in the in-memory config that
            // the battle bar reads.
            PlayerPrefsX.SetStringArray(KeyCenter.FightCandidateConfigKey, units);
            Data.fightCandidateConfig.FightCandidateList = units.ToList();
            Data.fightCandidateConfig.FightMagiCandidateList = (spells ?? new string[0]).ToList();
            // Stage "1001" is the first stage.
            StartStage("1001");
        }

        /// <summary>The stage's spawners stopped, so only the units a test places fight.</summary>
        internal static void QuietField()
        {
            // Stopping the loader's coroutines stops its spawning; units already placed keep
            // fighting.
            CharacterLoader.Instance.StopAllCoroutines();
        }

        /// <summary>A unit placed by the loader as the game spawns it: a unit id for the player, an NPC id for the opponent.</summary>
        internal static Character Spawn(string id, TeamType team, float x, float y = -2.9f)
        {
            // An opponent id is an NPC id, whose characterId picks the character data; a player id
            // names the character data directly, e.g. "101".
            NPCData npc = team == TeamType.Opponent ? Data.npcConfig.npcDataDictionary[id] : null;
            CharacterData data = Data.characterDataConfig.characterDataDictionary[npc != null ? npc.characterId : id];
            // y -2.9 is the ground by default; tests pass -1.7 for flyers.
            return CharacterLoader.Instance.GenerateOneUnit(data, team, new BornConfig(new Vector3(x, y, 0)), npc);
        }

        internal static void RunUntil(System.Func<bool> done, float seconds)
        {
            // PlayerLoop.RunUntil's result is asserted, so a condition not met within the given
            // seconds fails the test.
            Assert.True(PlayerLoop.RunUntil(done, seconds));
        }

        internal static void Click(string path)
        {
            // The message names the path that could not be pressed.
            Assert.True(Play.Host.Click(path), "cannot press " + path);
        }

        [Fact]
        public void StageOneSetsUpTheFieldAndBothSidesMarchAtEachOther()
        {
            EnterFight(new[] { "101" });
            Assert.Equal("FightView", Top);
            // Stage 1's enemy base has 500 hit points.
            Assert.Equal(500, Fight.EnemyBase.MaxBlood);
            Assert.Equal(new Vector3(-9.2f, -2.6f, 0), Fight.MainPlayer.transform.position);
            Assert.True(Fight.PlayerBase.IsBase);
            Assert.False(Fight.PlayerBase.IsLeaderPlayer);

            // Four seconds for both sides to spawn and start marching.
            PlayerLoop.RunSeconds(4);
            Character mine = CharacterLoader.Instance.PlayerTeamList.First(c => c.CharacterData.Id == "101");
            Character theirs = CharacterLoader.Instance.OpponentTeamList.First(c => c.NPCData != null && c.NPCData.Id == "10101");
            // X positions one second apart show the player's unit moving right and the enemy
            // moving left.
            float mineX = mine.transform.position.x, theirsX = theirs.transform.position.x;
            PlayerLoop.RunSeconds(1);
            Assert.True(mine.transform.position.x > mineX);
            Assert.True(theirs.transform.position.x < theirsX);
            // MOBILE0 is the walking animation.
            Assert.Equal(AnimationState.MOBILE0, mine.AnimationState);
        }

        [Fact]
        public void HitsFollowTheDamageRuleAndAUnitDiesAtZero()
        {
            EnterFight();
            QuietField();
            // factor1 = 0.05 (row 8), factor2 = 0.7 (row 9)
            Data.globalDataConfig.globalDataList[9].value = 0.7f;
            Character mine = Spawn("101", TeamType.Player, 0);
            Character theirs = Spawn("10101", TeamType.Opponent, 1.5f);
            // This enemy is placed next to the leader, so it takes the leader's hit as well.
            Character nearLeader = Spawn("10101", TeamType.Opponent, -7f);

            // the swordsman's boxes all start at once, so its roll is finished as soon as the attack starts
            RunUntil(() => mine.Attacks.IsAttacking, 3);
            // RollState 1: the swordsman's roll is already finished when its attack starts.
            Assert.Equal(1, mine.Attacks.RollState);
            RunUntil(() => theirs.Blood < theirs.MaxBlood && nearLeader.Blood < nearLeader.MaxBlood, 3);
            // a unit: 20 x (1 - 0.15 / 1.15) + 0.7 = 18.09; the leader: 30 x (1 - 0.15 / 1.15 + 0.7) x rate 1 = 47.09
            Assert.Equal(80 - 18, theirs.Blood);
            Assert.Equal(80 - 47, nearLeader.Blood);
            // The swordsman is hit back by the enemy it fights.
            Assert.True(mine.Blood < mine.MaxBlood);

            RunUntil(() => theirs.IsDead, 10);
            Assert.Equal(0, theirs.Blood);
            Assert.Equal(CharacterState.DEAD, theirs.State);
            // A dead unit leaves the opponent list at once.
            Assert.DoesNotContain(theirs, CharacterLoader.Instance.OpponentTeamList);
            PlayerLoop.RunSeconds(6);
            // Six seconds later the object is gone, which Unity reports by comparing it to null.
            Assert.True(theirs == null);
        }

        [Fact]
        public void UnitsOnlyTargetTheKindsTheirAttackNames()
        {
            EnterFight();
            QuietField();
            Character swordsman = Spawn("101", TeamType.Player, 0);
            // The enemy flyer hangs just above the swordsman at the flyer height -1.7.
            Character flyer = Spawn("10401", TeamType.Opponent, 0.8f, -1.7f);

            PlayerLoop.RunSeconds(3);
            // The swordsman's attack does not target flyers, so the flyer stays untouched while it
            // hits the swordsman.
            Assert.Equal(flyer.MaxBlood, flyer.Blood);
            Assert.True(swordsman.Blood < swordsman.MaxBlood);
        }

        [Fact]
        public void AFlyerWithAPassiveAttackFightsWithItsOtherOne()
        {
            // the first attack passive: the flyer hits a swordsman under it with the second
            EnterFight();
            QuietField();
            // Attack "1005" made passive, so the flyer "104" has only its other attack left, which
            // hits the swordsman below it.
            Data.attackDataConfig.attackDataDictionary["1005"].attackType = AttackType.PassiveAttack;
            Spawn("104", TeamType.Player, 0.8f, -1.7f);
            Character swordsman = Spawn("10101", TeamType.Opponent, 0);
            RunUntil(() => swordsman.Blood < swordsman.MaxBlood, 3);

            // the second attack passive: two flyers fight with the first
            EnterFight();
            QuietField();
            // Attack "1006" made passive, so the flyer fights the enemy flyer with its first
            // attack.
            Data.attackDataConfig.attackDataDictionary["1006"].attackType = AttackType.PassiveAttack;
            Spawn("104", TeamType.Player, 0, -1.7f);
            Character flyer = Spawn("10401", TeamType.Opponent, 0.8f, -1.7f);
            RunUntil(() => flyer.Blood < flyer.MaxBlood, 3);
        }

        [Fact]
        public void EnergyGrowsToItsCapAndLightsTheSpellCardsItPays()
        {
            EnterFight(new[] { "101" }, new[] { "10000" });
            Transform skill = View("FightView/box_skill/box").GetChild(0);
            Text energy = View("FightView/box_skill/magicdown/Text").GetComponent<Text>();
            // The first unit card's cooldown starts at 3.
            Text cooldown = View("FightView/box_combat").GetChild(0).Find("Text").GetComponent<Text>();
            Assert.Equal("3", cooldown.text);

            PlayerLoop.RunSeconds(2);
            // Two seconds bring energy to 2 of 100 and the cooldown down to 1.
            Assert.Equal("2/100", energy.text);
            Assert.Equal("1", cooldown.text);
            Assert.Equal("30", skill.Find("Image/Text").GetComponent<Text>().text);
            // The spell costs 30, so its card is not yet white.
            Assert.NotEqual(Color.white, skill.Find("button_player").GetComponent<Image>().color);

            // 29.9 plus 0.2 s at the rate seen above reaches 30, enough to light the card white.
            Fight.CurrentEnergy = 29.9f;
            PlayerLoop.RunSeconds(0.2f);
            Assert.Equal(Color.white, skill.Find("button_player").GetComponent<Image>().color);

            // 99.5 plus one second would pass 100; the cap holds it at 100.
            Fight.CurrentEnergy = 99.5f;
            PlayerLoop.RunSeconds(1);
            Assert.Equal(100, Fight.CurrentEnergy);
            Assert.Equal("100/100", energy.text);
        }

        /// <summary>A base one hit from falling and a swordsman of the other side at its gate: the fight ends, paused under its result screen.</summary>
        static void BreakBase(Character target, string attacker, TeamType side, float x, string screen)
        {
            QuietField();
            // One hit point left, so the attacker's first hit ends the fight.
            target.Blood = 1;
            Spawn(attacker, side, x);
            RunUntil(() => Top == screen, 5);
            Assert.True(Fight.GameEnd);
            // The result screen shows with the game paused at timeScale 0.
            Assert.Equal(0, Time.timeScale);
        }

        internal static void WinStage()
        {
            // A player swordsman at x 6.5 reaches the enemy base.
            BreakBase(Fight.EnemyBase, "101", TeamType.Player, 6.5f, "WinView");
        }

        [Fact]
        public void DestroyingTheEnemyBaseWinsTheGoldAndTheNextStage()
        {
            EnterFight();
            WinStage();
            // Winning stage 1001 opens 1002.
            Assert.Equal("1002", Data.profile.MainMissionProgress);
            // Gold goes from 1000 to 1100 with the stage's reward.
            Assert.Equal(1100, Data.profile.Gold);

            Click("WinView/WinViewBG/ButtonWatchADs");
            // Watching the ad adds no gold here.
            Assert.Equal(1100, Data.profile.Gold);

            Click("WinView/WinViewBG/ButtonQuit");
            Assert.Equal(Play.Scenes.Home, PlayerLoop.ActiveScene);
            // Quitting lands on the map in the home scene, with time running again.
            Assert.Equal(EnterHomeSceneMode.HomeView_Map, HomeSceneManager.enterHomeSceneMode);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("MapView", Top);
        }

        [Fact]
        public void ReplayingAClearedStagePaysWithoutProgressAndTheLastStageMarksTheClearance()
        {
            EnterFight();
            // Progress is set past 1001, so this win replays a cleared stage.
            Data.profile.MainMissionProgress = "1003";
            WinStage();
            Assert.Equal("1003", Data.profile.MainMissionProgress);
            // The replay still pays 100 gold but leaves progress at 1003.
            Assert.Equal(1100, Data.profile.Gold);

            Click("WinView/WinViewBG/ButtonQuit");
            StartStage("1003");
            WinStage();
            Assert.Equal("1003", Data.profile.MainMissionProgress);
            Assert.Equal(1, PlayerPrefs.GetInt("ClearanceStage"));
            // Stage 1003 pays 300 more, 1100 to 1400, and saves ClearanceStage as 1 without moving
            // progress.
            Assert.Equal(1400, Data.profile.Gold);
        }

        static void LoseBase()
        {
            // An enemy swordsman at x -6.6 reaches the player base.
            BreakBase(Fight.PlayerBase, "10101", TeamType.Opponent, -6.6f, "FailView");
        }

        [Fact]
        public void LosingTheBaseOpensFailWhereRetryRestartsAndQuitGoesToTheMap()
        {
            EnterFight();
            LoseBase();

            Click("FailView/ButtonRefight");
            // Retry reloads the fight scene with a new, running fight.
            Assert.Equal(Play.Scenes.Fight, PlayerLoop.ActiveScene);
            Assert.Equal("FightView", Top);
            Assert.False(Fight.GameEnd);
            Assert.Equal(1, Time.timeScale);

            // A second loss in the retried fight, then quit goes to the home map.
            LoseBase();
            Click("FailView/ButtonQuit");
            Assert.Equal(Play.Scenes.Home, PlayerLoop.ActiveScene);
            Assert.Equal(EnterHomeSceneMode.HomeView_Map, HomeSceneManager.enterHomeSceneMode);
        }
    }
}
