/*
 * Turns a falling projectile into a burst of damage boxes once it drops below a height line, while
 * a trigger contact only records which characters it has touched. Update picks that line from the
 * target's blast-up base, the target's own height, or targetPosition. It then hands the '|'
 * separated damageBoxs ids to LauchDamageBox and returns the object to the pool. FixedUpdate keeps
 * the body turned along its velocity, or spinning, until touchGround is set.
 * GetAllSpriteRendererAndParticleRenderer must fill the config arrays before the sorting layer or
 * order setters read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;


public class Projectile_NoDamagePass : ZendaRa.StrategyGameKit.Projectile_Wiard
{
    // 存储所有SpriteRenderer的初始值
    private SpriteRendererConfig[] spriteRendererConfig;

    // 存储所有ParticleSystemRenderer的初始值
    private ParticleSystemRendererConfig[] particleSystemRendererConfig;

    /// <summary>
    /// Forwards to the base Init unchanged.
    /// </summary>
    public override void Init(ProjectileData projectileData, Character parent, Character target,
            Vector3 targetPosition, string attackDataId)
    {
        base.Init(projectileData, parent, target, targetPosition, attackDataId);
    }
    private void HideAllParticle()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
    }
    private void ShowAllParticle()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(true);
        }
    }
    private void Update()
    {
        // Accumulated each frame so that the 0.2 s checks below stop a projectile spawned under
        // its height line from bursting the moment it appears.
        liveTime += Time.deltaTime;
        if (target != null)
        {
            // While the target's movement is BlastUpMovement_Common, the line is its BlastUp_baseY
            // rather than its current transform height.
            if (target.CurrentMovement is BlastUpMovement_Common)
            {
                if (transform.position.y < target.BlastUp_baseY && liveTime > 0.2f)
                {
                    // For example, damageBoxs "A|B" gives the ids ["A","B"]. The coroutine runs on
                    // ZendaRaFramework.Instance, so StopAllCoroutines on this projectile, or
                    // disabling it, does not cut the launch short. groundCollider2D is passed here
                    // instead of any hit collider.
                    var damageBoxIds = projectileData.damageBoxs.Split('|');
                    ZendaRaFramework.Instance.StartCoroutine(LauchDamageBox(damageBoxIds, AttackDataId,
                        groundCollider2D));
                    ResourceManager.Instance.ReturnObjectToPool(gameObject);
                    // Emptying both sets after the pool return leaves a reused instance with no
                    // remembered targets.
                    targetHashSet.Clear();
                    TargetDamagedHashSet.Clear();
                }
            }
            else
            {
                if (transform.position.y < target.transform.position.y && liveTime > 0.2f)
                {
                    var damageBoxIds = projectileData.damageBoxs.Split('|');
                    ZendaRaFramework.Instance.StartCoroutine(LauchDamageBox(damageBoxIds, AttackDataId,
                        groundCollider2D));
                    ResourceManager.Instance.ReturnObjectToPool(gameObject);
                    targetHashSet.Clear();
                    TargetDamagedHashSet.Clear();
                }
            }
        }
        else
        {
            // With no target character, the y of targetPosition is the line.
            if(transform.position.y < targetPosition.y && liveTime > 0.2f)
            {
                var damageBoxIds = projectileData.damageBoxs.Split('|');
                ZendaRaFramework.Instance.StartCoroutine(LauchDamageBox(damageBoxIds, AttackDataId, 
                    groundCollider2D));
                ResourceManager.Instance.ReturnObjectToPool(gameObject);
                targetHashSet.Clear();
                TargetDamagedHashSet.Clear();
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Non-character colliders and dead characters are ignored.
        var hitCharacter = collider.GetCharacter();
        if (hitCharacter == null)
        {
            return;
        }
        if (hitCharacter.IsDead)
        {
            return;
        }
        var targetId = collider.GetCharacter().InstanceId;
        //如果这个子弹已经作用于此目标，则忽略
        if (targetHashSet.Contains(targetId))
        {
            return;
        }
        // The id is stored before the team and type filters, so a character rejected below is also
        // skipped on every later overlap until targetHashSet is cleared. Every branch after this
        // point ends in return or falls through with no further effect, so touching a character
        // deals no damage here.
        targetHashSet.Add(targetId);
        //攻击目标类型
        if ((projectileData.attackTeamType & AttackTeamType.ToSelf) != 0 &&
            hitCharacter != character)
        {
            return;
        }
        if ((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) == 0 &&
            hitCharacter.TeamType != character.TeamType)
        {
            return;
        }
        if ((projectileData.attackTeamType & AttackTeamType.ToAllTeammate) == 0 &&
            hitCharacter.TeamType == character.TeamType)
        {
            return;
        }
        //攻击对象类型
        if ((projectileData.attackTargetType & AttackTargetType.ToGround) == 0 &&
            hitCharacter.CharacterData.selfType == CharacterType.Ground)
        {
            return;
        }
        if ((projectileData.attackTargetType & AttackTargetType.ToSky) == 0 &&
            hitCharacter.CharacterData.selfType == CharacterType.Sky)
        {
            return;
        }
        if ((projectileData.attackTargetType & AttackTargetType.ToBuilding) == 0 &&
            hitCharacter.CharacterData.selfType == CharacterType.Building)
        {
            return;
        }
        // A projectile owned by the leader player never registers past this point against a base.
        if (character.IsLeaderPlayer)
        {
            if (hitCharacter.IsBase)
            {
                return;
            }
        }
    }
    /// <summary>
    /// Clears only TargetDamagedHashSet and leaves targetHashSet as it is.
    /// </summary>
    private void ClearHashSet()
    {
        TargetDamagedHashSet.Clear();
    }
    // 获取所有SpriteRenderer和ParticleSystemRenderer
    private void GetAllSpriteRendererAndParticleRenderer()
    {
        // GetComponentsInChildren includes this object's own renderers and by default skips
        // inactive children, so renderers under inactive children get no config entry.
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        spriteRendererConfig = new SpriteRendererConfig[spriteRenderers.Length];
        var particleSystemRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
        particleSystemRendererConfig = new ParticleSystemRendererConfig[particleSystemRenderers.Length];
        // 遍历spriteRenderers并初始化spriteRendererConfig
        for (var i = 0; i < spriteRendererConfig.Length; i++)
        {
            spriteRendererConfig[i] = new SpriteRendererConfig();
            spriteRendererConfig[i].SpriteRenderer = spriteRenderers[i];
            // The starting order is kept so that ChangeSortingOrder sets an offset from it each
            // time, instead of piling offsets onto the previous result.
            spriteRendererConfig[i].InitSortingOrder = spriteRenderers[i].sortingOrder;
        }
        // 遍历particleSystemRenderers并初始化particleSystemRendererConfig
        for (var i = 0; i < particleSystemRendererConfig.Length; i++)
        {
            particleSystemRendererConfig[i] = new ParticleSystemRendererConfig();
            particleSystemRendererConfig[i].ParticleSystemRenderer = particleSystemRenderers[i];
            particleSystemRendererConfig[i].InitSortingOrder = particleSystemRenderers[i].sortingOrder;
        }
    }
    private void SetAllSpriteRendererAndParticleRendererSortingLayer()
    {
        for (var i = 0; i < spriteRendererConfig.Length; i++)
        {
            // Moves every cached renderer onto the "Character" sorting layer, so the orders set by
            // ChangeSortingOrder rank them among everything else on that layer.
            spriteRendererConfig[i].SpriteRenderer.sortingLayerName = "Character";
        }
        for (var i = 0; i < particleSystemRendererConfig.Length; i++)
        {
            particleSystemRendererConfig[i].ParticleSystemRenderer.sortingLayerName = "Character";
        }
    }
    // 传入角色与高度值，重新计算sortingOrder
    private void ChangeSortingOrder(Character character, float sortingFactor)
    {
        // Example with groundSortingOrderMin 0 and groundSortingOrderMax 100: a factor of 2.5
        // gives 0 + (2.5 - 0.9) / 3.2 * 100 = 50. A factor of 0.9 maps to the min and about 4.1
        // maps to the max. Values outside that range extrapolate, and the int cast truncates
        // toward zero.
        int sortingOrderVal = sortingFactor < 0
            //负数代表是在头顶，用角色层+1，高于角色渲染
            ? character.SortingOrder + 1
            //正常情况，用最小值+增量
            : (int)(groundSortingOrderMin + 
            (sortingFactor - 0.9f) /
            3.1999998f
            * (groundSortingOrderMax - groundSortingOrderMin));
        // The same offset is added to each renderer's starting order, so the children keep their
        // relative layering.
        for (var i = 0; i < spriteRendererConfig.Length; i++)
        {
            spriteRendererConfig[i].SpriteRenderer.sortingOrder =
                spriteRendererConfig[i].InitSortingOrder + sortingOrderVal;
        }
        for (var i = 0; i < particleSystemRendererConfig.Length; i++)
        {
            particleSystemRendererConfig[i].ParticleSystemRenderer.sortingOrder =
                particleSystemRendererConfig[i].InitSortingOrder + sortingOrderVal;
        }
    }
    void FixedUpdate()
    {
        // Once touchGround is set, the rotation stays wherever it was.
        if (!touchGround)
        {
            if (projectileData.rotateType == RotateType.WithVelocity)
            {
                if (hasSpecialEffect)
                {
                    // Subtracting the first child's own local z tilt makes that child, not the
                    // body, line up with the velocity angle.
                    rigidbody2D.rotation = CalculateAngle(rigidbody2D.velocity) - transform.GetChild(0).localRotation.eulerAngles.z;
                }
                else
                {
                    rigidbody2D.rotation = CalculateAngle(rigidbody2D.velocity);
                }
            }
            else if (projectileData.rotateType == RotateType.Random)
            {
                // Spins about the negative z axis at rotationSpeed degrees per second. Inside
                // FixedUpdate, Time.deltaTime returns the fixed step.
                transform.Rotate(-Vector3.forward * projectileData.rotationSpeed * Time.deltaTime);
            }
        }
    }
    private IEnumerator Remove(float duration)
    {
        yield return Yielders.GetWaitForSeconds(duration);
        // The pool return is skipped when isPooled is true, but both sets are cleared either way.
        // StopAllCoroutines ends only the coroutines on this component.
        if (!isPooled)
        {
            ResourceManager.Instance.ReturnObjectToPool(gameObject);
        }
        targetHashSet.Clear();
        TargetDamagedHashSet.Clear();
        StopAllCoroutines();
    }

    /// <summary>
    /// Pairs a renderer with the sorting order it had when it was cached.
    /// </summary>
    private class SpriteRendererConfig
    {
        public SpriteRenderer SpriteRenderer;
        public int InitSortingOrder;
    }

    private class ParticleSystemRendererConfig
    {
        public ParticleSystemRenderer ParticleSystemRenderer;
        public int InitSortingOrder;
    }
}
