/*
 * Applies an incoming hit to the owning character. Init caches two global config factors and the
 * attack table, so it must run before either Damage overload. The DamageInfo overload pushes the
 * target, works out defence-reduced damage and subtracts it from Blood. It then picks a death,
 * launch or flinch state, and last applies the hit's buffs through DealWithBuffIfExist. The
 * parameterless overload only re-checks death and flinch state from the current Blood.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;
using System.Collections.Generic;
using DG.Tweening;

namespace ZendaRa.StrategyGameKit
{
	public class CharacterHurtBox : MonoBehaviour, IHurtable
	{
		protected Character character;

		public CharacterPart hurtPosition;
        /// <summary>
        /// Read from global config in Init. factor1 scales defence in the damage formula and
        /// factor2 is added to the multiplier.
        /// </summary>
        float factor1;

        float factor2;

        private Dictionary<string, AttackData> attackDataDictionary;

        public virtual Character Character {
			get {
				return character;
			}
		}

		public void Init (Character character)
		{
			this.character = character;

            factor1 = StrategyGameData.Instance.globalDataConfig.globalDataList[8].value;
            factor2 = StrategyGameData.Instance.globalDataConfig.globalDataList[9].value;
            
            attackDataDictionary = StrategyGameData.Instance.attackDataConfig.attackDataDictionary;
        }

		//玩家受伤
		public virtual void Damage (DamageInfo info)
		{
			Character attackCharacter = info.DamageBox.Character;
			DamageBoxData damageBoxData = info.DamageBox.DamageBoxData;

			Vector3 effectPlayPosition = info.DamageBox.transform.position;
            Vector3 selfPosition = character.transform.position;
           
			// Knockback happens only when the box has a positive shift and the target lacks super
			// armor. A resource path of "-1" means no effect; otherwise the effect plays at the
			// damage box's position.
			if (damageBoxData.targetShift > 0 && !character.ContainsBuff (BuffType.Buff_SuperArmor)) {
				character.PushCharacter (damageBoxData.targetShift, damageBoxData.targetShiftTime, -1);
				if (!damageBoxData.targetEffectResourcePath.Equals ("-1")) {
					ParticleManager.Instance.PlayEffect (ParticleManager.RootPath + damageBoxData.targetEffectResourcePath, Quaternion.identity, effectPlayPosition, character.transform, character.FacingDirection); 
				}

			}

            // Stays "-1" unless the leader-player branch with a positive attack level builds a
            // real key. The buff step below re-tests the same conditions before reading it.
            string skillLevelKey = "-1";
            float realDamageValue;
		    if (info.DamageBox.Character.IsLeaderPlayer)
		    {
                if (attackDataDictionary[info.DamageBox.AttackDataId].Level > 0)
		        {
                    if (attackDataDictionary[info.DamageBox.AttackDataId].Level < 9)
                    {
                        // The key is AttackDataId followed by the next level as two digits: id
                        // "301" at level 2 gives "30103", and at level 9 gives "30110".
                        skillLevelKey = (info.DamageBox.AttackDataId + "0" + (attackDataDictionary[info.DamageBox.AttackDataId].Level + 1));
                    }
                    else
                    {
                        skillLevelKey = (info.DamageBox.AttackDataId + (attackDataDictionary[info.DamageBox.AttackDataId].Level + 1));
                    }
                    // Defence removes the fraction D*f1/(D*f1+1). With DefenceValue 10 and factor1
                    // 0.1 that fraction is 0.5, so AttackValue 100 with factor2 0 and addValue1
                    // 1.2 gives 100*0.5*1.2 = 60, plus damageAddedValue.
                    realDamageValue = attackCharacter.AttackValue *
                                        (1 - character.DefenceValue * factor1 / (character.DefenceValue * factor1 + 1) + factor2)* StrategyGameData.Instance.skillLevelConfig.SkillLevelDataDictionary[skillLevelKey].addValue1 + StrategyGameData.Instance.attackDataConfig.attackDataDictionary[info.DamageBox.AttackDataId].damageAddedValue; 
                }
                else
                {
                    // Same formula, but the box's damageRate takes the place of the skill-level
                    // multiplier.
                    realDamageValue = attackCharacter.AttackValue *
                                        (1 - character.DefenceValue * factor1 / (character.DefenceValue * factor1 + 1) + factor2) * info.DamageBox.DamageBoxData.damageRate + StrategyGameData.Instance.attackDataConfig.attackDataDictionary[info.DamageBox.AttackDataId].damageAddedValue;  
                }                   
            }
            else
            {
                // Non-leader attackers get no rate or added value, and factor2 is added after the
                // multiplication, not inside the multiplier.
                realDamageValue = attackCharacter.AttackValue *
                                    (1 - character.DefenceValue * factor1 / (character.DefenceValue * factor1 + 1))
                                    + factor2;                
            }           

            // An attacker's final-damage buff rewrites the value before rounding.
            if (attackCharacter.ContainsBuff (BuffType.Buff_FinalDamageChange))
            {
                realDamageValue = attackCharacter.GetComponent<Buff_FinalDamageChange>().CalculateDamage(realDamageValue);
            }

		    realDamageValue = Mathf.Round(realDamageValue);
            // Hits whose team type includes ToSelf leave Blood unchanged. Otherwise Blood is
            // clamped to 0..MaxBlood, so a negative value heals without passing the maximum.
            if ((info.DamageBox.DamageBoxData.attackTeamType & AttackTeamType.ToSelf) == 0)
            {
		        character.Blood = Mathf.Clamp(character.Blood - realDamageValue, 0, character.MaxBlood);
            }

            // At zero Blood the early return skips both the reaction and the buffs. A frozen
            // target, or one in BEAT_UP, keeps its state instead of becoming DEAD.
            if (character.Blood <= 0) {
                
                if (character.ContainsBuff (BuffType.Buff_Freeze)||character.State==CharacterState.BEAT_UP) {
                } else {
                	character.State = CharacterState.DEAD;
                }


				return;
			}

			// A target that is already launched gets extra upward velocity only while airborne, at
			// 0.2 per unit of blastUpHeigh.
			if (character.State == CharacterState.BEAT_UP) {

				if (!character.Grounded&&info.DamageBox.DamageBoxData.blastUpHeigh > 0) {
                    character.BlastUpMovement.BlastVelocityRemain = character.BlastUpMovement.BlastVelocityRemain + info.DamageBox.DamageBoxData.blastUpHeigh * 0.2f;
                }

			} else {
				if (damageBoxData.canBlastUp) {

                    // A launch needs a BlastUpMovement and is blocked by freeze or super armor.
                    // The starting velocity also scales with Time.timeScale.
                    if (character.BlastUpMovement != null && !character.ContainsBuff(BuffType.Buff_Freeze) && !character.ContainsBuff(BuffType.Buff_SuperArmor))
                    {
                        character.State = CharacterState.BEAT_UP;
                        character.BlastUpMovement.BlastVelocityRemain = info.DamageBox.DamageBoxData.blastUpHeigh * Time.timeScale*0.2f;
                    }
                } else {

					// Dizzy and frozen states are kept. Otherwise the hit info goes to
					// DamageMovement for the flinch.
					if (character.State != CharacterState.BUFF_DIZZY && character.State != CharacterState.BUFF_FROZEN) {
						character.State = CharacterState.DAMAGE;
						character.DamageMovement.DamageInfo = info;
					}
				}
			}

            if (info.DamageBox.Character.IsLeaderPlayer)
            {
                if (attackDataDictionary[info.DamageBox.AttackDataId].Level > 0)
                {
                    // An addValue2 within 0.0001 of -1 means no override, so buffs use their
                    // configured value. Any other addValue2 is passed into each BuffInfo.
                    if (Mathf.Abs(StrategyGameData.Instance.skillLevelConfig.SkillLevelDataDictionary[skillLevelKey].addValue2 + 1) < 0.0001f)
                    {
                        DealWithBuffIfExist(info);
                    }
                    else
                    {
                        DealWithBuffIfExist(info, true, StrategyGameData.Instance.skillLevelConfig.SkillLevelDataDictionary[skillLevelKey].addValue2);
                    }                                     
                }
                else
                {
                    DealWithBuffIfExist(info);
                }
            }
            else
            {
                DealWithBuffIfExist(info);
            }
        }

        //怪物受伤
        public void Damage()
        {            
            if (character.Blood <= 0)
            {
                if (character.ContainsBuff(BuffType.Buff_Freeze))
                {
                }
                else
                {
                    character.State = CharacterState.DEAD;
                }
                return;
            }


            if (character.State != CharacterState.BUFF_DIZZY && character.State != CharacterState.BUFF_FROZEN)
            {
                character.State = CharacterState.DAMAGE;
                character.DamageMovement.DamageInfo = null;
            }
        }

        /// <summary>
        /// Splits the box's buffId on '|' and applies each id found in buffDataDictionary, skipping
        /// ids it does not find. The attacker is passed as the source and this character as the
        /// target. When overrideValue is true, value goes into each BuffInfo.
        /// </summary>
        protected void DealWithBuffIfExist(DamageInfo info,bool overrideValue = false,float value = 0)
        {
            Buff buff=null;
            string[] buffIds = info.DamageBox.DamageBoxData.buffId.Split('|');
            for (int i = 0; i < buffIds.Length; i++)
            {
                Dictionary<string, BuffData> buffDataDictionary = StrategyGameData.Instance.attackDataConfig.buffDataDictionary;
                if (buffDataDictionary.ContainsKey(buffIds[i]))
                {
                    BuffData buffData = buffDataDictionary[buffIds[i]];
                    switch (buffData.buffType)
                    {
                        case BuffType.Buff_Freeze:
                            // Freeze is blocked by either anti-freeze buff and Dizzy by AntiDizzy;
                            // every other type is applied without a check.
                            if (!character.ContainsBuff(BuffType.Buff_AntiFreeze) && !character.ContainsBuff(BuffType.Buff_AntiFreeze_Temp))
                            {
                                if (!overrideValue)
                                {
                                    BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData), info.DamageBox.Character, character);
                                }
                                else
                                {
                                    BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData, value), info.DamageBox.Character, character);
                                }
                            }
                            break;
                        case BuffType.Buff_Dizzy:
                            if (!character.ContainsBuff(BuffType.Buff_AntiDizzy))
                            {
                                if (!overrideValue)
                                {
                                    BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData), info.DamageBox.Character, character);
                                }
                                else
                                {
                                    BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData, value), info.DamageBox.Character, character);
                                }
                            }
                            break;
                        default:
                            if (!overrideValue)
                            {
                                BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData), info.DamageBox.Character, character);
                            }
                            else
                            {
                                BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(buffData, value), info.DamageBox.Character, character);
                            }
                            break;
                    }
                }
            }
        }

    }
}
