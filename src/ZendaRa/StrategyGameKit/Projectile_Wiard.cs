/*
 * A pooled 2D projectile: Init aims it, sets its Rigidbody2D velocity for one of four path types
 * and schedules its recycling, then physics callbacks decide when it bursts into damage boxes. On
 * the first Init, InitOnlyOnce builds the per-object setup: the effect child, the trigger collider
 * and the cached renderer sorting orders. Hits come either from OnTriggerEnter2D (ground or a
 * character that passes the team and type filters) or, for NoDamagePass, from Update once the
 * projectile falls below a line. Every burst goes through LauchDamageBox, which runs on
 * ZendaRaFramework.Instance so it can outlive this pooled object. CreateProjectile is the entry
 * point that fetches the object from the pool, places it, picks its physics layer and calls Init.
 */
namespace ZendaRa.StrategyGameKit
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class Projectile_Wiard : Projectile
    {
        #region Protected Varibles
        /// <summary>
        /// Holds the InstanceIds of characters already checked during this flight, so each
        /// character is checked at most once until the set is cleared on recycle.
        /// </summary>
        protected HashSet<int> targetHashSet;
        /// <summary>
        /// Cleared on every recycle path and by ClearHashSet.
        /// </summary>
        public List<int> TargetDamagedHashSet;
        /// <summary>
        /// Seconds that Init passes to Remove before the object returns to the pool.
        /// </summary>
        protected float duration;
        protected Character target;
        protected Vector3 targetPosition;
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
        /// <summary>
        /// Fixed lifetime in seconds for both parabola paths, which have no distance-over-speed
        /// duration.
        /// </summary>
        protected const float recycleDurationForParabola = 4;
        protected Rigidbody2D rigidbody2D;
        /// <summary>
        /// Set on any ground trigger and reset in Init; while true, FixedUpdate stops turning the
        /// projectile.
        /// </summary>
        protected bool touchGround;
        /// <summary>
        /// Parallel to particleSystemRenderer: the sorting order each effect renderer had before
        /// any change, used to keep their relative layering.
        /// </summary>
        private int[] particleSystemRendererInitSortingOrder;
        private ParticleSystemRenderer[] particleSystemRenderer;
        private int[] spriteRendererInitSortingOrder;
        private SpriteRenderer[] spriteRenderer;
        /// <summary>
        /// Lowest of the recorded effect sorting orders, so they can be rebased so that the lowest
        /// one sits just above the owner's skeleton renderer.
        /// </summary>
        private int minSortingOrder;
        /// <summary>
        /// Original sorting orders of every renderer under this object, kept so ChangeSortingOrder
        /// always adds its offset to the original value and does not build up offsets across pool
        /// reuses.
        /// </summary>
        private SpriteRendererConfig[] spriteRendererConfig;
        private ParticleSystemRendererConfig[] particleSystemRendererConfig;
        protected Character character;
        protected Vector3 characterPosition;
        protected ProjectileData projectileData;
        public LayerMask targetLayerMask;
        protected float liveTime;
        /// <summary>
        /// Guards InitOnlyOnce so the effect, collider and renderer setup are built once per pooled
        /// object and not on every reuse.
        /// </summary>
        protected bool hasInitOnce;
        protected int groundSortingOrderMax;
        protected int groundSortingOrderMin;
        protected bool hasSpecialEffect;
        protected DamageBoxInfo damageBoxInfo;
        /// <summary>
        /// Overwritten in InitOnlyOnce with the layer index looked up by the name "Ground".
        /// </summary>
        protected int groundLayerId = 8;
        protected Collider2D groundCollider2D;
        /// <summary>
        /// Set after the first accepted character hit; any later character hit is ignored unless
        /// the pass type is DamagePass.
        /// </summary>
        protected bool isUsed;
        #endregion
        #region Public Properties
        public Rigidbody2D Rigidbody2D
        {
            get
            {
                return this.rigidbody2D;
            }
        }
        public Character Character
        {
            get
            {
                return this.character;
            }
        }
        public ProjectileData ProjectileData
        {
            get
            {
                return this.projectileData;
            }
        }
        #endregion
        #region Private Method

        /// <summary>
        /// Reads projectileData and character, so Init must set those fields before calling it. The
        /// order matters: the effect is instantiated before the renderers are gathered, so its
        /// renderers get the "Character" sorting layer and their original orders are recorded.
        /// </summary>
        void InitOnlyOnce()
        {
            // The layer index is looked up at runtime, so OnTriggerEnter2D compares against the
            // real index of the "Ground" layer.
            this.groundLayerId = LayerMask.NameToLayer("Ground");
            this.rigidbody2D = this.GetComponent<Rigidbody2D>();
            this.damageBoxInfo = new DamageBoxInfo();
            if (this.rigidbody2D == null)
            {
                this.rigidbody2D = this.gameObject.AddComponent<Rigidbody2D>();
            }
            this.targetHashSet = new HashSet<int>();
            this.TargetDamagedHashSet = new List<int>();
            // The ground BoxCollider2D found here is later passed to LauchDamageBox when a
            // NoDamagePass projectile bursts in Update, where no collider from a trigger is
            // available.
            this.groundCollider2D = GameObject.FindWithTag("BGRoot").transform.FindDeepChild("Collider").Find("Ground").GetComponent<BoxCollider2D>();
            // A resourcePath of "-1" marks a projectile with no particle effect prefab.
            if (this.projectileData.resourcePath.Equals("-1"))
            {
                this.hasSpecialEffect = false;
            }
            else
            {
                this.hasSpecialEffect = true;
            }
            if (hasSpecialEffect)
            {
                GameObject obj = null;
                // Resources.Load returns null for a missing prefab, and Instantiate then throws;
                // the catch turns that into a warning and leaves the projectile without an effect.
                obj = Resources.Load("Particle/Prefab/" + this.projectileData.resourcePath) as GameObject;
                try
                {
                    GameObject.Instantiate(obj, this.transform);
                }
                catch (System.Exception)
                {
                    Debug.LogWarning("飞行器特效找不到      --   " + this.projectileData.resourcePath);
                }
                // Every child gets the configured particle offset, flipped with OverturnAxis when
                // the owner faces -1. This runs only once, so the offset follows the facing at the
                // first Init.
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    if (this.character.FacingDirection == -1)
                    {
                        this.transform.GetChild(i).localPosition = this.projectileData.particleOffset.ToVector3().OverturnAxis(Axis.Y);
                    }
                    else
                    {
                        this.transform.GetChild(i).localPosition = this.projectileData.particleOffset.ToVector3();
                    }
                }

            }
            this.groundSortingOrderMax = CharacterLoader.Instance.GroundSortingOrderMax;
            this.groundSortingOrderMin = CharacterLoader.Instance.GroundSortingOrderMin;
            this.GetAllSpriteRendererAndParticleRenderer();
            this.SetAllSpriteRendererAndParticleRendererSortingLayer();

            // The collider is a trigger so contacts arrive in OnTriggerEnter2D with no physical
            // push. A Circle box uses half of projectileBoxSize.x as radius: a size of (1.2, 0.5)
            // gives radius 0.6.
            switch (this.projectileData.boxType)
            {
                case BoxType.Circle:
                    CircleCollider2D circleCollider2D = this.gameObject.GetComponent<CircleCollider2D>();
                    if (circleCollider2D == null)
                    {
                        circleCollider2D = this.gameObject.AddComponent<CircleCollider2D>();
                    }
                    circleCollider2D.radius = this.projectileData.projectileBoxSize.x / 2;
                    circleCollider2D.isTrigger = true;
                    circleCollider2D.offset = Vector2.zero;
                    break;
                case BoxType.Square:
                    BoxCollider2D boxCollider2D = this.gameObject.GetComponent<BoxCollider2D>();
                    if (boxCollider2D == null)
                    {
                        boxCollider2D = this.gameObject.AddComponent<BoxCollider2D>();
                       
                    }
                    boxCollider2D.size = this.projectileData.projectileBoxSize;
                    boxCollider2D.isTrigger = true;
                    boxCollider2D.offset = Vector2.zero;
                    break;
            }

            // Records the effect renderers' orders and their minimum. Example: orders 3 and 5 give
            // a minimum of 3, so their offsets from it are 0 and 2.
            if (this.damageBoxInfo.DamageBoxEffectGameObject != null)
            {
                particleSystemRenderer = this.damageBoxInfo.DamageBoxEffectGameObject.GetComponentsInChildren<ParticleSystemRenderer>();
                this.particleSystemRendererInitSortingOrder = new int[this.particleSystemRenderer.Length];
                int count = 0;
                foreach (ParticleSystemRenderer each in particleSystemRenderer)
                {
                    this.particleSystemRendererInitSortingOrder[count++] = each.sortingOrder;
                }

                spriteRenderer = this.damageBoxInfo.DamageBoxEffectGameObject.GetComponentsInChildren<SpriteRenderer>();
                this.spriteRendererInitSortingOrder = new int[this.spriteRenderer.Length];
                count = 0;
                foreach (SpriteRenderer each in spriteRenderer)
                {
                    this.spriteRendererInitSortingOrder[count++] = each.sortingOrder;
                }

                // Starts at int.MaxValue, which stays if both renderer arrays are empty.
                this.minSortingOrder = int.MaxValue;

                for (int i = 0; i < this.particleSystemRendererInitSortingOrder.Length; i++)
                {
                    if (this.particleSystemRendererInitSortingOrder[i] < this.minSortingOrder)
                    {
                        this.minSortingOrder = this.particleSystemRendererInitSortingOrder[i];
                    }
                }
                for (int i = 0; i < this.spriteRendererInitSortingOrder.Length; i++)
                {
                    if (this.spriteRendererInitSortingOrder[i] < this.minSortingOrder)
                    {
                        this.minSortingOrder = this.spriteRendererInitSortingOrder[i];
                    }
                }
            }
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Stores the launch context, runs the one-time setup on the first use, then resets the
        /// body, sorting, velocity and rotation for the chosen path, plays the tone and schedules
        /// Remove. The fields are assigned first because InitOnlyOnce reads projectileData and
        /// character.
        /// </summary>
        public virtual void Init(ProjectileData projectileData, Character parent, Character target, Vector3 targetPosition, string attackDataId)
        {
            this.character = parent;
            this.projectileData = projectileData;
            this.targetPosition = targetPosition;
            this.target = target;
            this.characterPosition = parent.transform.position;
            this.AttackDataId = attackDataId;
            // Reset on every reuse; Update relies on it for the 0.2 s grace before a NoDamagePass
            // burst.
            this.liveTime = 0;
            this.isUsed = false;


            if (!this.hasInitOnce)
            {
                this.InitOnlyOnce();
                this.hasInitOnce = true;
            }

            // The flag is written into the passed projectileData, so it follows the owner of the
            // latest launch.
            if (parent.IsLeaderPlayer)
            {
                projectileData.bombTouchGround = true;
            }
            else
            {
                projectileData.bombTouchGround = false;
            }

            // Dynamic is restored because a groundRemain landing on a previous use may have left
            // the body Static, with its particles hidden.
            if (hasSpecialEffect && this.rigidbody2D.bodyType == RigidbodyType2D.Static && this.transform.GetChild(0).childCount > 0)
            {
                // ShowAllParticle walks the children of the first grandchild, so it needs that
                // hierarchy to exist.
                ShowAllParticle();
            }
            this.rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            this.rigidbody2D.mass = 1;
            // Only the parabola paths need gravity to curve; the straight paths rely on the
            // configured gravityScale keeping them on course.
            this.rigidbody2D.gravityScale = this.projectileData.gravityScale;

            // A negative particleLayerFactor draws above the owner; otherwise the factor maps into
            // the ground sorting range.
            this.ChangeSortingOrder(parent, this.projectileData.particleLayerFactor);

            switch (this.projectileData.pathType)
            {
                // Lifetime is distance over speed. Example: a distance of 10 at a speed of 20
                // recycles after 0.5 s.
                case PathType.StraightLine_AimTarget:
                    duration = this.projectileData.distance / this.projectileData.speed;
                    Vector2 direction = Vector2.zero;
                    // NoDamagePass moves the aim point to the target's feet height. A grounded
                    // target is also led by 0.2 s of its velocity along its facing: x = 5,
                    // velocity.x = 3, facing 1 gives 5.6. With no target, the point drops by 1.
                    if (this.projectileData.passThroughType == PassThroughType.NoDamagePass)
                    {
                        if (target != null)
                        {
                            if (this.target.FacingDirection == -1)
                            {
                                if (this.target.State == CharacterState.GROUND)
                                {
                                    targetPosition = new Vector3(targetPosition.x - this.target.CurrentVelocity.x * 0.2f, this.target.transform.position.y, 0);
                                }
                                else
                                {
                                    targetPosition = new Vector3(targetPosition.x, this.target.transform.position.y, 0);
                                }
                            }
                            if (this.target.FacingDirection == 1)
                            {
                                if (this.target.State == CharacterState.GROUND)
                                {
                                    targetPosition = new Vector3(targetPosition.x + this.target.CurrentVelocity.x * 0.2f, this.target.transform.position.y, 0);
                                }
                                else
                                {
                                    targetPosition = new Vector3(targetPosition.x, this.target.transform.position.y, 0);
                                }
                            }

                        }
                        else
                        {
                            targetPosition = new Vector3(targetPosition.x, targetPosition.y - 1, 0);
                        }
                        // Stored back so Update measures the fall against the adjusted point.
                        this.targetPosition = targetPosition;
                    }
                    // Both facing branches compute the same aim; a facing other than -1 or 1
                    // leaves direction at zero, and the velocity then becomes zero.
                    if (target == null)
                    {
                        if (parent.FacingDirection == -1)
                        {

                            this.projectileData.ChangeDegreeAndRotation(this.transform.position, this.targetPosition);
                            direction = (targetPosition - this.transform.position).ToVector2();
                        }
                        if (parent.FacingDirection == 1)
                        {

                            this.projectileData.ChangeDegreeAndRotation(this.transform.position, this.targetPosition);
                            direction = (targetPosition - this.transform.position).ToVector2();
                        }
                    }
                    else
                    {
                        // With a target, NoDamagePass aims at the adjusted ground point; the other
                        // pass types aim at the target's AimPoint.
                        if (parent.FacingDirection == -1)
                        {
                            if (this.projectileData.passThroughType == PassThroughType.NoDamagePass)
                            {
                                this.projectileData.ChangeDegreeAndRotation(this.transform.position, this.targetPosition);
                                direction = (this.targetPosition - this.transform.position).ToVector2();
                            }
                            else
                            {
                                this.projectileData.ChangeDegreeAndRotation(this.transform.position, target.AimPoint);
                                direction = (target.AimPoint - this.transform.position).ToVector2();
                            }
                        }
                        if (parent.FacingDirection == 1)
                        {
                            if (this.projectileData.passThroughType == PassThroughType.NoDamagePass)
                            {
                                this.projectileData.ChangeDegreeAndRotation(this.transform.position, this.targetPosition);
                                direction = (this.targetPosition - this.transform.position).ToVector2();
                            }
                            else
                            {
                                this.projectileData.ChangeDegreeAndRotation(this.transform.position, target.AimPoint);
                                direction = (target.AimPoint - this.transform.position).ToVector2();
                            }
                        }
                    }


                    // Uses projectileData.degree after the ChangeDegreeAndRotation calls above.
                    this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, this.projectileData.degree));
                    // Normalizing gives the same speed whatever the distance to the target.
                    // Unity's normalized returns zero for a zero vector, so the velocity is zero
                    // when there is no direction.
                    this.rigidbody2D.velocity = direction.normalized * this.projectileData.speed;



                    break;
                // Same aim-point adjustment as the straight path, with no velocity lead. Speed and
                // degree are then set through ChangeSpeedAndDegree, and the velocity is built from
                // them.
                case PathType.Parabola_AimTarget:
                    duration = recycleDurationForParabola;
                    if (this.projectileData.passThroughType == PassThroughType.NoDamagePass)
                    {
                        if (target != null)
                        {
                            targetPosition = new Vector3(targetPosition.x, target.transform.position.y, 0);
                        }
                        else
                        {
                            targetPosition = new Vector3(targetPosition.x, targetPosition.y - 1, 0);
                        }
                        this.targetPosition = targetPosition;
                    }

                    if (target == null)
                    {
                        if (parent.FacingDirection == -1)
                        {

                            this.projectileData.ChangeSpeedAndDegree(this.transform.position, this.targetPosition, 0.2f);
                            direction = (targetPosition - this.transform.position).ToVector2();
                        }
                        if (parent.FacingDirection == 1)
                        {

                            this.projectileData.ChangeSpeedAndDegree(this.transform.position, this.targetPosition, 0.2f);
                            direction = (targetPosition - this.transform.position).ToVector2();



                        }
                    }
                    else
                    {
                        if (parent.FacingDirection == -1)
                        {
                            if (this.projectileData.passThroughType == PassThroughType.NoDamagePass)
                            {
                                this.projectileData.ChangeSpeedAndDegree(this.transform.position, this.target.transform.position, 0.2f);
                            }
                            else
                            {
                                this.projectileData.ChangeSpeedAndDegree(this.transform.position, target.AimPoint, 0.2f);
                            }
                        }
                        if (parent.FacingDirection == 1)
                        {
                            if (this.projectileData.passThroughType == PassThroughType.NoDamagePass)
                            {
                                this.projectileData.ChangeSpeedAndDegree(this.transform.position, this.target.transform.position, 0.2f);
                            }
                            else
                            {
                                this.projectileData.ChangeSpeedAndDegree(this.transform.position, target.AimPoint, 0.2f);

                            }
                        }
                    }

                    // Facing -1 negates both velocity components, unlike the no-target paths,
                    // which mirror only x. Example: speed 10 at 30 degrees gives (8.66, 5), or
                    // (-8.66, -5) when facing -1.
                    if (this.character.FacingDirection == -1)
                    {
                        this.rigidbody2D.velocity = new Vector2(-this.projectileData.speed * Mathf.Cos(this.projectileData.degree * Mathf.PI / 180), -this.projectileData.speed * Mathf.Sin(this.projectileData.degree * Mathf.PI / 180));
                    }
                    else
                    {
                        this.rigidbody2D.velocity = new Vector2(this.projectileData.speed * Mathf.Cos(this.projectileData.degree * Mathf.PI / 180), this.projectileData.speed * Mathf.Sin(this.projectileData.degree * Mathf.PI / 180));


                    }



                    break;
                // Aims nowhere: it flies at the configured degree, with x mirrored for facing -1,
                // so 30 degrees becomes 150 degrees on screen.
                case PathType.StraightLine_NoTarget:
                    duration = this.projectileData.distance / this.projectileData.speed;
                     this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, projectileData.degree));


                    if (parent.FacingDirection == -1)
                    {
                        this.rigidbody2D.velocity = new Vector2(-this.projectileData.speed * Mathf.Cos(this.projectileData.degree * Mathf.PI / 180), this.projectileData.speed * Mathf.Sin(this.projectileData.degree * Mathf.PI / 180));
                    }
                    else
                    {
                        this.rigidbody2D.velocity = new Vector2(this.projectileData.speed * Mathf.Cos(this.projectileData.degree * Mathf.PI / 180), this.projectileData.speed * Mathf.Sin(this.projectileData.degree * Mathf.PI / 180));
                    }

                    break;
                case PathType.Parabola_NoTarget:
                    duration = recycleDurationForParabola;
                    if (this.character.FacingDirection == -1)
                    {
                        this.rigidbody2D.velocity = new Vector2(-this.projectileData.speed * Mathf.Cos(this.projectileData.degree * Mathf.PI / 180), this.projectileData.speed * Mathf.Sin(this.projectileData.degree * Mathf.PI / 180));
                    }
                    else
                    {
                        this.rigidbody2D.velocity = new Vector2(this.projectileData.speed * Mathf.Cos(this.projectileData.degree * Mathf.PI / 180), this.projectileData.speed * Mathf.Sin(this.projectileData.degree * Mathf.PI / 180));
                    }
                    break;
            }
            // Points the object along its velocity; with an effect, the first child's local z
            // rotation is subtracted so that child ends up aligned with the motion.
            if (this.projectileData.rotateType == RotateType.WithVelocity)
            {
                if (hasSpecialEffect)
                {
                    this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, CalculateAngle(this.rigidbody2D.velocity) - this.transform.GetChild(0).localRotation.eulerAngles.z));

                }
                else
                {
                    this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, CalculateAngle(this.rigidbody2D.velocity)));

                }
            }
            // Cleared so FixedUpdate resumes turning the projectile after a ground contact on a
            // previous use.
            this.touchGround = false;

            AudioManager.Instance.PlayTone(this.projectileData.toneId);

            if (parent != null)
            {

                if (this.particleSystemRenderer != null)
                {
                    for (int i = 0; i < this.particleSystemRenderer.Length; i++)
                    {
                        // Rebases effect renderers just above the owner's first skeleton renderer
                        // while keeping their spacing. Example: skeleton order 10 and offsets 0
                        // and 2 give orders 11 and 13.
                        this.particleSystemRenderer[i].sortingOrder = (this.character.SkeletonMesRender[0].sortingOrder + 1) + (this.particleSystemRendererInitSortingOrder[i] - minSortingOrder);
                    }
                }

                if (this.spriteRenderer != null)
                {
                    for (int i = 0; i < this.spriteRenderer.Length; i++)
                    {
                        this.spriteRenderer[i].sortingOrder = (this.character.SkeletonMesRender[0].sortingOrder + 1) + (this.spriteRendererInitSortingOrder[i] - minSortingOrder);
                    }
                }
            }

            // Runs on this object, so its own StopAllCoroutines ends it and any other coroutine
            // started here.
            StartCoroutine(this.Remove(duration));

            // Clears only TargetDamagedHashSet; targetHashSet is cleared by the recycle paths.
            this.ClearHashSet();
        }

        /// <summary>
        /// Used when a groundRemain projectile stops on the ground, so the body stays while its
        /// particles vanish.
        /// </summary>
        void HideAllParticle()
        {
            for (int i = 0; i < this.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                this.transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(false);
            }
        }
        void ShowAllParticle()
        {
            for (int i = 0; i < this.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                this.transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Only NoDamagePass projectiles act here. Once the projectile falls below a line and has
        /// lived over 0.2 s, it bursts at the ground collider, returns to the pool and clears both
        /// sets. The 0.2 s keeps one spawned already below the line from bursting at once.
        /// </summary>
        void Update()
        {
            liveTime += Time.deltaTime;
            if (projectileData.passThroughType == PassThroughType.NoDamagePass)
            {
                if (target != null)
                {
                    // While the target is in BlastUpMovement_Common, the line is BlastUp_baseY
                    // instead of the target's current y.
                    if (target.CurrentMovement is BlastUpMovement_Common)
                    {
                        if (this.transform.position.y < this.target.BlastUp_baseY)
                        {
                            if (liveTime > 0.2f)
                            {
                                string[] damageBoxArray = this.projectileData.damageBoxs.Split("|"[0]);
                                // The coroutine runs on ZendaRaFramework.Instance, not on this
                                // object, so it is not cut off by StopAllCoroutines in Remove.
                                ZendaRaFramework.Instance.StartCoroutine(this.LauchDamageBox(damageBoxArray, this.AttackDataId, groundCollider2D));
                                ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
                                targetHashSet.Clear();
                                TargetDamagedHashSet.Clear();
                                return;
                            }
                        }
                    }

                    else
                    {
                        if (this.transform.position.y < this.target.transform.position.y)
                        {
                            if (liveTime > 0.2f)
                            {
                                string[] damageBoxArray = this.projectileData.damageBoxs.Split("|"[0]);
                                ZendaRaFramework.Instance.StartCoroutine(this.LauchDamageBox(damageBoxArray, this.AttackDataId, groundCollider2D));
                                ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
                                targetHashSet.Clear();
                                TargetDamagedHashSet.Clear();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Without a target, the line is the stored targetPosition, which Init lowered
                    // by 1.
                    if (this.transform.position.y < targetPosition.y)
                    {
                        if (liveTime > 0.2f)
                        {
                            string[] damageBoxArray = this.projectileData.damageBoxs.Split("|"[0]);
                            ZendaRaFramework.Instance.StartCoroutine(this.LauchDamageBox(damageBoxArray, this.AttackDataId, groundCollider2D));
                            ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
                            targetHashSet.Clear();
                            TargetDamagedHashSet.Clear();
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ground contact is handled first. A character must then pass every filter in order:
        /// alive, not already used (unless DamagePass), not yet seen, the team flags, the
        /// target-type flags, and not a base when the owner is the leader player.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.layer == this.groundLayerId)
            {
                touchGround = true;
                // A leader player's projectile bursts on the ground, using the ground collider.
                if (character.IsLeaderPlayer)
                {
                    this.LaunchDamageBoxOrProjectile(collider);
                    if (!this.isPooled)
                    {
                        ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
                        // Invoke delays the clearing of TargetDamagedHashSet by one frame's
                        // deltaTime.
                        this.Invoke("ClearHashSet", Time.deltaTime);
                    }


                    this.targetHashSet.Clear();
                    return;
                }
                else
                {
                    // Other owners' projectiles only stop on the ground when groundRemain is set;
                    // Init makes the body Dynamic again on reuse.
                    if (projectileData.groundRemain)
                    {
                        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                        HideAllParticle();

                    }

                }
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
            if (this.isUsed && this.projectileData.passThroughType != PassThroughType.DamagePass)
            {
                return;
            }
            int targetId = collider.GetCharacter().InstanceId;
            if (this.targetHashSet.Contains(targetId))
            {
                return;
            }
            // The id is recorded before the team and type filters, so a character rejected by a
            // filter is also skipped on later contacts during this flight.
            this.targetHashSet.Add(targetId);
            // With ToSelf set, only the owner itself can pass.
            if ((this.projectileData.attackTeamType & AttackTeamType.ToSelf) != 0 && hitCharacter != this.character)
            {
                return;
            }
            // Opponents need ToAllOpponent and teammates need ToAllTeammate; each missing flag
            // shuts out that side.
            if ((this.projectileData.attackTeamType & AttackTeamType.ToAllOpponent) == 0 && hitCharacter.TeamType != this.character.TeamType)
            {
                return;
            }
            if ((this.projectileData.attackTeamType & AttackTeamType.ToAllTeammate) == 0 && hitCharacter.TeamType == this.character.TeamType)
            {
                return;
            }
            // Each character type needs its own flag in attackTargetType to be hit.
            if ((this.projectileData.attackTargetType & AttackTargetType.ToGround) == 0 && hitCharacter.CharacterData.selfType == CharacterType.Ground)
            {
                return;
            }
            if ((this.projectileData.attackTargetType & AttackTargetType.ToSky) == 0 && hitCharacter.CharacterData.selfType == CharacterType.Sky)
            {
                return;
            }
            if ((this.projectileData.attackTargetType & AttackTargetType.ToBuilding) == 0 && hitCharacter.CharacterData.selfType == CharacterType.Building)
            {
                return;
            }

            if (this.character.IsLeaderPlayer && hitCharacter.IsBase)
            {
                return;
            }
            this.isUsed = true;
            this.LaunchDamageBoxOrProjectile(collider);
        }
        /// <summary>
        /// Records every renderer under this object with its sorting order at that moment.
        /// </summary>
        void GetAllSpriteRendererAndParticleRenderer()
        {
            SpriteRenderer[] spriteRenderers = this.GetComponentsInChildren<SpriteRenderer>();
            this.spriteRendererConfig = new SpriteRendererConfig[spriteRenderers.Length];
            ParticleSystemRenderer[] particleSystemRenderers = this.GetComponentsInChildren<ParticleSystemRenderer>();
            this.particleSystemRendererConfig = new ParticleSystemRendererConfig[particleSystemRenderers.Length];
            for (int i = 0; i < spriteRendererConfig.Length; i++)
            {
                spriteRendererConfig[i] = new SpriteRendererConfig();
                spriteRendererConfig[i].SpriteRenderer = spriteRenderers[i];
                spriteRendererConfig[i].InitSortingOrder = spriteRenderers[i].sortingOrder;
            }
            for (int i = 0; i < particleSystemRendererConfig.Length; i++)
            {
                particleSystemRendererConfig[i] = new ParticleSystemRendererConfig();
                particleSystemRendererConfig[i].ParticleSystemRenderer = particleSystemRenderers[i];
                particleSystemRendererConfig[i].InitSortingOrder = particleSystemRenderers[i].sortingOrder;
            }
        }

        void SetAllSpriteRendererAndParticleRendererSortingLayer()
        {
            for (int i = 0; i < this.spriteRendererConfig.Length; i++)
            {
                this.spriteRendererConfig[i].SpriteRenderer.sortingLayerName = "Character";
            }
            for (int i = 0; i < this.particleSystemRendererConfig.Length; i++)
            {
                this.particleSystemRendererConfig[i].ParticleSystemRenderer.sortingLayerName = "Character";
            }
        }
        /// <summary>
        /// A negative factor places the renderers one above the character's order. Otherwise the
        /// factor maps linearly from 0.9 to the ground minimum and from about 4.1 to the maximum.
        /// Example: with a range of 0 to 320, a factor of 2.5 gives (1.6 / 3.2) × 320 = 160. The
        /// int cast truncates, and factors outside the range go beyond its ends.
        /// </summary>
        void ChangeSortingOrder(Character character, float sortingFactor)
        {
            int sortingOrderOffset;
            if (sortingFactor < 0)
            {
                sortingOrderOffset = character.SortingOrder + 1;
            }
            else
            {
                sortingOrderOffset = (int)(this.groundSortingOrderMin + (sortingFactor - 0.9f) / 3.1999998f * (this.groundSortingOrderMax - this.groundSortingOrderMin));
            }

            for (int i = 0; i < spriteRendererConfig.Length; i++)
            {
                spriteRendererConfig[i].SpriteRenderer.sortingOrder = spriteRendererConfig[i].InitSortingOrder + sortingOrderOffset;
            }
            for (int i = 0; i < particleSystemRendererConfig.Length; i++)
            {
                particleSystemRendererConfig[i].ParticleSystemRenderer.sortingOrder = particleSystemRendererConfig[i].InitSortingOrder + sortingOrderOffset;
            }
        }
        /// <summary>
        /// NotPass bursts and recycles on its first hit; DamagePass bursts and keeps flying.
        /// NoDamagePass has no case here, so it bursts only from Update.
        /// </summary>
        void LaunchDamageBoxOrProjectile(Collider2D collider)
        {
            // Split on the '|' character: "a|b" gives the ids "a" and "b".
            string[] damageBoxArray = this.projectileData.damageBoxs.Split("|"[0]);
            switch (this.projectileData.passThroughType)
            {
                case PassThroughType.NotPass:
                    ZendaRaFramework.Instance.StartCoroutine(this.LauchDamageBox(damageBoxArray, this.AttackDataId, collider));
                    ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
                    targetHashSet.Clear();
                    TargetDamagedHashSet.Clear();
                    break;
                case PassThroughType.DamagePass:
                    ZendaRaFramework.Instance.StartCoroutine(this.LauchDamageBox(damageBoxArray, this.AttackDataId, collider));
                    break;
            }
        }
        /// <summary>
        /// Turns the projectile each physics step until it touches ground. Random spins clockwise
        /// at rotationSpeed degrees per second; Unity returns the fixed step for Time.deltaTime
        /// inside FixedUpdate.
        /// </summary>
        void FixedUpdate()
        {
            if (!this.touchGround)
            {
                if (this.projectileData.rotateType == RotateType.WithVelocity)
                {
                    if (hasSpecialEffect)
                    {
                        this.rigidbody2D.rotation = CalculateAngle(this.rigidbody2D.velocity) - this.transform.GetChild(0).localRotation.eulerAngles.z;
                    }
                    else
                    {
                        this.rigidbody2D.rotation = CalculateAngle(this.rigidbody2D.velocity);
                    }

                }
                else if (this.projectileData.rotateType == RotateType.Random)
                {
                    this.transform.Rotate(-Vector3.forward * this.projectileData.rotationSpeed * Time.deltaTime, Space.Self);
                }
            }

        }
        /// <summary>
        /// Recycles the object after its lifetime unless it is already pooled, clears both sets and
        /// stops this object's coroutines. LauchDamageBox runs on the framework object, so it is
        /// not stopped.
        /// </summary>
        IEnumerator Remove(float duration)
        {
            yield return Yielders.GetWaitForSeconds(duration);
            if (!this.isPooled)
            {
                ResourceManager.Instance.ReturnObjectToPool(this.gameObject);
            }
            this.targetHashSet.Clear();
            this.TargetDamagedHashSet.Clear();
            StopAllCoroutines();
        }
        void ClearHashSet()
        {
            this.TargetDamagedHashSet.Clear();
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Ground contact is handled in OnTriggerEnter2D.
        /// </summary>
        public override void HitGround()
        {
            
        }
        /// <summary>
        /// Fetches a pooled object for "Projectile/" + id with the component type matching the pass
        /// type, places it at basePosition plus the offset (mirrored for facing -1), picks its
        /// collision layer, then calls Init through that type.
        /// </summary>
        public static void CreateProjectile(ProjectileData projectileData, Character character, Vector3 basePosition, Vector2 direction, Character target, Vector3 targetPosition, string attackDataId)
        {
            GameObject projectileGameObject;
            switch (projectileData.passThroughType)
            {
                case PassThroughType.DamagePass:
                    projectileGameObject = ResourceManager.Instance.GetObjectFromPool("Projectile/" + projectileData.id, true, 1, typeof(Projectile_DamagePass), true);
                    break;
                case PassThroughType.NoDamagePass:
                    projectileGameObject = ResourceManager.Instance.GetObjectFromPool("Projectile/" + projectileData.id, true, 1, typeof(Projectile_NoDamagePass), true);
                    break;
                case PassThroughType.NotPass:
                    projectileGameObject = ResourceManager.Instance.GetObjectFromPool("Projectile/" + projectileData.id, true, 1, typeof(Projectile_SingleDamage), true);
                    break;
                default:
                    projectileGameObject = ResourceManager.Instance.GetObjectFromPool("Projectile/" + projectileData.id, true, 1, typeof(Projectile_SingleDamage), true);
                    break;
            }

            // A facing other than -1 or 1 leaves the position as it came from the pool.
            if (character.FacingDirection == -1)
            {
                projectileGameObject.transform.position = basePosition + projectileData.projectileOffset.OverturnAxis(Axis.X);
            }
            if (character.FacingDirection == 1)
            {
                projectileGameObject.transform.position = basePosition + projectileData.projectileOffset;
            }
            if (character.TeamType == TeamType.Player)
            {

                // The checks run in order, so later matches win. ToSelf overrides the single-side
                // cases, and having both team flags gives AllProjectile. For the player,
                // opponents-only gives PlayerProjectile and teammates-only gives
                // OpponentProjectile; the opponent branch mirrors this.
                if (((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) != 0) && ((projectileData.attackTeamType & AttackTeamType.ToAllTeammate) == 0))
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("PlayerProjectile");
                }
                if ((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) == 0 && (projectileData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("OpponentProjectile");
                }
                if ((projectileData.attackTeamType & AttackTeamType.ToSelf) != 0)
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("OpponentProjectile");
                }
                if ((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) != 0 && (projectileData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("AllProjectile");
                }
            }
            else if (character.TeamType == TeamType.Opponent)
            {
                if (((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) != 0) && ((projectileData.attackTeamType & AttackTeamType.ToAllTeammate) == 0))
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("OpponentProjectile");
                }
                if ((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) == 0 && (projectileData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("PlayerProjectile");
                }
                if ((projectileData.attackTeamType & AttackTeamType.ToSelf) != 0)
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("PlayerProjectile");
                }
                if ((projectileData.attackTeamType & AttackTeamType.ToAllOpponent) != 0 && (projectileData.attackTeamType & AttackTeamType.ToAllTeammate) != 0)
                {
                    projectileGameObject.layer = LayerMask.NameToLayer("AllProjectile");
                }
            }
            Projectile_Wiard projectile = projectileGameObject.GetComponent<Projectile_Wiard>();
            // An unknown pass type gets a Projectile_SingleDamage component from the pool, but no
            // case here initializes it.
            switch (projectileData.passThroughType)
            {
                case PassThroughType.DamagePass:
                    Projectile_DamagePass projectile_DamagePass = (Projectile_DamagePass)projectile;
                    projectile_DamagePass.Init(projectileData, character, target, targetPosition, attackDataId);
                    break;
                case PassThroughType.NoDamagePass:
                    Projectile_NoDamagePass projectile_NoDamagePass = (Projectile_NoDamagePass)projectile;
                    projectile_NoDamagePass.Init(projectileData, character, target, targetPosition, attackDataId);
                    break;
                case PassThroughType.NotPass:
                    Projectile_SingleDamage projectile_SingleDamage = (Projectile_SingleDamage)projectile;
                    projectile_SingleDamage.Init(projectileData, character, target, targetPosition, attackDataId);
                    break;
            }
        }
        /// <summary>
        /// Fires the listed damage boxes one after another. Delays add up: delays of 0.1 and 0.3
        /// fire at 0.1 s and 0.4 s. The dictionary indexer throws for an unknown id, so an empty
        /// damageBoxs gives one empty id for the lookup.
        /// </summary>
        protected virtual IEnumerator LauchDamageBox(string[] damageBoxArray, string attackDataId, Collider2D collider)
        {
            Dictionary<string, DamageBoxData> damageBoxDictionary;
            DamageBoxData damageBoxData;
            for (int i = 0; i < damageBoxArray.Length; i++)
            {
                string damageBoxDataId = damageBoxArray[i];
                damageBoxDictionary = StrategyGameData.Instance.attackDataConfig.damageBoxDataDictionary;
                damageBoxData = damageBoxDictionary[damageBoxDataId];

                if (damageBoxData.delayTime > 0)
                {
                    yield return Yielders.GetWaitForSeconds(damageBoxData.delayTime);
                }
                // Stops firing the remaining boxes once the owner has died during a delay.
                if (character.IsDead)
                {
                    StopAllCoroutines();
                    yield break;
                }
                // The one damageBoxInfo instance is cleared and refilled for each box, and the
                // angle is read from the rotation this object has at that moment.
                this.damageBoxInfo.Clear();
                this.damageBoxInfo.ParentProjectile = this;
                this.damageBoxInfo.AttackId = attackDataId;
                this.damageBoxInfo.Collider2D = collider;
                this.damageBoxInfo.angle = this.transform.rotation.eulerAngles.z; 
                DamageBox.CreateDamageBox(damageBoxData, character, this.damageBoxInfo);
            }
        }
        #endregion
        /// <summary>
        /// Returns the direction's angle in degrees from +x, counterclockwise positive. Examples:
        /// (1,1) gives 45, (0,1) gives 90, (-1,1) gives 135, (-1,0) gives -180, (1,-1) gives -45,
        /// (-1,-1) gives -135 and (0,-1) gives -90. The zero vector returns float.MaxValue.
        /// </summary>
        public static float CalculateAngle(Vector2 direction)
        {
            if (direction.y > 0)
            {
                if (direction.x > 0)
                {
                    return Mathf.Atan(direction.y / direction.x) * 180 / Mathf.PI;
                }
                else
                {
                    return Mathf.Atan(-direction.x / direction.y) * 180 / Mathf.PI + 90;
                }
            }
            else if (direction.y == 0)
            {
                if (direction.x > 0)
                {
                    return 0;
                }
                else if (direction.x == 0)
                {
                    return float.MaxValue;
                }
                else
                {
                    return -180;
                }
            }
            else
            {
                if (direction.x > 0)
                {
                    return -Mathf.Atan(-direction.y / direction.x) * 180 / Mathf.PI;
                }
                else if (direction.x == 0)
                {
                    return -90;
                }
                else
                {
                    return -180 + Mathf.Atan(direction.y / direction.x) * 180 / Mathf.PI;
                }
            }
        }
    }
}
