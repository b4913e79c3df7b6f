/*
 * Victory screen shown after a stage is cleared. OnEnter pauses game time and advances the saved
 * main mission progress. InitOnce finds the widgets, grants the stage's gold award, wires the
 * buttons and may post a guide event. The double reward is paid by GetDoubleReward, reached from
 * the WATCHADS_END event or from the ZjzDoubleRewardSuccess video callback. Confirm leads to
 * OnClickQuit, either directly or after a video whose callback is ZjzOnClickQuit; OnClickQuit
 * loads the home scene and unpauses time.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;
using UnityEngine.UI;
using ZendaRa;
using System.Collections.Generic;

public class WinView : BaseView
{

    private Button doubleRewardBtn;
    private Button confirmBtn;
    private Text describeText;
    private Text coinNumberText;
    private Text doubleRewardText;
    private Text confirmText;

    private string currentStageId;
    private List<StageData> stageDataList;

    void OnEnable()
    {
        XJEventManager.Instance.AddListener(XJEventType.WATCHADS_END, GetDoubleReward);
    }

    void OnDisable()
    {
        XJEventManager.Instance.RemoveListener(XJEventType.WATCHADS_END, GetDoubleReward);
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        TimeManager.Instance.Pause(true);
        string progressStageId = StrategyGameData.Instance.profile.MainMissionProgress;
        int currentProgress = int.Parse(progressStageId);
        // Progress moves only when the cleared stage is the progress stage, so replaying an
        // earlier stage leaves it alone. For example, progress "1002" with currentStageId "1002"
        // and next id "1003" becomes "1003". Both ids must parse as integers.
        if (int.Parse(StrategyGameData.Instance.currentStageId) == currentProgress)
        {
            // A next id of "-1" marks the last stage: progress stays on it and the
            // "ClearanceStage" pref is set to 1.
            if (StrategyGameData.Instance.stageDataConfig.stageDataDictionary[progressStageId].nextStageId == "-1")
            {
                StrategyGameData.Instance.profile.MainMissionProgress = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[progressStageId].id;
                PlayerPrefs.SetInt("ClearanceStage", 1);
                return;
            }
            StrategyGameData.Instance.profile.MainMissionProgress = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[progressStageId].nextStageId;
        }

       
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }


    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }


    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void InitOnce()
    {
        base.InitOnce();

        
        doubleRewardBtn = transform.Find("WinViewBG/ButtonWatchADs").GetComponent<Button>();
        confirmBtn = transform.Find("WinViewBG/ButtonQuit").GetComponent<Button>();
        describeText = transform.Find("WinViewBG/bg/Description").GetComponent<Text>();
        coinNumberText = transform.Find("WinViewBG/bg/CoinNum").GetComponent<Text>();
        doubleRewardText = transform.Find("WinViewBG/ButtonWatchADs/Text").GetComponent<Text>();
        confirmText = transform.Find("WinViewBG/ButtonQuit/Text").GetComponent<Text>();

        AudioManager.Instance.PlayTone("shengli");

        LanguageType language = LTLocalization.LanguageType;

        describeText.text = LTLocalization.GetText("1026");
        confirmText.text = LTLocalization.GetText("1018");

        confirmBtn.onClick.AddListener(ClickConfirm);
        doubleRewardBtn.onClick.AddListener(()=> {
            AudioManager.Instance.PlayTone("UI_Click");
            AndroidJavaClass tempClass = new AndroidJavaClass("edu.Ka");
            // The third argument names this object, the callback ZjzDoubleRewardSuccess and the
            // tag that callback checks.
            tempClass.CallStatic("showKds", "video", 13, this.name + ",ZjzDoubleRewardSuccess,doublereward");
        });

        // The int returned by static method b decides the double reward button: 0 hides it, any
        // other value shows it, and if the call throws the button is shown.
        try
        {
            AndroidJavaClass tempClass = new AndroidJavaClass("com.garrara.scjsdld1.vivo.a");

            int res = tempClass.CallStatic<int>("b");
            if (res == 0)
            {
                doubleRewardBtn.gameObject.active = false;
            }
            else
            {
                doubleRewardBtn.gameObject.active = true;
            }
        }
        catch
        {
            doubleRewardBtn.gameObject.active = true;
        }

        currentStageId = StrategyGameData.Instance.currentStageId;
        coinNumberText.text = "+" + StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward;
        // The award is credited once here; GetDoubleReward adds it a second time.
        StrategyGameData.Instance.profile.Gold += StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward;

        switch(currentStageId)
        { 
            // Stage 1001 breaks and still reaches the native ad call below, while 1002 and 1003
            // return before it. Other stages post no guide event.
            case "1001":
               XJEventManager.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("11006"));
               break;
            case "1002":
               XJEventManager.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("14006"));
                return;
            case "1003":
                XJEventManager.Instance.PostNotification(XJEventType.GUIDE_EVENT_START, this, new GuideEvent("17006"));
                return;
        }

        AndroidJavaClass temp = new AndroidJavaClass("edu.Ka");
        temp.CallStatic("showKds", "native", 6);

    }

    private void GetDoubleReward(object sender, System.EventArgs arg)
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Shows double the award but adds only one more, because the first was already given in
        // InitOnce. An award of 50 shows +100 and totals 100.
        coinNumberText.text = "+" + StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward * 2;
        StrategyGameData.Instance.profile.Gold += StrategyGameData.Instance.stageDataConfig.stageDataDictionary[currentStageId].goldAward;
        // Disabling the Button component stops further clicks, and the sprite is swapped to entry
        // 2 of the shared sprite array.
        doubleRewardBtn.GetComponent<Button>().enabled = false;
        doubleRewardBtn.GetComponent<Image>().sprite = WiardGameData.Instance.UISpriteArray.mySprites[2];

    }

    private void OnClickQuit()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        {
            // Sound is switched off only if it was on, and isEndCloseSound records that this
            // screen did it.
            if(AudioManager.Instance.SoundStatus)
            { 
                AudioManager.Instance.SoundStatus = false;
                StrategyGameData.Instance.isEndCloseSound = true;   
            }

            // Because of the break, only the first Warrior in the player team and the first Base
            // in the opposing team get 100000 blood.
            for (int i = 0; i < CharacterLoader.Instance.PlayerTeamList.Count; i++)
            {
                if (CharacterLoader.Instance.PlayerTeamList[i].CharacterData.selfType == CharacterType.Warrior)
                {
                    Character character;
                    character = CharacterLoader.Instance.PlayerTeamList[i];
                    character.MaxBlood = 100000;
                    character.Blood = 100000;
                    break;
                }
            }

            for (int i = 0; i < CharacterLoader.Instance.OpponentTeamList.Count; i++)
            {
                if (CharacterLoader.Instance.OpponentTeamList[i].CharacterData.selfType == CharacterType.Base)
                {
                    Character character;
                    character = CharacterLoader.Instance.OpponentTeamList[i];
                    character.MaxBlood = 100000;
                    character.Blood = 100000;
                    break;
                }
            }

            //广告
           if (!PlayerPrefs.HasKey("NoAds"))
            {
                // The interstitial is shown only when no "NoAds" key exists, whatever value such a
                // key holds.
                AdsManager.Instance.ShowInterstitialAds();
            }

            SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
            HomeSceneManager.enterHomeSceneMode = EnterHomeSceneMode.HomeView_Map;//退回主页
            // Undoes the Pause(true) made in OnEnter.
            TimeManager.Instance.UnPause(true);
        }
    }

    public void ZjzDoubleRewardSuccess(string re)
    {
        // Only the exact tag pays out. Strings containing "adfail" show a toast, and other strings
        // are ignored.
        if(re.Equals("doublereward"))
        {
            GetDoubleReward("11", null);
            return;
        }

        if (re.Contains("adfail"))
        {
            AndroidJavaClass tempClass = new AndroidJavaClass("edu.Ka");
            tempClass.CallStatic("toast", "暂无广告");
            return;
        }
    }

    private void ClickConfirm()
    {
        Debug.Log("====>WinView.ClickConfirm====" + int.Parse(currentStageId));

        // Stages from 1003 on query static method b first. A result of 0 or 3 quits at once; any
        // other value shows a video and leaves quitting to ZjzOnClickQuit. Lower stages quit
        // directly.
        if (int.Parse(currentStageId) >= 1003)
        {
          
            AndroidJavaClass temp = new AndroidJavaClass("com.garrara.scjsdld1.vivo.a");
            int va = temp.CallStatic<int>("b");
            if (va == 0 || va == 3)
            {
                OnClickQuit();
                return;
            }
            else
            {
                AndroidJavaClass tempClass = new AndroidJavaClass("edu.Ka");
                tempClass.CallStatic("showKds", "video", 13, this.name + ",ZjzOnClickQuit,000");
                return;
            }
        }

        OnClickQuit();
    }

    private void ZjzOnClickQuit(string re)
    {
        // The string is only logged, so any result of the video ends in the quit path.
        Debug.Log("====>WinView.ZjzOnClickQuit===" + re);
        OnClickQuit();
    }
}
