/*
 * Base attacking movement. It keeps an attacking flag, a list of Attack entries with cooldowns,
 * and empty virtual hooks for subclasses. Attack sets the flag. FinishAttack and
 * FinishAttackWithoutResetCD both clear it, and subclasses read it through IsAttacking. Its own
 * overrides only defer to Movement, except LosingControl, which returns false, so an attacking
 * movement does not give up control on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace ZendaRa.StrategyGameKit 
{
    /// <summary>
    /// Inherited class should handle their own collision detection for each attack.
    /// </summary>
	public class Attacks : Movement 
	{
	    #region Fields
            public int AttackCount = 0;
	        /// <summary>
	        /// Written only by Attack, FinishAttack and FinishAttackWithoutResetCD; it is read
	        /// through IsAttacking.
	        /// </summary>
	        private bool isAttacking = false;
            // 横向攻击最大距离
            public const float MaxXGap = 1f;
            // 离屏幕最远距离
            public const float MaxScreenBoundGap = 0.2f;
        #endregion

        #region public List<Attack> AttackList;
            public int CurrentAttack { get; set;}
            public bool IsAttacking { get { return isAttacking;}}
	        public int RollState { get;  protected set; }
            public List<Attack> AttackList;

        #endregion


        #region override method
	        public override void Reset()
	        {
		        base.Reset();
	        }

	        public override void GainingControl()
	        {
		        base.GainingControl();
	        }

	        public override bool LosingControl()
	        {
		        return false;
	        }
            
	        public override Movement Init(Character character)
	        {
		        return base.Init(character);
	        }

	        public override bool DoMove()
	        {
               return base.DoMove();
	        }
        #endregion

        #region public method
            public virtual void Attack()
            {
	            isAttacking = true;
            }

            public virtual void AddCD(float addTime)
            {
	            // Adds the same time to every attack's cooldown; for example, CurrentCD 2 with
	            // AddCD(0.5) becomes 2.5, and a negative argument shortens it.
	            for (int i = 0; i < AttackList.Count; i++)
	            {
		            AttackList[i].CurrentCD = AttackList[i].CurrentCD + addTime;
	            }
            }
            
            public virtual bool WantsAttack()
            {
	            return false;
            }

            public virtual void FinishAttack()
            {
	            isAttacking = false;
            }

	        /// <summary>
	        /// It matches FinishAttack in this class, so any difference about cooldowns exists only
	        /// in overrides.
	        /// </summary>
	        public virtual void FinishAttackWithoutResetCD()
	        {
		        isAttacking = false;
	        }

            protected virtual void DoAttack(AttackData attackData)
            {
            }

            protected virtual void OnBeforeAttackRoll()
            {
            }

            protected virtual void OnAfterAttackRoll()
            {
            }

        
            public virtual void RunCD()
            {
            }

            /// <summary>
            /// These coroutine hooks end on their first step, so starting one without an override
            /// finishes at once.
            /// </summary>
            protected virtual IEnumerator LauchProjectile(string[] segmentArray, Character target, Vector3 targetPosition, string attackDataId ,bool worldBase = false)
            {
                yield break;
            }


            protected virtual IEnumerator LauchDamageBox(string[] segmentArray , string attakDataId)
            {
	            yield break;
            }

            protected virtual IEnumerator LauchDamageBox(string[] segmentArray , Vector3 targetPosition, string attackDataId)
            {
	            yield break;
            }
            
        #endregion
	}
}
