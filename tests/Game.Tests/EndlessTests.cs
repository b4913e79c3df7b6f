/*
 * Drives the game from its home menu into a stage fight or the Endless mode, using the helpers
 * FightTests and HomeTests import statically, then places units by id and steps the player loop
 * while reading views, profile values and PlayerPrefs. Drops are arranged before each unit is
 * placed, by setting every NPC's dropChance and overwriting the single drop package "1".
 * Leaderboard submissions are caught through Unity's log callback and held only while one action
 * runs. The tests cover pause, Endless kills, drops and high score, health bars and floating
 * damage, and debug aids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game.Tests.FightTests;
using static Game.Tests.HomeTests;

namespace Game.Tests
{
    /// <summary>Pause, endless mode with its drops and high score, health bars and floating numbers, debug aids.</summary>
    public class EndlessTests
    {
        /// <summary>
        /// Reads the string of the Text component on the view that HomeTests' View finds at this
        /// path.
        /// </summary>
        static string Label(string path)
        {
            return View(path).GetComponent<Text>().text;
        }

        /// <summary>From the home menu to the mode screen's Endless, its spawner then stopped so that only the units a test places fight.</summary>
        static void EnterEndless()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/play");
            Click("ChooseView/ButtonPanel/ButtonEndless");
            // The mode and top view are checked before the spawner is stopped, so QuietField acts
            // on the Endless fight's loader.
            Assert.Equal(GameMode.Endless, Data.currentGameMode);
            Assert.Equal("FightView", Top);
            QuietField();
        }

        /// <summary>The drop package every NPC uses, now holding only these items.</summary>
        static void DropTable(params DropItem[] items)
        {
            // The list is replaced, not added to, so each call leaves exactly these items; callers
            // call it again before each Spawn to give that unit its own table.
            Data.dropPackageConfig.dropPackageDataDictionary["1"].dropItemList = items.ToList();
        }

        /// <summary>
        /// chance is a share of 1: the roll test treats 0.8 plus 0.2 as always dropping and a lone
        /// 0.3 as dropping about three times in ten.
        /// </summary>
        static DropItem Item(GameCashType cashType, int currency, float chance)
        {
            return new DropItem { cashType = cashType, currency = currency, chance = chance };
        }

        /// <summary>A flyer, which the leader cannot strike, breaks the base left at one hit point: the run ends on its stats screen.</summary>
        static void LoseTheBase()
        {
            // One hit point left, so the first hit that lands breaks the base.
            Fight.PlayerBase.Blood = 1;
            // NPC "10401" is placed at the flyer height -1.7 used in other tests, just past the
            // player base at x -7.5.
            Spawn("10401", TeamType.Opponent, -7.5f, -1.7f);
            RunUntil(() => Top == "StatsView", 10);
        }

        /// <summary>The scores handed to the leaderboard while the action runs.</summary>
        static List<string> Submitted(System.Action action)
        {
            List<string> submitted = new List<string>();
            // Matches Unity's log callback: message, stack trace, log type.
            System.Action<string, string, LogType> log = (message, stack, type) =>
            {
                if (message.StartsWith("====> LoginManager.SubmitScore"))
                {
                    // The score is the last space-separated word of the message, so a message
                    // ending in " 2" records "2".
                    submitted.Add(message.Split(' ').Last());
                }
            };
            // Hooked only for the action's length, so submissions from other steps of a test are
            // not counted.
            Application.logMessageReceived += log;
            try
            {
                action();
            }
            finally
            {
                // Unhooked in finally, so a failing action does not leave the handler collecting
                // into a list nobody reads.
                Application.logMessageReceived -= log;
            }
            // Empty when no submission was logged, which the equal-best test asserts.
            return submitted;
        }

        [Fact]
        public void PausingStopsTheUnitsAndResumingGoesOnThenQuitLeavesForHome()
        {
            EnterFight();
            QuietField();
            // An enemy at x 3 walks toward the player side, so its x falls while the game runs.
            Character enemy = Spawn("10101", TeamType.Opponent, 3f);
            // One second so the enemy is already moving before the pause.
            PlayerLoop.RunSeconds(1);

            Click("FightView/Button_stop");
            Assert.Equal("PauseView", Top);
            Assert.Equal(0, Time.timeScale);
            // Position and energy are taken at the pause so they can be compared after two paused
            // seconds.
            float x = enemy.transform.position.x, energy = Fight.CurrentEnergy;
            PlayerLoop.RunSeconds(2);
            Assert.Equal(x, enemy.transform.position.x);
            Assert.Equal(energy, Fight.CurrentEnergy);

            Click("PauseView/bg/ButtonResume");
            Assert.Equal("FightView", Top);
            // The pause view is only switched off, so View still finds it.
            Assert.False(View("PauseView").gameObject.activeSelf);
            PlayerLoop.RunSeconds(1);
            // After resuming, the enemy has moved left and energy has grown again.
            Assert.True(enemy.transform.position.x < x);
            Assert.True(Fight.CurrentEnergy > energy);

            Click("FightView/Button_stop");
            // Quitting straight from the pause must leave timeScale back at 1 in the home scene.
            Click("PauseView/bg/ButtonQuit");
            Assert.Equal(Play.Scenes.Home, PlayerLoop.ActiveScene);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void AnEndlessRunCountsKillsAndDropsAndItsStatsSaveANewBest()
        {
            EnterEndless();
            foreach (NPCData npc in Data.npcConfig.npcDataList)
            {
                // A chance of 1 makes every NPC drop, so the package alone decides what falls.
                npc.dropChance = 1;
            }
            // Each unit's drop is drawn when it is placed.
            DropTable(Item(GameCashType.GOLD, 10, 1));
            // Both enemies are placed close to the leader at the left, so the leader kills them
            // without other units.
            Spawn("10101", TeamType.Opponent, -6.5f);
            DropTable(Item(GameCashType.DIAMOND, 1, 1));
            Spawn("10101", TeamType.Opponent, -6f);

            // The profile starts at 1000 gold and 100 diamonds: one kill adds 10 gold (1010), the
            // other 1 diamond (101).
            RunUntil(() => Data.profile.Gold == 1010 && Data.profile.Diamond == 101, 30);
            // Both kills are counted by the run.
            Assert.Equal(2, Fight.EndlessTotalFuck);
            // Half a second for the HUD labels to catch up with the totals.
            PlayerLoop.RunSeconds(0.5f);
            Assert.Equal("10", Label("FightView/endless/box_gold/Text"));
            Assert.Equal("1", Label("FightView/endless/box_diamond/Text"));
            Assert.Equal("击杀:   2", Label("FightView/endless/killEnemyCount"));
            Assert.True(Fight.CurrentEnergy >= 1);
            // The energy label shows only the integer part, e.g. 7.6 shows "7".
            Assert.Equal(((int)Fight.CurrentEnergy).ToString(), Label("FightView/endless/box_energy/Text"));

            // LoseTheBase's run ends with 2 kills, a new best, so exactly one score, "2", goes to
            // the leaderboard.
            Assert.Equal(new[] { "2" }, Submitted(LoseTheBase));
            Assert.Equal(2, PlayerPrefs.GetInt("HighScore"));
            Assert.Equal("2", Label("StatsView/bg/txt_scoretitle/txt_score"));
            Assert.Equal("10", Label("StatsView/bg/img_reward/img_coin/Text"));
            Assert.Equal("1", Label("StatsView/bg/img_reward/img_diamond/Text"));

            Click("StatsView/bg/btn_makesure");
            Assert.Equal(Play.Scenes.Home, PlayerLoop.ActiveScene);
            Assert.Equal(1, Time.timeScale);
            // Gold stays 1010 after leaving: the drops were paid during the run and are not paid
            // again.
            Assert.Equal(1010, Data.profile.Gold);
        }

        [Fact]
        public void AGroundDropFliesToItsCounterFromWhereItLanded()
        {
            EnterEndless();
            foreach (NPCData npc in Data.npcConfig.npcDataList)
            {
                npc.dropChance = 1;
            }
            DropTable(Item(GameCashType.GOLD, 10, 1));
            Spawn("10101", TeamType.Opponent, -6.5f);
            // Waits for the first gold drop object to exist.
            RunUntil(() => UnityEngine.Object.FindObjectOfType<GoldItem>() != null, 30);
            Transform item = UnityEngine.Object.FindObjectOfType<GoldItem>().transform;

            // the hop lasts 0.5 s; the fly starts after at least 0.82 s
            PlayerLoop.RunSeconds(0.6f);
            // After 0.6 s the hop is over, so this is where the item landed.
            Vector3 landed = item.position;
            // Waits for the first move of the fly toward the counter.
            RunUntil(() => item.position != landed, 2);
            // The first step covers 15% of the way from the landing point to the gold counter:
            // from x 0 to a counter at x 10 it stands at 1.5.
            Vector3 first = Vector3.Lerp(landed, DropPackManager.Instance.UI_gold.position, 0.15f);
            Assert.True((item.position - first).magnitude < 0.01f, item.position + " " + first);
        }

        [Fact]
        public void TheEndlessEnemyBaseStandsUnderHits()
        {
            EnterEndless();
            Character enemyBase = Fight.EnemyBase;
            // In Endless the enemy base has float.MaxValue hit points.
            Assert.Equal(float.MaxValue, enemyBase.MaxBlood);
            // A player swordsman at x 6.5 reaches the enemy base.
            Character swordsman = Spawn("101", TeamType.Player, 6.5f);
            PlayerLoop.RunSeconds(5);
            Assert.Equal(AnimationState.ATTACK0, swordsman.AnimationState);
            Assert.False(enemyBase.IsDead);
            // Hits too small to change a float this large leave the bar full at 1.
            Assert.Equal(1, enemyBase.transform.Find("Canvas/blooddown/bloodup").GetComponent<Image>().fillAmount);
        }

        [Fact]
        public void ADropIsRolledAgainstTheUnitsChanceThenWalksTheItemChances()
        {
            EnterEndless();
            Character unit = Spawn("10101", TeamType.Opponent, 5f);
            // ToList forces the 200 draws each time roll is called, so every call draws afresh.
            System.Func<IEnumerable<DropItem>> roll = () => Enumerable.Range(0, 200).Select(i => DropPackManager.Instance.GetDropPack(unit)).ToList();
            // Chances 0.8 and 0.2 add up to 1.
            DropItem gold = Item(GameCashType.GOLD, 10, 0.8f), diamond = Item(GameCashType.DIAMOND, 1, 0.2f);
            DropTable(gold, diamond);

            // With the unit's chance at 0 no draw gives an item.
            unit.NPCData.dropChance = 0;
            Assert.All(roll(), drop => Assert.Null(drop));

            // Chances that add up to 1 always give an item, each in its share.
            unit.NPCData.dropChance = 1;
            List<DropItem> drops = roll().ToList();
            Assert.All(drops, drop => Assert.NotNull(drop));
            // About 200 x 0.2 = 40 diamonds are expected; the range allows for chance.
            Assert.InRange(drops.Count(d => d == diamond), 20, 60);

            // What the items leave below 1 drops nothing.
            DropTable(Item(GameCashType.GOLD, 10, 0.3f));
            drops = roll().ToList();
            // A lone 0.3 leaves 0.7 empty: about 140 nulls out of 200 are expected.
            Assert.InRange(drops.Count(d => d == null), 120, 160);
        }

        [Fact]
        public void AScoreThatOnlyEqualsTheBestKeepsItAndSubmitsNothing()
        {
            EnterEndless();
            // Best is 3 and the run's kills are 3, so the score only equals it.
            PlayerPrefs.SetInt("HighScore", 3);
            Fight.EndlessTotalFuck = 3;

            // An equal score is not submitted and does not change the saved best.
            Assert.Empty(Submitted(LoseTheBase));
            Assert.Equal(3, PlayerPrefs.GetInt("HighScore"));
            // The stats still show the run's score.
            Assert.Equal("3", Label("StatsView/bg/txt_scoretitle/txt_score"));
        }

        [Fact]
        public void AHitShowsOnTheHealthBarAndFloatsItsDamage()
        {
            EnterFight();
            QuietField();
            // At x -6.5 the enemy is next to the leader, which hits it.
            Character enemy = Spawn("10101", TeamType.Opponent, -6.5f);
            Image bar = enemy.transform.Find("Canvas/blooddown/bloodup").GetComponent<Image>();
            Assert.Equal(1, bar.fillAmount);

            // Waits for the first damage.
            RunUntil(() => enemy.Blood < enemy.MaxBlood, 5);
            // One frame so the bar and the number show the hit.
            PlayerLoop.RunFrame();
            // The fill is the share of hit points left, e.g. 62 of 80 gives 0.775.
            Assert.Equal(enemy.Blood / enemy.MaxBlood, bar.fillAmount);
            Text number = enemy.transform.Find("Canvas/BloodText").GetComponentInChildren<Text>();
            // The number is "-" and the integer part of what was lost: 80 max with 62 left shows
            // "-18".
            Assert.Equal("-" + (int)(enemy.MaxBlood - enemy.Blood), number.text);
        }

        [Fact]
        public void DebugAidsShowEachUnitsStateWhenOnAndTheArrowKeysChangeTheSpeed()
        {
            EnterFight();
            QuietField();
            // Each unit carries a DebugLog Text child.
            Text log = Spawn("10101", TeamType.Opponent, 3f).transform.Find("DebugLog").GetComponent<Text>();
            // Turning the aid on fills the text on the next frame; turning it off empties it.
            Fight.ShowDebugLog = true;
            PlayerLoop.RunFrame();
            Assert.Contains("State: ", log.text);
            Fight.ShowDebugLog = false;
            PlayerLoop.RunFrame();
            Assert.Equal("", log.text);

            // UpArrow raises timeScale by 0.2, from 1 to 1.2; DownArrow lowers it by the same
            // step.
            Assert.True(Play.Host.Command("key UpArrow"));
            Assert.Equal(1.2f, Time.timeScale, 3);
            Assert.True(Play.Host.Command("key DownArrow"));
            Assert.Equal(1f, Time.timeScale, 3);
            // below zero the speed is kept, as Unity keeps it
            for (int i = 0; i < 6; i++)
            {
                // Five presses take 1 down to about 0; the sixth would go below zero.
                Play.Host.Command("key DownArrow");
            }
            // The range allows for float drift from adding 0.2 many times.
            Assert.InRange(Time.timeScale, 0f, 0.01f);
        }
    }
}
