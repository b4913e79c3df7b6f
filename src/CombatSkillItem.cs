/*
 * A UI slot for one combat skill. Init reads the skill id at the given index of FightView's
 * combatSkillList, looks up its AttackData, picks the icon and writes the energy cost. The getters
 * read preview geometry, attack type and team type from the attack config by that id. Each frame,
 * Update greys the slot and turns the cost red unless current energy covers the cost and
 * SceneController allows skill release. OnPointerDown stores the same test in currentEnergyEnough.
 * Init must run before Update or any getter, since they all read fields that Init sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa.StrategyGameKit;
using UnityEngine.EventSystems;

public class CombatSkillItem : MonoBehaviour, IPointerDownHandler
{
    Text mpConsumeText;
    Button combatPlayerBtn;
    Image playerIcon;
    /// <summary>
    /// Dark grey tint (50/255 per channel) for a skill that can't be cast. The white colour on the
    /// next line leaves sprites unchanged, because UI colours multiply the texture.
    /// </summary>
    Color combatPlayerBtnChangeColor = new Color(50f / 255, 50f / 255, 50f / 255);
    Color combatPlayerBtnOriginalColor = new Color(1, 1, 1);
    //cost的颜色发生变化
    Color originalMpConsumeColor;
    private int index;
    private AttackData attackData;
    List<string> fightCandidateList;
    List<AttackData> attackDataList;

    /// <summary>
    /// cost是否足够，足够释放
    /// </summary>
    public bool currentEnergyEnough;

    public void Init(int index)
    {
        mpConsumeText = transform.Find("Image/Text").GetComponent<Text>();
        combatPlayerBtn = transform.Find("button_player").GetComponent<Button>();
        playerIcon = transform.Find("icon").GetComponent<Image>();
        // Capture the authored colour of the cost text before Update starts overwriting it with
        // red, so the colour can be restored.
        originalMpConsumeColor = mpConsumeText.color;

        attackDataList = StrategyGameData.Instance.attackDataConfig.attackDataList;
        fightCandidateList = FightView.Instance.combatSkillList;

        // The index must be inside combatSkillList and the id must be a key in
        // attackDataDictionary, otherwise the List or Dictionary indexer throws.
        attackData = StrategyGameData.Instance.attackDataConfig.attackDataDictionary[fightCandidateList[index]];

        //根据技能id确定技能图标
        for (int i = 0; i < attackDataList.Count; i++)
        {
            //技能图标sprite赋值
            if (attackDataList[i].id == fightCandidateList[index])
            {
                // The sprite is chosen by the id's position in attackDataList, so skillIcons must
                // follow the same order: an id at position 3 gets skillIcons[3]. With no match,
                // the prefab's sprite stays. The loop doesn't break, so for duplicate ids the last
                // match wins.
                playerIcon.sprite = WiardGameData.Instance.UISpriteArray.skillIcons[i];
                //设置图标纯原始大小
                playerIcon.SetNativeSize();
            }
        }

        //根据attackData设置技能消耗
        mpConsumeText.text = "" + attackData.energyConsume;
    }

    /// <summary>
    /// 获取技能id
    /// </summary>
    /// <returns></returns>
    public string GetSkillId()
    {
        return attackData.id;
    }

    /// <summary>
    /// 获取技能攻击类型
    /// </summary>
    /// <returns></returns>
    public AttackType GetSkillAttackType()
    {
        return StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackData.id].attackType;
    }

    /// <summary>
    /// 获取技能攻击得team属性
    /// </summary>
    /// <returns></returns>
    public AttackTeamType GetSkillAttackTeamType()
    {
        // segments is a '|'-separated list of damage box ids, and only the first decides the team
        // type: "b1|b2" looks up "b1".
        string damageBoxId = StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackData.id].segments.Split('|')[0];

        return StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary[damageBoxId].attackTeamType;
    }

    /// <summary>
    /// 获取技能攻击开始位置偏移
    /// </summary>
    /// <returns></returns>
    public Vector2 GetSkillOffset()
    {
        return StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackData.id].previewOffset;
    }

    /// <summary>
    /// 获取技能攻击的偏移
    /// </summary>
    public Vector2 GetSkillColliderOffset()
    {
        return StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackData.id].previewColliderOffset;
    }

    /// <summary>
    /// 获取技能攻击的大小
    /// </summary>
    /// <returns></returns>
    public Vector2 GetSkillColliderSize()
    {
        return StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackData.id].previewColliderSize;
    }

    /// <summary>
    /// 获取技能攻击的角度
    /// </summary>
    /// <returns></returns>
    public float GetSkillColliderAngle()
    {
        return StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackData.id].previewColliderAngle;
    }

    // Update is called once per frame
    void Update()
    {
        //判断当前mp值是否大于消耗mp值，改变背景及button样式
        if (FightSceneManager.Instance.CurrentEnergy >= attackData.energyConsume && SceneController.Instance.isSkillRelease)
        {
            // Checked every frame, so the look follows energy and release-state changes without
            // any event. Both conditions must hold for the normal colours.
            combatPlayerBtn.image.color = combatPlayerBtnOriginalColor;
            playerIcon.color = combatPlayerBtnOriginalColor;
            mpConsumeText.color = originalMpConsumeColor;
        }
        else {
            combatPlayerBtn.image.color = combatPlayerBtnChangeColor;
            playerIcon.color = combatPlayerBtnChangeColor;
            mpConsumeText.color = Color.red;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Same test as Update, taken at press time. The flag is only recorded here, and the press
        // itself goes on regardless.
        if (FightSceneManager.Instance.CurrentEnergy >= attackData.energyConsume && SceneController.Instance.isSkillRelease)
        {
            currentEnergyEnough = true;
        }
        else
        {
            currentEnergyEnough = false;
        }
    }

}
