/*
 * BuffInfo wraps BuffData with an optional override value. Buff is the base component for every
 * effect. While enabled it listens for CHARACTER_DEAD. Init registers it in the target's BuffList
 * and schedules its removal after the configured duration. Each Update runs DoUpdate and then
 * fires DoBuff whenever the interval timer has run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZendaRa.StrategyGameKit;
using System.Linq;

public class BuffInfo
{
	public BuffData BuffData;
	/// <summary>
	/// True only when the two-argument constructor was used; consumers decide whether to read
	/// OverridedValue.
	/// </summary>
	public bool OverrideValue;
	public float OverridedValue;

	public BuffInfo(BuffData buffData)
	{
		BuffData = buffData;
		OverrideValue = false;
	}

	public BuffInfo(BuffData buffData,float overridedValue)
	{
		BuffData = buffData;
		OverrideValue = true;
		OverridedValue = overridedValue;
	}
}
namespace ZendaRa.StrategyGameKit
{
    public class Buff : MonoBehaviour
    {
	    protected float intervalTimer;
	    public BuffData buffData;

	    protected Character character_goal;
	    protected Character character_causer;

        void OnEnable()
	    {
		    // The listener is tied to enable and disable, so a disabled buff ignores deaths.
		    Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHARACTER_DEAD, OnCharacterDead);
	    }

	    void OnDisable()
	    {
		    Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHARACTER_DEAD, OnCharacterDead);
	    }

	    public virtual void Init(BuffInfo buffInfo, Character character_causer, Character character_goal)
	    {
		    buffData = buffInfo.BuffData;
		    this.character_causer = character_causer;
		    this.character_goal = character_goal;
		    // The Contains check keeps a repeated Init from listing the same buff twice.
		    if (!character_goal.BuffList.Contains(this))
		    {
			    character_goal.BuffList.Add(this);
		    }
		    StartCoroutine(Remove(buffInfo.BuffData.duration));
	    }

	    void Update()
	    {
		    DoUpdate();
		    // The timer starts at 0, so DoBuff fires on the first frame. With interval 1 it then
		    // counts down and fires on the first frame after it reaches 0 or less.
		    if (intervalTimer <= 0)
		    {
			    DoBuff();
			    intervalTimer = buffData.interval;
		    } else
		    {
			    intervalTimer -= Time.deltaTime;
		    }
	    }

	    void LateUpdate()
	    {
		    DoLateUpdate();
	    }

	    IEnumerator Remove(float duration)
	    {
		    yield return Yielders.GetWaitForSeconds(duration);
		    // The timed path is the only one that calls OnRemove; death and forced removal skip
		    // it.
		    OnRemove();	
		    character_goal.BuffList.Remove(this);
              Destroy(this);
	    }
	    
	    protected virtual void DoBuff()
	    {
	    	//0作用，有需要实现方法
	    }

	    protected virtual void DoUpdate()
	    {
		    
	    }
		
	    protected virtual void DoLateUpdate()
	    {

	    }

	    protected virtual void OnRemove()
	    {
		    
	    }

	    protected virtual void OnCharacterDead(object sender, System.EventArgs e)
	    {
		    Character character = (Character) sender;
		    // Buffs react only to the death of their own target, whichever character posted the
		    // event.
		    if (character_goal == character)
		    {
			    character_goal.BuffList.Remove(this);
               Destroy(this);
		    }
	    }
    }  
}
