/*
 * Shows the profile's diamond count and opens the buy-diamond view on click. Refresh is subscribed
 * to profile.diamondRefreshEvent only while the component is enabled. Its gap argument doesn't
 * change what is displayed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

/// <summary>
/// Placed on Gold Display
/// </summary>
public class DiamondDisplay : MonoBehaviour
{
    public Text diamondText;
    public Button diamondBtn;

    // Use this for initialization
    void Start()
    {
        Refresh(0);

        // Clearing first leaves this one handler on the button, including removing any set up in
        // the inspector.
        diamondBtn.onClick.RemoveAllListeners();
        diamondBtn.onClick.AddListener(OnDiamondButtonClick);
    }

    /// <summary>
    /// 进入购买钻石界面
    /// </summary>
    void OnDiamondButtonClick()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Push(new BuyCoinContext());
    }

    public void Refresh(int gap)
    {
        if (diamondText != null)
            diamondText.text = StrategyGameData.Instance.profile.Diamond.ToString();
        if (gap > 0)
        {
        }
    }

    void OnEnable()
    {
        Refresh(0);
        // Each enable adds one subscription and each disable removes one, so they stay paired.
        StrategyGameData.Instance.profile.diamondRefreshEvent += this.Refresh;
    }

    void OnDisable()
    {
        // Unsubscribing is skipped when StrategyGameData.Instance is null, since the profile can't
        // be reached then.
        if (StrategyGameData.Instance != null)
            StrategyGameData.Instance.profile.diamondRefreshEvent -= this.Refresh;
    }
}
