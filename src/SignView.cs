/*
 * Drives a seven-slot daily sign-in reward panel backed by the DailyGift claim timer. InitOnce
 * copies the inspector arrays into per-day fields, fills each slot's label and reward count from
 * signInDataList, and wires one click handler per slot. OnEnter then runs ButtonRefs, which shows
 * slots as claimed, next or locked from the timer's streak. A click credits the profile with the
 * reward in the row after the current streak, updates that slot's visuals and calls Claim. The
 * close button pops the context, and OnExit destroys the panel object.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

using ZendaRa;
using DG.Tweening;
using ZendaRa.StrategyGameKit;

public class SignView : ZendaRa.BaseView
{
    private Transform m_transform;
    private Button btn_close;
    /// <summary>
    /// These parallel arrays are indexed by day slot and hold the buttons, the claimed-state masks
    /// and the highlight markers. GetElements reads indices 0 to 6 of each, so every array needs at
    /// least seven entries, and signInDataList needs at least as many rows as btns_daies.
    /// </summary>
    public Button[] btns_daies;
    public Transform[] tras;
    public Transform[] yellows;

    /// <summary>
    /// These are per-day aliases of the array elements, filled by GetElements so each click lambda
    /// captures its own slot.
    /// </summary>
    private Button day1;
    private Button day2;
    private Button day3;
    private Button day4;
    private Button day5;
    private Button day6;
    private Button day7;
    private Transform mask1;
    private Transform mask2;
    private Transform mask3;
    private Transform mask4;
    private Transform mask5;
    private Transform mask6;
    private Transform mask7;
    private Transform yellow1;
    private Transform yellow2;
    private Transform yellow3;
    private Transform yellow4;
    private Transform yellow5;
    private Transform yellow6;
    private Transform yellow7;
    private static bool start;



    /// <summary>
    /// GetElements must run first, because SetActive dereferences the dayN, maskN and yellowN
    /// fields that GetElements assigns.
    /// </summary>
    public override void InitOnce()
    {
        base.InitOnce();
        GetElements();
        SetActive();
    }
    private void SetActive()
    {

        // Listeners are cleared before new ones are added, so a repeated call leaves one handler
        // per button instead of stacking rewards.
        day1.onClick.RemoveAllListeners();
        day2.onClick.RemoveAllListeners();
        day3.onClick.RemoveAllListeners();
        day4.onClick.RemoveAllListeners();
        day5.onClick.RemoveAllListeners();
        day6.onClick.RemoveAllListeners();
        day7.onClick.RemoveAllListeners();

        day1.onClick.AddListener(()=>
        {
            
            AudioManager.Instance.PlayTone("UI_Click");
            // The slot is locked, its mask shown and its highlight hidden before the reward is
            // granted.
            day1.interactable = false;
            mask1.transform.localScale = Vector3.one;
            yellow1.transform.localScale = Vector3.zero;
            

            // The reward row comes from the timer streak, not from which button was clicked. With
            // ContinuePeriods 2 the index is (2 + 1) % 7 = 3, the fourth row.
            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            var continues = timer.ContinuePeriods;
            var i1 = (continues + 1) % 7;
            // The first slot pays gold; every other slot pays the row's diamondCount.
            StrategyGameData.Instance.profile.Gold += StrategyGameData.Instance.signInDataList[i1].goldCount;
            start = true;

            // ContinuePeriods is read above, before Claim, so the index reflects the streak as it
            // stood before this claim.
            timer.Claim();

        });

        day2.onClick.AddListener(() =>
        {            
            AudioManager.Instance.PlayTone("UI_Click");
            day2.interactable = false;
            mask2.transform.localScale = Vector3.one;
            yellow2.transform.localScale = Vector3.zero;
            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);

            var continues = timer.ContinuePeriods;
            var i2 = (continues + 1) % 7;
            StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.signInDataList[i2].diamondCount;
            timer.Claim();

        });
        day3.onClick.AddListener(() =>
        {
            
            AudioManager.Instance.PlayTone("UI_Click");
            day3.interactable = false;
            mask3.transform.localScale = Vector3.one;
            yellow3.transform.localScale = Vector3.zero;
            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);

            var continues = timer.ContinuePeriods;
            var i3 = (continues + 1) % 7;
            StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.signInDataList[i3].diamondCount;
            timer.Claim();

        });
        day4.onClick.AddListener(() =>
        {
            
            AudioManager.Instance.PlayTone("UI_Click");
            day4.interactable = false;
            mask4.transform.localScale = Vector3.one;
            yellow4.transform.localScale = Vector3.zero;

            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            var continues = timer.ContinuePeriods;
            var i4 = (continues + 1) % 7;
            StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.signInDataList[i4].diamondCount;
            timer.Claim();

        });
        day5.onClick.AddListener(() =>
        {
            
            AudioManager.Instance.PlayTone("UI_Click");
            day5.interactable = false;
            mask5.transform.localScale = Vector3.one;
            yellow5.transform.localScale = Vector3.zero;

            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            var continues = timer.ContinuePeriods;
            var i5 = (continues + 1) % 7;
            StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.signInDataList[i5].diamondCount;
            timer.Claim();

        });
        day6.onClick.AddListener(() =>
        {
            
            AudioManager.Instance.PlayTone("UI_Click");
            day6.interactable = false;
            mask6.transform.localScale = Vector3.one;
            yellow6.transform.localScale = Vector3.zero;

            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            var continues = timer.ContinuePeriods;
            var i6 = (continues + 1) % 7;
            StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.signInDataList[i6].diamondCount;
            timer.Claim();
        });
        day7.onClick.AddListener(() =>
        {
            
            AudioManager.Instance.PlayTone("UI_Click");
            day7.interactable = false;
            mask7.transform.localScale = Vector3.one;
            yellow7.transform.localScale = Vector3.zero;

            ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
            var continues = timer.ContinuePeriods;
            var i7 = (continues + 1) % 7;
            StrategyGameData.Instance.profile.Diamond += StrategyGameData.Instance.signInDataList[i7].diamondCount;
            // The seventh slot also stores the dailygiftend flag in PlayerPrefs and posts
            // DAILYGIFT_END through XJEventManager, with this view as sender, before claiming.
            PlayerPrefs.SetInt("dailygiftend", 1);
            Singleton<XJEventManager>.Instance.PostNotification(XJEventType.DAILYGIFT_END, this, EventArgs.Empty);
            start = false;
            timer.Claim();
        });
    }
    /// <summary>
    /// Slots up to the streak show as claimed, the one after it as next, and the rest as locked.
    /// When the timer is not ready, the next slot and every slot from index 1 onward are locked as
    /// well.
    /// </summary>
    public void ButtonRefs()
    {
        ClaimTimerObject timer = ClaimTimerHelper.Instance.GetClaimTimer(ClaimTimerType.DailyGift);
        // The streak and the ready flag are read only after Refresh.
        timer.Refresh();
        int continuePeriods = timer.ContinuePeriods;
        // This wraps the streak into 0 to 6: ContinuePeriods 9 gives 2, so slots 0 to 2 show as
        // claimed and slot 3 is next. C# keeps the sign, so -1 stays -1, no slot counts as claimed
        // and slot 0 is next.
        continuePeriods = continuePeriods % 7;

        for (int i = 0; i < btns_daies.Length; i++)
        {
            if (i <= continuePeriods)
            {
                tras[i].localScale = Vector3.one;
                // Turning off the Button component stops it reacting to clicks.
                btns_daies[i].enabled = false;
                yellows[i].localScale = Vector3.zero;
            }

            else if (i == continuePeriods + 1)
            {
                
                // This is the next slot to claim: its mask is hidden and its button enabled,
                // unless the check below locks it.
                tras[i].localScale = Vector3.zero;
                btns_daies[i].enabled = true;

                // A streak of -1 skips this lock, so with no claims slot 0 stays enabled even
                // while the timer is not ready.
                if (timer.IsReady == false && continuePeriods != -1)
                {
                    
                    btns_daies[i].enabled = false;
                    yellows[i].localScale = Vector3.zero;
                }
            }
            else
            {
                btns_daies[i].enabled = false;
                tras[i].localScale = Vector3.zero;
                yellows[i].localScale = Vector3.zero;
                
            }
        }

        if (timer.IsReady == false)
        {
            // The loop starts at 1, so slot 0 keeps the state set above. This pass clears
            // interactable, whereas the loop above toggled enabled.
            for (int i = 1; i < btns_daies.Length; i++)
            {
                yellows[i].localScale = Vector3.zero;
                btns_daies[i].interactable = false;
            }

        }
    }
    public override void OnEnter(ZendaRa.BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
        ButtonRefs();
    }

    public override void OnExit(ZendaRa.BaseContext context)
    {
        base.OnExit(context);
        Destroy(gameObject);
    }

    public override void OnPause(ZendaRa.BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnResume(ZendaRa.BaseContext context)
    {
        base.OnResume(context);
    }
    private void GetElements()
    {
        m_transform = transform;
        // The close button is looked up by its path under the box child.
        btn_close = m_transform.Find("box/Button_close").GetComponent<Button>();

        var daylist = StrategyGameData.Instance.signInDataList;


        day1 = btns_daies[0];
        day2 = btns_daies[1];
        day3 = btns_daies[2];
        day4 = btns_daies[3];
        day5 = btns_daies[4];
        day6 = btns_daies[5];
        day7 = btns_daies[6];

        mask1 = tras[0];
        mask2 = tras[1];
        mask3 = tras[2];
        mask4 = tras[3];
        mask5 = tras[4];
        mask6 = tras[5];
        mask7 = tras[6];

        yellow1 = yellows[0];
        yellow2 = yellows[1];
        yellow3 = yellows[2];
        yellow4 = yellows[3];
        yellow5 = yellows[4];
        yellow6 = yellows[5];
        yellow7 = yellows[6];

        for (int i = 0; i < btns_daies.Length; i++)
        {
            var day = btns_daies[i].transform.Find("Text_day").GetComponent<Text>();
            // The localization key is built from the slot index: slot 0 gives "10" + "07" =
            // "1007", and slot 6 gives "1013".
            day.text = LTLocalization.GetText("10"+(i+7).ToString("D2"));

            if (daylist[i].diamondCount!=-1)
            {
                btns_daies[i].transform.Find("Text_coin").GetComponent<Text>().text = "x" + daylist[i].diamondCount;
            }
            // Gold is written after diamonds into the same Text_coin label, so a row with both
            // counts set shows the gold count. A row with both at -1 keeps the prefab's text.
            if (daylist[i].goldCount!=-1)
            {
                btns_daies[i].transform.Find("Text_coin").GetComponent<Text>().text = "x" + daylist[i].goldCount;
            }
        }
        // Closing plays the click tone and pops the top context from ContextManager.
        btn_close.onClick.AddListener(
            () =>
            {
                AudioManager.Instance.PlayTone("UI_Click");
                Singleton<ContextManager>.Instance.Pop();
            });
    }
}
