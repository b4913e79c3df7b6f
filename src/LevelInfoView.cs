/*
 * Shows a stage briefing: a localized title and description, the gold reward and enemy icons, plus
 * buttons to close it, open the character select or start the fight. The stage id is passed
 * through the static LevelInfoContext.ID, which the view reads once in InitOnce.
 */
using System;
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine.Unity;

public class LevelInfoContext : BaseContext
{
	/// <summary>
	/// Static, so a context built with no id reuses whatever id was stored last.
	/// </summary>
	public static string ID;

	public LevelInfoContext() : base(Singleton<UIManager>.Instance.GetUIType("LevelInfo"))
	{

	}

	public LevelInfoContext(string id) : base(Singleton<UIManager>.Instance.GetUIType("LevelInfo"))
	{
		ID = id;
	}
}

public class LevelInfoView : BaseView
{
	Text txt_title, txt_reward, txt_coinNum, txt_challenge, txt_describe, txt_confirm;
	Image img_enemy;
	Button btn_close, btn_confirm, btn_startGame;

	Transform enemies;

	[SerializeField]
	List<Transform> enemyTrans;//ui下关卡敌人信息

	/// <summary>
	/// A copy of LevelInfoContext.ID taken in InitOnce, so later contexts do not change the stage
	/// this view shows.
	/// </summary>
	string ID;


	public override void InitOnce()
	{
		base.InitOnce();

		ID = LevelInfoContext.ID;

		GetElements();
		AddListener();
		Refresh();
	}

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		gameObject.SetActive(true);
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		// Exiting destroys the view, so each new LevelInfoContext builds a fresh one and runs
		// InitOnce with the current ID.
		Destroy(gameObject);
	}

	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
		gameObject.SetActive(false);
	}

	public override void OnResume(BaseContext context)
	{
		base.OnResume(context);
		gameObject.SetActive(true);
	}

	void GetElements()
	{
		txt_title = transform.Find("bg/txt_title/").GetComponent<Text>();
		txt_reward = transform.Find("bg/txt_coin").GetComponent<Text>();
		txt_coinNum = transform.Find("bg/txt_coin/txt_coin").GetComponent<Text>();
		txt_challenge = transform.Find("bg/Button/Text").GetComponent<Text>();
		txt_describe = transform.Find("bg/img_describe/txt_describe").GetComponent<Text>();
		txt_confirm = transform.Find("bg/Button (1)/Text").GetComponent<Text>();
		btn_close = transform.Find("bg/btn_close").GetComponent<Button>();
		btn_startGame = transform.Find("bg/Button").GetComponent<Button>();
		btn_confirm = transform.Find("bg/Button (1)").GetComponent<Button>();
		enemies = transform.Find("bg/EnemyList");

		txt_title.text = LTLocalization.GetText("1030");
		txt_reward.text = LTLocalization.GetText("1020");
		txt_confirm.text = LTLocalization.GetText("3");
		txt_challenge.text = LTLocalization.GetText("1022");

		string stageId = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[ID].id;
		// The description text key is the stage id plus 2000, so stage "12" reads key "2012"; a
		// non-numeric id makes Convert.ToInt32 throw.
		stageId = (Convert.ToInt32(stageId) + 2000).ToString();
		txt_describe.text = LTLocalization.GetText(stageId);

	}

	void AddListener()
	{
		btn_close.onClick.AddListener(OnClickClose);
		btn_startGame.onClick.AddListener(OnClickStartGame);
		btn_confirm.onClick.AddListener(OnClickConfirm);
    }

	void OnClickClose()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Pop();
	}

	void OnClickConfirm()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new FightCharacterSelectContext());
	}

	void OnClickStartGame()
	{
		AudioManager.Instance.PlayTone("UI_Click");

        // The stage and mode are stored on the shared data before the fight scene loads.
        StrategyGameData.Instance.currentStageId = ID;
        StrategyGameData.Instance.currentGameMode = GameMode.MainMission;
        SMSceneManager.Instance.LoadScreen(SceneType.FIGHTSCENE);
	}

	void Refresh()
	{
		txt_coinNum.text = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[ID].goldAward.ToString();

		List<string> stagePreviewList = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[ID].stagePreviewList;
		// Each preview enemy id is turned into its index in characterDataList, and that index
		// picks the icon from playerIconSprites; enemyTrans needs at least as many slots as there
		// are preview entries.
		for (int i = 0; i < stagePreviewList.Count; i++)
		{

			// AddComponent runs per slot, and Refresh is called only once from InitOnce.
			Image img = enemyTrans[i].gameObject.AddComponent<Image>();
			int index = StrategyGameData.Instance.characterDataConfig.characterDataList.IndexOf(StrategyGameData.Instance.characterDataConfig.characterDataDictionary[stagePreviewList[i]]);
			img.sprite = WiardGameData.Instance.UISpriteArray.playerIconSprites[index];
			img.SetNativeSize();
		}
	}
}
