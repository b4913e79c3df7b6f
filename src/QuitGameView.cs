/*
 * Quit confirmation dialog that keeps a static Instance pointing at the live object from Awake
 * until OnDestroy. Confirm flushes PlayerPrefs and asks the application to quit; cancel pops the
 * context, and OnExit then destroys the object, which clears Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

/// <summary>
/// 退出游戏确认框：确定退出游戏，取消关闭确认框
/// </summary>
public class QuitGameView : BaseView
{
    public static QuitGameView Instance;
    private Button confirmBtn;
    private Button cancelBtn;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public override void InitOnce()
    {
        base.InitOnce();
        confirmBtn = transform.Find("bg/Button_confirm").GetComponent<Button>();
        cancelBtn = transform.Find("bg/Button_cancel").GetComponent<Button>();
        confirmBtn.onClick.AddListener(OnClickConfirm);
        cancelBtn.onClick.AddListener(OnClickCancel);
    }

    void OnClickConfirm()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Saved before quitting so values set since the last save are written to disk.
        PlayerPrefs.Save();
        Application.Quit();
    }

    void OnClickCancel()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        ContextManager.Instance.Pop();
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        Destroy(gameObject);
    }
}
