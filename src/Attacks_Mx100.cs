using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZendaRa.StrategyGameKit;
using System;
public class Attacks_Mx100 : Attacks
{
    /// <summary>
    /// The target position.
    /// </summary>
    protected Vector3 targetPosition;

    /// <summary>
    /// The target.
    /// </summary>
    protected Character target;

    /// <summary>
    /// The previous target.
    /// </summary>
    protected Character previousTarget;

    /// <summary>
    /// The attack list.
    /// </summary>
    protected List<Attack> AttackList_CDover;

    /// <summary>
    /// 我要攻击
    /// </summary>
    private bool wantsAttack = false;

    /// <summary>
    /// The character data.
    /// </summary>
    private CharacterData characterData;
    private bool forceControl = false;

    /// <summary>
    /// The ai data.
    /// </summary>
    protected AIData aiData;

    /// <summary>
    /// The trigger time remain.
    /// </summary>
    protected int triggerTimeRemain = 0;

    /// <summary>
    /// Gets the animation state of the current attack.
    /// </summary>
    /// <returns>The current attack animation.</returns>
    public override ZendaRa.StrategyGameKit.AnimationState AnimationState
    {
        get
        {
            // Only indices 0 and 1 map to an attack animation, matching the at most two attack ids
            // loaded in Init; any other index falls back to IDLE0.
            if (CurrentAttack == 0 || CurrentAttack == 1)
            {
                return AttackList[CurrentAttack].attackData.animation;
            }
            else
                return ZendaRa.StrategyGameKit.AnimationState.IDLE0;
        }
    }

    /// <summary>
    /// The prop type.
    /// </summary>
    protected PropType propType;

    /// <summary>
    /// The damage box info.
    /// </summary>
    protected DamageBoxInfo damageBoxInfo;

    /// <summary>
    /// Prepares the attack data.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="attackIndex">Attack index.</param>
    public void PrepareAttackData(Character target, int attackIndex)
    {
        // Remember the old target before overwriting it, so GainingControl can tell whether the
        // target changed and refill the dodge count.
        previousTarget = this.target;
        this.target = target;
        targetPosition = target.transform.position;
        CurrentAttack = attackIndex;
        wantsAttack = true;
        // Keeps this behaviour in control until FinishAttack or FinishAttackWithoutResetCD clears
        // the flag.
        forceControl = true;
    }

    /// <summary>
    /// Wantses the attack.
    /// </summary>
    /// <returns><c>true</c>, if attack was wantsed, <c>false</c> otherwise.</returns>
    public override bool WantsAttack()
    {
        return wantsAttack;
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        targetPosition = Vector3.zero;
        target = null;
        previousTarget = null;
        AttackCount = 0;
        RollState = -1;
        CurrentAttack = 0;
        characterData = null;
        aiData = null;
        triggerTimeRemain = 0;
        // Reset can run before Init has created the lists, so each one is null-checked before
        // clearing.
        if (AttackList != null)
        {
            AttackList.Clear();
        }
        if(AttackList_CDover!=null)
        {
            AttackList_CDover.Clear();
        }
        wantsAttack = false;
        // AttackList was cleared just above, so this loop has nothing to visit here.
        if (AttackList != null)
        {
            ResetAllCD();
        }
    }

    /// <summary>
    /// Resets all CD.
    /// </summary>
    private void ResetAllCD()
    {
        for (int i = 0; i < AttackList.Count; i++)
        {
            AttackList[i].CurrentCD = AttackList[i].attackData.CDMax;
        }
    }

