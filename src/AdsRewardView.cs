/*
 * Dialog offering 5 diamonds for watching a video ad. The confirm button asks an Android Java
 * class to show a video, passing a string made of this object's name, the callback method
 * ZjzAdsFinised and the tag that method expects. The reward runs through adsFinshed, reached
 * either from that callback or from the WATCHADS_END event, which is subscribed only while the
 * object is enabled.
 */
using System;
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine.UI;


/// <summary>
/// Ads reward context.
/// </summary>
public class AdsRewardContext : BaseContext
{
	public AdsRewardContext() : base(Singleton<UIManager>.Instance.GetUIType("AdsRewardView"))
	{

    }
}


/// <summary>
/// 看广告并领钻石的窗口，该界面继承BaseView
/// </summary>
public class AdsRewardView : BaseView
{
    private Button yes;
    private Button no;
    private Button tickCheck;

    void OnEnable()
    {
        XJEventManager.Instance.AddListener(XJEventType.WATCHADS_END, adsFinshed);
    }

    void OnDisable()
    {
        XJEventManager.Instance.RemoveListener(XJEventType.WATCHADS_END, adsFinshed);
    }

    public override void InitOnce()
    {
        yes = transform.Find("bg/Button_confirm").GetComponent<Button>();
        no = transform.Find("bg/Button_cancel").GetComponent<Button>();

        yes.onClick.AddListener(()=> {
            AudioManager.Instance.PlayTone("UI_Click");
            AndroidJavaClass tempClass = new AndroidJavaClass("edu.Ka");
            tempClass.CallStatic("showKds", "video", 5, this.name + ",ZjzAdsFinised,zjzfreegems");
        });
        no.onClick.AddListener(() => {
            AudioManager.Instance.PlayTone("UI_Click");
            Singleton<ContextManager>.Instance.Pop();
        });
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        this.gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        Destroy(this.gameObject);
    }


    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }


    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    void adsFinshed(object sender, System.EventArgs arg)
    {
        // Records when the reward was taken, then credits 5 diamonds and pops the dialog.
        PlayerPrefs.SetInt("stampKey", TimeManager.Instance.TimeStamp);
        StrategyGameData.Instance.profile.Diamond += 5;
        Singleton<ContextManager>.Instance.Pop();
    }

    public void ZjzAdsFinised(string re)
    {
        Debug.Log("====> AdsRewardView.ZjzAdsFinised==" + re);

        // Only an exact match of the tag passed in InitOnce grants the reward. Strings containing
        // "adfail" show a toast, and any other string does nothing.
        if (re.Equals("zjzfreegems"))
        {
            // adsFinshed ignores both the sender and the event arguments.
            adsFinshed("11",null);
            return;
        }

        if (re.Contains("adfail"))
        {
            AndroidJavaClass tempClass = new AndroidJavaClass("edu.Ka");
            tempClass.CallStatic("toast", "暂无广告");
            return;
        }

    }


}
