/*
 * Home-scene screen tests that drive each dialog through Play.Host clicks by UI path, or push a
 * context onto ContextManager and Settle before touching its view. Rewards and prices are read off
 * the shared profile, which starts at 1000 gold and 100 diamonds, and Top reports the view on top
 * of the stack. Pay and ad outcomes are fed in by calling the views' callbacks directly, and calls
 * out to the phone are checked in Phone.Device.Calls. Tests that depend on day boundaries or
 * cooldowns move TimeManager's TimeStamp by hand.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using static Game.Tests.HomeTests;

namespace Game.Tests
{
    /// <summary>The home scene's screens, driven through their own buttons.</summary>
    public class ScreensTests
    {
        /// <summary>
        /// Read on each access, so it sees the profile loaded again after Engine.Restart.
        /// </summary>
        static Profile Profile
        {
            get { return StrategyGameData.Instance.profile; }
        }

        static string Top
        {
            get { return ContextManager.Instance.PeekStackTopView(); }
        }

        /// <summary>
        /// Uses activeInHierarchy, so a child under a hidden parent counts as inactive.
        /// </summary>
        static bool Active(string path)
        {
            return View(path).gameObject.activeInHierarchy;
        }

        static string TextOf(string path)
        {
            return View(path).GetComponent<Text>().text;
        }

        /// <summary>The clock at the start of a day, so that a test's claims never cross midnight by themselves.</summary>
        static void StartOfDay()
        {
            // Integer division rounds down to a multiple of 86400, e.g. 200000 / 86400 = 2, times
            // 86400 = 172800.
            TimeManager.Instance.TimeStamp = TimeManager.Instance.TimeStamp / 86400 * 86400;
        }

        static void Click(string path)
        {
            // The message names the path so a failed press points at its button; where a press is
            // meant to fail, tests call Play.Host.Click directly.
            Assert.True(Play.Host.Click(path), "cannot press " + path);
        }

        /// <summary>Swipes the home scroller one character to the right.</summary>
        static void SwipeLeft()
        {
            // Drags the finger 400 pixels leftward at height 400, from x 900 to x 500.
            Play.Host.Command("drag 900 400 500 400");
        }

        static string Unlock(string id, string kind)
        {
            // For id 102 and kind gold this gives
            // PlayerScroll(Clone)/content/102/Canvas/goldunlock/goldunlock; the kinds used are
            // gold, ads and diamond.
            return "PlayerScroll(Clone)/content/" + id + "/Canvas/" + kind + "unlock/" + kind + "unlock";
        }

        [Fact]
        public void SignInClaimsDayOneOnceADay()
        {
            EnterHome();
            StartOfDay();
            Click("HomeSceneMainMenuView/signin");
            Click("SignView/box/day1");
            // Day one gives 100 gold: 1000 + 100 = 1100.
            Assert.Equal(1100, Profile.Gold);

            Click("SignView/box/Button_close");
            Click("HomeSceneMainMenuView/signin");
            // Neither day button takes a press now: day one is claimed and day two waits for the
            // next day.
            Assert.False(Play.Host.Click("SignView/box/day1"));
            Assert.False(Play.Host.Click("SignView/box/day2"));
            Assert.Equal(1100, Profile.Gold);
        }

        [Fact]
        public void DaysTwoToSevenGiveDiamondsAndDaySevenEndsTheCycle()
        {
            EnterHome();
            StartOfDay();
            for (int day = 1; day <= 7; day++)
            {
                Click("HomeSceneMainMenuView/signin");
                Click("SignView/box/day" + day);
                Click("SignView/box/Button_close");
                // Moving the clock exactly one day per pass makes the next day claimable.
                TimeManager.Instance.TimeStamp += 86400;
            }
            Assert.Equal(1100, Profile.Gold);
            // Days two to seven add 5, 10, 15, 20, 25 and 30 diamonds, 105 in all, to the starting
            // 100; gold stays at day one's 1100.
            Assert.Equal(100 + 5 + 10 + 15 + 20 + 25 + 30, Profile.Diamond);
            // After day seven the dailygiftend pref holds 1 and the sign-in button is hidden.
            Assert.Equal(1, PlayerPrefs.GetInt("dailygiftend"));
            Assert.False(Active("HomeSceneMainMenuView/signin"));
        }

        [Fact]
        public void ShopCreditsDiamondsOnlyThroughThePayCallback()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/shop");
            // The paid tier only calls out to the phone; nothing is credited and the shop stays on
            // top until Success runs.
            Click("Shop/box1 (1)/Button");
            Assert.Equal(100, Profile.Diamond);
            Assert.Equal("Shop", Top);
            Assert.Contains("edu.Ka.showKds(native, 11)", Phone.Device.Calls);

            // Success takes the reward text, credits its 165 diamonds and closes the shop once the
            // host settles: 100 + 165 = 265.
            View("Shop").GetComponent<BuyCoinView>().Success("165钻石");
            Play.Host.Settle();
            Assert.Equal(265, Profile.Diamond);
            Assert.Equal("HomeSceneMainMenuView", Top);

            // The free tier needs a watched video: no ad, so the shop closes with nothing credited.
            Click("HomeSceneMainMenuView/shop");
            Click("Shop/box1/Button");
            Assert.Equal(265, Profile.Diamond);
            Assert.Equal("HomeSceneMainMenuView", Top);
        }

        [Fact]
        public void FreeDiamondsStopAfterThreeADay()
        {
            EnterHome();
            // Three 30-diamond rewards through Success: 100 + 3 × 30 = 190.
            for (int i = 0; i < 3; i++)
            {
                Click("HomeSceneMainMenuView/shop");
                View("Shop").GetComponent<BuyCoinView>().Success("30钻石");
                Play.Host.Settle();
            }
            Assert.Equal(190, Profile.Diamond);
            Click("HomeSceneMainMenuView/shop");
            Click("Shop/box1/Button");
            // The fourth press only toasts, seen as the last recorded phone call, and the shop
            // stays open.
            Assert.Equal("edu.Ka.toast(今天机会已用完，请明天再来)", Phone.Device.Calls[Phone.Device.Calls.Count - 1]);
            Assert.Equal("Shop", Top);
        }

        [Fact]
        public void FirstPurchasePackComesOnlyFromThePayCallbacks()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/FirstBuy");
            // The pack is labelled 5000 gold; its button alone credits nothing and closes the
            // dialog.
            Assert.Equal("5000", TextOf("FirstPurchase/BG/gold/Text"));
            Click("FirstPurchase/BG/Button");
            Assert.Equal(1000, Profile.Gold);
            Assert.Equal("HomeSceneMainMenuView", Top);

            Click("HomeSceneMainMenuView/FirstBuy");
            // The Success callback credits the pack, 1000 + 5000 gold and 100 + 300 diamonds, and
            // hides the FirstBuy button.
            View("FirstPurchase").GetComponent<FirstPurchase>().Success("9999");
            Play.Host.Settle();
            Assert.Equal(6000, Profile.Gold);
            Assert.Equal(400, Profile.Diamond);
            Assert.False(Active("HomeSceneMainMenuView/FirstBuy"));
        }

        [Fact]
        public void ReplenishmentGrantsTheFirstPurchaseAfterAnUnfinishedPayment()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/FirstBuy");
            Click("FirstPurchase/BG/Button");
            // Called on the menu view with no FirstPurchase callback, the replenishment still
            // grants the whole pack and writes FIRST_PURCHASE_IS_OVER to PlayerPrefs.
            HomeSceneMainMenuView.Instance.ZjzBuDanSuccess("600");
            Assert.Equal(6000, Profile.Gold);
            Assert.Equal(400, Profile.Diamond);
            Assert.True(PlayerPrefs.HasKey(KeyCenter.FIRST_PURCHASE_IS_OVER));
        }

        [Fact]
        public void ActivitySpendsDiamondsForGoldOrOpensTheTip()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/activity");
            Click("AcitivityConfirmView/bg/Button_right");
            // A draw costs 10 diamonds, 100 to 90, and adds a random 100 to 1999 gold, which the
            // congratulation view shows as text.
            int prize = Profile.Gold - 1000;
            Assert.Equal(90, Profile.Diamond);
            Assert.InRange(prize, 100, 1999);
            Assert.Equal("CongratulationView", Top);
            Assert.Equal(prize.ToString(), TextOf("CongratulationView/bg/gold/Image/Text"));
            Click("CongratulationView/bg/Button");
            Assert.Equal("HomeSceneMainMenuView", Top);

            // With 5 diamonds, below the cost of 10, a tip opens instead; its confirm leads to the
            // shop, and closing that returns to the menu with nothing spent.
            Profile.Diamond = 5;
            Click("HomeSceneMainMenuView/activity");
            Click("AcitivityConfirmView/bg/Button_right");
            Assert.Equal("钻石不足", TextOf("CommonTipView/bg/bg/decribe"));
            Click("CommonTipView/bg/Button_confirm");
            Assert.Equal("Shop", Top);
            Click("Shop/Button_close");
            Assert.Equal("HomeSceneMainMenuView", Top);
            Assert.Equal(5, Profile.Diamond);
        }

        [Fact]
        public void AdRewardNeedsAWatchedAdThenWaitsOutTheCooldown()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/adsReward/Button");
            // With no ad available the confirm only toasts; the reward comes solely through
            // ZjzAdsFinised.
            Click("AdsRewardView/bg/Button_confirm");
            Assert.Contains("edu.Ka.toast(暂无广告)", Phone.Device.Calls);
            Assert.Equal(100, Profile.Diamond);

            // The zjzfreegems id adds 5 diamonds and hides the reward button until its cooldown
            // ends.
            View("AdsRewardView").GetComponent<AdsRewardView>().ZjzAdsFinised("zjzfreegems");
            Play.Host.Settle();
            Assert.Equal(105, Profile.Diamond);
            Assert.False(Active("HomeSceneMainMenuView/adsReward"));

            // The menu refreshes the button when settings close; after 500 seconds it is still
            // hidden and after 600 it shows, so the cooldown lies between the two.
            TimeManager.Instance.TimeStamp += 500;
            Click("HomeSceneMainMenuView/btn_setting");
            Click("Setting/box_2/Button_close");
            Assert.False(Active("HomeSceneMainMenuView/adsReward"));
            TimeManager.Instance.TimeStamp += 100;
            Click("HomeSceneMainMenuView/btn_setting");
            Click("Setting/box_2/Button_close");
            Assert.True(Active("HomeSceneMainMenuView/adsReward"));
        }

        [Fact]
        public void MusicSwitchSurvivesARestart()
        {
            EnterHome();
            Click("HomeSceneMainMenuView/btn_setting");
            // Turning music off shows musicOff; quitting through the prompt and restarting must
            // keep it off.
            Click("Setting/box_2/Button_music");
            Assert.True(Active("Setting/box_2/Button_music/musicOff"));
            Click("Setting/box_2/Button_close");
            Play.Host.Command("key Escape");
            Click("QuitGameView/bg/Button_confirm");

            Engine.Restart();
            Play.Host.Start();
            Play.Host.Settle();
            Assert.False(AudioManager.Instance.MusicStatus);
            Click("HomeSceneMainMenuView/btn_setting");
            Assert.False(Active("Setting/box_2/Button_music/musicOn"));
        }

        [Fact]
        public void UnlockingOnTheScrollerTakesGoldOrOpensTheTip()
        {
            EnterHome();
            SwipeLeft();
            // Unlocking 102 with gold costs 300, 1000 to 700, and marks the shared character data
            // unlocked.
            Click(Unlock("102", "gold"));
            Assert.Equal(700, Profile.Gold);
            Assert.True(StrategyGameData.Instance.characterDataConfig.characterDataDictionary["102"].Unlock);
            // Six seconds later the embattle button shows its red point.
            PlayerLoop.RunSeconds(6f);
            Assert.True(Active("HomeSceneMainMenuView/embattle/redpoint"));

            SwipeLeft();
            // 104's gold price is above the remaining 700, so a tip opens whose confirm leads to
            // the activity screen, not the shop.
            Click(Unlock("104", "gold"));
            Assert.Equal("金币不足", TextOf("CommonTipView/bg/bg/decribe"));
            Click("CommonTipView/bg/Button_confirm");
            Assert.Equal("AcitivityConfirmView", Top);
            Assert.Equal(700, Profile.Gold);

            Engine.Restart();
            Play.Host.Start();
            Play.Host.Settle();
            Assert.True(StrategyGameData.Instance.characterDataConfig.characterDataDictionary["102"].Unlock);
            // After a restart the unlock is read back and 102's skeleton is shown on the scroller.
            Assert.True(GameObject.Find("PlayerScroll(Clone)/content/102/Skeleton").activeSelf);
        }

        [Fact]
        public void AdsAndDiamondButtonsCheckTheirPrice()
        {
            EnterHome();
            SwipeLeft();
            Click(Unlock("102", "ads"));
            // With no ad count the tip offers Button_ads and hides its confirm.
            Assert.Equal("广告次数不足", TextOf("CommonTipView/bg/bg/decribe"));
            Assert.True(Active("CommonTipView/bg/Button_ads"));
            Assert.False(Active("CommonTipView/bg/Button_confirm"));
            Click("CommonTipView/bg/Button_cancel");
            // The ads price is two counts, and both are spent.
            Profile.AdsCount = 2;
            Click(Unlock("102", "ads"));
            Assert.Equal(0, Profile.AdsCount);
            Assert.True(StrategyGameData.Instance.characterDataConfig.characterDataDictionary["102"].Unlock);

            SwipeLeft();
            // 79 diamonds is one short of 80, so the tip leads to the shop; at exactly 80 the
            // unlock leaves 0.
            Profile.Diamond = 79;
            Click(Unlock("104", "diamond"));
            Click("CommonTipView/bg/Button_confirm");
            Assert.Equal("Shop", Top);
            Click("Shop/Button_close");
            Profile.Diamond = 80;
            Click(Unlock("104", "diamond"));
            Assert.Equal(0, Profile.Diamond);
            Assert.True(StrategyGameData.Instance.characterDataConfig.characterDataDictionary["104"].Unlock);
        }

        [Fact]
        public void AnEquipmentUpgradeShowsOnTheHomeTower()
        {
            EnterHome();
            SpriteRenderer tower = GameObject.Find("bg(Clone)/ground/ta").GetComponent<SpriteRenderer>();
            // The tower sprite named 1 must become 2 once one equipment level is bought with gold
            // and the player screen is left.
            Assert.Equal("1", tower.sprite.name);
            ContextManager.Instance.Push(new UpgradePlayerContext());
            Play.Host.Settle();
            Click("UpgradePlayerView/box_down/Button_cutpage2");
            Click("UpgradePlayerView/box_down/main_equip/buyequip/gold/Button_gold");
            Click("UpgradePlayerView/return");
            Assert.Equal("HomeSceneMainMenuView", Top);
            Assert.Equal("2", tower.sprite.name);
        }

        [Fact]
        public void ThePlayerScreenDrawsItsPreviewAboveTheUiAgainAfterATip()
        {
            EnterHome();
            ContextManager.Instance.Push(new UpgradePlayerContext());
            Play.Host.Settle();
            Click("UpgradePlayerView/box_down/main_weapon/buyweapon/ads/Button_ads");
            Assert.Equal("CommonTipView", Top);
            Click("CommonTipView/bg/Button_cancel");
            Assert.Equal("UpgradePlayerView", Top);
            // After the tip closes the preview must draw above the UI again: sorting order 1 for
            // the body and 2 for the BoneFollow mesh.
            Transform skeleton = View("UpgradePlayerView/Player(Clone)/Skeleton");
            Assert.Equal(1, skeleton.GetComponent<MeshRenderer>().sortingOrder);
            Assert.Equal(2, skeleton.Find("BoneFollow").GetComponent<MeshRenderer>().sortingOrder);
        }

        [Fact]
        public void TheSkillScreenListsTheLastConfiguredSkill()
        {
            EnterHome();
            // Removing entries with negative sortId leaves the configured skills; three are listed
            // and the last, 10002, has a button that takes a press.
            StrategyGameData.Instance.attackDataConfig.attackDataList.RemoveAll(attack => attack.sortId < 0);
            ContextManager.Instance.Push(new TheBasicInformationContext());
            Play.Host.Settle();
            Click("TheBasicInformationView/box_down/BtnSkill");
            Assert.Equal(3, View("TheBasicInformationView/box_down/mianSkill/BGRoot/BG_Skill/Skills/Skills").childCount);
            Click("TheBasicInformationView/box_down/mianSkill/BGRoot/BG_Skill/Skills/Skills/10002/Button");
        }

        [Fact]
        public void UnlockDialogPaysWithDiamondsAndUnlocksTheScrollerItem()
        {
            EnterHome();
            // The context holds the scroller item, so unlocking through the dialog updates that
            // item and hides its Tombstone.
            CharacterSelectItem item = GameObject.Find("PlayerScroll(Clone)/content/104").GetComponent<CharacterSelectItem>();
            ContextManager.Instance.Push(new UnlockPlayerContext(item));
            Play.Host.Settle();
            Assert.Equal(StrategyGameData.Instance.characterDataConfig.characterDataDictionary["104"].attack.ToString(), TextOf("UnlockPlayerView/bg/attack/Text"));
            Assert.False(Active("UnlockPlayerView/bg/ButtonList/ads"));
            Click("UnlockPlayerView/bg/ButtonList/diamond/ButtonUP_Unlock (2)");
            // The diamond unlock of 104 costs 80, 100 to 20; the ads button is hidden in this
            // dialog.
            Assert.Equal(20, Profile.Diamond);
            Assert.Equal("HomeSceneMainMenuView", Top);
            Assert.True(StrategyGameData.Instance.characterDataConfig.characterDataDictionary["104"].Unlock);
            Assert.False(item.transform.Find("Tombstone").gameObject.activeSelf);
        }

        [Fact]
        public void ChestIsClaimedOnceAndOnlyWhenUnreceived()
        {
            EnterHome();
            // In Preview the reward is shown but the confirm button takes no press.
            ContextManager.Instance.Push(new ChestRewardContext(1, ChestState.Preview));
            Play.Host.Settle();
            Assert.Equal("500", TextOf("ChestRewardView/bg/img_reward/img_coin/Text"));
            Assert.False(Play.Host.Click("ChestRewardView/bg/btn_makesure"));
            Click("ChestRewardView/bg/return");

            ContextManager.Instance.Push(new ChestRewardContext(1, ChestState.Unreceived));
            Play.Host.Settle();
            Assert.Equal("领取", TextOf("ChestRewardView/bg/btn_makesure/Text"));
            Click("ChestRewardView/bg/btn_makesure");
            // Claiming chest 1 in the Unreceived state gives 500 gold and 20 diamonds and stores 2
            // for it in the ChestReward int array.
            Assert.Equal(1500, Profile.Gold);
            Assert.Equal(120, Profile.Diamond);
            Assert.Equal(new[] { 2 }, PlayerPrefsX.GetIntArray("ChestReward", 0, 1));
            Assert.Equal("HomeSceneMainMenuView", Top);

            ContextManager.Instance.Push(new ChestRewardContext(1, ChestState.Received));
            Play.Host.Settle();
            // Received shows the claimed label and the button takes no press, so a chest pays
            // once.
            Assert.Equal("已领取", TextOf("ChestRewardView/bg/btn_makesure/Text"));
            Assert.False(Play.Host.Click("ChestRewardView/bg/btn_makesure"));
        }

        [Fact]
        public void CommonDialogShowsItsLayoutAndRunsItsCallbacks()
        {
            EnterHome();
            string answer = null;
            // normal_twoBtn with key 12 shows that key's text in describe and hides dcancel;
            // confirm runs the first callback.
            ContextManager.Instance.Push(new UiCommonViewContext("12", () => answer = "yes", () => answer = "no", UiLayoutType.normal_twoBtn));
            Play.Host.Settle();
            Assert.Equal("确定兑换吗？", TextOf("UiCommonView/background/describe"));
            Assert.False(Active("UiCommonView/background/dcancel"));
            Click("UiCommonView/background/confirm");
            Assert.Equal("yes", answer);
            ContextManager.Instance.Pop();
            Play.Host.Settle();

            // special_oneBtn takes two text keys, shows key 11's text in describe1 with describe
            // hidden, and runs its single callback from dcancel.
            ContextManager.Instance.Push(new UiCommonViewContext("11", "12", () => answer = "closed", UiLayoutType.special_oneBtn));
            Play.Host.Settle();
            Assert.Equal("花费钻石兑换随机数量的金币", TextOf("UiCommonView/background/describe1"));
            Assert.False(Active("UiCommonView/background/describe"));
            Click("UiCommonView/background/dcancel");
            Assert.Equal("closed", answer);
        }
    }
}
