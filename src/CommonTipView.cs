/*
 * A generic popup driven by the context stack. InitOnce finds the child widgets, wires the buttons
 * and sets localized labels. OnEnter reads CommonTipContext.Instance rather than its argument, to
 * choose between the confirm and watch-ads buttons and to fill the message. Confirm pushes a
 * follow-up view chosen by the flags. Cancel and the ad callback pop the tip, and OnResume pops it
 * too, so coming back from a pushed view closes it.
 */
using UnityEngine;
using DG.Tweening;
using ZendaRa;

/// <summary>
/// 通用tip界面
/// </summary>
public class CommonTipView : BaseView
{
    /// <summary>
    /// 提示的文本
    /// </summary>
    UnityEngine.UI.Text describeText;

    /// <summary>
    /// 取消按钮的文本
    /// </summary>
    UnityEngine.UI.Text cancelText;

    /// <summary>
    /// 确定按钮的文本
    /// </summary>
    UnityEngine.UI.Text confirmText;

    /// <summary>
    /// 取消按钮
    /// </summary>
    UnityEngine.UI.Button cancelBtn;

    /// <summary>
    /// 确定按钮
    /// </summary>
    UnityEngine.UI.Button confirmBtn;

    /// <summary>
    /// 看广告按钮
    /// </summary>
    ButtonWatchAds watchAdsBtn;


    /// <summary>
    /// 初始化
    /// </summary>
    public override void InitOnce()
    {
        base.InitOnce();

        // These paths must match the prefab hierarchy; Find returns null for a wrong path and the
        // GetComponent call then fails.
        describeText = transform.Find("bg/bg/decribe").GetComponent<UnityEngine.UI.Text>();
        cancelBtn = transform.Find("bg/Button_cancel").GetComponent<UnityEngine.UI.Button>();
        confirmBtn = transform.Find("bg/Button_confirm").GetComponent<UnityEngine.UI.Button>();
        cancelText = transform.Find("bg/Button_cancel/Text (1)").GetComponent<UnityEngine.UI.Text>();
        confirmText = transform.Find("bg/Button_confirm/Text (1)").GetComponent<UnityEngine.UI.Text>();
        watchAdsBtn = transform.Find("bg/Button_ads").GetComponent<ButtonWatchAds>();

        // Needs to come after the lookups above, since it registers on those buttons.
        AddListener();

        // Both labels are fixed localization keys, so they are set once here rather than on every
        // enter.
        cancelText.text = LTLocalization.GetText("1019");
        confirmText.text = LTLocalization.GetText("1018");
    }

    /// <summary>
    /// 层级进入
    /// </summary>
    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
        // Exactly one of the confirm and watch-ads buttons is visible; the cancel button is never
        // toggled.
        if (CommonTipContext.Instance.isWatchAds)
        {
            confirmBtn.gameObject.SetActive(false);
            watchAdsBtn.gameObject.SetActive(true);
        }
        else
        {
            confirmBtn.gameObject.SetActive(true);
            watchAdsBtn.gameObject.SetActive(false);
        }
        // The context holds a key, not text; the shown string comes from LTLocalization.
        describeText.text = LTLocalization.GetText(CommonTipContext.Instance.textKey);
    }

    /// <summary>
    /// 暂停层级上方层级出现时，此层级的相关操作
    /// </summary>
    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
        // Hidden while another view is on top; OnResume shows it again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭层级
    /// </summary>
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 恢复层级
    /// </summary>
    public override void OnResume(BaseContext context)
    {
        // Once a view pushed by confirm closes and this one resumes, it pops itself at once, so
        // the tip doesn't linger behind the follow-up view.
        base.OnResume(context);
        gameObject.SetActive(true);

        //关闭当前层级
        Singleton<ContextManager>.Instance.Pop();
    }

    void GetElements()
    {
        
    }

    void AddListener()
    {
        confirmBtn.onClick.AddListener(OnClickConfirm);
        cancelBtn.onClick.AddListener(OnClickClose);
        // The ad button gets the same label key and WatchAdsReturn as its callback.
        watchAdsBtn.Init("1018", WatchAdsReturn);
    }

    /// <summary>
    /// 看广告界面关闭回调
    /// </summary>
    void WatchAdsReturn()
    {
        Singleton<ContextManager>.Instance.Pop();
    }

    void OnClickConfirm()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // With no flag set, confirm opens the activity view; each flag pushes only its own view.
        if (!CommonTipContext.Instance.isWatchAds && !CommonTipContext.Instance.isBuyDiamond && !CommonTipContext.Instance.isEndlessAccounts)//通过游戏首页宝藏里的男人头跳转，跳转到活动界面
        {
            Singleton<ContextManager>.Instance.Push(new AcitivityContext());
        }
        // The flags are tested one after another, not as alternatives. With both isEndlessAccounts
        // and isBuyDiamond set, StatsContext and then BuyCoinContext are pushed. With only
        // isWatchAds set, nothing is pushed, and the confirm button is hidden then anyway.
        if (CommonTipContext.Instance.isEndlessAccounts)//金币不足通用界面
        {
            Singleton<ContextManager>.Instance.Push(new StatsContext());
        } 
        if (CommonTipContext.Instance.isBuyDiamond)//购买钻石
        {
            Singleton<ContextManager>.Instance.Push(new BuyCoinContext());
        }
    }

    void OnClickClose()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Pop();
    }
}
