/*
 * Writes a rich-text overlay for the parent Character every frame: health, state, the current
 * movement type name and, for each configured attack, either a passive marker or its counter and
 * cooldown. attack1Num, attack2Num and SkillIndex are public and are only read here. The text is
 * cleared when either FightSceneManager.ShowDebugLog or showLog is false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa.StrategyGameKit;

public class DebugLog : MonoBehaviour
{
    public bool showLog = true;

    private Text text;

    private Character character;

    private string log;

    public int warningNum; //敌人进入预警范围的数量

    public int attack1Num;

    public int attack2Num;

    /// <summary>
    /// 最近的角色一
    /// </summary>
     public Character MinDistanceCharacter1;

    /// <summary>
    /// 最近的角色二
    /// </summary>
     public Character MinDistanceCharacter2;

    /// <summary>
    /// 技能Id
    /// </summary>
     public int SkillIndex;

    Dictionary<string, AttackData> attackDataDictionary;

    // Use this for initialization
    void Start()
    {
        character = GetComponentInParent<Character>();
        text = GetComponent<Text>();
        // Start turns showLog on, overriding any value set in the inspector.
        showLog = true;
        attackDataDictionary = StrategyGameData.Instance.attackDataConfig.attackDataDictionary;
    }

    // Update is called once per frame
    void Update()
    {
        if (!FightSceneManager.Instance.ShowDebugLog || !showLog)
        {
            text.text = string.Empty;
            return;
        }
        log = string.Empty;

        log += "<size=26><color=red>❤️</color></size>:" + character.Blood + "/" + character.MaxBlood + "\n";
        log += "State: " + character.State.ToString() + "\n";
        // Shows the movement type name up to its first underscore: a type named "Walk_State"
        // prints "Walk".
        log += string.Empty + character.CurrentMovement.GetType().Name.Split('_')[0] + "\n";

        // For attack 1 only null means none, while attack 2 also treats "-1" as none. Each id that
        // is present must be a key in attackDataDictionary.
        if (character.CharacterData.attackId_1 != null)
        {
            if (attackDataDictionary[character.CharacterData.attackId_1].attackType == AttackType.PassiveAttack)
            {
                log += "<color=#ff3077>ATK1 PassiveAttack</color>\n";
            }
            else
            {
                // Attack 1's cooldown is read from AttackList[0] and printed with one decimal, so
                // 2.36 shows "2.4".
                log += "ATK1 Count: " + attack1Num + "  CD:<color=red>" + character.Attacks.AttackList[0].CurrentCD.ToString("F1") + "</color>\n";
            }
        }

        if (character.CharacterData.attackId_2 != null && (!character.CharacterData.attackId_2.Equals("-1")))
        {
            if (attackDataDictionary[character.CharacterData.attackId_2].attackType == AttackType.PassiveAttack)
            {
                log += "<color=#ff3077>ATK2 PassiveAttack</color>\n";
            }
            else
            {
                // A passive attack 1 is not in AttackList, so attack 2 is its last entry.
                log += "ATK2 Count: " + attack2Num + "  CD:<color=red>" + character.Attacks.AttackList[character.Attacks.AttackList.Count - 1].CurrentCD.ToString("F1") + "</color>\n";
            }

        }
       // SkillIndex is appended bare, on its own last line.
       log +=  SkillIndex + "\n";
        text.text = log;
    }
}
