/*
 * Spawns pooled hit areas for attacks and applies damage to the characters inside them. A
 * CreateDamageBox overload takes a box from the pool and places it at an offset from its owner,
 * its parent projectile or a given point. It can play an effect, stores that effect in the
 * DamageBoxInfo and then calls Init. Init sizes a trigger collider, captures the effect's
 * renderers, builds the layer mask from the owner's team and the attack-team flags, sorts the
 * effect and starts the timed return to the pool. Until that return, Update casts the shape each
 * frame, filters the hits, damages either one chosen target or every valid one, and redraws the
 * effect above a target.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZendaRa.StrategyGameKit;
using ZendaRa.ScreenFramework;
using ZendaRa.AssetbundleKits;

namespace ZendaRa.StrategyGameKit
{

    /// <summary>
    /// Instances come from the pool and are reused, so state from an earlier spawn stays unless
    /// Init, InitOnlyOnce or Remove resets it.
    /// </summary>
    public class DamageBox : PoolObject
    {
        /// <summary>
        /// Capacity of the cast result buffer and the per-frame target arrays; the non-allocating
        /// casts write at most this many colliders per frame, and further overlaps are not
        /// reported.
        /// </summary>
        private const int MAX_HIT = 31;
        /// <summary>
        /// Layer index the landing collider must be on for showEffectOnlyWhenTouchGround effects to
        /// play; it is static and writable, so a change affects every box.
        /// </summary>
        public static int GROUND_LAYER = 8;
        /// <summary>
        /// Seconds the box stays active, copied from the data in Init and waited on by Remove.
        /// </summary>
        protected float duration;
        /// <summary>
        /// Instance ids of characters already examined during this spawn, so each is considered at
        /// most once even though Update casts every frame; Remove empties it.
        /// </summary>
        protected HashSet<int> targetHashSet;
        protected DamageBoxData damageBoxData;
        protected Character character;
        /// <summary>
        /// When set, its TargetDamagedHashSet limits each character to one hit across every box
        /// spawned by that projectile.
        /// </summary>
        protected Projectile_Wiard parentProjectile;
        private ParticleSystemRenderer[] particleSystemRenderer;
        /// <summary>
        /// Starting sortingOrder of each particle renderer, at the same index as
        /// particleSystemRenderer, so their relative layering survives re-sorting.
        /// </summary>
        private int[] particleSystemRendererInitSortingOrder;
        private SpriteRenderer[] spriteRenderer;
        /// <summary>
        /// Starting sortingOrder of each sprite renderer, at the same index as spriteRenderer.
        /// </summary>
        private int[] spriteRendererInitSortingOrder;
        /// <summary>
        /// Lowest starting order over both renderer kinds; subtracting it turns each starting order
        /// into an offset of zero or more.
        /// </summary>
        private int minSortingOrder;
        /// <summary>
        /// Results buffer for the casts in Update, overwritten every frame.
        /// </summary>
        protected RaycastHit2D[] raycastHit2DArray;
        /// <summary>
        /// Hurt boxes that passed the filters this frame, packed from index 0; only the first
        /// hitValidCount entries are meaningful.
        /// </summary>
        protected CharacterHurtBox[] targetCharacterHurBoxArray;
        /// <summary>
        /// Physics layers the casts can hit, chosen in Init from the owner's team and
        /// attackTeamType.
        /// </summary>
        protected int layerMask;
        /// <summary>
        /// Tag of the collider behind each entry of targetCharacterHurBoxArray, at the same index;
        /// read as Head or Body.
        /// </summary>
        private string[] hurtPosition;
        public string AttackDataId;
        private bool hasParticle;
        public DamageBoxData DamageBoxData
        {
            get { return damageBoxData; }
        }

        public Character Character
        {
            get { return character; }
        }

        /// <summary>
        /// When not null, Update accepts only this character's hurt boxes and skips every other hit
        /// before recording it in targetHashSet.
        /// </summary>
        public Character projectileHitCharacter
        {
            get;
            set;
        }

        /// <summary>
        /// Runs from every Init, as each spawn brings its own effect object. Renderer arrays and
        /// their starting sorting orders are captured here from that spawn's effect object.
        /// </summary>
        public virtual void InitOnlyOnce()
        {
            // The ground sorting bounds are read from the loader on each spawn and feed the
            // interpolation in SetParticleSortingOrder.
            _groundSortingOrderMax = CharacterLoader.Instance.GroundSortingOrderMax;
            _groundSortingOrderMin = CharacterLoader.Instance.GroundSortingOrderMin;
            // New buffers and a new set are made on every spawn, so nothing from an earlier
            // spawn's hits remains in them.
            raycastHit2DArray = new RaycastHit2D[MAX_HIT];
            targetCharacterHurBoxArray = new CharacterHurtBox[MAX_HIT];
            hurtPosition = new string[MAX_HIT];
            targetHashSet = new System.Collections.Generic.HashSet<int>();
            // With no effect object the renderer arrays are null, and every sorting step below is
            // skipped.
            if (damageBoxInfo.DamageBoxEffectGameObject != null)
            {
                // Renderers are gathered from the whole effect hierarchy, and their current orders
                // are saved before SetParticleSortingOrder overwrites them.
                particleSystemRenderer = damageBoxInfo.DamageBoxEffectGameObject.GetComponentsInChildren<ParticleSystemRenderer>();
                particleSystemRendererInitSortingOrder = new int[particleSystemRenderer.Length];
                int count = 0;
                foreach (ParticleSystemRenderer each in particleSystemRenderer)
                {
                    particleSystemRendererInitSortingOrder[count++] = each.sortingOrder;
                }
                spriteRenderer = damageBoxInfo.DamageBoxEffectGameObject.GetComponentsInChildren<SpriteRenderer>();
                spriteRendererInitSortingOrder = new int[spriteRenderer.Length];
                count = 0;
                foreach (SpriteRenderer each in spriteRenderer)
                {
                    spriteRendererInitSortingOrder[count++] = each.sortingOrder;
                }
                // Starting at int.MaxValue, the two loops leave the lowest order of all renderers;
                // particle orders 5 and 7 with a sprite at 6 give 5, so the offsets become 0, 2
                // and 1. With no renderers it stays int.MaxValue.
                minSortingOrder = int.MaxValue;
                for (var i = 0; i < particleSystemRendererInitSortingOrder.Length; i++)
                {
                    if (particleSystemRendererInitSortingOrder[i] < minSortingOrder)
                    {
                        minSortingOrder = particleSystemRendererInitSortingOrder[i];
                    }
                }
                for (var i = 0; i < spriteRendererInitSortingOrder.Length; i++)
                {
                    if (spriteRendererInitSortingOrder[i] < minSortingOrder)
                    {
                        minSortingOrder = spriteRendererInitSortingOrder[i];
                    }
                }
            }
            else
            {
                particleSystemRenderer = null;
                spriteRenderer = null;
            }
        }

        /// <summary>
        /// Bounds of the ground sorting range, held as floats so the interpolation in
        /// SetParticleSortingOrder runs in floating point.
        /// </summary>
        private float _groundSortingOrderMax;
        private float _groundSortingOrderMin;
        /// <summary>
        /// Set once a single-target box has handled its chosen target; Update then does nothing
        /// until Init clears it on the next spawn.
        /// </summary>
        private bool isUsed = false;
        /// <summary>
        /// Spawn details such as the effect object, parent projectile, attack id, cast angle and
        /// landing collider; replaced on every Init.
        /// </summary>
        private DamageBoxInfo damageBoxInfo;
        /// <summary>
        /// Prepares a pooled box for one spawn: copies data and info, fits the trigger collider,
        /// captures effect renderers, picks the layer mask, sorts the effect, plays the data's tone
        /// and starts the removal timer. Clearing isUsed first lets a box that struck once in an
        /// earlier spawn hit again.
        /// </summary>
        public virtual void Init(DamageBoxData damageBoxData, Character parent, DamageBoxInfo damageBoxInfo)
        {
            isUsed = false;
            character = parent;
            this.damageBoxInfo = damageBoxInfo;
            projectileHitCharacter = projectileHitCharacter;
            this.damageBoxData = damageBoxData;
            AttackDataId = damageBoxInfo.AttackId;
            parentProjectile = damageBoxInfo.ParentProjectile;

            duration = damageBoxData.duration;

            // Reuses a collider already on the pooled object and adds one only when that shape is
            // missing, then marks it a trigger so it reports overlaps without physical contact.
            switch (damageBoxData.boxType)
            {
                case BoxType.Square:
                    BoxCollider2D boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
                    if (boxCollider2D == null)
                    {
                        boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
                    }
                    boxCollider2D.size = damageBoxData.boxSize;
                    boxCollider2D.isTrigger = true;
                    break;
                case BoxType.Circle:
                    CircleCollider2D circleCollider2D = gameObject.GetComponent<CircleCollider2D>();
                    if (circleCollider2D == null)
                    {
                        circleCollider2D = gameObject.AddComponent<CircleCollider2D>();
                    }
                    // The circle takes half of boxSize.x as radius and ignores boxSize.y; a size
                    // of (3, 1) gives radius 1.5.
                    circleCollider2D.radius = damageBoxData.boxSize.x / 2.0f;
                    circleCollider2D.isTrigger = true;
                    break;
            }

            // Runs after damageBoxInfo is stored above, since it reads the effect object from it,
            // and before SetParticleSortingOrder, which uses the renderer arrays it fills.
            InitOnlyOnce();

            // The tests run in order and each match overwrites layerMask, so the last match wins;
            // ToSelf with both team flags ends with the three-layer mask of the final test. If
            // none matches, or the owner's TeamType is neither Player nor Opponent, layerMask
            // keeps its value from the box's previous spawn.
            if (character != null)
            {
                if (character.TeamType == TeamType.Player)
                {
                    // Opponents only: a Player-team owner casts against the Enemy and EnemyBase
                    // layers.
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) != 0
                    && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) == 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Enemy") |
                            1 << LayerMask.NameToLayer("EnemyBase");
                    }
                    // Teammates only: the Player and EnemyBase layers.
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) == 0
                    && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Player") |
                            1 << LayerMask.NameToLayer("EnemyBase");
                    }
                    // ToSelf overrides either single-team mask above with the Player and EnemyBase
                    // layers.
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToSelf) != 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Player") |
                            1 << LayerMask.NameToLayer("EnemyBase");
                    }
                    // Both team flags: Player, Enemy and EnemyBase together.
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) != 0
                        && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Player") |
                            1 << LayerMask.NameToLayer("Enemy") |
                            1 << LayerMask.NameToLayer("EnemyBase");
                    }
                }
                else if (character.TeamType == TeamType.Opponent)
                {
                    // An Opponent-team owner runs the same four tests with Player and Enemy
                    // swapped, and PlayerBase is the base layer in every case.
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) != 0
                            && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) == 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Player") |
                            1 << LayerMask.NameToLayer("PlayerBase");
                    }
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) == 0
                    && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Enemy") |
                            1 << LayerMask.NameToLayer("PlayerBase");
                    }
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToSelf) != 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Enemy") |
                            1 << LayerMask.NameToLayer("PlayerBase");
                    }
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) != 0
                        && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                    {
                        layerMask = 1 << LayerMask.NameToLayer("Player") |
                            1 << LayerMask.NameToLayer("Enemy") |
                            1 << LayerMask.NameToLayer("PlayerBase");
                    }
                }
            }
            else
            {
                // Without an owner, the masks match those of a Player-team owner.
                if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) != 0
                            && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) == 0)
                {
                    layerMask = 1 << LayerMask.NameToLayer("Enemy") |
                        1 << LayerMask.NameToLayer("EnemyBase");
                }
                if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) == 0
                && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                {
                    layerMask = 1 << LayerMask.NameToLayer("Player") |
                        1 << LayerMask.NameToLayer("EnemyBase");
                }
                if ((damageBoxData.attackTeamType & AttackTeamType.ToSelf) != 0)
                {
                    layerMask = 1 << LayerMask.NameToLayer("Player") |
                        1 << LayerMask.NameToLayer("EnemyBase");
                }
                if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) != 0
                    && (damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                {
                    layerMask = 1 << LayerMask.NameToLayer("Player") |
                        1 << LayerMask.NameToLayer("Enemy") |
                        1 << LayerMask.NameToLayer("EnemyBase");
                }
            }

            SetParticleSortingOrder(damageBoxData.particleLayerFactor);
            AudioManager.Instance.PlayTone(damageBoxData.toneId);
            // Starts the timer that returns the box to the pool after duration seconds; Update
            // processes hits until then.
            StartCoroutine(Remove());
        }

        /// <summary>
        /// Waits duration seconds, hands the object back to the pool unless isPooled is already
        /// set, then empties targetHashSet so the next spawn starts with no characters recorded.
        /// </summary>
        IEnumerator Remove()
        {
            yield return Yielders.GetWaitForSeconds(duration);
            if (!isPooled)
            {
                ResourceManager.Instance.ReturnObjectToPool(gameObject);
            }
            targetHashSet.Clear();
        }

        /// <summary>
        /// Moves every effect renderer to the Character sorting layer and, unless
        /// particleLayerFactor is negative, maps the factor linearly into the ground range plus
        /// each renderer's offset. Example: range 0 to 320, factor 2.5 and a renderer 2 above the
        /// lowest give 0 + (1.6 / 3.1999998) * 320 + 2, about 162 after truncation to int.
        /// </summary>
        private void SetParticleSortingOrder(float sortingFactor)
        {
            if (particleSystemRenderer != null)
            {
                for (var i = 0; i < particleSystemRenderer.Length; i++)
                {
                    particleSystemRenderer[i].sortingLayerName = "Character";
                    if (damageBoxData.particleLayerFactor < 0)
                    {
                        //不进行层级调整
                        continue;
                    }
                    // Factor 0.9 maps to the lower bound and 0.9 + 3.1999998 to the upper; nothing
                    // clamps the result, so factors outside that span land outside the ground
                    // range.
                    particleSystemRenderer[i].sortingOrder = (int)(_groundSortingOrderMin + (sortingFactor - 0.9f) / 3.1999998f * (_groundSortingOrderMax - _groundSortingOrderMin) + (particleSystemRendererInitSortingOrder[i] - minSortingOrder));
                }
            }
            if (spriteRenderer != null)
            {
                for (var i = 0; i < spriteRenderer.Length; i++)
                {
                    // Sprite renderers take the same layer and the same mapping as the particles.
                    spriteRenderer[i].sortingLayerName = "Character";
                    if (damageBoxData.particleLayerFactor < 0)
                    {
                        //不进行层级调整
                        continue;
                    }
                    spriteRenderer[i].sortingOrder = (int)(_groundSortingOrderMin + (sortingFactor - 0.9f) / 3.1999998f * (_groundSortingOrderMax - _groundSortingOrderMin) + (spriteRendererInitSortingOrder[i] - minSortingOrder));
                }
            }
        }
        /// <summary>
        /// Runs each frame while the box is active: overlaps the shape at the current position,
        /// keeps hurt boxes that pass the owner, team and target-type filters, then damages the one
        /// chosen target (OnlyOne) or all of them and lifts the effect above a target.
        /// </summary>
        void Update()
        {
            // A single-target box that has already struck stops here for the rest of this spawn.
            if (isUsed)
            {
                return;
            }
            int hitCount = 0;
            switch (damageBoxData.boxType)
            {
                case BoxType.Square:
                    // A zero direction and zero distance make the cast an overlap test at the
                    // box's position, with the box rotated by damageBoxInfo.angle; results go into
                    // the shared buffer.
                    hitCount = Physics2D.BoxCastNonAlloc(new Vector2(transform.position.x, transform.position.y),
                                                             damageBoxData.boxSize,
                                                             damageBoxInfo.angle,
                                                         Vector2.zero,
                                                         raycastHit2DArray,
                                                             0f,
                                                             layerMask);
                    break;
                case BoxType.Circle:
                    // The circle radius is half of boxSize.x, matching the collider set in Init.
                    hitCount = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y),
                                                            damageBoxData.boxSize.x / 2.0f,
                                                            Vector2.zero,
                                                            raycastHit2DArray,
                                                            0f,
                                                            layerMask);
                    break;
                default:
                    break;
            }

            if (hitCount > 0)
            {
                int targetInstanceId = 0;
                int hitValidCount = 0;
                for (int i = 0; i < hitCount; i++)
                {
                    // The hurt box is found from the hit collider upward, so colliders on a
                    // character's child parts resolve to it; hits without one are ignored.
                    CharacterHurtBox characterHurtBox = raycastHit2DArray[i].collider.transform.
                        GetComponentInParent<CharacterHurtBox>();
                    if (characterHurtBox == null)
                    {
                        continue;
                    }
                    // With a fixed target, hits on any other character are dropped before being
                    // recorded, so that character stays eligible in later frames.
                    if (projectileHitCharacter != null)
                    {
                        if (projectileHitCharacter != characterHurtBox.Character)
                        {
                            continue;
                        }
                    }
                     
                    targetInstanceId = characterHurtBox.Character.InstanceId;
                    // A character already hit in this spawn is skipped; the others in this frame's
                    // results are still checked.
                    if (targetHashSet.Contains(targetInstanceId))
                    {
                        continue;
                    }
                    // The id is recorded before the team and type tests below, so a character
                    // those tests reject is also not examined again during this spawn.
                    targetHashSet.Add(targetInstanceId);
                    // With the ToSelf flag, the owner itself is accepted without the team and
                    // target-type tests.
                    if ((damageBoxData.attackTeamType & AttackTeamType.ToSelf) != 0 && characterHurtBox.Character == character)
                    {
                        targetCharacterHurBoxArray[hitValidCount] = characterHurtBox;
                        hurtPosition[hitValidCount] = raycastHit2DArray[i].collider.gameObject.tag;
                        hitValidCount++;
                    }
                    else
                    {
                        // Each test drops a hit whose team or character type lacks the matching
                        // flag; without ToAllTeammate, for instance, every same-team character is
                        // skipped.
                        if ((damageBoxData.attackTeamType & AttackTeamType.ToAllOpponent) == 0 &&
                            characterHurtBox.Character.TeamType != character.TeamType)
                        {
                            continue;
                        }
                        if ((damageBoxData.attackTeamType & AttackTeamType.ToAllTeammate) == 0 &&
                            characterHurtBox.Character.TeamType == character.TeamType)
                        {
                            continue;
                        }
                        if ((damageBoxData.attackTargetType & AttackTargetType.ToGround) == 0 &&
                            characterHurtBox.Character.CharacterData.selfType == CharacterType.Ground)
                        {
                            continue;
                        }
                        if ((damageBoxData.attackTargetType & AttackTargetType.ToSky) == 0 &&
                            characterHurtBox.Character.CharacterData.selfType == CharacterType.Sky)
                        {
                            continue;
                        }
                        if ((damageBoxData.attackTargetType & AttackTargetType.ToBuilding) == 0 &&
                            characterHurtBox.Character.CharacterData.selfType == CharacterType.Building)
                        {
                            continue;
                        }
                        //1202修复建筑1伤害不可同时攻击目标小兵和城墙。
                        if (character.IsLeaderPlayer && characterHurtBox.Character.IsBase)
                        {
                            continue;
                        }
                        // Accepted hits are packed at hitValidCount, with the collider tag kept at
                        // the same index.
                        targetCharacterHurBoxArray[hitValidCount] = characterHurtBox;
                        hurtPosition[hitValidCount] = raycastHit2DArray[i].collider.gameObject.tag;
                        hitValidCount++;
                    }
                }
                // Nothing accepted this frame means no damage, no sorting and no shake.
                if (hitValidCount <= 0)
                {
                    return;
                }

                // One DamageInfo is shared by every Damage call this frame; its CharacterPart is
                // set just before each call.
                DamageInfo damageInfo = new DamageInfo(this);

                // OnlyOne picks a single target: the one nearest the owner by horizontal distance,
                // with near ties broken by the highest Character.SortingOrder.
                if (damageBoxData.attackCountType==AttackCountType.OnlyOne)
                {
                    float minDistanceX = float.MaxValue;
                    float currentX = character.transform.position.x;
                    int minIndex = 0;
                    // Two targets whose distances differ by less than this count as equally near.
                    float deltaX = 0.03f;
                    int index = -1;

                    //找到第一个最近的角色
                    for (int i = 0; i < hitValidCount; i++)
                    {
                        // The first pass only finds the smallest horizontal distance.
                        float x = Mathf.Abs(currentX - targetCharacterHurBoxArray[i].transform.position.x);
                        if (minDistanceX > x)
                        {
                            minDistanceX = x;
                        }
                    }

                    //寻找所有可以攻击的对象
                    for (int i = 0; i < hitValidCount; i++)
                    {
                        // The second pass moves near candidates to the front of both arrays,
                        // minIndex counting them; an owner at x 0 with targets at 1.00, 1.02 and
                        // 2.00 keeps the first two. minIndex never passes i, so unread entries
                        // stay intact, and the nearest always matches itself, so at least one is
                        // kept.
                        float x = Mathf.Abs(currentX - targetCharacterHurBoxArray[i].transform.position.x);
                        if (Mathf.Abs(x - minDistanceX) < deltaX)
                        {
                            targetCharacterHurBoxArray[minIndex] = targetCharacterHurBoxArray[i];
                            hurtPosition[minIndex] = hurtPosition[i];
                            minIndex++;
                        }
                    }

                    //从可以攻击的对象中寻找最应该攻击的对象
                    {
                        // The highest SortingOrder wins and the earlier candidate keeps a tie;
                        // index stays -1 only if every SortingOrder is int.MinValue.
                        int nearest = int.MinValue;
                        for (int i = 0; i < minIndex; i++)
                        {
                            int x = targetCharacterHurBoxArray[i].Character.SortingOrder;
                            if (nearest < x)
                            {
                                nearest = x;
                                index = i;
                            }
                        }
                        if (index != -1)
                        {
                            // The collider tag chooses the hit part, and any tag other than Head
                            // counts as Body.
                            switch (hurtPosition[index])
                            {
                                case "Head":
                                    targetCharacterHurBoxArray[index].hurtPosition = CharacterPart.Head;
                                    break;
                                case "Body":
                                    targetCharacterHurBoxArray[index].hurtPosition = CharacterPart.Body;
                                    break;
                                default:
                                    targetCharacterHurBoxArray[index].hurtPosition = CharacterPart.Body;
                                    break;
                            }
                            damageInfo.CharacterPart = targetCharacterHurBoxArray[index].hurtPosition;
                            // A dead target gets no damage and no effect re-sorting, but the shake
                            // and isUsed below still apply.
                            if (!targetCharacterHurBoxArray[index].Character.IsDead)
                            {
                                if (damageBoxData.isPauseOnce)
                                {
                                    // Stalls the owner's animation once for the single hit.
                                    character.AnimationBridge.AnimationStuck(1);
                                }
                                if (parentProjectile != null)
                                {
                                    // Each character is damaged at most once per projectile,
                                    // across all boxes that share it.
                                    if (!parentProjectile.TargetDamagedHashSet.Contains(targetCharacterHurBoxArray[index].Character.InstanceId))
                                    {
                                        parentProjectile.TargetDamagedHashSet.Add(targetCharacterHurBoxArray[index].Character.InstanceId);
                                        targetCharacterHurBoxArray[index].Damage(damageInfo);
                                    }
                                }
                                else
                                {
                                    targetCharacterHurBoxArray[index].Damage(damageInfo);
                                }
                                if (particleSystemRenderer != null)
                                {
                                   
                                    for (var i = 0; i < particleSystemRenderer.Length; i++)
                                    {
                                        // Draws each particle one order above the target's first
                                        // skeleton renderer, keeping the relative offsets; target
                                        // order 40 and offset 2 give 43.
                                        particleSystemRenderer[i].sortingOrder = targetCharacterHurBoxArray[index].Character.SkeletonMesRender[0].sortingOrder + 1 + (particleSystemRendererInitSortingOrder[i] - minSortingOrder);
                                    }
                                }
                                if (spriteRenderer != null)
                                {
                                    for (var i = 0; i < spriteRenderer.Length; i++)
                                    {
                                        spriteRenderer[i].sortingOrder = targetCharacterHurBoxArray[index].Character.SkeletonMesRender[0].sortingOrder + 1 + (spriteRendererInitSortingOrder[i] - minSortingOrder);
                                    }
                                }
                            }
                            if (damageBoxData.shockScreenTime > 0 && damageBoxData.shockScreenAmplitude > 0)
                            {
                                // A shake is posted only when both time and amplitude are
                                // positive, carrying the data id.
                                XJEventManager.Instance.PostNotification(XJEventType.CAMERA_SHAKE, character, new CameraShakeEventArgs(damageBoxData.id));
                            }
                            // Set even when the target was dead, so the box ignores every later
                            // frame of this spawn.
                            isUsed = true;
                        }
                    }
                }
                else
                {
                    // Every accepted hit is damaged; unlike the OnlyOne path, a tag other than
                    // Head or Body leaves the hurt box's previous hurtPosition in place.
                    for (int i = 0; i < hitValidCount; i++)
                    {
                        switch (hurtPosition[i])
                        {
                            case "Head":
                                targetCharacterHurBoxArray[i].hurtPosition = CharacterPart.Head;
                                break;
                            case "Body":
                                targetCharacterHurBoxArray[i].hurtPosition = CharacterPart.Body;
                                break;
                            default:
                                break;
                        }
                        damageInfo.CharacterPart = targetCharacterHurBoxArray[i].hurtPosition;
                        if (!targetCharacterHurBoxArray[i].Character.IsDead)
                        {
                            // The same projectile gate as above: a character already damaged by
                            // this projectile is skipped.
                            if (parentProjectile != null)
                            {
                                if (parentProjectile.TargetDamagedHashSet.Contains(targetCharacterHurBoxArray[i].Character.InstanceId))
                                {
                                    continue;
                                }
                                else
                                {
                                    parentProjectile.TargetDamagedHashSet.Add(targetCharacterHurBoxArray[i].Character.InstanceId);
                                    targetCharacterHurBoxArray[i].Damage(damageInfo);
                                }
                            }
                            else
                            {
                                targetCharacterHurBoxArray[i].Damage(damageInfo);
                            }
                        }
                    }
                    // Finds the accepted hit with the highest SortingOrder, dead or alive,
                    // defaulting to index 0.
                    int nearTargetIndex = 0;
                    int nearLeastSortingOrder = int.MinValue;
                    for (int i = 0; i < hitValidCount; i++)
                    {
                        int tempOrder = targetCharacterHurBoxArray[i].Character.SortingOrder;
                        if (nearLeastSortingOrder < tempOrder)
                        {
                            nearLeastSortingOrder = tempOrder;
                            nearTargetIndex = i;
                        }
                    }
                    if (particleSystemRenderer != null)
                    {
                        for (var i = 0; i < particleSystemRenderer.Length; i++)
                        {
                            // Here every renderer gets the same order, one above that target's
                            // first skeleton renderer, without the starting offsets.
                            particleSystemRenderer[i].sortingOrder = targetCharacterHurBoxArray[nearTargetIndex].Character.SkeletonMesRender[0].sortingOrder + 1;
                        }
                    }
                    if (spriteRenderer != null)
                    {
                        for (var i = 0; i < spriteRenderer.Length; i++)
                        {
                            spriteRenderer[i].sortingOrder = targetCharacterHurBoxArray[nearTargetIndex].Character.SkeletonMesRender[0].sortingOrder + 1;
                        }
                    }
                    if (damageBoxData.isPauseOnce)
                    {
                        // The stall count equals the number of accepted hits, including dead ones
                        // and those skipped by the projectile gate.
                        character.AnimationBridge.AnimationStuck(hitValidCount);
                    }
                    if (damageBoxData.shockScreenTime > 0 && damageBoxData.shockScreenAmplitude > 0)
                    {
                        XJEventManager.Instance.PostNotification(XJEventType.CAMERA_SHAKE, character, new CameraShakeEventArgs(damageBoxData.id));
                    }
                }
            }
        }

        /// <summary>
        /// Spawns a box for an owner: takes a DamageBox from the damage_box pool, places it, plays
        /// its effect and hands everything to Init. Nothing happens if the pool returns null.
        /// </summary>
        public static void CreateDamageBox(DamageBoxData damageBoxData, Character character, DamageBoxInfo damageBoxInfo)
        {
            GameObject damageBoxPrefab = ResourceManager.Instance.GetObjectFromPool("damage_box",
                                                                                    true,
                                                                                    5,
                                                                                    typeof(DamageBox),
                                                                                    true);
			if (damageBoxPrefab != null) 
			{
                // With a null character the position is left as the pool gave it, and the effect
                // faces 1, as in the position overload.
                if (character != null)
                {
                    // The offset is applied from the parent projectile when there is one, else
                    // from the owner, with x mirrored by FacingDirection; offset (2, 1, 0) while
                    // facing -1 puts the box at (-2, 1, 0) from that point.
                    if (damageBoxInfo.ParentProjectile != null)
                    {
                        damageBoxPrefab.transform.position = damageBoxInfo.ParentProjectile.transform.position + new Vector3(character.FacingDirection * damageBoxData.offset.x,
                             damageBoxData.offset.y,
                          damageBoxData.offset.z);
                     damageBoxPrefab.transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        damageBoxPrefab.transform.position = character.transform.position + new Vector3(character.FacingDirection * damageBoxData.offset.x,
                                damageBoxData.offset.y,
                             damageBoxData.offset.z);
                        damageBoxPrefab.transform.rotation = Quaternion.identity;
                    }
                }
                //加载特效
                Vector3 effectOffset;
                GameObject go = null;
                DamageBox damageBox = damageBoxPrefab.GetComponent<DamageBox>();

                // An effect path of "-1" means no effect, so go stays null and Init captures no
                // renderers.
                if (damageBoxData.effectResourcePath.Equals("-1"))
                {
                    damageBox.hasParticle = false;
                }
                else
                {
                    damageBox.hasParticle = true;
                    // Ground-only effects play only when the landing collider is on GROUND_LAYER;
                    // otherwise go stays null, as if there were no effect.
                    if (damageBoxData.showEffectOnlyWhenTouchGround)
                    {
                        if (damageBoxInfo.Collider2D != null && damageBoxInfo.Collider2D.gameObject.layer ==
                            GROUND_LAYER)
                        {
                            effectOffset = new Vector3(damageBoxData.particleOffset.x, damageBoxData.particleOffset.y, 0);
							go = ParticleManager.Instance.PlayEffect (ParticleManager.RootPath + damageBoxData.effectResourcePath, 
                                Quaternion.identity,
							                          effectOffset + damageBoxPrefab.transform.position, 
							                          null,
							                          character != null ? character.FacingDirection : 1,
							                          false,
							                          damageBoxData.particleDuration);
                        }
                    }
                    else
                    {
                        // World offsets are added to the box position without rotation.
                        if (damageBoxData.particleOffsetType == OffsetType.World)
                        {
                            effectOffset = new Vector3(damageBoxData.particleOffset.x, damageBoxData.particleOffset.y, 0);
							go = ParticleManager.Instance.PlayEffect (ParticleManager.RootPath + damageBoxData.effectResourcePath, 
							                          Quaternion.identity,
							                          effectOffset + damageBoxPrefab.transform.position, 
							                          null,
							                          character != null ? character.FacingDirection : 1,
							                          false,
							                          damageBoxData.particleDuration);
                        }
                        else
                        {
                            // Local offsets are rotated by the box's z angle a as (x cos a − y sin
                            // a, x sin a + y cos a), so (1, 0) at 90 degrees becomes (0, 1). With
                            // an owner, the rotation was just reset to identity and the offset is
                            // unchanged; without one, the pooled object's rotation is used.
                            effectOffset = new Vector3(damageBoxData.particleOffset.x * Mathf.Cos(damageBoxPrefab.transform.rotation.eulerAngles.z * Mathf.PI / 180.0f)
                              - damageBoxData.particleOffset.y * Mathf.Sin(damageBoxPrefab.transform.rotation.eulerAngles.z * Mathf.PI / 180.0f),
                              damageBoxData.particleOffset.x * Mathf.Sin(damageBoxPrefab.transform.rotation.eulerAngles.z * Mathf.PI / 180.0f)
                            + damageBoxData.particleOffset.y * Mathf.Cos(damageBoxPrefab.transform.rotation.eulerAngles.z * Mathf.PI / 180.0f),
                              0);
							go = ParticleManager.Instance.PlayEffect (ParticleManager.RootPath + damageBoxData.effectResourcePath, 
							                          damageBoxPrefab.transform.rotation,
							                          effectOffset + damageBoxPrefab.transform.position, 
							                          null,
							                          character != null ? character.FacingDirection : 1,
							                          false,
							                          damageBoxData.particleDuration);
                        }
                    }
                }
                // This must be stored before Init, whose InitOnlyOnce reads it.
                damageBoxInfo.DamageBoxEffectGameObject = go;
                damageBox.Init(damageBoxData, character, damageBoxInfo);
            }
		}

        /// <summary>
        /// 召唤特效特用
        /// </summary>
        /// <param name="damageBoxData"></param>
        /// <param name="position"></param>
        public static void CreateDamageBox(DamageBoxData damageBoxData, Vector3 position, DamageBoxInfo damageBoxInfo)
        {
            // Spawns a box at a fixed point with the main player as owner; the pool key is built
            // from the data id, the x offset is never mirrored and the effect always faces 1.
            GameObject damageBoxPrefab = ResourceManager.Instance.GetObjectFromPool("DamageBox/" + damageBoxData.id,
                                                                                    true,
                                                                                    2,
                                                                                    typeof(DamageBox),
                                                                                    true);
            if (damageBoxPrefab != null)
            {
                damageBoxPrefab.transform.position = position + new Vector3(1 * damageBoxData.offset.x,
                     damageBoxData.offset.y,
                  damageBoxData.offset.z);
                damageBoxPrefab.transform.rotation = Quaternion.identity;
                Vector3 effectOffset;
                GameObject go = null;
                DamageBox damageBox = damageBoxPrefab.GetComponent<DamageBox>();

                if (damageBoxData.effectResourcePath.Equals("-1"))
                {
                    damageBox.hasParticle = false;
                }
                else
                {
                    damageBox.hasParticle = true;
                    if (damageBoxData.showEffectOnlyWhenTouchGround)
                    {
                        if (damageBoxInfo.Collider2D != null && damageBoxInfo.Collider2D.gameObject.layer ==
                            GROUND_LAYER)
                        {
                            effectOffset = new Vector3(damageBoxData.particleOffset.x, damageBoxData.particleOffset.y, 0);
							go = ParticleManager.Instance.PlayEffect (ParticleManager.RootPath + damageBoxData.effectResourcePath, 
							                          Quaternion.identity,
							                          effectOffset + damageBoxPrefab.transform.position, 
							                          null,
							                          1,
							                          false,
							                          damageBoxData.particleDuration);
                        }
                    }
                    else
                    {
                        // Here particleOffsetType is not read, so the offset is always added in
                        // world space with identity rotation.
                        effectOffset = new Vector3(damageBoxData.particleOffset.x, damageBoxData.particleOffset.y, 0);
						go = ParticleManager.Instance.PlayEffect (ParticleManager.RootPath + damageBoxData.effectResourcePath, 
						                          Quaternion.identity,
						                          effectOffset + damageBoxPrefab.transform.position, 
						                          null,
						                          1,
						                          false,
						                          damageBoxData.particleDuration);
                    }
                }
                damageBoxInfo.DamageBoxEffectGameObject = go;
                // The main player becomes the owner, so its team decides the layer mask and the
                // team filters in Update.
                damageBox.Init(damageBoxData, FightSceneManager.Instance.MainPlayer, damageBoxInfo);
            }
        }
    }
}
