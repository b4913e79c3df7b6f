/*
 * Runs the in-battle HUD. On entry it builds one card per candidate character and skill, and every
 * frame it redraws the energy readouts. Game-result events decide the next screen. OnEnable
 * publishes the view through the static Instance and subscribes six handlers; OnDisable clears
 * Instance and unsubscribes them. Normal mode shows the normal panel and ends in the win or fail
 * screen. Endless mode shows the endless panel with its gold, diamond and counter texts and ends
 * in the stats screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class FightView : BaseView
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever the HUD is disabled.
    /// </summary>
    public static FightView Instance;
    private Button pauseBtn;
    private Button moveLeftBtn;
    private Button moveRightBtn;
    [HideInInspector]
    public List<string> fightCandidateList;
    [HideInInspector]
    public List<string> fightSkillCandidateList;
    private GameObject normalObj;
    private GameObject endlessObj;
    private Text energyText;
    private Text endlessEnergyText;
    private Text endlessGoldText;
    private Text endlessDiamondText;
    private Text endlessKillEnemyCount;
    private CircleCollider2D leftMoveCollider;
    private CircleCollider2D rightMoveCollider;
    private Transform parentTran;
    private Transform skillParentTran;
    [HideInInspector]
    public List<string> combatPlayerList;
    [HideInInspector]
    public List<string> combatSkillList;
    /// <summary>
    /// The builders are cleared and reused by LateUpdate instead of concatenating new strings every
    /// frame; 7 and 12 are only initial capacities and grow if exceeded.
    /// </summary>
    private StringBuilder energyTextText = new StringBuilder(7);
    private StringBuilder endlessKillEnemyCountText = new StringBuilder(12);
    /// <summary>
    /// Resolved once when the view object is constructed, so a later language change does not
    /// update this prefix.
    /// </summary>
    private string killText = LTLocalization.GetText("16") + ":   ";
    private Image magicBlood;
    /// <summary>
    /// Integer copy of the global maximum, cached in InitOnce; LateUpdate uses it in both the text
    /// and the bar fill every frame.
    /// </summary>
    private int energyMax;

    public FightView()
    {
    }

    private void OnEnable()
    {
        Instance = this;
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.GAME_WIN, new EventHandler(OnGameWin));
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.BASE_IS_BEING_ATTACK, new EventHandler(OnBaseAttack));
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.GAME_FAIL, new EventHandler(OnGameFail));
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHANGE_DIAMOND, new EventHandler(OnDiamondChange));
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHANGE_GOLD, new EventHandler(OnGoldChange));
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHARACTER_DEAD, new EventHandler(OnCharacterDead));
    }

    private void OnDisable()
    {
        Instance = null;
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GAME_WIN, new EventHandler(OnGameWin));
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.BASE_IS_BEING_ATTACK, new EventHandler(OnBaseAttack));
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GAME_FAIL, new EventHandler(OnGameFail));
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHANGE_DIAMOND, new EventHandler(OnDiamondChange));
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHANGE_GOLD, new EventHandler(OnGoldChange));
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHARACTER_DEAD, new EventHandler(OnCharacterDead));
    }

    public override void InitOnce()
    {
        // Entry 10 of the global data list is the value shown as the energy maximum; the int cast
        // truncates, e.g. 99.7 becomes 99.
        energyMax = (int)StrategyGameData.Instance.globalDataConfig.globalDataList[10].value;
        parentTran = base.transform.Find("box_combat");
        skillParentTran = base.transform.Find("box_skill/box");
        pauseBtn = base.transform.Find("Button_stop").GetComponent<Button>();
        normalObj = base.transform.Find("normal").gameObject;
        endlessObj = base.transform.Find("endless").gameObject;
        energyText = base.transform.Find("box_skill/magicdown/Text").GetComponent<Text>();
        endlessEnergyText = base.transform.Find("endless/box_energy/Text").GetComponent<Text>();
        endlessGoldText = base.transform.Find("endless/box_gold/Text").GetComponent<Text>();
        endlessDiamondText = base.transform.Find("endless/box_diamond/Text").GetComponent<Text>();
        endlessKillEnemyCount = base.transform.Find("endless/killEnemyCount").GetComponent<Text>();
        magicBlood = base.transform.Find("box_skill/magicdown/up").GetComponent<Image>();
        pauseBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickButtonPause));
    }

    private void HidePauseBtn(object sender, EventArgs e)
    {
        pauseBtn.gameObject.SetActive(false);
    }

    private void OnClickButtonPause()
    {
        // Calls the static Java method showKds on class edu.Ka with "native" and 3 before the
        // pause screen opens.
        new AndroidJavaClass("edu.Ka").CallStatic("showKds", new object[]
        {
            "native",
            3
        });
        AudioManager.Instance.PlayTone("UI_Click");
        Singleton<ContextManager>.Instance.Push(new PauseContext());
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Fresh lists on every entry, so skill entries from an earlier entry are not counted
        // again.
        combatPlayerList = new List<string>();
        combatSkillList = new List<string>();
        if (StrategyGameData.Instance.currentGameMode == GameMode.Normal)
        {
            normalObj.SetActive(true);
            endlessObj.SetActive(false);
            // In normal mode the pause button appears only once the PlayerPrefs key "17001"
            // exists; endless mode leaves the button in whatever state it already had.
            if (PlayerPrefs.HasKey("17001"))
            {
                pauseBtn.gameObject.SetActive(true);
            }
            else
            {
                pauseBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            normalObj.SetActive(false);
            endlessObj.SetActive(true);
        }
        GameObject combatPlayerPrefab = Resources.Load("View/Common/combat_player") as GameObject;
        GameObject combatSkillPrefab = Resources.Load("View/Common/combat_skill") as GameObject;
        fightCandidateList = StrategyGameData.Instance.fightCandidateConfig.FightCandidateList;
        fightSkillCandidateList = StrategyGameData.Instance.fightCandidateConfig.FightMagiCandidateList;
        // One player card per character candidate, parented under box_combat, each given its list
        // index (three candidates give cards 0, 1 and 2). localScale is reset after SetParent
        // because SetParent keeps the world scale, which would otherwise distort the card under a
        // scaled canvas.
        for (int i = 0; i < fightCandidateList.Count; i++)
        {
            GameObject playerCard = UnityEngine.Object.Instantiate(combatPlayerPrefab);
            playerCard.transform.SetParent(parentTran);
            playerCard.transform.localScale = Vector3.one;
            playerCard.transform.GetComponent<CombatPlayerItem>().Init(i);
        }
        // Skill candidates are first copied into combatSkillList, and the skill cards are then
        // built from that copy with index k.
        for (int j = 0; j < fightSkillCandidateList.Count; j++)
        {
            combatSkillList.Add(fightSkillCandidateList[j]);
        }
        for (int k = 0; k < combatSkillList.Count; k++)
        {
            GameObject skillCard = UnityEngine.Object.Instantiate(combatSkillPrefab);
            skillCard.transform.SetParent(skillParentTran);
            skillCard.transform.localScale = Vector3.one;
            skillCard.transform.GetComponent<CombatSkillItem>().Init(k);
        }
        if (StrategyGameData.Instance.currentGameMode == GameMode.Normal)
        {
            // Initial normal-mode readout, e.g. "12/100". The maximum here is the raw global
            // value; LateUpdate rewrites this text every frame using the truncated energyMax.
            energyText.text = (int)FightSceneManager.Instance.CurrentEnergy
                + "/"
                + StrategyGameData.Instance.globalDataConfig.globalDataList[10].value;
        }
        else
        {
            endlessEnergyText.text = (int)FightSceneManager.Instance.CurrentEnergy + "";
            endlessGoldText.text = DropPackManager.Instance.GetTotalGold() + "";
            endlessDiamondText.text = DropPackManager.Instance.GetTotalDiamond() + "";
            // The endless readouts are filled at once; after this, gold and diamond change only
            // through the CHANGE_GOLD and CHANGE_DIAMOND handlers.
            endlessKillEnemyCount.text = LTLocalization.GetText("16") + ":   " + FightSceneManager.Instance.EndlessTotalFuck;
        }
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    private void OnDiamondChange(object sender, EventArgs e)
    {
        endlessDiamondText.text = DropPackManager.Instance.GetTotalDiamond() + "";
    }

    private void OnGoldChange(object sender, EventArgs e)
    {
        endlessGoldText.text = DropPackManager.Instance.GetTotalGold() + "";
    }

    /// <summary>
    /// Runs after every Update and refreshes the normal and the endless energy texts whatever the
    /// mode, since only one of the two panels is visible.
    /// </summary>
    private void LateUpdate()
    {
        // The builder is emptied before appending; energy 42.8 with a maximum of 100 gives
        // "42/100".
        energyTextText.Remove(0, energyTextText.Length);
        energyTextText.Append((int)FightSceneManager.Instance.CurrentEnergy);
        energyTextText.Append("/");
        energyTextText.Append(energyMax);
        energyText.text = energyTextText.ToString();
        endlessEnergyText.text = (int)FightSceneManager.Instance.CurrentEnergy + "";
        // Fills the energy bar with the current energy as a fraction of energyMax.
        magicBlood.fillAmount = FightSceneManager.Instance.CurrentEnergy / energyMax;
        // The counter text is rebuilt only on frames divisible by 10 (10, 20, 30...), so it can
        // lag the real count by up to nine frames.
        if (Time.frameCount % 10 == 0)
        {
            endlessKillEnemyCountText.Remove(0, endlessKillEnemyCountText.Length);
            endlessKillEnemyCountText.Append(killText);
            endlessKillEnemyCountText.Append(FightSceneManager.Instance.EndlessTotalFuck);
            endlessKillEnemyCount.text = endlessKillEnemyCountText.ToString();
        }
    }

    private void OnCharacterDead(object sender, EventArgs e)
    {
    }

    private void OnGameWin(object sender, EventArgs e)
    {
        // A win in endless mode opens no screen from here.
        if (StrategyGameData.Instance.currentGameMode == GameMode.Normal)
        {
            Singleton<ContextManager>.Instance.Push(new WinContext());
        }
    }

    private void OnBaseAttack(object sender, EventArgs e)
    {
    }

    private void OnGameFail(object sender, EventArgs e)
    {
        // Normal mode goes to the fail screen and endless mode goes to the stats screen.
        if (StrategyGameData.Instance.currentGameMode == GameMode.Normal)
        {
            Singleton<ContextManager>.Instance.Push(new FailContext());
        }
        else
        {
            Singleton<ContextManager>.Instance.Push(new StatsContext());
        }
    }
}
