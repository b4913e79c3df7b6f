/*
 * Carries the options for one CommonTipView popup: a localization key for the message, plus flags
 * for the ad button, endless accounts and diamond purchase. The constructor stores itself in the
 * static Instance, which the view reads, so the context constructed last is the one the view
 * shows.
 */
using ZendaRa;

/// <summary>
/// 通用tip界面的上下文
/// </summary>
public class CommonTipContext : BaseContext
{
    public static CommonTipContext Instance;

    /// <summary>
    /// 提示文本的key
    /// </summary>
    public string textKey;

    /// <summary>
    /// 是否显示看广告按钮
    /// </summary>
    public bool isWatchAds;

    /// <summary>
    /// When set, confirming the tip pushes StatsContext.
    /// </summary>
    public bool isEndlessAccounts;

    /// <summary>
    /// 是否购买钻石
    /// </summary>
    public bool isBuyDiamond;

    public CommonTipContext(string textKey, bool isWatchAds = false, bool isEndlessAccounts = false, bool isBuyDiamond = false)
        : base(Singleton<UIManager>.Instance.GetUIType("CommonTipView"))
    {
        Instance = this;
        this.textKey = textKey;
        this.isWatchAds = isWatchAds;
        this.isBuyDiamond = isBuyDiamond;
        this.isEndlessAccounts = isEndlessAccounts;
    }
}
