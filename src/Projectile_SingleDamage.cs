/*
 * Carries a projectile until its trigger meets either the ground or one character that passes the
 * filters, then launches its damage boxes at that collider and returns the object to the pool.
 * OnTriggerEnter2D does the routing. A ground-layer hit sets touchGround, which freezes the
 * rotation FixedUpdate applies, and can burst the projectile or pin its body in place. A character
 * hit must pass the once-per-id, team, type and base checks before LaunchDamageBoxOrProjectile
 * runs. The Remove coroutine gives a timed pool return. The sorting helpers need
 * GetAllSpriteRendererAndParticleRenderer to fill their arrays first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class Projectile_SingleDamage : ZendaRa.StrategyGameKit.Projectile_Wiard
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
        // No height check runs here; liveTime is only accumulated.
        liveTime += Time.deltaTime;
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        //如果是地面，直接释放
        if (collider.gameObject.layer == groundLayerId)
        {
            // Setting touchGround stops FixedUpdate from rotating the body any further.
            touchGround = true;
            if (projectileData.bombTouchGround)
            {
                // With bombTouchGround, the damage boxes launch at the ground collider itself.
                // LaunchDamageBoxOrProjectile also returns the object to the pool and empties both
                // sets.
                LaunchDamageBoxOrProjectile(collider);
                if (!isPooled)
                {
                    ResourceManager.Instance.ReturnObjectToPool(gameObject);
                    // ClearHashSet is scheduled by name about two frames' worth of time later and
                    // empties TargetDamagedHashSet again.
                    Invoke("ClearHashSet",Time.deltaTime * 2);
                }
                targetHashSet.Clear();
            }
            if (projectileData.groundRemain)
            {
                // With groundRemain, the body turns Static, so it stays where it landed and
                // physics no longer moves it.
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            }
            // Returns whether or not either flag was set, so a ground contact never reaches the
            // character checks below.
            return;
        }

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
        // The id is stored before filtering, so a character turned away by a filter below is not
        // tested again until the set is cleared.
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
        // Bases are never hit by a projectile whose owner is the leader player.
        if (character.IsLeaderPlayer)
        {
            if (hitCharacter.IsBase)
            {
                return;
            }
        }
        // The first character that passes every check gets the damage boxes, and the projectile is
        // pooled at once, so one flight strikes one character.
        LaunchDamageBoxOrProjectile(collider);
    }
    private void ClearHashSet()
    {
        // Leaves targetHashSet as it is.
        TargetDamagedHashSet.Clear();
    }
    // 获取所有SpriteRenderer和ParticleSystemRenderer
    private void GetAllSpriteRendererAndParticleRenderer()
    {
        // GetComponentsInChildren includes this object and by default skips inactive children.
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        spriteRendererConfig = new SpriteRendererConfig[spriteRenderers.Length];
        var particleSystemRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
        particleSystemRendererConfig = new ParticleSystemRendererConfig[particleSystemRenderers.Length];
        // 遍历spriteRenderers并初始化spriteRendererConfig
        for (var i = 0; i < spriteRendererConfig.Length; i++)
        {
            spriteRendererConfig[i] = new SpriteRendererConfig();
            spriteRendererConfig[i].SpriteRenderer = spriteRenderers[i];
            // Starting orders are kept so that each ChangeSortingOrder call sets an offset from
            // them instead of adding to the last result.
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
            // All cached renderers move to the "Character" layer, so the orders from
            // ChangeSortingOrder rank them among that layer's sprites.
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
        // A negative factor draws one above character.SortingOrder, so 12 gives 13. Otherwise the
        // factor maps linearly, with 0.9 going to groundSortingOrderMin and about 4.1 going to
        // groundSortingOrderMax. Values outside that range extrapolate, and the int cast
        // truncates.
        int sortingOrderVal = sortingFactor < 0
            //负数代表是在头顶，用角色层+1，高于角色渲染
            ? character.SortingOrder + 1
            //正常情况，用最小值+增量
            : (int)(groundSortingOrderMin + 
            (sortingFactor - 0.9f) /
            3.1999998f
            * (groundSortingOrderMax - groundSortingOrderMin));
        // Adding one offset to each starting order keeps the children's relative layering.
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

    private void LaunchDamageBoxOrProjectile(Collider2D collider)
    {
        var damageBoxIds = projectileData.damageBoxs.Split('|');
        // The hit collider itself is passed to LauchDamageBox. The coroutine is hosted on
        // ZendaRaFramework.Instance, so stopping this component's coroutines does not end it.
        ZendaRaFramework.Instance.StartCoroutine(LauchDamageBox(damageBoxIds, AttackDataId, collider));
        ResourceManager.Instance.ReturnObjectToPool(gameObject);
        // Both sets are emptied so the pooled instance starts its next use with no remembered
        // targets.
        targetHashSet.Clear();
        TargetDamagedHashSet.Clear();
    }
    void FixedUpdate()
    {
        if (!touchGround)
        {
            if (projectileData.rotateType == RotateType.WithVelocity)
            {
                if (hasSpecialEffect)
                {
                    // Subtracting the first child's local z rotation makes that child face along
                    // the velocity.
                    rigidbody2D.rotation = CalculateAngle(rigidbody2D.velocity) - transform.GetChild(0).localRotation.eulerAngles.z;
                }
                else
                {
                    rigidbody2D.rotation = CalculateAngle(rigidbody2D.velocity);
                }            
            }
            else if (projectileData.rotateType == RotateType.Random)
            {
                // Spins about negative z at rotationSpeed degrees per second. In FixedUpdate,
                // Time.deltaTime is the fixed step.
                transform.Rotate(-Vector3.forward * projectileData.rotationSpeed * Time.deltaTime);
            }
        }
    }
    private IEnumerator Remove(float duration)
    {
        yield return Yielders.GetWaitForSeconds(duration);
        // The pool return is skipped when isPooled is set, yet both sets are cleared and this
        // component's coroutines are stopped in any case.
        if (!isPooled)
        {
            ResourceManager.Instance.ReturnObjectToPool(gameObject);
        }
        targetHashSet.Clear();
        TargetDamagedHashSet.Clear();
        StopAllCoroutines();
    }    


    /// <summary>
    /// Pairs a renderer with the sorting order read when it was cached.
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
