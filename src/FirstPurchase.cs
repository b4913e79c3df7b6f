/*
 * Shows a first-purchase offer screen that lists the gold and diamond reward, starts a paid
 * purchase through an Android Java class, and grants the reward when Success is called with a
 * matching id. InitOnce wires the buttons once, and the OnEnter, OnPause, OnExit and OnResume
 * overrides toggle the object's visibility as the context stack changes. Both Success and the
 * close button leave by popping the current context.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class FirstPurchase : BaseView
{
    Button closeBtn;
    Text goldText;
    Text diamondText;

    IapProduct iapProduct;

    public static FirstPurchase Instance;//充值相关

    Button FirPurchaseBtn;//充值首领奖励 大量钻石

    public bool test;
    public int firstbuyprice;
    void OnEnable()
    {

    }
    private void OnDisable()
    {

    }

    public void Success(string id)
    {
        // Either id grants the same reward, which is always read from the "9999" entry of the
        // first-purchase config.
        if (id.Equals("9999") || id.Equals("首充礼包"))
        {
            ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.Diamond += ZendaRa.StrategyGameKit.StrategyGameData.Instance.firstPurchaseDataConfig.FirstPurchaseDataDictionary["9999"].diamond;
            ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.Gold += ZendaRa.StrategyGameKit.StrategyGameData.Instance.firstPurchaseDataConfig.FirstPurchaseDataDictionary["9999"].gold;
            // Stores the completion flag and the no-ads flag in PlayerPrefs; any other id skips
            // this but still pops the screen.
            PlayerPrefs.SetString(KeyCenter.FIRST_PURCHASE_IS_OVER, "1");
            PlayerPrefs.SetInt("NoAds", 1);
        }
        Singleton<ContextManager>.Instance.Pop();
    }

    private void Init()
    {
        closeBtn = transform.Find("BG/button_close").GetComponent<Button>();
        goldText = transform.Find("BG/gold/Text").GetComponent<Text>();
        diamondText = transform.Find("BG/diamond/Text").GetComponent<Text>();
        // The labels are filled only when the IAP product table has "9999", though the amounts
        // come from the first-purchase config.
        if (ZendaRaData.Instance.iapProductDataDictionary.ContainsKey("9999"))
        {
            goldText.text = ZendaRa.StrategyGameKit.StrategyGameData.Instance.firstPurchaseDataConfig.FirstPurchaseDataDictionary["9999"].gold + "";
            diamondText.text = ZendaRa.StrategyGameKit.StrategyGameData.Instance.firstPurchaseDataConfig.FirstPurchaseDataDictionary["9999"].diamond + "";
        }

        FirPurchaseBtn = transform.Find("BG/Button").GetComponent<Button>();

        // test is cleared right here, so firstbuyprice is set to 600.
        test = false;
        if (test)
        {
            firstbuyprice = 1;
        }
        else
        {
            firstbuyprice = 600;
        }
        FirPurchaseBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            PlayerPrefs.SetString("isfirstpurchase", "true");
            AndroidJavaClass Comm = new AndroidJavaClass("edu.vivo.Comm");
            // Passes the product label, the price, this object's name and the method name
            // "Success" to the Java static payWithSuc.
            Comm.CallStatic("payWithSuc", "首充礼包", firstbuyprice, "首充礼包", name, "Success");
        });
    }

    private void Register()
    {
        closeBtn.onClick.AddListener(OnClickClose);
    }

    private void OnClickClose()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Pop();
    }


    public override void InitOnce()
    {
        Init();
        Register();
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // The view is shown on enter and resume and hidden on pause and exit.
        gameObject.SetActive(true);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        gameObject.SetActive(false);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        gameObject.SetActive(true);
    }


    void awake()
    {
        Instance = this;
    }
}
