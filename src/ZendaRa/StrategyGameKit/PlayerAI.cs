/*
 * Leader AI. It asks for a decision whenever the character is past JustBorn and in GROUND or
 * IDLE_FIGHT. Each decision tries the first two attacks in order and fires the first one that is
 * off cooldown and has a valid enemy in range, then always returns IDLE_FIGHT. Targets come from a
 * circle cast around the character, filtered by team, death, base flag and the attack's target
 * type.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	/// <summary>
	/// 主角AI：主角站在原地不走动；攻击范围内有敌人、技能冷却完毕时由这里发起攻击
	/// （Character不替主角调用Attack，主角的攻击在外部触发）。
	/// </summary>
	public class PlayerAI : AI
	{
		private const int MAX_HIT = 100;
		/// <summary>
		/// Allocated once in Init and reused for every cast; hits beyond MAX_HIT are not reported.
		/// </summary>
		private RaycastHit2D[] raycastHit2DArray;
		private Attacks_Mx100 attacks;

		public override void Init(Character character)
		{
			base.Init(character);
			raycastHit2DArray = new RaycastHit2D[MAX_HIT];
			// Null when the character's Attacks is not Attacks_Mx100, and Decide then fires
			// nothing.
			attacks = character.Attacks as Attacks_Mx100;
		}

		public override bool Sense()
		{
			if (character.JustBorn)
			{
				return false;
			}
			return character.State == CharacterState.GROUND || character.State == CharacterState.IDLE_FIGHT;
		}

		public override CharacterState Decide()
		{
			// 正在攻击时不再发起新的攻击
			if (attacks != null && attacks.AttackList != null && !(character.CurrentMovement is Attacks))
			{
				// Only slots 0 and 1 are checked: slot 0 uses attackDistance_1 and slot 1 uses
				// attackDistance_2. Example: slot 0 is cooling down and slot 1 is ready with an
				// enemy in range, so slot 1 fires.
				for (int i = 0; i < attacks.AttackList.Count && i < 2; i++)
				{
					Attack attack = attacks.AttackList[i];
					if (attack.CurrentCD > 0)
					{
						continue;
					}
					float distance = i == 0 ? character.CharacterData.attackDistance_1 : character.CharacterData.attackDistance_2;
					Character target = FindNearestTarget(distance, attack.attackData.targetType);
					if (target == null)
					{
						continue;
					}
					CurrentTarget = target;
					// The target and slot index are passed before Attack is triggered. The break
					// limits each decision to one attack.
					attacks.PrepareAttackData(target, i);
					attacks.Attack();
					break;
				}
			}
			return CharacterState.IDLE_FIGHT;
		}

		/// <summary>
		/// 范围内最近的敌方单位；主角打不到基地，基地不算目标
		/// </summary>
		private Character FindNearestTarget(float radius, AttackTargetType targetType)
		{
			// A zero or negative range means the slot cannot reach anything.
			if (radius <= 0)
			{
				return null;
			}
			Character nearest = null;
			float minDistance = float.MaxValue;
			// With a zero direction and zero distance, the cast reports colliders overlapping the
			// circle, using the default layer mask.
			int hitCount = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), radius, Vector2.zero, raycastHit2DArray, 0);
			for (int i = 0; i < hitCount; i++)
			{
				Character hitCharacter = raycastHit2DArray[i].GetCharacter();
				if (hitCharacter == null || hitCharacter.TeamType == character.TeamType || hitCharacter.IsDead || hitCharacter.IsBase)
				{
					continue;
				}
				if (!IsTargetType(hitCharacter.CharacterData.selfType, targetType))
				{
					continue;
				}
				// Distance is measured between the two transforms, not to the hit point, so the
				// closest transform wins.
				float distance = (hitCharacter.transform.position - transform.position).magnitude;
				if (distance < minDistance)
				{
					minDistance = distance;
					nearest = hitCharacter;
				}
			}
			return nearest;
		}

		private static bool IsTargetType(CharacterType selfType, AttackTargetType targetType)
		{
			// targetType is a flag set, and an Empty self type counts as both ground and building.
			// Example: ToGround|ToSky matches Ground, Sky and Empty but not Building.
			if ((targetType & AttackTargetType.ToGround) != 0 && (selfType == CharacterType.Ground || selfType == CharacterType.Empty))
			{
				return true;
			}
			if ((targetType & AttackTargetType.ToSky) != 0 && selfType == CharacterType.Sky)
			{
				return true;
			}
			if ((targetType & AttackTargetType.ToBuilding) != 0 && (selfType == CharacterType.Building || selfType == CharacterType.Empty))
			{
				return true;
			}
			return false;
		}
	}
}
