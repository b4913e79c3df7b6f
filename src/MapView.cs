/*
 * Map screen that builds one button per configured chapter once, then rebuilds the current
 * chapter's stage buttons on every enter or resume. Stage ids and the profile's
 * MainMissionProgress are parsed as integers: the thousands part of an id picks its chapter, and
 * comparing an id with progress decides whether the stage is open or cleared. chapterStages keeps
 * the current chapter's stages in button order, so the index stored in each MapChoose leads back
 * to its stage on click. The chest button pushes a context with the current chapter and a state
 * built from PlayerPrefs and stage clearing.
 */
using System;
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图界面：选章节，选关卡，领取章节宝箱
/// </summary>
public class MapView : BaseView
{
	Button btn_return, btn_chest;

	Transform chapterRoot;//章节按钮，第一个是模板
	Transform stageRoot;//关卡按钮，第一个是模板

	List<StageData> chapterStages = new List<StageData>();//当前章节的关卡

	/// <summary>
	/// Set from progress in InitOnce and changed by ShowChapter; GetChestState reads the chest
	/// array at currentChapter - 1, so chapter 1 uses element 0 and chapter 0 would index -1.
	/// </summary>
	int currentChapter;

	public override void InitOnce()
	{
		base.InitOnce();

		btn_return = transform.Find("return").GetComponent<Button>();
		btn_chest = transform.Find("chest").GetComponent<Button>();
		chapterRoot = transform.Find("chapters");
		stageRoot = transform.Find("stages");

		btn_return.onClick.AddListener(OnClickReturn);
		btn_chest.onClick.AddListener(OnClickChest);

		// Clones are appended after the template, which stays as child 0.
		GameObject template = chapterRoot.GetChild(0).gameObject;
		List<ChapterData> chapterDataList = StrategyGameData.Instance.chapterConfig.ChapterDataList;
		for (int i = 0; i < chapterDataList.Count; i++)
		{
			GameObject go = Instantiate(template, chapterRoot);
			go.name = chapterDataList[i].chapter.ToString();
			go.transform.Find("Text").GetComponent<Text>().text = chapterDataList[i].chapter.ToString();
			go.SetActive(true);
			// The button gets its chapter number and ShowChapter as its callback.
			go.GetComponent<MapChapterBtn>().Initialize(chapterDataList[i].chapter, ShowChapter);
		}

		//打开时显示当前进度所在的章节
		currentChapter = Convert.ToInt32(StrategyGameData.Instance.profile.MainMissionProgress) / 1000;
	}

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		gameObject.SetActive(true);
		// Stage buttons are built here rather than in InitOnce, so their lock state matches the
		// progress at the moment the screen opens.
		ShowChapter(currentChapter);
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		// Exit destroys the whole object, while pause only hides it.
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
		//宝箱可能刚领过
		ShowChapter(currentChapter);
	}

	/// <summary>
	/// 关卡id的千位是章节：1001是第1章第1关
	/// </summary>
	void ShowChapter(int chapter)
	{
		currentChapter = chapter;

		// Starting at 1 keeps the template; Destroy is deferred to the end of the frame, so
		// childCount does not shrink while this loop runs.
		for (int i = 1; i < stageRoot.childCount; i++)
		{
			Destroy(stageRoot.GetChild(i).gameObject);
		}
		chapterStages.Clear();
		foreach (StageData stageData in StrategyGameData.Instance.stageDataConfig.stageDataList)
		{
			// Example: id "1003" gives 1003 / 1000 = 1, so it belongs to chapter 1; integer
			// division drops the stage part.
			if (Convert.ToInt32(stageData.id) / 1000 == chapter)
			{
				chapterStages.Add(stageData);
			}
		}

		GameObject template = stageRoot.GetChild(0).gameObject;
		for (int i = 0; i < chapterStages.Count; i++)
		{
			GameObject go = Instantiate(template, stageRoot);
			go.name = chapterStages[i].id;
			// Labels count from 1 within the chapter instead of showing the id.
			go.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
			go.SetActive(true);

			MapChoose mapChoose = go.GetComponent<MapChoose>();
			// Stores the position in chapterStages, which OnClickStage uses to find the stage id.
			mapChoose.Initialize(i);
			bool isOpen = IsStageOpen(chapterStages[i].id);
			go.transform.Find("lock").gameObject.SetActive(!isOpen);
			Button button = go.GetComponent<Button>();
			button.interactable = isOpen;
			// mapChoose is declared inside the loop, so each lambda captures its own button's
			// MapChoose and resolves to its own stage.
			button.onClick.AddListener(() => OnClickStage(mapChoose));
		}
	}

	/// <summary>
	/// 进度是下一个要打的关卡，它和之前的关卡都能进
	/// </summary>
	bool IsStageOpen(string id)
	{
		// Example: with progress 1003, stages 1001 to 1003 are open and 1004 is locked.
		return Convert.ToInt32(id) <= Convert.ToInt32(StrategyGameData.Instance.profile.MainMissionProgress);
	}

	/// <summary>
	/// 通关最后一关会设ClearanceStage，进度停在最后一关
	/// </summary>
	bool IsStageCleared(string id)
	{
		// Example: with progress 1003, stages 1001 and 1002 count as cleared; once ClearanceStage
		// is 1 in PlayerPrefs, every stage counts as cleared.
		return Convert.ToInt32(id) < Convert.ToInt32(StrategyGameData.Instance.profile.MainMissionProgress) || PlayerPrefs.GetInt("ClearanceStage") == 1;
	}

	ChestState GetChestState()
	{
		List<ChapterData> chapterDataList = StrategyGameData.Instance.chapterConfig.ChapterDataList;
		// One entry per chapter, defaulting to 0; only the value 2 is read as Received.
		int[] chestState = PlayerPrefsX.GetIntArray("ChestReward", 0, chapterDataList.Count);
		if (chestState[currentChapter - 1] == 2)
		{
			return ChestState.Received;
		}
		// Any uncleared stage of the current chapter gives Preview; a chapter with no stages falls
		// through to Unreceived.
		foreach (StageData stageData in chapterStages)
		{
			if (!IsStageCleared(stageData.id))
			{
				return ChestState.Preview;
			}
		}
		return ChestState.Unreceived;
	}

	void OnClickStage(MapChoose mapChoose)
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new LevelInfoContext(chapterStages[mapChoose.mapIndex].id));
	}

	void OnClickChest()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Push(new ChestRewardContext(currentChapter, GetChestState()));
	}

	void OnClickReturn()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		ContextManager.Instance.Pop();
	}
}
