/*
 * Manages buff components on characters. GetInstance lazily adds one BuffSystem to the object
 * tagged "UIRoot" and returns it on later calls. AddSingleBuff turns a buff's enum name into a
 * component type by reflection, adds and initialises that component on the sufferer unless one is
 * already there, and then plays the buff's effect. The two force-remove methods take buffs out of
 * the character's BuffList and destroy their components. BuffConfig holds the inspector settings
 * that BuffTrigger copies into BuffData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;


public class BuffSystem : MonoBehaviour 
{
	private static BuffSystem instance;

	private BuffSystem(){}

	public static BuffSystem GetInstance()
	{
		if (instance == null)
		{
               // The instance is created by AddComponent on first use, so it lives on the "UIRoot"
               // object rather than on its own object.
               instance = GameObject.FindWithTag("UIRoot").AddComponent<BuffSystem>();
               if (instance == null)
               {
                   Debug.LogError("Buff系统没有找到要附着的游戏物体\"UIRoot\".");
               }
		}
		return instance;
	}

	/// <summary>
	/// 添加指定Buff
	/// </summary>
	/// <param name="buffInfo">Buff数值和相关信息</param>
	/// <param name="causer">受击者</param>
	/// <param name="sufferer">受击者(无特殊情况causer=sufferer)</param>
	public void AddSingleBuff(BuffInfo buffInfo, Character causer, Character sufferer)
	{
		if (sufferer == null)
		{
			Debug.Log(causer.gameObject.name + "的" + buffInfo.BuffData.buffType.ToString() + "Buff的施放目标没有找到");
			return;
		}

		Buff buff;
		// The enum member's name is used as the type name, so a buff class only resolves when its
		// name matches the BuffType member; a null result is logged and nothing is applied.
		Type buffComponentType = Type.GetType(buffInfo.BuffData.buffType.ToString());
		if (buffComponentType == null)
		{
			Debug.LogWarning("没有找到此名称Buff文件,确保Buff脚本名和枚举名一致 -- " + buffInfo.BuffData.buffType.ToString());
			return;
		}
		// A sufferer that already carries this buff type is neither stacked nor refreshed: its
		// duration timer keeps running, but the effect below still plays.
		if (sufferer.gameObject.GetComponent(buffComponentType) == null)
		{
			buff = sufferer.gameObject.AddComponent(buffComponentType) as Buff;
			buff.Init(buffInfo, causer, sufferer);
		}
		// Direction is 1 when the sufferer is right of the causer and -1 otherwise, including
		// equal x; for example, sufferer x=3 and causer x=1 give 1.
		int direction = sufferer.transform.position.x > causer.transform.position.x ? 1 : -1;
          ParticleManager.Instance.PlayEffect(ParticleManager.RootPath + buffInfo.BuffData.effectResourcePath, sufferer.transform.rotation, sufferer.transform.position, sufferer.transform, direction, false);
	}

	/// <summary>
	/// 移除指定Buff
	/// </summary>
	/// <param name="buffType"></param>
	/// <param name="sufferer"></param>
	public void ForceRemoveSingleBuff(BuffType buffType, Character sufferer)
	{
		if (sufferer == null)
		{
			Debug.Log("目标不存在 -- " + buffType.ToString());
			return;
		}

		Type buffComponentType = Type.GetType(buffType.ToString());
		var buffComponents = sufferer.gameObject.GetComponents(buffComponentType);
		// When several components of the type are found, the call logs and removes none of them.
		if (buffComponents.Length > 1)
		{
			Debug.Log("在" + sufferer.gameObject.name + "身上找到了多个类型为" + buffType.ToString() + "的Buff");
			return;
		}
		if (buffComponents.Length == 0)
		{
			Debug.Log("在" + sufferer.gameObject.name + "身上没有找到类型为" + buffType.ToString() + "的Buff");
			return;
		}
		Buff buff = buffComponents[0] as Buff;
		// The buff leaves the BuffList here because this path does not run the Remove coroutine,
		// so OnRemove is not called either.
		sufferer.BuffList.Remove(buff);
           GameObject.Destroy(buffComponents[0]);
	}

	public void ForceRemoveAllBuff(Character character)
	{
		// Buffs on child objects are destroyed too, and the whole BuffList is cleared even if it
		// held buffs found elsewhere.
		foreach (var buff in character.GetComponentsInChildren<Buff>())
		{
              GameObject.Destroy(buff);
		}
		character.BuffList.Clear();
	}
}

[Serializable]
public class BuffConfig
{
	public BuffType BuffType;
	[Header("开场多久触发")]
	public float Delay = 0;
	[Header("作用量")]
	public float Value = 0;
	[Header("持续时间")]
	public float Duration = float.MaxValue;
	[Header("单次作用间隔")]
	public float Interval = float.MaxValue;
	[Header("特效名")]
	public string EffectResourcePath = String.Empty;
}
