/*
 * Animates the gold counter from an old value to a new one after Play, showing a +/− tip through
 * HUDText and playing the "BeBig" animator state. Update advances a timer every frame. For the
 * first 0.5 s the number eases toward the target; after that it snaps to the profile's gold, and
 * the tip hides after 0.7 s. Init sets the displayed value with no animation.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine.UI;

public class GoldPanel : MonoBehaviour
{
    public Text goldText;

    public HUDText tip; //声明Hud文本组件
    float oldGold; //之前的金币
    float newGold; //现在的金币
    int oldGoldInt; //之前的gold,用作格式化显示
    int newGoldInt; //现在的gold

    float time; //计时
    bool play; //播放效果
    int cost; //花费
    float delta;//每次增加量

    public Animator goldAnimator; //动画控制器

    /// <summary>
    /// 播放数字变化动画
    /// </summary>
    /// <param name="oldGold"></param>
    /// <param name="newGold"></param>
    public void Play(int oldGold, int newGold)
    {
        //设置初始值
        this.oldGold = oldGold;
        this.newGold = newGold;
        oldGoldInt = oldGold;
        // Signed: negative when gold is spent. Only the path for large balances uses it.
        cost = newGold - oldGold;
        delta = 0f;

        tip.gameObject.SetActive(true);
        //新金币大于旧金币，绿色的+
        if (newGold > oldGold)
        {
            // Gains use font 0 and controller 0, losses use font 0 and controller 1. Passing
            // singleton true clears earlier tips first.
            tip.Add("+" + (newGold - oldGold), 0, 0, 3f, true);
        }
        else //旧金币大于新金币，展示-
        {
            tip.Add("-" + (oldGold - newGold), 0, 1, 3f, true);
        }
        //改变数值
        goldAnimator.Play("BeBig");
        // Resetting the timer makes the 0.5 s and 0.7 s thresholds count from this call.
        time = 0f;
        play = true;
    }

    private void Awake()
    {
        tip.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void Init()
    {
        newGoldInt = StrategyGameData.Instance.profile.Gold;
        newGold = newGoldInt * 1f;
        oldGold = newGold;
        goldText.text = StrategyGameData.Instance.profile.Gold + "";
    }

    void Update()
    {

        time += Time.deltaTime;

        if (play) //如果播放数字改变特效
        {
            //金币播放时间在增加到阈值1后，变化和末态一样
            if (time > 0.5f)
            {
                oldGold = newGold;
                // After 0.5 s the display shows profile.Gold rather than newGold, so the final
                // number always matches the profile.
                oldGoldInt = StrategyGameData.Instance.profile.Gold;
                goldText.text = oldGoldInt + "";
                // Play goes on settling until 0.7s, then hides the tip.
                if (time > 0.7f)
                {
                    tip.gameObject.SetActive(false);
                    play = false;
                }
            }
            else //没有完全增加结束的时候
            {
                //如果金币小于999999
                if (StrategyGameData.Instance.profile.Gold < 999999)
                {
                    // The remaining gap shrinks by 10% per frame, which depends on frame rate.
                    // From 100 toward 200, frames show 110, then 119. The snap after 0.5 s covers
                    // whatever is left.
                    oldGold = Mathf.Lerp(oldGold, newGold, 0.1f);
                    oldGoldInt = (int)oldGold;
                    goldText.text = oldGoldInt + "";
                    tip.gameObject.SetActive(true);
                }
                else //大于999999的时候
                {
                    // For large balances the count is linear: each frame adds cost·deltaTime/0.5,
                    // so delta reaches about cost by 0.5 s. The shown value then runs from
                    // Gold−cost up to Gold. A cost of 500 at 60 fps adds about 16.7 per frame.
                    delta += cost / (0.5f / Time.deltaTime);
                    oldGoldInt = (int)(StrategyGameData.Instance.profile.Gold - cost + delta);
                    goldText.text = oldGoldInt + "";
                    tip.gameObject.SetActive(true);
                }
            }
        }
    }
}
