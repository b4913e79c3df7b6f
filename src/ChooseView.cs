/*
 * Mode selection screen driven by the context stack. InitOnce finds the buttons and texts, then
 * binds the click handlers. OnEnter shows the view and, when the home scene was entered in map
 * mode, immediately pushes the map context. The quick button pushes the map in main mission mode,
 * the endless button loads the fight scene in endless mode, and return pops this view, whose
 * OnExit destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class ChooseView : BaseView
{
    private Button buttonReturn;
    private Button buttonQuick;
    private Button buttonEndless;
    private Button buttonGoogle;
    private Text googleText;
    private Text highScore;
    private Text high;
    private GameObject qucikModeObj;
    private GameObject EndlessModeObj;
    private Text endReward;
    private Text norReward;


    private void InitChooseViewOnce()
    {
        buttonReturn = transform.Find("return").GetComponent<Button>();
        buttonQuick = transform.Find("ButtonPanel/ButtonQuick").GetComponent<Button>();
        buttonEndless = transform.Find("ButtonPanel/ButtonEndless").GetComponent<Button>();
        buttonGoogle = transform.Find("ButtonGoogle").GetComponent<Button>();

        // The Google button is hidden here, though Register still binds its handler.
        buttonGoogle.gameObject.active = false;

        googleText = transform.Find("ButtonGoogle/Text").GetComponent<Text>();
        highScore = transform.Find("ButtonPanel/ButtonEndless/Text (1)").GetComponent<Text>();
        high = transform.Find("ButtonPanel/ButtonEndless/Text (2)").GetComponent<Text>();

        endReward = transform.Find("ButtonPanel/ButtonQuick/Textgold").GetComponent<Text>();
        norReward = transform.Find("ButtonPanel/ButtonEndless/Textdiamond").GetComponent<Text>();

        qucikModeObj = transform.Find("ButtonPanel/ButtonQuick/Image").gameObject;
        EndlessModeObj = transform.Find("ButtonPanel/ButtonEndless/Image").gameObject;

        // The best score is read from the PlayerPrefs key HighScore; with no saved value the label
        // shows 0.
        if (PlayerPrefs.HasKey("HighScore"))
        {
            high.text = PlayerPrefs.GetInt("HighScore").ToString();
        }
        else
        {
            high.text = "0";
        }
    }

    private void Register()
    {
        buttonReturn.onClick.AddListener(OnClickButtonReturn);
        buttonQuick.onClick.AddListener(OnClickButtonQuick);
        buttonEndless.onClick.AddListener(OnClickButtonEndless);
        buttonGoogle.onClick.AddListener(OnClickButtonGoogle);
    }

    /// <summary>
    /// Lookups must run before Register, which adds listeners to the buttons found there.
    /// </summary>
    public override void InitOnce()
    {
        InitChooseViewOnce();
        Register();
    }


    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        this.gameObject.SetActive(true);
        // In map entry mode the map context is pushed as soon as this view is entered.
        if (HomeSceneManager.enterHomeSceneMode == EnterHomeSceneMode.HomeView_Map)
        {
            Singleton<ContextManager>.Instance.Push(new MapContext());
        }
    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        Object.Destroy(this.gameObject);
    }
    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        // Pause and resume only toggle visibility, while exit destroys the object.
        this.gameObject.SetActive(false);
    }
    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        this.gameObject.SetActive(true);
    }

    private void OnClickButtonReturn()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Pop();
    }

    private void OnClickButtonQuick()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Push(new MapContext());
        // The game mode is set after the push and before the Java static call.
        ZendaRa.StrategyGameKit.StrategyGameData.Instance.currentGameMode = GameMode.MainMission;

        AndroidJavaClass jc = new AndroidJavaClass("edu.Ka");
        jc.CallStatic("showKds", new object[] { "native", 4 });
    }

    private void OnClickButtonEndless()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // The mode is written before the scene load is requested.
        ZendaRa.StrategyGameKit.StrategyGameData.Instance.currentGameMode = GameMode.Endless;
        SMSceneManager.Instance.LoadScreen(SceneType.FIGHTSCENE);
    }

    private void OnClickButtonGoogle()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Any exception from the Java call, such as a missing class or method, is caught and only
        // logged.
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.ralvelio.MotoHillBikeRacing.AddMoreGame");
            jc.CallStatic("JumpLeisureSubject", new object[] { });
        }
        catch
        {
            Debug.Log("====> ChooseView.OnClickButtonGoogle===没找到JumpLeisureSubject");
        }
    }
}
