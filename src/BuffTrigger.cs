/*
 * Applies a list of configured buffs to a Character on the same object, its parents or its
 * children. Start runs the lookup only when the list is non-empty. Each entry is converted to
 * BuffData and applied after its own delay, with the character as both causer and sufferer.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;
using System.Collections;
using System.Collections.Generic;

//挂载在需要增加Buff的物体身上，在此之前该物体必须已经挂载Character类型控制脚本
/// <summary>
/// 批量添加Buff状态
/// </summary>
public class BuffTrigger : MonoBehaviour
{
    public List<BuffConfig> BuffList;
    Character character;

	void Start () 
	{
	    if (BuffList != null && BuffList.Count > 0)
	    {
            StartCoroutine("GetCharacter");
	    }
	}

    IEnumerator GetCharacter()
    {
        character = GetComponent<Character>();
        if (character == null)
        {
            character = GetComponentInParent<Character>();
        }
        if (character == null)
        {
            character = GetComponentInChildren<Character>();
        }
        // If no Character is found, the coroutine waits one frame and then ends without retrying,
        // so no buffs are added.
        if (character == null)
        {
            yield return null;
        }
        else
        {
            AddBuff();
            StopCoroutine("GetCharacter");
        }
    }

    void AddBuff()
    {
        for (int i = 0; i < BuffList.Count; i++)
        {
            BuffData buffData = new BuffData();
            buffData.buffType = BuffList[i].BuffType;
            buffData.duration = BuffList[i].Duration;
            buffData.effectResourcePath = BuffList[i].EffectResourcePath;
            buffData.interval = BuffList[i].Interval;
            buffData.value = BuffList[i].Value;
            // Each entry gets its own coroutine, so delays run in parallel from this moment:
            // delays of 1 and 2 apply buffs at 1s and 2s, not at 1s and 3s.
            StartCoroutine(AddBuffDelay(buffData,BuffList[i].Delay));
        }
    }

    IEnumerator AddBuffDelay(BuffData buffData, float delay)
    {
        yield return Yielders.GetWaitForSeconds(delay);
        BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData), character, character);
    }
}
