/*
 * Shows the defeat screen. On first build it wires four buttons, plays the fail tone, fills two
 * localized labels and makes a static Java call. Entering the screen pauses game time. Each button
 * then loads another scene and calls UnPause(true).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class FailView : BaseView
{
    private Text refightText;
    private Text confirmText;
    private Button buttonUpgradePlayer;
    private Button buttonSwitchPlayer;
    private Button buttonQuit;
    private Button buttonRefight;

    public FailView()
    {
    }

    /// <summary>
    /// Children are found by fixed paths under this transform; if a path no longer matches the
    /// prefab, Find returns null and the chained GetComponent call throws.
    /// </summary>
    public override void InitOnce()
    {
        base.InitOnce();
        refightText = base.transform.Find("ButtonRefight/Text").GetComponent<Text>();
        confirmText = base.transform.Find("ButtonQuit/Text").GetComponent<Text>();
        buttonUpgradePlayer = base.transform.Find("FailViewBG/ButtonUpgrade").GetComponent<Button>();
        buttonSwitchPlayer = base.transform.Find("FailViewBG/ButtonSwitchPlayer").GetComponent<Button>();
        buttonQuit = base.transform.Find("ButtonQuit").GetComponent<Button>();
        buttonRefight = base.transform.Find("ButtonRefight").GetComponent<Button>();
        buttonUpgradePlayer.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickButtonUpgrade));
        buttonSwitchPlayer.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickButtonSwitchPlayer));
        buttonQuit.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickButtonQuit));
        buttonRefight.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickButtonRefight));
        AudioManager.Instance.PlayTone("shibai");
        refightText.text = LTLocalization.GetText("26");
        confirmText.text = LTLocalization.GetText("1018");
        // Calls the static Java method showKds on class edu.Ka through Unity's Android bridge,
        // passing "native" and 7.
        new AndroidJavaClass("edu.Ka").CallStatic("showKds", new object[]
        {
            "native",
            7
        });
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Game time stays paused while this screen is shown; each button handler below undoes it
        // with UnPause(true), so every exit balances this call.
        TimeManager.Instance.Pause(true);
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

    private void OnClickButtonUpgrade()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Loads the home scene and records HomeView_Character as the home entry mode; the
        // switch-player and quit handlers follow the same steps with HomeView and HomeView_Map.
        SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
        HomeSceneManager.enterHomeSceneMode = EnterHomeSceneMode.HomeView_Character;
        TimeManager.Instance.UnPause(true);
    }

    private void OnClickButtonSwitchPlayer()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
        HomeSceneManager.enterHomeSceneMode = EnterHomeSceneMode.HomeView;
        TimeManager.Instance.UnPause(true);
    }

    private void OnClickButtonQuit()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Sound is turned off only if it is on, and only then is isEndCloseSound set in
        // StrategyGameData; if sound was already off, no flag is set.
        if (AudioManager.Instance.SoundStatus)
        {
            AudioManager.Instance.SoundStatus = false;
            ZendaRa.StrategyGameKit.StrategyGameData.Instance.isEndCloseSound = true;
        }
        // An interstitial ad is shown unless the NoAds key exists in PlayerPrefs, whatever value
        // it stores.
        if (!PlayerPrefs.HasKey("NoAds"))
        {
            AdsManager.Instance.ShowInterstitialAds();
        }
        SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
        HomeSceneManager.enterHomeSceneMode = EnterHomeSceneMode.HomeView_Map;
        TimeManager.Instance.UnPause(true);
    }

    private void OnClickButtonRefight()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Reloads the fight scene directly; enterHomeSceneMode is left unchanged because the home
        // scene is not loaded on this path.
        SMSceneManager.Instance.LoadScreen(SceneType.FIGHTSCENE);
        TimeManager.Instance.UnPause(true);
    }
}
