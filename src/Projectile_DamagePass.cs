/*
 * A projectile that applies damage boxes to each character it passes through rather than stopping
 * at the first hit. OnTriggerEnter2D filters every collider. Ground contact sets touchGround and,
 * if configured, detonates and pools the projectile. A character is skipped if it is dead, was
 * already met (tracked by instance id) or is excluded by the team or target-type flags; otherwise
 * LauchDamageBox runs on the framework's coroutine runner. FixedUpdate turns the body while it is
 * airborne. The sorting helpers cache each renderer's starting order and offset it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZendaRa;

using ZendaRa.StrategyGameKit;

public class Projectile_DamagePass : Projectile_Wiard
{

    /// <summary>
    /// Filled by GetAllSpriteRendererAndParticleRenderer; the sorting-layer and sorting-order
    /// methods read these arrays and need it to have run first.
    /// </summary>
    SpriteRendererConfig[] spriteRendererConfig;

    ParticleSystemRendererConfig[] particleSystemRendererConfig;

    /// <summary>
    /// Pairs a renderer with its starting sortingOrder, so ChangeSortingOrder adds its offset to
    /// that base instead of stacking on earlier changes.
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


    public override void Init(ProjectileData projectileData, Character parent, Character target, Vector3 targetPosition, string attackDataId)
    {
        base.Init(projectileData, parent, target, targetPosition, attackDataId);

    }



    /// <summary>
    /// Visits the children of the transform at child 0 / child 0, taking the number of iterations
    /// from this object's own child count.
    /// </summary>
    void HideAllParticle()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
    }
    void ShowAllParticle()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(true);
        }
    }


    private void Update()
    {
        // Adds elapsed frame time to the inherited liveTime counter.
        liveTime += Time.deltaTime;
    }




    private void OnTriggerEnter2D(Collider2D collider)
    {



        // Ground contact stops FixedUpdate rotation through touchGround and always returns here,
        // so the ground is never treated as a character. With bombTouchGround set, damage is
        // launched and, unless already pooled, the projectile is pooled. ClearHashSet is then
        // scheduled about two frames later, and targetHashSet is emptied.
        if (collider.gameObject.layer == groundLayerId)
        {
            touchGround = true;
            if (projectileData.bombTouchGround)
            {
                LaunchDamageBoxOrProjectile(collider);


                if (!isPooled)
                {
                    ResourceManager.Instance.ReturnObjectToPool(gameObject);
                    Invoke("ClearHashSet", Time.deltaTime * 2);
                }

                targetHashSet.Clear();
            }

            return;
        }

        Character hitCharacter = collider.GetCharacter();
        if (hitCharacter == null)
        {
            return;
        }

        if (hitCharacter.IsDead)
        {
            return;
        }

        int instanceId = collider.GetCharacter().InstanceId;

        // The id is recorded before the team and type checks, so a character rejected once is not
        // checked again if it re-enters during the same flight.
        if (targetHashSet.Contains(instanceId))
        {
            return;
        }
        targetHashSet.Add(instanceId);



        // ToSelf lets only the shooter through. Without ToAllOpponent other teams are skipped, and
        // without ToAllTeammate the shooter's team is skipped. For example, a ToAllOpponent-only
        // projectile that touches a teammate fails the third check.
        if ((projectileData.attackTeamType & AttackTeamType.ToSelf) != 0 &&
            (hitCharacter != character))
        {
            return;
        }
        if ((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) == 0 &&
            (hitCharacter.TeamType != character.TeamType))
        {

            return;
        }
        if ((projectileData.attackTeamType & AttackTeamType.ToAllTeammate) == 0 &&
            (hitCharacter.TeamType == character.TeamType))
        {

            return;
        }
        // Each target-type bit that is absent excludes characters whose selfType is Ground, Sky or
        // Building respectively.
        if ((projectileData.attackTargetType & AttackTargetType.ToGround) == 0 &&
            (hitCharacter.CharacterData.selfType == CharacterType.Ground))
        {

            return;
        }
        if ((projectileData.attackTargetType & AttackTargetType.ToSky) == 0 &&
            (hitCharacter.CharacterData.selfType == CharacterType.Sky))
        {

            return;
        }
        if ((projectileData.attackTargetType & AttackTargetType.ToBuilding) == 0 &&
            (hitCharacter.CharacterData.selfType == CharacterType.Building))
        {

            return;
        }
        // Projectiles fired by the leader player never damage a base character.
        if (character.IsLeaderPlayer && hitCharacter.IsBase)
        {

            return;
        }


        LaunchDamageBoxOrProjectile(collider);
    }



    void ClearHashSet()
    {
        TargetDamagedHashSet.Clear();
    }

    void GetAllSpriteRendererAndParticleRenderer()
    {
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        spriteRendererConfig = new SpriteRendererConfig[spriteRenderers.Length];

        ParticleSystemRenderer[] particleSystemRenderers = GetComponentsInChildren<ParticleSystemRenderer>();
        particleSystemRendererConfig = new ParticleSystemRendererConfig[particleSystemRenderers.Length];

        for (int i = 0; i < spriteRendererConfig.Length; ++i)
        {
            spriteRendererConfig[i] = new SpriteRendererConfig();
            spriteRendererConfig[i].SpriteRenderer = spriteRenderers[i];
            spriteRendererConfig[i].InitSortingOrder = spriteRenderers[i].sortingOrder;
        }

        for (int i = 0; i < particleSystemRendererConfig.Length; ++i)
        {
            particleSystemRendererConfig[i] = new ParticleSystemRendererConfig();
            particleSystemRendererConfig[i].ParticleSystemRenderer = particleSystemRenderers[i];
            particleSystemRendererConfig[i].InitSortingOrder = particleSystemRenderers[i].sortingOrder;
        }

    }

    /// <summary>
    /// Moves every cached renderer onto the "Character" sorting layer.
    /// </summary>
    void SetAllSpriteRendererAndParticleRendererSortingLayer()
    {
        for (int i = 0; i < spriteRendererConfig.Length; ++i)
        {
            spriteRendererConfig[i].SpriteRenderer.sortingLayerName = "Character";
        }

        for (int i = 0; i < particleSystemRendererConfig.Length; ++i)
        {
            particleSystemRendererConfig[i].ParticleSystemRenderer.sortingLayerName = "Character";
        }

    }

    void ChangeSortingOrder(Character character, float sortingFactor)
    {
        int order;
        // A negative factor draws the projectile one above the given character. Otherwise the
        // factor is mapped linearly from the range 0.9 to about 4.1 onto
        // groundSortingOrderMin..Max. With min 0 and max 100, factor 2.5 gives (1.6 / 3.2) * 100 =
        // 50, and that value is added to each renderer's starting order.
        if (sortingFactor < 0)
        {
            order = character.SortingOrder + 1;

        }
        else
        {
            order = (int)(groundSortingOrderMin + (sortingFactor - 0.9f) / 3.1999998f * (groundSortingOrderMax - groundSortingOrderMin));

        }


        for (int i = 0; i < spriteRendererConfig.Length; ++i)
        {
            spriteRendererConfig[i].SpriteRenderer.sortingOrder = spriteRendererConfig[i].InitSortingOrder + order;
        }

        for (int i = 0; i < particleSystemRendererConfig.Length; ++i)
        {
            particleSystemRendererConfig[i].ParticleSystemRenderer.sortingOrder = particleSystemRendererConfig[i].InitSortingOrder + order;
        }

    }

    void LaunchDamageBoxOrProjectile(Collider2D collider)
    {
        // Ids in damageBoxs are separated by '|'. The coroutine runs on ZendaRaFramework, so its
        // lifetime is tied to that object rather than to this projectile.
        string[] damageBoxIds = projectileData.damageBoxs.Split('|');

        ZendaRaFramework.Instance.StartCoroutine(LauchDamageBox(damageBoxIds, AttackDataId, collider));

    }


    void FixedUpdate()
    {
        if (!touchGround)
        {
            if (projectileData.rotateType == RotateType.WithVelocity)
            {
                if (hasSpecialEffect)
                {
                    // Subtracting the child's local z angle makes the combined rotation of body
                    // and visual child follow the velocity.
                    rigidbody2D.rotation = CalculateAngle(rigidbody2D.velocity) - transform.GetChild(0).localRotation.eulerAngles.z;
                }
                else
                {
                    rigidbody2D.rotation = CalculateAngle(rigidbody2D.velocity);
                }
            }
            else if (projectileData.rotateType == RotateType.Random)
            {
                // Spins clockwise about the z axis at rotationSpeed degrees per second.
                transform.Rotate(-Vector3.forward * projectileData.rotationSpeed * Time.deltaTime, Space.Self);
            }
        }

    }

    /// <summary>
    /// After duration, pools the projectile unless already pooled, empties both hit sets and stops
    /// every coroutine started on this component.
    /// </summary>
    IEnumerator Remove(float duration)
    {
        yield return Yielders.GetWaitForSeconds(duration);

        if (!isPooled)
        {
            ResourceManager.Instance.ReturnObjectToPool(gameObject);
        }

        targetHashSet.Clear();
        TargetDamagedHashSet.Clear();
        StopAllCoroutines();
    }



}
