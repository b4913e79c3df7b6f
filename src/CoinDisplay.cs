/*
 * Shows the profile's gold total in coinText and pushes an AcitivityContext screen when coinBtn is
 * clicked. The label is redrawn on enable, on Start and on each goldRefreshEvent while the object
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class CoinDisplay : MonoBehaviour {
    public Text coinText;
    public Button coinBtn;
    void Start ()
    {
        Refresh(0);
        // Clears listeners added in code first, so repeated setup leaves a single click handler.
        coinBtn.onClick.RemoveAllListeners();
        coinBtn.onClick.AddListener(OnCoinButtonClick);
    }
    void OnCoinButtonClick()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Push(new AcitivityContext());
    }
    public void Refresh(int gap)
    {
        if (coinText != null)
        {
            coinText.text = StrategyGameData.Instance.profile.Gold.ToString();
        }
    }
    void OnEnable()
    {
        Refresh(0);
        StrategyGameData.Instance.profile.goldRefreshEvent += Refresh;
    }
    void OnDisable()
    {
        // Unsubscribing is skipped when StrategyGameData.Instance is already null.
        if (StrategyGameData.Instance != null)
        {
            StrategyGameData.Instance.profile.goldRefreshEvent -= Refresh;
        }
    }

}