    /// <summary>
    /// Init the specified character.
    /// </summary>
    /// <param name="character">Character.</param>
    public override Movement Init(Character character)
    {
        this.character = character;
        AttackCount = 0;
        RollState = -1;
        characterData = character.CharacterData;
        damageBoxInfo = new DamageBoxInfo();
        
        // An AIBehaviorId of "-1" means no AI entry: a blank AIData with zero trigger times, so
        // this character never dodges after attacking.
        if (characterData.AIBehaviorId.Equals("-1"))
        {
            aiData = new AIData();
            aiData.triggerTimes = 0;
        }
        else
        {
            // The lookup uses character.AIID, not characterData.AIBehaviorId, and throws if that
            // key is missing from aiDictionary.
            aiData = StrategyGameData.Instance.aiConfig.aiDictionary[character.AIID];
        }
        triggerTimeRemain = aiData.triggerTimes;
        previousTarget = null;

        if (AttackList == null)
        {
            AttackList = new List<Attack>();
        }
        if (AttackList_CDover == null)
        {
            AttackList_CDover = new List<Attack>();
        }
        string[] attackIdList;
        // A second attack id of "-1" marks a single-attack character, so only attackId_1 is
        // loaded.
        if (!characterData.attackId_2.Equals("-1"))
        {
            attackIdList = new string[] { characterData.attackId_1, characterData.attackId_2 };
        }
        else
        {
            attackIdList = new string[] { characterData.attackId_1};
        }
        for (int i = 0; i < attackIdList.Length; i++)
        {
            // Ids missing from the attack config are skipped silently, so AttackList can end up
            // shorter than attackIdList.
            if (StrategyGameData.Instance.attackDataConfig.attackDataDictionary.ContainsKey(attackIdList[i]))
            {
                AttackData attackData = StrategyGameData.Instance.attackDataConfig.attackDataDictionary[attackIdList[i]];
                Attack attack = new Attack(attackData, 0);
                // Passive attacks fire once here, aimed at the character itself, and are never
                // added to AttackList, so they take no cooldown and can't be picked as
                // CurrentAttack.
                if (attackData.attackType == AttackType.PassiveAttack)
                {
                    DoAttack(attackData, character, character.transform.position);
                }
                else
                {
                    AttackList.Add(attack);
                    // startActive attacks begin on full cooldown and can't be used until RunCD
                    // drains it; the others are ready at once.
                    if (attack.attackData.startActive)
                    {
                        attack.CurrentCD = attack.attackData.CDMax;
                    }
                    else
                    {
                        attack.CurrentCD = 0;
                    }
                }
            }
        }
        return this;
    }

    /// <summary>
    /// Forces the maintain control.
    /// </summary>
    /// <returns><c>true</c>, if maintain control was forced, <c>false</c> otherwise.</returns>
    public override bool ForceMaintainControl()
    {
        return forceControl;
    }

    /// <summary>
    /// 获取控制.
    /// </summary>
    public override void GainingControl()
    {
        base.GainingControl();
        // Dodge charges refill only when the target changes, so repeated attacks on the same
        // target share one pool of triggerTimes.
        if (previousTarget != target)
        {
            ResetDodgeTriggerTimes();
            previousTarget = target;
        }
    }

    /// <summary>
    /// 失去控制.
    /// </summary>
    public override bool LosingControl()
    {
        return base.LosingControl();
    }

    /// <summary>
    /// 移动.
    /// </summary>
    /// <returns><c>true</c>, if movement is done, <c>false</c> otherwise.</returns>
    public override bool DoMove()
    {
        if (target != null)
        {
            // A character level with the target on x is turned to face left.
            if (character.transform.position.x < target.transform.position.x)
            {
                if (character.FacingDirection == -1)
                {
                    character.SwitchDirection(1);
                }
            }
            else
            {
                if (character.FacingDirection == 1)
                {
                    character.SwitchDirection(-1);
                }
            }
        }
        // RollState 0 means segments are still being launched; killing the coroutines stops the
        // rest of the attack from landing after death.
        if (RollState == 0 && character.IsDead)
        {
            //when player is dead, stop attack.
            StopAllCoroutines();
        }
        return true;
    }

    /// <summary>
    /// 恢复残血逃跑次数.
    /// </summary>
    public void ResetDodgeTriggerTimes()
    {
        triggerTimeRemain = aiData.triggerTimes;
    }

