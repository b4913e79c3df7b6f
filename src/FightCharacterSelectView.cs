/*
 * Runs the lineup screen for units and spells. InitOnce finds its parts, loads the saved unit list
 * into the shared fightCandidateConfig, and clones the slots (one per unlock entry plus one) and
 * one candidate button per unlocked unit or spell. After that, each click edits one of the two
 * lists in place, saves, and Refresh redraws locks, slot icons and selected marks. The open slot
 * counts come from PlayerPrefs counters, so they can grow while the buy-slot view is pushed above,
 * and they are read again on resume.
 */
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布阵界面：把解锁的兵种和法术放进已开的槽位，点未开的槽位去购买
/// </summary>
public class FightCharacterSelectView : BaseView
{
	Button btn_return;

	Transform characterSlotRoot, magicSlotRoot;//槽位，第一个是模板
	Transform characterRoot, magicRoot;//可选的兵种和法术，第一个是模板

	List<string> fightCandidateList;//上阵兵种
	List<string> fightMagicCandidateList;//上阵法术

	public override void InitOnce()
	{
		base.InitOnce();

		btn_return = transform.Find("return").GetComponent<Button>();
		characterSlotRoot = transform.Find("box/characterSlots");
		magicSlotRoot = transform.Find("box/magicSlots");
		characterRoot = transform.Find("box/characters");
		magicRoot = transform.Find("box/magics");

		btn_return.onClick.AddListener(OnClickReturn);

		//保存的兵种，和CharacterLoader读的一样：第一个为空就是没有兵种
		FightCandidateConfig fightCandidateConfig = StrategyGameData.Instance.fightCandidateConfig;
		string[] spString = PlayerPrefsX.GetStringArray(KeyCenter.FightCandidateConfigKey);
		// An empty first entry in the saved array means no units; otherwise the whole array
		// becomes the unit list.
		fightCandidateConfig.FightCandidateList = spString[0].Equals(string.Empty) ? new List<string>() : new List<string>(spString);
		fightCandidateList = fightCandidateConfig.FightCandidateList;
		fightMagicCandidateList = fightCandidateConfig.FightMagiCandidateList;

		// One slot more than the unlock entries: e.g. 4 entries give 5 slots, the first of them
		// free.
		CreateSlots(characterSlotRoot, StrategyGameData.Instance.embattleUnlockConfig.EmbattleUnlockDataList.Count + 1, FightCombatSlotType.Character);
		CreateSlots(magicSlotRoot, StrategyGameData.Instance.embattleUnlockConfig.EmbattleUnlockMagicDataList.Count + 1, FightCombatSlotType.Magic);

		//只有兵种上阵，主角模板、基地、默认皮肤不上阵
		List<CharacterData> characterDataList = StrategyGameData.Instance.characterDataConfig.characterDataList;
		for (int i = 0; i < characterDataList.Count; i++)
		{
			CharacterData characterData = characterDataList[i];
			if (characterData.Unlock && (characterData.selfType == CharacterType.Ground || characterData.selfType == CharacterType.Sky) && characterData.Id != "999")
			{
				// The icon is picked by i in the full character list, so the sprite array follows
				// that list's order, skipped entries included.
				CreateCandidate(characterRoot, characterData.Id, characterData.name, WiardGameData.Instance.UISpriteArray.playerIconSprites[i], fightCandidateList, FightCombatSlotType.Character);
			}
		}
		foreach (AttackData attackData in StrategyGameData.Instance.attackDataConfig.attackDataList)
		{
			// Only unlocked attacks with a sortId of 0 or more become spell choices.
			if (attackData.sortId >= 0 && attackData.Unlock)
			{
				CreateCandidate(magicRoot, attackData.id, LTLocalization.GetText(attackData.name), WiardGameData.Instance.UISpriteArray.skillIconsDictionary[attackData.icon], fightMagicCandidateList, FightCombatSlotType.Magic);
			}
		}
	}

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		gameObject.SetActive(true);
		Refresh();
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		// Exiting destroys the view, while pausing only hides it.
		Destroy(gameObject);
	}

	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 从购买槽位界面回来，可能多开了一个槽位
	/// </summary>
	public override void OnResume(BaseContext context)
	{
		base.OnResume(context);
		gameObject.SetActive(true);
		Refresh();
	}

	void CreateSlots(Transform root, int count, FightCombatSlotType slotType)
	{
		// Child 0 is the template; clones are added after it, so slot i is child i + 1.
		GameObject template = root.GetChild(0).gameObject;
		for (int i = 0; i < count; i++)
		{
			GameObject go = Instantiate(template, root);
			go.name = "slot" + i;
			go.SetActive(true);
			// A copy of the loop index gives each listener its own slot number rather than the
			// loop's final value.
			int index = i;
			go.GetComponent<Button>().onClick.AddListener(() => OnClickSlot(slotType, index));
		}
	}

	void CreateCandidate(Transform root, string id, string candidateName, Sprite icon, List<string> list, FightCombatSlotType slotType)
	{
		GameObject go = Instantiate(root.GetChild(0).gameObject, root);
		go.name = id;
		go.transform.Find("icon").GetComponent<Image>().sprite = icon;
		go.transform.Find("Text").GetComponent<Text>().text = candidateName;
		go.SetActive(true);
		// The button edits the list passed in, which is the same list Refresh draws from.
		go.GetComponent<Button>().onClick.AddListener(() => OnClickCandidate(id, list, slotType));
	}

	/// <summary>
	/// 已开的槽位数：第一个槽位免费，之后每买一个加一
	/// </summary>
	int OpenSlotCount(FightCombatSlotType slotType)
	{
		if (slotType == FightCombatSlotType.Character)
		{
			// The stored id counts bought slots, so 0 (also what an unset key gives) means one
			// open slot.
			return PlayerPrefs.GetInt("CurrentCombatCharacterSlotId") + 1;
		}
		return PlayerPrefs.GetInt("CurrentCombatMagicSlotId") + 1;
	}

	void Refresh()
	{
		RefreshSlots(characterSlotRoot, characterRoot, fightCandidateList, OpenSlotCount(FightCombatSlotType.Character));
		RefreshSlots(magicSlotRoot, magicRoot, fightMagicCandidateList, OpenSlotCount(FightCombatSlotType.Magic));
	}

	/// <summary>
	/// 槽位显示上阵的图标或锁，可选的打上已上阵的标记
	/// </summary>
	void RefreshSlots(Transform slotRoot, Transform candidateRoot, List<string> list, int openCount)
	{
		// Starts at 1 to skip the template; index is the slot's position in the lineup.
		for (int i = 1; i < slotRoot.childCount; i++)
		{
			Transform slot = slotRoot.GetChild(i);
			int index = i - 1;
			// Slots are locked from position openCount on; e.g. with 2 open, positions 2 and up
			// show a lock.
			slot.Find("lock").gameObject.SetActive(index >= openCount);
			Image icon = slot.Find("icon").GetComponent<Image>();
			icon.gameObject.SetActive(index < list.Count);
			if (index < list.Count)
			{
				// Candidates were named by id when created, so the lineup id finds its icon and
				// name this way.
				Transform candidate = candidateRoot.Find(list[index]);
				icon.sprite = candidate.Find("icon").GetComponent<Image>().sprite;
				icon.transform.Find("Text").GetComponent<Text>().text = candidate.Find("Text").GetComponent<Text>().text;
			}
		}
		for (int i = 1; i < candidateRoot.childCount; i++)
		{
			Transform candidate = candidateRoot.GetChild(i);
			candidate.Find("selected").gameObject.SetActive(list.Contains(candidate.name));
		}
	}

	/// <summary>
	/// 已上阵的下阵；没上阵的放进空的已开槽位，槽位满了不上阵
	/// </summary>
	void OnClickCandidate(string id, List<string> list, FightCombatSlotType slotType)
	{
		AudioManager.Instance.PlayTone("UI_Click");
		// A chosen candidate is removed; an unchosen one is appended only while the list is
		// shorter than the open count, e.g. 3 chosen with 3 open returns without saving.
		if (list.Contains(id))
		{
			list.Remove(id);
		}
		else if (list.Count < OpenSlotCount(slotType))
		{
			list.Add(id);
		}
		else
		{
			return;
		}
		Save();
		Refresh();
	}

	/// <summary>
	/// 点有兵种的槽位让它下阵，点未开的槽位购买下一个槽位
	/// </summary>
	void OnClickSlot(FightCombatSlotType slotType, int index)
	{
		AudioManager.Instance.PlayTone("UI_Click");
		List<string> list = slotType == FightCombatSlotType.Character ? fightCandidateList : fightMagicCandidateList;
		int openCount = OpenSlotCount(slotType);
		// A locked slot pushes the buy view with the current open count as text; OnResume redraws
		// when it comes back.
		if (index >= openCount)
		{
			ContextManager.Instance.Push(new BuySlotContext(slotType, openCount.ToString()));
		}
		else if (index < list.Count)
		{
			// Removing shifts the later entries one slot to the left; clicking an open but empty
			// slot does nothing.
			list.RemoveAt(index);
			Save();
			Refresh();
		}
	}

	/// <summary>
	/// 战斗里CharacterLoader按保存的兵种出兵，FightView按fightCandidateConfig显示
	/// </summary>
	void Save()
	{
		// Only the unit list is written; the spell list is kept in the config in memory.
		PlayerPrefsX.SetStringArray(KeyCenter.FightCandidateConfigKey, fightCandidateList.ToArray());
	}

	void OnClickReturn()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		// Closes the screen by popping its context.
		ContextManager.Instance.Pop();
	}
}
