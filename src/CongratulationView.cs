/*
 * Reward popup. OnEnter reads the latest CongratulationContext.Instance, picks one of three
 * sprites by image name, shows the gold amount and reveals the panel. Both the close and the
 * confirm buttons pop the context stack, and OnExit only hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class CongratulationView : BaseView
{
    private Button buttonReturn;
    private Text describeText;
    private Text confirmText;
    private Button confirmBtn;

    private Image goldImg;

    private void InitCongratulationViewOnce()
    {
        buttonReturn = transform.Find("bg/Button_close").GetComponent<Button>();
        describeText = transform.Find("bg/gold/Image/Text").GetComponent<Text>();
        confirmBtn = transform.Find("bg/Button").GetComponent<Button>();
        confirmText = transform.Find("bg/Button/Text (1)").GetComponent<Text>();
        goldImg = transform.Find("bg/gold/gold1").GetComponent<Image>();
        confirmText.text = LTLocalization.GetText("1018");
    }

    private void Register()
    {
        buttonReturn.onClick.AddListener(OnClickButtonReturn);
        confirmBtn.onClick.AddListener(OnClickButtonReturn);
    }

    public override void InitOnce()
    {
        InitCongratulationViewOnce();
        Register();
    }


    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        string imageName = CongratulationContext.Instance.imageName;
        // gold1, gold2 and gold3 map to sprite indexes 0, 1 and 2; any other name keeps the sprite
        // already on the image.
        switch(imageName)
        {
            case "gold1":
                goldImg.sprite = WiardGameData.Instance.UISpriteArray.CongratulationViewArray[0];
                break;
            case "gold2":
                goldImg.sprite = WiardGameData.Instance.UISpriteArray.CongratulationViewArray[1];
                break;
            case "gold3":
                goldImg.sprite = WiardGameData.Instance.UISpriteArray.CongratulationViewArray[2];
                break;
        }
        // The image is resized to the chosen sprite, and goldNum is shown as plain digits, so 500
        // becomes "500".
        goldImg.SetNativeSize();
        describeText.text = CongratulationContext.Instance.goldNum+ string.Empty;
        // Each time the popup opens, the return type on the confirm view's static instance is set
        // to NormalBuy.
        AcitivityConfirmView.Instance.returnType = ReturnType.NormalBuy;
        this.gameObject.SetActive(true);
    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        this.gameObject.SetActive(false);
    }
    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }
    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    private void OnClickButtonReturn()
    {
        Singleton<ContextManager>.Instance.Pop();
    }
}