    /// <summary>
    /// 攻击结束判定.
    /// </summary>
    /// <returns><c>true</c>, if attack judge was finished, <c>false</c> otherwise.</returns>
    /// <param name="resetCD">If set to <c>true</c> reset CD.</param>
    public bool FinishAttackJudge(bool resetCD)
    {
        if (character.IsLeaderPlayer)
        {
            character.State = CharacterState.IDLE_FIGHT;
        }
        if (resetCD)
        {
            AttackList[CurrentAttack].CurrentCD = AttackList[CurrentAttack].attackData.CDMax;
        }
        // Each finished attack uses one trigger whether or not the dodge roll succeeds, so
        // triggerTimes caps dodge rolls, not dodges.
        if (triggerTimeRemain > 0)
        {
            // Random.Range with two ints excludes the maximum, giving 0 to 99; a triggerChance of
            // 30 therefore dodges on 30 of the 100 values.
            float currentRnd = UnityEngine.Random.Range(0, 100);
            if (currentRnd < aiData.triggerChance)
            {
                //dodge
                character.State = CharacterState.DODGE;
                triggerTimeRemain--;
                return true;
            }
            //cease, do nothing
            character.State = CharacterState.IDLE_FIGHT;
            triggerTimeRemain--;
        }
        else
        {
            //cease, do nothing
            character.State = CharacterState.IDLE_FIGHT;
        }
        return false;
    }

