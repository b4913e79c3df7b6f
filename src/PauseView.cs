/*
 * Pause screen that stops game time while its context is on the stack and restarts it in OnExit.
 * Resume pops the context, so unpausing goes through OnExit.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

/// <summary>
/// 战斗暂停界面：打开时暂停游戏时间，继续则关闭界面恢复时间，退出则回到主场景
/// </summary>
public class PauseView : BaseView
{
    private Button buttonResume;
    private Button buttonQuit;

    public override void InitOnce()
    {
        base.InitOnce();
        buttonResume = transform.Find("bg/ButtonResume").GetComponent<Button>();
        buttonQuit = transform.Find("bg/ButtonQuit").GetComponent<Button>();
        buttonResume.onClick.AddListener(OnClickButtonResume);
        buttonQuit.onClick.AddListener(OnClickButtonQuit);
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
        TimeManager.Instance.Pause(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
        TimeManager.Instance.UnPause(true);
    }

    private void OnClickButtonResume()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Pop();
    }

    private void OnClickButtonQuit()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Quit loads the home scene without popping this context, so time is unpaused here first.
        TimeManager.Instance.UnPause(true);
        SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
    }
}
