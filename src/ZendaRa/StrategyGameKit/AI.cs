/*
 * Base AI component. While enabled, it listens for game win and fail and, on either, stops its
 * character by releasing movement input and setting IDLE_FREE. Init must set the character first,
 * otherwise StopFighting returns early. The base Sense and UpdateTimer never request a decision,
 * and Decide keeps the current state.
 */
using System;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	/// <summary>
	/// AI基类。Character每帧先问UpdateTimer，再问Sense，任一为真就把Decide的结果设为自己的状态。
	/// 基类什么都不决定；游戏胜负一出，单位停手待机。
	/// </summary>
	public class AI : MonoBehaviour
	{
		protected Character character;

		public virtual CharacterPart DamagePart { get; set; }

		public virtual Character CurrentTarget { get; set; }

		void OnEnable()
		{
			// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled AI from
			// reacting to the end of a game.
			Singleton<XJEventManager>.Instance.AddListener(XJEventType.GAME_WIN, OnGameWin);
			Singleton<XJEventManager>.Instance.AddListener(XJEventType.GAME_FAIL, OnGameFail);
		}

		void OnDisable()
		{
			Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GAME_WIN, OnGameWin);
			Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GAME_FAIL, OnGameFail);
		}

		/// <summary>
		/// 对象池复用时在Init之前调用
		/// </summary>
		public virtual void Reset()
		{
			CurrentTarget = null;
			// Body is the hit part until Damaged records another one.
			DamagePart = CharacterPart.Body;
		}

		public virtual void Init(Character character)
		{
			this.character = character;
		}

		/// <summary>
		/// 是否需要重新决策
		/// </summary>
		public virtual bool Sense()
		{
			return false;
		}

		/// <summary>
		/// 定时决策，基类没有计时器
		/// </summary>
		public virtual bool UpdateTimer()
		{
			return false;
		}

		/// <summary>
		/// 基类保持当前状态
		/// </summary>
		public virtual CharacterState Decide()
		{
			return character.State;
		}

		public virtual void Damaged(DamageInfo info)
		{
			if (info != null)
			{
				// A null info keeps the last recorded part.
				DamagePart = info.CharacterPart;
			}
		}

		public virtual void Killed(DamageInfo info)
		{
			CurrentTarget = null;
		}

		public virtual void OnGameWin(object sender, EventArgs e)
		{
			StopFighting();
		}

		public virtual void OnGameFail(object sender, EventArgs e)
		{
			StopFighting();
		}

		/// <summary>
		/// 战斗结束：活着的单位松开移动键，进入IDLE_FREE（Sense不再为真，不再决策）
		/// </summary>
		protected void StopFighting()
		{
			// A dead character keeps its DEAD state instead of being set idle.
			if (character == null || character.IsDead || character.State == CharacterState.DEAD)
			{
				return;
			}
			if (character.Input != null)
			{
				character.Input.AxisState = ButtonState.NONE;
			}
			character.State = CharacterState.IDLE_FREE;
		}
	}
}