    /// <summary>
    /// Runs the CD.
    /// </summary>
    public override void RunCD()
    {
        if (AttackList != null)
        {
            // Cooldowns only count down while the character is grounded, idle in a fight, dodging
            // or standing up, so they pause during attacks and other states.
            if (character.State == CharacterState.GROUND ||
                character.State == CharacterState.IDLE_FIGHT ||
                character.State == CharacterState.DODGE ||
                character.State == CharacterState.STAND_UP)
            {
                for (int i = 0; i < AttackList.Count; i++)
                {
                    if (AttackList[i].CurrentCD > 0)
                    {
                        AttackList[i].CurrentCD -= Time.deltaTime;
                    }
                    else
                    {
                        // Clamps an overshoot: a CD of 0.01 minus a 0.016 frame leaves -0.006,
                        // which is snapped to 0 on the next frame.
                        AttackList[i].CurrentCD = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 当开始攻击时的事件.
    /// </summary>
    public override void Attack()
    {
        base.Attack();
        // Stops coroutines still launching segments from an earlier attack so they don't overlap
        // this one.
        StopAllCoroutines();
        DoAttack(AttackList[CurrentAttack].attackData, target, targetPosition);
        if (character.WaistRotator != null)
        {
            // Reads target.AimPoint without a null check, so a target must be set by
            // PrepareAttackData first.
            character.WaistRotator.FaceTarget(target.AimPoint);
        }
    }

    /// <summary>
    /// 当攻击结束时的事件.
    /// </summary>
    public override void FinishAttack()
    {
        base.FinishAttack();
        character.ActiveAttack = null;
        wantsAttack = false;
        forceControl = false;

        // The dodge decision runs after the flags are cleared and the cooldown is reset, so a
        // DODGE state set here is the state the character leaves the attack with.
        FinishAttackJudge(true);
        
        if (character.WaistRotator != null)
        {
            character.WaistRotator.ReturnInitRotation();
        }

        // Back to "no roll in progress", so DoMove's death check no longer applies.
        // FinishAttackWithoutResetCD leaves RollState as it is.
        RollState = -1;
    }

    /// <summary>
    /// Finishs the attack without reset CD.
    /// </summary>
    public override void FinishAttackWithoutResetCD()
    {
        base.FinishAttackWithoutResetCD();
        character.ActiveAttack = null;
        wantsAttack = false;
        forceControl = false;

        FinishAttackJudge(false);

        if (character.WaistRotator != null)
        {
            character.WaistRotator.ReturnInitRotation();
        }
    }

    /// <summary>
    /// Does the attack.
    /// </summary>
    /// <returns>The attack.</returns>
    /// <param name="attackData">Attack data.</param>
    private void DoAttack(AttackData attackData, Character target, Vector3 targetPosition)
    {
        base.DoAttack(attackData);
        AttackCount++;

        switch (attackData.attackType)
        {
            case AttackType.NormalAttack:
                break;
            case AttackType.Skill:
                break;
            case AttackType.PassiveAttack:
                break;
        }

        // segments is a '|'-separated list of ids; each id is looked up in the damage box or
        // projectile table, and an unknown id throws inside the coroutine.
        string[] segmentArray = attackData.segments.Split('|');

        // propType is set before StartCoroutine, because a segment with no delay runs in the same
        // frame, so a zero-delay attack finishes inside StartCoroutine and reads it there.
        if (attackData.propType == PropType.Projectile)
        {
            propType = PropType.Projectile;
        }
        else
        {
            propType = PropType.DamageBox;
        }

        // Sets RollState to 0; it is raised to 1 only when the coroutine matching propType
        // finishes every segment.
        OnBeforeAttackRoll();

        switch (attackData.propType)
        {
            case PropType.DamageBox:
                {
                    StartCoroutine(LauchDamageBox(segmentArray, attackData.id));
                }
                break;
            case PropType.Projectile:
                {
                    StartCoroutine(LauchProjectile(segmentArray, target, targetPosition, attackData.id));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Raises the before attack roll event.
    /// </summary>
    protected override void OnBeforeAttackRoll()
    {
        base.OnBeforeAttackRoll();
        RollState = 0;
    }

    /// <summary>
    /// Raises the after attack roll event.
    /// </summary>
    protected override void OnAfterAttackRoll()
    {
        base.OnAfterAttackRoll();
        RollState = 1;
    }

    /// <summary>
    /// 触发碰撞盒.
    /// </summary>
    /// <returns>The damage box.</returns>
    /// <param name="segmentArray">Segment array.</param>
    /// <param name="attackDataId">输出的攻击ID.</param>
    protected override IEnumerator LauchDamageBox(string[] segmentArray, string attackDataId)
    {
        for (int segmentIndex = 0; segmentIndex < segmentArray.Length; segmentIndex++)
        {
            string segment = segmentArray[segmentIndex];
            DamageBoxData damageBoxData = StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary[segment];
            if (damageBoxData.delayTime > 0)
                yield return Yielders.GetWaitForSeconds(damageBoxData.delayTime);
            // Checked after each delay, so a character killed while waiting spawns no further
            // boxes.
            if (character.IsDead)
            {
                StopAllCoroutines();
                yield break;
            }
            
            if (damageBoxData.parentShift > 0)
            {
                character.PushCharacter(damageBoxData.parentShift, damageBoxData.parentShiftTime, character.FacingDirection);
            }
            // One DamageBoxInfo is reused for every box, so it is cleared before each use and
            // relies on CreateDamageBox not keeping the same instance.
            damageBoxInfo.Clear();
            damageBoxInfo.AttackId = attackDataId;
            ZendaRa.StrategyGameKit.DamageBox.CreateDamageBox(damageBoxData, character, damageBoxInfo);
        }
        if (propType == PropType.DamageBox)
        {
            OnAfterAttackRoll();
        }
    }

    /// <summary>
    /// Lauches the projectile.
    /// </summary>
    /// <returns>The projectile.</returns>
    /// <param name="segmentArray">Segment array.</param>
    /// <param name="target">Target.</param>
    /// <param name="targetPosition">Target position.</param>
    /// <param name="worldBase">If set to <c>true</c> world base.</param>
    protected override IEnumerator LauchProjectile(string[] segmentArray, Character target, Vector3 targetPosition, string attackDataId, bool worldBase = false)
    {
        for (int segmentIndex = 0; segmentIndex < segmentArray.Length; segmentIndex++)
        {
            string segment = segmentArray[segmentIndex];
            ProjectileData projectileData = StrategyGameData.Instance.attackDataConfig.projectileDataDictionary[segment];
            
            if (projectileData.delayTime > 0)
                yield return Yielders.GetWaitForSeconds(projectileData.delayTime);
            if (character.IsDead)
            {
                StopAllCoroutines();
                yield break;
            }
            
            if (projectileData.parentShift > 0)
            {
                character.PushCharacter(projectileData.parentShift, projectileData.parentShiftTime, character.FacingDirection);
            }
            // Vector3.zero counts as "no attack base point set", so projectiles spawn from the
            // character's own position instead.
            if (character.AttackBasePoint != Vector3.zero)
            {
                Projectile_Wiard.CreateProjectile(projectileData, character, character.AttackBasePoint, Vector2.zero, target, targetPosition, attackDataId);
            }
            else
            {
                Projectile_Wiard.CreateProjectile(projectileData, character, character.transform.position, Vector2.zero, target, targetPosition, attackDataId);
            }
        }
        if (propType == PropType.Projectile)
        {
            OnAfterAttackRoll();
        }
    }
    
}
