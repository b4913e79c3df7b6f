/*
 * Drives one fight-candidate slot. Init picks the portrait and cooldown for the candidate at an
 * index. Update then drains a radial mask over that cooldown while a coroutine counts the seconds
 * down in a label. Both restart each time the mask empties. Update depends on Init having set
 * iconMask and tempSkillCoolTime.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using System.Collections.Generic;
public class CombatPlayerItem : MonoBehaviour {

	private Button combatPlayerBtn;
	private Image playerIcon;
	private int index;
	private CharacterData characterData;
	List<String> fightCandidateList;
	List<CharacterData> characterDataList;
	private Image iconMask;
	float skillCoolTime;
	/// <summary>
	/// Full cooldown length, kept so skillCoolTime can be counted down and restored for each new
	/// cycle.
	/// </summary>
	float tempSkillCoolTime;
	private Text SkillCoolTimeText;
	/// <summary>
	/// Starts true, so the first cycle drains the mask from whatever fill it already has.
	/// </summary>
	bool isSkillCooling = true;

	void OnEnable ()
	{
		Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHARACTER_BORN, OnCharacterBorn);
	}
	
	void OnDisable ()
	{
		Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHARACTER_BORN, OnCharacterBorn);
	}

	void OnCharacterBorn (object sender, System.EventArgs e)
	{
	}

	void Update ()
	{
		//冷却时间计时
		if (!isSkillCooling) {
			iconMask.fillAmount=1;
			isSkillCooling = true;
			StopCoroutine ("CoolDownTime");
			skillCoolTime = tempSkillCoolTime;
			StartCoroutine ("CoolDownTime");
		}
		if (isSkillCooling) {
			// Drains 1/tempSkillCoolTime of the fill per second. With a CDTime of 5 that is 0.2 a
			// second, reaching the 0.01 cutoff after about 5 seconds.
			iconMask.fillAmount -= 1 / tempSkillCoolTime * Time.deltaTime;
			if (iconMask.fillAmount <= 0.01f) {
				iconMask.fillAmount = 0f;
				isSkillCooling = false;
			}
		}

	}

	IEnumerator CoolDownTime(){
		// Shows whole seconds, then waits one. Starting from 5, the label reads 5, 4, 3, 2, 1, 0,
		// and the loop ends when the counter reaches -1.
		while (skillCoolTime >= 0) {
			SkillCoolTimeText.text = (int)skillCoolTime + "";
			yield return Yielders.GetWaitForSeconds (1);
			skillCoolTime--;
		}
	}
	
	public void Init(int index)
	{
		SkillCoolTimeText=transform.Find("Text").GetComponent<Text>();
		playerIcon=transform.Find("icon").GetComponent<Image>();
		iconMask=transform.Find("mask").GetComponent<Image>();
		characterDataList=StrategyGameData.Instance.characterDataConfig.characterDataList;
		fightCandidateList=FightView.Instance.fightCandidateList;
		characterData=StrategyGameData.Instance.characterDataConfig.characterDataDictionary[fightCandidateList[index]];

		// Sprite index i follows characterDataList's order. If no Id matches, the icon and
		// cooldown keep their old values; if several match, the last one wins.
		for(int i=0;i<characterDataList.Count;i++){
			if(characterDataList[i].Id==fightCandidateList[index]){
				playerIcon.sprite=WiardGameData.Instance.UISpriteArray.playerSprites[i];
				skillCoolTime=characterDataList[i].CDTime;		//冷却时间
				tempSkillCoolTime=skillCoolTime;
			}
		}
		StartCoroutine ("CoolDownTime");
		OnEnergyChanged (null, null);
	}

	void OnEnergyChanged (object sender, System.EventArgs args) {
	}

	void OnClick ()
	{
	}
}
