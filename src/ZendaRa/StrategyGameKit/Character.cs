/*
 * Runs one pooled battle unit: it sets up the unit's stats, team and layers, then each frame picks
 * and runs one Movement component, resolves foot and side collisions, and scales and sorts the
 * sprite by its height on screen. Initialize must run before the first Update. Its first call runs
 * InitOnlyOnce to cache child transforms, components and scene bounds, and later calls on a reused
 * object reset the movements and the AI instead. Each Update lets the AI pick a State. DoUpdate
 * then refreshes anchor points, casts for ground and walls, and lets TransitionMovementControl
 * choose activeMovement, whose DoMove runs and whose AnimationState is copied out. Every position
 * change goes through Translate, which keeps vertical motion inside the unit's lane, applies
 * SlowDownRate, records CurrentVelocity and clamps to the scene edges.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using LitJson;
namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// Instances are reused, so Initialize can run many times on one object; hasInitOnce separates
    /// the one-time component lookup from the per-spawn reset.
    /// </summary>
    public class Character : PoolObject, IMob, IStrategy,IWiardGame
     {
        /// <summary>
        /// Range(-1, 1) also allows 0. InitMovement copies this into currentFacingDirection on
        /// every Initialize, and LastFacedDirection reads a stored 0 as 1.
        /// </summary>
        [Range(-1, 1)]
        public int startFacingDirection = 1;

        [Header("Interactions")]
        public bool continueMovementOnFall;
        /// <summary>
        /// When true, InitMovement collects the transforms of every child Collider2D, and the
        /// parameterless SwitchDirection mirrors their x scale on each turn.
        /// </summary>
        public bool switchCollidersOnDirectionChange;

        /// <summary>
        /// Lower bound for Velocity.y, enforced by AddVelocity and SetVelocityY. For example,
        /// Velocity.y of -14 plus a -3 change becomes -15, not -17.
        /// </summary>
        [HideInInspector]
        public float terminalVelocity = -15;
        /// <summary>
        /// Returned by Gravity and multiplied by TimeManager.FrameTime in ApplyGravity on every
        /// frame the unit is not grounded.
        /// </summary>
        [HideInInspector]
        public float customGravity = -15;

        /// <summary>
        /// Taken from this object if present, otherwise from the first BaseInput found in the
        /// scene.
        /// </summary>
        protected BaseInput input;
        protected bool Active = true;
        
        [Space(10)]
        [Header("Collisions")]
        public LayerMask geometryLayerMask;
        /// <summary>
        /// Layers the left and right side casts treat as walls.
        /// </summary>
        public LayerMask sideLayerMask;

        public AnimationState defaultAnimationState;
        public LayerMask currLayerMask;
        /// <summary>
        /// Turns on both the creation of footCollider in InitMovement and the DoFeetCollisions call
        /// in DoUpdate, so it must not change between Initialize and later frames.
        /// </summary>
        [HideInInspector]
        public bool characterCanFall;
        /// <summary>
        /// Vertical extent of the foot cast; together with feetWidth it forms footCollider.Extent.
        /// </summary>
        [HideInInspector]
        public float feetHeight;
        /// <summary>
        /// Largest gap below the feet that still counts as grounded in ApplyFeetCollisions, and the
        /// look-ahead handed to the foot cast.
        /// </summary>
        [HideInInspector]
        public float groundedLookAhead;
        [HideInInspector]
        public float feetWidth;
        /// <summary>
        /// Same pairing as characterCanFall: it gates both side-cast creation in InitMovement and
        /// ApplySideCollisions in DoUpdate.
        /// </summary>
        [HideInInspector]
        public bool detectSideCollisions;
        [HideInInspector]
        public float sideHeight;
        /// <summary>
        /// Also used by RightSidesPosition as the horizontal offset toward the facing side.
        /// </summary>
        [HideInInspector]
        public float sideWidth;
        /// <summary>
        /// Optional. When present, Update lets it set State, and Initialize resets it on reuse and
        /// then initialises it.
        /// </summary>
        [HideInInspector]
        public AI ai;

        protected Transform myTransform;
        protected AnimationState animationState;
        protected string overrideState;

        /// <summary>
        /// A single instance, rebuilt in InitMovement and updated in place for every
        /// ChangeAnimationState event, so subscribers that keep it will see later changes.
        /// </summary>
        protected AnimationEventArgs animationEventArgs;
        protected DamageInfoEventArgs damageEventArgs;

        public event System.EventHandler<AnimationEventArgs> ChangeAnimationState;
        public event System.EventHandler<System.EventArgs> SwitchFaceDireciton;
        public event System.EventHandler<System.EventArgs> DamagedEvent;
        /// <summary>
        /// 死亡
        /// </summary>
        public event System.EventHandler<System.EventArgs> DeadEvent;
        public event System.EventHandler<System.EventArgs> FireEvent;
        public event System.EventHandler<System.EventArgs> MoveDistanceEvent;

        /// <summary>
        /// Expected to be -1 (left) or 1 (right). ChangeScale mirrors the skeleton only for those
        /// two values.
        /// </summary>
        protected int currentFacingDirection;
        protected Transform[] collidersForSwitching;

        /// <summary>
        /// Created only when characterCanFall is set; otherwise it stays null.
        /// </summary>
        protected NoAllocationSmartcast footCollider;

        /// <summary>
        /// Both side casts are created only when detectSideCollisions is set. The left one uses a
        /// negated sideWidth extent.
        /// </summary>
        protected NoAllocationSmartcast rightSideCollider;
        protected NoAllocationSmartcast leftSideCollider;
        /// <summary>
        /// Fills the shared args with the new and previous states only when someone is subscribed,
        /// then raises the event.
        /// </summary>
        protected virtual void OnChangeAnimationState(AnimationState state, AnimationState previousState)
        {
            if (ChangeAnimationState != null)
            {
                animationEventArgs.UpdateAnimationEventArgs(state, previousState);
                ChangeAnimationState(this, animationEventArgs);
            }
        }

        /// <summary>
        /// Raises the event again with whatever state pair was last stored in animationEventArgs,
        /// without changing the current state.
        /// </summary>
        public virtual void OnChangeAnimationState()
        {
            if (ChangeAnimationState != null)
            {
                ChangeAnimationState(this, animationEventArgs);
            }
        }

        /// <summary>
        /// Subscribers receive null instead of an EventArgs instance.
        /// </summary>
        public virtual void OnSwitchDirection()
        {
            if (SwitchFaceDireciton != null)
            {
                SwitchFaceDireciton(this, null);
            }
        }

        protected bool grounded;
        protected Character currentTarget;
        /// <summary>
        /// Backed by myTransform, which InitMovement assigns, so this is null before the first
        /// Initialize.
        /// </summary>
        public virtual Transform Transform { get { return myTransform; } }
        public virtual int FacingDirection { get { return currentFacingDirection; } }
        /// <summary>
        /// The setter raises ChangeAnimationState only when the value changes. It raises it before
        /// storing the value, so handlers that read this property during the event still see the
        /// old state; the new one is in the event args.
        /// </summary>
        public virtual AnimationState AnimationState
        {
            get
            {
                return animationState;
            }
            set
            {
                if (value != animationState)
                {
                    OnChangeAnimationState(value, animationState);
                    animationState = value;
                }
            }
        }
        public virtual Vector2 Velocity { get; set; }
        public virtual Vector2 PreviousVelocity { get; set; }
        public virtual CharacterState State { get; set; }
        /// <summary>
        /// The getter turns a stored 0 into 1 so that multipliers such as RightSidesPosition never
        /// collapse to zero. The setter writes the raw value and does not mirror the skeleton.
        /// </summary>
        public virtual int LastFacedDirection { get { return currentFacingDirection == 0 ? 1 : currentFacingDirection; } set { currentFacingDirection = value; } }
        /// <summary>
        /// A point on the facing side. For example, with facing -1, sideWidth 0.4 and sideHeight
        /// 0.5, it sits at (x - 0.4, y + 0.5).
        /// </summary>
        public virtual Vector3 RightSidesPosition { get { return transform.position + new Vector3(LastFacedDirection * sideWidth, sideHeight, 0); } }

 
        public virtual bool Grounded { get { return grounded; } set { grounded = value; } }
        /// <summary>
        /// Set by ApplyFeetCollisions to the layer of the hit ground collider, or -1 when the unit
        /// is not grounded.
        /// </summary>
        public virtual int GroundLayer { get; protected set; }

        public virtual float Gravity { get { return customGravity; } }
        public virtual Movement CurrentMovement { get { return activeMovement; } }
        public virtual float Friction { get; set; }

        /// <summary>
        /// Returns null instead of throwing when there is no target.
        /// </summary>
        public virtual Transform CurrentTargetTransform { get { if (currentTarget == null) return null; else return currentTarget.transform; } }
        public virtual Character CurrentTarget { get { return currentTarget; } }

        public virtual string CharacterId { get; set; }

        public virtual TeamType TeamType { get; set; }

        public virtual float DefenceValue { get; set; }
        public virtual float AttackValue { get; set; }
        /// <summary>
        /// Copied each frame from the movement that just ran in DoUpdate.
        /// </summary>
        protected int animationPriority;
        /// <summary>
        /// Filled by InitMovement with the first DeathMovement among the children if it is still
        /// null; public, so it can also be assigned in the inspector.
        /// </summary>
        public Movement deathMovement;

        public virtual CharacterData CharacterData { get; set; }

        public virtual bool IsDead { get; set; }

        public virtual List<Buff> BuffList { get; set; }

        protected GroundMovement groundMovement;
        protected Movement airMovement;
        protected DamageMovement damageMovement;
        protected BlastUpMovement blastUpMovement;
        protected DodgeMovement dodgeMovement;
        protected IdleMovement idleMovement;
        protected Freezemovement freezemovement;
        protected DizzyMovement dizzyMovement;
        /// <summary>
        /// The movement whose DoMove runs every frame. It is public, so outside code can replace it
        /// without the LosingControl/GainingControl handshake.
        /// </summary>
        public Movement activeMovement;
        /// <summary>
        /// Non-null while an attack holds control. This blocks the attack pass in
        /// TransitionMovementControl until FinishedAttack clears it.
        /// </summary>
        protected Movement activeAttack;

        public virtual AnimationBridge AnimationBridge { get; set; }
        public Movement ActiveAttack { get { return activeAttack; } set { activeAttack = value; } }
        /// <summary>
        /// Every Movement component under this object, fetched again on each Initialize.
        /// </summary>
        protected Movement[] movements;
        protected Attacks attacks;
        public BaseInput Input { get { return input; } }
        public DamageMovement DamageMovement { get { return damageMovement; } }
        public BlastUpMovement BlastUpMovement { get { return blastUpMovement; } }
        public DodgeMovement DodgeMovement { get { return dodgeMovement; } }
        public IdleMovement IdleMovement { get { return idleMovement; } }

        public Freezemovement Freezemovement { get { return freezemovement; } }
        public DizzyMovement DizzyMovement { get { return dizzyMovement; } }
        public Attacks Attacks { get { return attacks; } set { attacks = value; } }

        public virtual bool IsBase { get; set; }


        public virtual int MpProvide { get; set; }
        public virtual Vector3 BornPosition { get; set; }

        public virtual bool IsLeaderPlayer { get; set; }

        public virtual NPCData NPCData { get; set; }

        public virtual Vector3 AimPoint { get; set; }

        public virtual Vector3 FrontPoint { get; set; }

        public virtual Vector3 BackPoint { get; set; }
        /// <summary>
        /// 获取攻击判定规范点
        /// </summary>
        public virtual Vector3 AttackBasePoint { get; set; }

        public virtual SkeletonAnimation[] SkeletonAnimation { get; set; }

        public virtual string AIID { get; set; }

        /// <summary>
        /// Distance still to travel from PushCharacter; DoPush runs while it is positive.
        /// </summary>
        protected float pushDistance;
        /// <summary>
        /// Signed speed in units per second, set by PushCharacter.
        /// </summary>
        protected float pushSpeed;

        public virtual bool IgnoreBase { get; set; }

        public virtual Vector2 CurrentVelocity { get; set; }

        public virtual Transform Skeleton { get; set; }

        public virtual Collider2D Collider2D { get; set; }

        public virtual CharacterHurtBox CharacterHurtBox { get; set; }

        public virtual string DropPackId { get; set; }

        public virtual float DropPackChance { get; set; }


        public virtual MeshRenderer[]  SkeletonMesRender { get; set; }
        public virtual Canvas Canvas { get; set; }

        public virtual ColliderController ColliderController { get; set; }

        public WaistRotator WaistRotator { get; set; }
        public int InstanceId { get;  set; }
        public CharacterState LastState { get; set; }
        public DropItem DropItem { get; set; }
        /// <summary>
        /// Fraction removed from every Translate. 0 is full speed, 0.25 moves at 75%, and 1 stops
        /// all translation.
        /// </summary>
        public float SlowDownRate { get; set; }
        private int currentWeaponCount;
        public int CurrentWeaponCount { get => currentWeaponCount; }
        public int MaxWeaponCount { get => maxWeaponCount; }
        public int MaxMoveDistance { get => maxMoveDistance; }
        public int CurrentMoveDistance { get => currentMoveDistance; }
        public virtual int ContinueShootCount { get; private set; }

        private int maxWeaponCount;
        private int maxMoveDistance;
        private int currentMoveDistance;

        public virtual float MaxBlood { get; set; }


        /// <summary>
        /// Anchor transforms cached once by InitOnlyOnce. RefreshPoint copies their world positions
        /// into the public point properties each frame.
        /// </summary>
        private Transform aimPoint;
        private Transform frontPoint;
        private Transform backPoint;
        private Transform attackBasePoint;
        private Transform diamondPoint;
        public Transform CrazyPoint;
        private BloodPanel bloodPanel;
        public GameObject DiamondAnim;
        public GameObject GoldAnim;
        /// <summary>
        /// Current health; write it through Blood so that the health panel stays in step.
        /// </summary>
        protected float blood;

        private bool isdead;

        public SpriteRenderer Shadow;
        private Transform bloodBar;
        private Transform bloodUp;

        private Transform shadowTransform;

        /// <summary>
        /// Setting this pushes the new value and MaxBlood to the BloodPanel when one exists. It
        /// does not clamp the value.
        /// </summary>
        public virtual float Blood
        {
            get
            {
                return blood;
            }
            set {
                blood = value;
                if(bloodPanel!=null)
                bloodPanel.ChangeBlood(blood, MaxBlood, 0);
            }
        }

        /// <summary>
        /// Keeps isdead true for the first 0.1 seconds after Start, through the startDead
        /// coroutine.
        /// </summary>
        private void Start()
        {
            isdead = true;
            StartCoroutine(startDead());
        }
        IEnumerator startDead()
        {
            yield return new WaitForSeconds(0.1f);
            isdead = false;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// 只执行一次的初始化
        /// </summary>
        private void InitOnlyOnce()
        {
            input = GetComponent<BaseInput>();
            if (input == null)
            {
                input = FindObjectOfType<BaseInput>();
            }
            ai = GetComponent<AI>();

            Canvas = transform.Find("Canvas").GetComponent<Canvas>();

            Skeleton= transform.Find("Skeleton");
            // Resets the skeleton offset so that later scale changes happen around the unit's
            // pivot.
            Skeleton.localPosition = Vector3.zero;
            SkeletonAnimation =Skeleton.GetComponentsInChildren<SkeletonAnimation>();
            SkeletonMesRender = Skeleton.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < SkeletonMesRender.Length; i++)
            {
                // Puts every skeleton mesh on the "Character" sorting layer, so that
                // ChangeSortingOrder only has to set the order within that layer.
                SkeletonMesRender[i].sortingLayerName = "Character";
            }
            FrezzeSprite = transform.Find("Points/FreezePoint/Sprite").GetComponent<SpriteRenderer>();
            DizzyParticle = transform.Find("Points/DizzyPoint/xuanyun").GetComponent< ParticleSystemRenderer>();
            // The freeze and dizzy visuals start hidden; only their renderers are cached here.
            FrezzeSprite.gameObject.SetActive(false);
            DizzyParticle.gameObject.SetActive(false);
           
            Collider2D = transform.Find("Collider").GetComponent<Collider2D>();
            // The body collider is kept solid, not a trigger.
            Collider2D.isTrigger = false;
            aimPoint = this.transform.FindDeepChild("AimPoint");
            frontPoint = this.transform.FindDeepChild("FrontPoint");
            backPoint = this.transform.FindDeepChild("BackPoint");
            attackBasePoint = this.transform.FindDeepChild("AttackBasePoint");
            diamondPoint = this.transform.FindDeepChild("DiamondPoint");
            CrazyPoint = this.transform.FindDeepChild("CrazyPoint");
            CharacterHurtBox = transform.Find("Collider").GetComponent<CharacterHurtBox>();
            deadWalltrigger = GetComponent<DeadWallTrigger>();
            WaistRotator = GetComponentInChildren<WaistRotator>();
            bloodPanel = GetComponent<BloodPanel>();
            bloodBar = transform.Find("Canvas/blooddown");
            bloodUp = transform.Find("Canvas/blooddown/bloodup");
            // WaistRotator is optional, and it only receives Init when found.
            if (WaistRotator != null)
            {
                WaistRotator.Init(this);
            }
            ColliderController = transform.Find("Collider").GetComponent<ColliderController>();
            // Unlike WaistRotator, ColliderController is required: a missing component makes this
            // call throw.
            ColliderController.Init(this);
            BuffList = new List<Buff>();
            shadowTransform = transform.FindDeepChild("Shadow");
            // A DeadLine component is added only in Endless mode. In other modes deadLine stays
            // null, and Initialize touches it only inside its Endless branch.
            if (StrategyGameData.Instance.currentGameMode == GameMode.Endless)
            {
                deadLine = this.gameObject.AddComponent<DeadLine>();
            }
           
            // Ground, Building, Default and Base all use the ground lane, while Sky uses the sky
            // lane. scaleDelta is how much smaller the unit gets at the top of its lane. For
            // example, a config value of 0.8 gives scaleDelta 0.2, so at the lane's top edge
            // ChangeScale yields 0.8.
            if (CharacterData.selfType==CharacterType.Ground || CharacterData.selfType == CharacterType.Building||CharacterData.selfType==CharacterType.Default||CharacterData.selfType==CharacterType.Base)
            {
                YDistance_Total = CharacterLoader.Instance.GROUND_Y_MAX - CharacterLoader.Instance.GROUND_Y_MIN;
                scaleDelta = 1 - StrategyGameData.Instance.globalDataConfig.globalDataDictionary["106"].value;

            }
            if(CharacterData.selfType == CharacterType.Sky)
            {
                YDistance_Total = CharacterLoader.Instance.SKY_Y_MAX - CharacterLoader.Instance.SKY_Y_MIN;
                scaleDelta = 1 - StrategyGameData.Instance.globalDataConfig.globalDataDictionary["107"].value;
            }
            // MainLevel reads scene bounds from PointConfig[0]; every other mode reads
            // PointConfig[1].
            if (StrategyGameData.Instance.currentGameMode == GameMode.MainLevel)
            {
                edge_leftX = FightSceneManager.Instance.PointConfig[0].MoveRange_X_Min;
                edge_rightX = FightSceneManager.Instance.PointConfig[0].MoveRange_X_Max;
                edge_topY = FightSceneManager.Instance.PointConfig[0].FlyRange_Y_Max;
            }
            else
            {
                edge_leftX = FightSceneManager.Instance.PointConfig[1].MoveRange_X_Min;
                edge_rightX = FightSceneManager.Instance.PointConfig[1].MoveRange_X_Max;
                edge_topY = FightSceneManager.Instance.PointConfig[1].FlyRange_Y_Max;
            }

            // Lane bounds and sorting ranges are copied into fields so that ChangeSortingOrder can
            // use them each frame.
            groundYMax =CharacterLoader.Instance.GROUND_Y_MAX;
            groundYMin = CharacterLoader.Instance.GROUND_Y_MIN;
            skyYMax = CharacterLoader.Instance.SKY_Y_MAX;
            skyYMin = CharacterLoader.Instance.SKY_Y_MIN;
            GroundSortingOrderMax = CharacterLoader.Instance.GroundSortingOrderMax;
            GroundSortingOrderMin = CharacterLoader.Instance.GroundSortingOrderMin;
            SkySortingOrderMax = CharacterLoader.Instance.SkySortingOrderMax;
            SkySortingOrderMin = CharacterLoader.Instance.SkySortingOrderMin;
        }

        protected float YDistance_Total;
        protected float YDistance_Mine;
        protected float scaleDelta;
        protected float currentScale;
        protected float localScale;
        /// <summary>
        /// 必须要传入队伍类型，英雄数据，初始状态，NPC类型对象
        /// </summary>
        public virtual void Initialize(TeamType teamType, CharacterData characterData,CharacterState state,NPCData npcData)
        {
            TeamType = teamType;
            CharacterData = characterData;
            NPCData = npcData;
            JustBorn = true;
            IsDead = false;
            // JustBorn stays true for 0.1 seconds of scaled time; Invoke calls JustBornEnd by
            // name.
            Invoke("JustBornEnd", 0.1f);
            if (hasInitOnce == false)
                InitOnlyOnce();

            // The leader player's bar is left as it is. Other units show the bar, using sprites 0
            // and 1 for opponents and 2 and 3 for everyone else.
            if (bloodBar != null && !IsLeaderPlayer)
            {
                bloodBar.gameObject.SetActive(true);
                if(TeamType==ZendaRa.StrategyGameKit.TeamType.Opponent)
                {
                    bloodBar.GetComponent<Image>().sprite = WiardGameData.Instance.UISpriteArray.bloodSprites[0];
                    bloodUp.GetComponent<Image>().sprite = WiardGameData.Instance.UISpriteArray.bloodSprites[1];
                }
                else
                {
                    bloodBar.GetComponent<Image>().sprite = WiardGameData.Instance.UISpriteArray.bloodSprites[2];
                    bloodUp.GetComponent<Image>().sprite = WiardGameData.Instance.UISpriteArray.bloodSprites[3];
                }
             }
            // Clears floating numbers left over from a previous life of this pooled object.
            transform.Find("Canvas/BloodText").GetComponent<HUDText>().DestroyAll();


            // Drops are set up only in Endless mode and only for units with NPC data. The drop
            // effect prefab is loaded and placed under diamondPoint once, then reused on later
            // spawns. When no drop pack is returned, both effects are hidden.
            if (StrategyGameData.Instance.currentGameMode == GameMode.Endless)
            {
                if (npcData != null)
                {
                    DropItem = DropPackManager.Instance.GetDropPack(this);
                    if (DropItem != null)
                    {
                        if (DropItem.cashType == GameCashType.DIAMONDS && diamondPoint!=null)
                        {
                            if (DiamondAnim == null)
                            {
                                GameObject anim = Resources.Load("Particle/Prefab/zuanshi") as GameObject;
                                DiamondAnim = Instantiate(anim, diamondPoint);
                                DiamondAnim.transform.localPosition = Vector3.zero;
                            }
                            DiamondAnim.SetActive(true);
                        }
                        if (DropItem.cashType == GameCashType.GOLD && diamondPoint != null)
                        {
                            if (GoldAnim == null)
                            {
                                GameObject anim = Resources.Load("Particle/Prefab/Gold") as GameObject;
                                GoldAnim = Instantiate(anim, diamondPoint);
                                GoldAnim.transform.localPosition = Vector3.zero;
                            }
                            GoldAnim.SetActive(true);
                        }
                    }
                    else
                    {
                        if(DiamondAnim!=null)
                        DiamondAnim.SetActive(false);
                        if(GoldAnim!=null)
                        GoldAnim.SetActive(false);
                    }
                    
                }
               
                
                // In Endless mode only player-team units run the DeadLine check; for everyone else
                // the component is disabled.
                if (StrategyGameData.Instance.currentGameMode == GameMode.Endless)
                {
                    if (TeamType == TeamType.Player)
                    {
                        deadLine.enabled = true;
                        deadLine.Init(this);
                    }
                    else
                    {
                        deadLine.enabled = false;
                    }
                }
            }
            CharacterHurtBox.Init(this);
            if (deadWalltrigger != null)
            {
                deadWalltrigger.Init(this);
            }      
            // Restores colliders that may have been hidden during a previous life.
            ColliderController.ShowAllColliders();
            SlowDownRate = 0;

            // CrazyPoint must exist, or this throws; only its first child is hidden.
            if (CrazyPoint.childCount > 0)
                CrazyPoint.GetChild(0).gameObject.SetActive(false);
           
            if (shadowTransform != null)
            {
                Shadow = shadowTransform.GetComponent<SpriteRenderer>();
                // Sky units cast no ground shadow.
                if (CharacterData.selfType == CharacterType.Sky)
                {
                    Shadow.enabled = false;
                }
                else
                {
                    Shadow.enabled = true;
                }
            }
            // A Default-type player unit registers as the scene's PlayerBase, and a Base-type
            // opponent registers as the EnemyBase. Any other type gets the Enemy or Player
            // collision layer, and opponents are turned to face left. A Default-type opponent or a
            // Base-type player keeps whatever layer the collider already has.
            if (characterData.selfType == CharacterType.Default)
            {
                if (teamType == TeamType.Player)
                {
                    FightSceneManager.Instance.PlayerBase = this;
                    Collider2D.gameObject.layer = LayerMask.NameToLayer("PlayerBase");
                }

            }
            else if (characterData.selfType == CharacterType.Base)
            {
                if (teamType == TeamType.Opponent)
                {
                    FightSceneManager.Instance.EnemyBase = this;
                    Collider2D.gameObject.layer = LayerMask.NameToLayer("EnemyBase");
                }
                     
            }
            else
            {
                if (teamType == TeamType.Opponent)
                {
                    Collider2D.gameObject.layer = LayerMask.NameToLayer("Enemy");
                    SwitchDirection(-1);
                }
                else
                {
                    Collider2D.gameObject.layer = LayerMask.NameToLayer("Player");
                }
            }
                
                // Stats come from one of four sources. Ordinary player units use CharacterData and
                // its level growth. The leader player uses the weapon config entry for the
                // profile's WeaponId and registers as MainPlayer. Opponents use NPC data when it
                // is given. Bases then override MaxBlood with the stage's statueHp in MainLevel,
                // or with characterData.hp in other modes. An opponent with no NPC data that is
                // not a base keeps its earlier stat values.
                if (teamType == TeamType.Player)
                {
                if (IsLeaderPlayer==false)
                {
                    CalculateProperties(characterData);
                }
                else
                {
                    AttackValue = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[StrategyGameData.Instance.profile.WeaponId].Attack;
                    DefenceValue = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[StrategyGameData.Instance.profile.WeaponId].Defence;
                    MaxBlood = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[StrategyGameData.Instance.profile.WeaponId].Blood;
                    FightSceneManager.Instance.MainPlayer = this;
                }
               
            }
                else
                {
                if (npcData != null)
                {
                    CalculateProperties(npcData);

                }

                if(IsBase&&StrategyGameData.Instance.currentGameMode==GameMode.MainLevel)
                {
                    MaxBlood = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[StrategyGameData.Instance.currentStageId].statueHp;
                }
                else if (IsBase)
                {
                    MaxBlood = characterData.hp;
                }
            }
            // Goes through the Blood setter, so the panel is updated before it is initialised
            // again.
            Blood = MaxBlood;
            if (bloodPanel != null)
            {
                bloodPanel.Init(this,blood,MaxBlood);
            }
            grounded = true;
            // Clears buffs before the movements are set up, so that no buff carries over from a
            // previous life.
            BuffSystem.GetInstance().ForceRemoveAllBuff(this);
            InitMovement (state);
            if (ai != null)
            {
                // The AI is reset only on reuse; it is initialised on every spawn.
                if (hasInitOnce == true)
                    ai.Reset();
                ai.Init(this);
            }
            ChangeScale();
            ChangeSortingOrder();
            // Set last so that all earlier checks in this call still see whether this is a reuse.
            hasInitOnce = true;
        }

        bool hasInitOnce;

        int leftHitCount;
        int rightHitCount;

        /// <summary>
        /// Buffers for Physics2D.RaycastNonAlloc. Hits beyond four are not stored.
        /// </summary>
        RaycastHit2D[] leftRaycastHit2D=new RaycastHit2D[4];
        RaycastHit2D[] rightRaycastHit2D=new RaycastHit2D[4];
        /// <summary>
        /// 根据对位数据刷新出战英雄信息
        /// </summary>
        /// <param name="characterData">英雄数据</param>
        /// <param name="npcData">NPC数据</param>
        /// <returns></returns>
        private CharacterData NPCData2CharacterData(CharacterData characterData, NPCData npcData)
        {
            if (npcData == null)
            {
                return characterData;
            }

            // 把传入的英雄和对位的数据相融，最后构成新的数据
            characterData.attack = npcData.attack;
            characterData.defence = npcData.defence;
            characterData.hp = npcData.hp;
            characterData.AIBehaviorId = npcData.aiId;
            DropPackId = npcData.dropPackageId;
            DropPackChance = npcData.dropChance;

            return characterData;
        }
        /// <summary>
        /// 英雄属性赋值
        /// </summary>
        /// <param name="characterData">输入英雄数据</param>
        private void CalculateProperties(CharacterData characterData)
        {
            if (characterData.Level == 0)
            {
                this.AttackValue = characterData.attack;
                this.DefenceValue = characterData.defence;
                this.MaxBlood = characterData.hp;
            }
            else
            {
                this.AttackValue = characterData.growList[characterData.Level - 1].attack;
                this.DefenceValue = characterData.growList[characterData.Level - 1].defence;
                this.MaxBlood = characterData.growList[characterData.Level - 1].hp;
            }
            this.AIID = characterData.AIBehaviorId;
        }
        /// <summary>
        /// NPC属性赋值
        /// </summary>
        /// <param name="npcData">输入NPC数据</param>
        private void CalculateProperties(NPCData npcData)
        {
            AttackValue = npcData.attack;
            DefenceValue = npcData.defence;
            MaxBlood = npcData.hp;
            AIID = npcData.aiId;
            DropPackId = npcData.dropPackageId;
            DropPackChance = npcData.dropChance;
        }
        /// <summary>
        /// 初始化动作
        /// </summary>
        /// <param name="initState">输入初始状态</param>
        protected virtual void InitMovement(CharacterState initState)
        {
            this.myTransform = transform;
            movements = GetComponentsInChildren<Movement>();

            if (hasInitOnce == true && movements != null)
            {
                
                for (int i = 0; i < movements.Length; i++)
                {
                    movements[i].Reset();
                    
                }
            }

           
            for (int i = 0; i < movements.Length; i++)
            {
                if (movements[i] is Attacks && attacks == null)
                {
                    attacks = ((Attacks)movements[i]);
                }
                if (movements[i] is DeathMovement && deathMovement == null)
                {
                    deathMovement= movements[i];
                }
                if (movements[i] is GroundMovement && groundMovement == null)
                {
                    groundMovement = (GroundMovement)movements[i];
                }
                if (movements[i] is AirMovement && airMovement == null)
                {
                    airMovement = movements[i];
                }
                if (movements[i] is DodgeMovement && dodgeMovement == null)
                {
                    dodgeMovement = (DodgeMovement)movements[i];
                }
                if (movements[i] is IdleMovement && idleMovement == null)
                {
                    idleMovement = (IdleMovement)movements[i];
                }
                if (movements[i] is DamageMovement && damageMovement == null)
                {
                    damageMovement = (DamageMovement)movements[i];
                }
                if (movements[i] is BlastUpMovement && blastUpMovement == null)
                {
                    blastUpMovement = (BlastUpMovement)movements[i];
                }
                if(movements[i] is Freezemovement && freezemovement == null)
                {
                    freezemovement=(Freezemovement)movements[i];
                }
                if (movements[i] is DizzyMovement && dizzyMovement == null)
                {
                    dizzyMovement = (DizzyMovement)movements[i];
                }
                movements[i].Init(this);
            }

            this.activeAttack = null;
            // Only GROUND, DEAD and DAMAGE have their own starting movement; any other state,
            // IDLE_FIGHT included, starts in idleMovement.
            switch (initState)
            {
                case CharacterState.GROUND:
                    this.activeMovement = groundMovement;
                    break;
                case CharacterState.DEAD:
                    this.activeMovement = deathMovement;
                    break;
                case CharacterState.DAMAGE:
                    this.activeMovement = damageMovement;
                    break;

                default:
                    this.activeMovement = idleMovement;
                    break;
            }

            this.State = initState;
            animationEventArgs = new AnimationEventArgs(AnimationState.NONE, AnimationState.NONE);
            this.damageEventArgs = new DamageInfoEventArgs();

            // This runs after Initialize may have called SwitchDirection(-1), so the facing stored
            // afterwards is startFacingDirection.
            this.currentFacingDirection = startFacingDirection;
            if(switchCollidersOnDirectionChange)
            {
                collidersForSwitching = GetComponentsInChildren<Collider2D>().Select(c => c.transform).ToArray();
            }

            if (characterCanFall)//左右两角
            {
                footCollider = new NoAllocationSmartcast();
                footCollider.Mob = this;
                footCollider.RaycastType = MyRaycastType.Bottom;
                footCollider.Extent = new Vector3(feetWidth, feetHeight);
                footCollider.Transform = this.transform;
                footCollider.LayerMask = geometryLayerMask;
                footCollider.LookAhead = groundedLookAhead;
            }

            if (detectSideCollisions)//左右两侧
            {
                rightSideCollider = new NoAllocationSmartcast();
                rightSideCollider.Mob = this;
                rightSideCollider.RaycastType = MyRaycastType.Right;
                rightSideCollider.Extent = new Vector3(sideWidth, sideHeight);
                rightSideCollider.Transform = this.transform;
                rightSideCollider.LayerMask = sideLayerMask;
                rightSideCollider.LookAhead = DefaultSideLookAhead;

                leftSideCollider = new NoAllocationSmartcast();
                leftSideCollider.Mob = this;
                leftSideCollider.RaycastType = MyRaycastType.Left;
                leftSideCollider.Extent = new Vector3(-sideWidth, sideHeight);
                leftSideCollider.Transform = this.transform;
                leftSideCollider.LayerMask = sideLayerMask;
                leftSideCollider.LookAhead = DefaultSideLookAhead;
            }


        }

        /// <summary>
        /// How far the side casts look beyond sideWidth, in world units.
        /// </summary>
        protected const float DefaultSideLookAhead = 0.05f;

        /// <summary>
        /// The AI decides when its timer fires, or earlier when Sense reports something. DoUpdate
        /// runs every frame whether or not a decision was made.
        /// </summary>
        private void Update()
        {
            if (ai != null)
            {
                if (ai.UpdateTimer())
                {
                    this.State = ai.Decide();
                }
                else if (ai.Sense())
                {
                    // установить State --> DoUpdate/Movement решат что делать
                    this.State = ai.Decide();
                }
            }

            DoUpdate();
        }

        /// <summary>
        /// The order matters. Anchor points are refreshed, gravity and the ground snap run before
        /// the wall push-out, and control is handed over before the active movement runs. The
        /// animation is copied only after DoMove has set it.
        /// </summary>
        protected virtual void DoUpdate()
        {
            RefreshPoint();

            if (characterCanFall)
            {
                DoFeetCollisions();
            }
            if (detectSideCollisions)
            {
                ApplySideCollisions();
            }
            TransitionMovementControl();
            if (attacks!=null)
            {
                attacks.RunCD();
            }
            activeMovement.DoMove();
            animationPriority = activeMovement.AnimationPriority; // Animation chosen by movement that ran last

            this.AnimationState = activeMovement.AnimationState;

            // An ongoing PushCharacter nudge is applied after the movement has moved the unit.
            if (pushDistance > 0)
            {
                DoPush();
            }

            // During a blast-up, scale and sort order stay as they were at launch, so rising on
            // screen does not shrink the unit or change its draw order.
            if (activeMovement != blastUpMovement)
            {
                ChangeScale();
                ChangeSortingOrder();
            }
        }

        /// <summary>
        /// Decides which movement holds control this frame. The death movement keeps control
        /// permanently. An attack can take over while State is GROUND or IDLE_FIGHT and no attack
        /// is active. A movement that asks to keep control keeps it unless the unit is dead, beaten
        /// up or dizzy. Otherwise control passes to the movement whose characterState matches
        /// State.
        /// </summary>
        protected virtual void TransitionMovementControl()
        {
            if (activeMovement == deathMovement)
            {
                return;
            }

            /* Attack Control - Provide control if state matches and not doing something more important */
            for (int i = 0; i < movements.Length; i++)
            {
                if (movements[i].enabled && movements[i] is Attacks && activeAttack == null)//判断是否是攻击动作且主动攻击
                {
                    if (State == CharacterState.GROUND || State==CharacterState.IDLE_FIGHT)
                    {
                        if (((Attacks)movements[i]).WantsAttack())//执行
                        {
                            // Non-leader units fire the attack here; the leader only has control
                            // switched over to the attack.
                            if (!IsLeaderPlayer)
                                ((Attacks)movements[i]).Attack();//玩家在外部触发
                            if (activeMovement != movements[i])
                            {
                                activeMovement.LosingControl();
                                movements[i].GainingControl();
                                activeMovement = movements[i];
                                activeAttack = movements[i];
                            }
                            // Only the first enabled Attacks that wants to attack is considered
                            // each frame.
                            break;//跳出循环
                        }
                    }
                }
            }

            // ForceMaintainControl lets a movement finish, but DEAD, BEAT_UP and BUFF_DIZZY always
            // get past it.
            if (activeMovement != null && activeMovement.enabled && activeMovement.ForceMaintainControl() && State!=CharacterState.DEAD&&State!=CharacterState.BEAT_UP&&State!=CharacterState.BUFF_DIZZY)
            {
                return;
            }
            /* Regular movement Control - Provide control if state matches and not doing something more important */
            for (int i = 0; i < movements.Length; i++)
            {
                // If several non-attack movements share the current State, each later one takes
                // over in turn, so the last one in component order ends up active.
                if (State == movements[i].characterState && !(movements[i] is Attacks) && activeMovement != movements[i])
                {
                    // When LosingControl returns true, the current movement refuses to hand over,
                    // and the switch is tried again next frame.
                    if (activeMovement.LosingControl())//但是完成以后还得把之前的动作释放呀,遇到也攻击动作会跳过
                    {
                        return;
                    }
                    movements[i].GainingControl();//跳过上面的动作，直接下一帧再重复收权限
                    activeMovement = movements[i];
                }
            }

            /* Fallback - If no movement is active, be idle or airborne */
            if (activeMovement == null)
            {
                if (grounded && Velocity.y <= 0)
                {
                    if (activeMovement == groundMovement)
                    {
                        return;
                    }
                    activeMovement.LosingControl();
                    groundMovement.GainingControl();
                    activeMovement = groundMovement;
                }
                else
                {
                    if (activeMovement == airMovement)
                    {
                        return;
                    }
                    activeMovement.LosingControl();
                    airMovement.GainingControl();
                    activeMovement = airMovement;
                }
            }
        }
        
        /// <summary>
        /// Requires collidersForSwitching, which exists only when switchCollidersOnDirectionChange
        /// was set during InitMovement.
        /// </summary>
        protected virtual void SwitchColliders()
        {
            for (int i = 0; i < collidersForSwitching.Length; i++)
            {
                collidersForSwitching[i].localScale = new Vector3(-collidersForSwitching[i].localScale.x, collidersForSwitching[i].localScale.y, collidersForSwitching[i].localScale.z);
            }
        }

        /// <summary>
        /// The foot cast runs first, so gravity applies only when no ground was found this frame.
        /// </summary>
        protected virtual void DoFeetCollisions()
        {             
            ApplyFeetCollisions();

            if (!grounded)
            {
                ApplyGravity();
            }
        }

        /// <summary>
        /// The facing is flipped before the dead check, so a dead or not-yet-initialised unit still
        /// changes facing, but its colliders, movements and listeners are not told. The skeleton
        /// itself is mirrored later by ChangeScale.
        /// </summary>
        public virtual void SwitchDirection()
        {          
            currentFacingDirection *= -1;

            if (State == CharacterState.DEAD || movements == null)
            {
                return;
            }

            //switch the colliders when the character turns
            if (switchCollidersOnDirectionChange)
            {
                SwitchColliders();
            }

            for (int i = 0; i < movements.Length; i++)
            {
                movements[i].SwitchDirection();
            }

            OnSwitchDirection();
        }

        /// <summary>
        /// Sets State to Default, zeroes both velocity axes and re-enables the collider on the
        /// first CharacterHurtBox found in the children.
        /// </summary>
        public virtual void Reset()
        {
            State = CharacterState.Default;
            SetVelocityX(0);
            SetVelocityY(0);

            var hurtBox = gameObject.GetComponentInChildren<CharacterHurtBox>();
            if (hurtBox != null && hurtBox.GetComponent<Collider2D>() != null)
            {
                hurtBox.GetComponent<Collider2D>().enabled = true;
            }
        }


        /// <summary>
        /// Clearing activeAttack reopens the attack pass. Control jumps straight to groundMovement,
        /// without the LosingControl/GainingControl calls.
        /// </summary>
        public virtual void FinishedAttack()
        {
            activeAttack = null;
            this.State = CharacterState.GROUND;
            this.activeMovement = groundMovement;
        }

        public virtual void Heal(int amount)
        {
        }

        /// <summary>
        /// This version only forwards the hit to the AI; it does not change Blood.
        /// </summary>
        public virtual void Damage(DamageInfo info, float damageAmount)
        {
            if (ai != null)
            {
                ai.Damaged(info);
            }
        }

        /// <summary>
        /// Informs the AI and then raises DeadEvent with null args. IsDead is set separately, by
        /// OnDead.
        /// </summary>
        public virtual void Kill(DamageInfo info)
        {
            if (ai != null)
            {
                ai.Killed(info);
            }

            if (DeadEvent != null)
            {
                DeadEvent(this, null);
            }
        }
        /// <summary>
        /// 压制场景碰撞
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="applyYTransformsInWorldSpace"></param>
        public virtual void Translate(float x, float y, bool applyYTransformsInWorldSpace)
        {
            if (activeMovement != blastUpMovement)
            {
                switch (CharacterData.selfType)
                {
                    case CharacterType.Ground:
                    case CharacterType.Building:
                        if(this.transform.position.y > CharacterLoader.Instance.GROUND_Y_MAX)
                        {
                            if (y > 0)
                            {
                                y = 0;
                            }
                        }else
                        if (this.transform.position.y < CharacterLoader.Instance.GROUND_Y_MIN)
                        {
                            if (y < 0)
                            {
                                y = 0;
                            }
                        }

                        break;
                    case CharacterType.Sky:
                        if (this.transform.position.y > CharacterLoader.Instance.SKY_Y_MAX)
                        {
                            if (y > 0)
                            {
                                y = 0;
                            }
                        }
                        else
                       if (this.transform.position.y < CharacterLoader.Instance.SKY_Y_MIN)
                        {
                            if (y < 0)
                            {
                                y = 0;
                            }
                        }
                        break;
                }
            }
     

            // With the world-space option, Y moves along world up and X along the unit's own axis;
            // otherwise both axes are local.
            if (applyYTransformsInWorldSpace)
            {
                this.myTransform.Translate(0, y*(1-SlowDownRate), 0, Space.World);
                this.myTransform.Translate(x * (1 - SlowDownRate), 0, 0, Space.Self);
            }
            else
            {
                myTransform.Translate(x * (1 - SlowDownRate), y * (1 - SlowDownRate), 0, Space.Self);
            }
            // Records this call's displacement after slowdown, not a per-second speed. For
            // example, SlowDownRate 0.5 and x = 0.2 store 0.1.
            CurrentVelocity = new Vector2(x * (1 - SlowDownRate), y * (1 - SlowDownRate));
            // Every move is followed by clamping to the scene bounds, so no caller can push a unit
            // outside them.
            EdgeDetection();
        }

        /// <summary>
        /// vx or vy only
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public virtual void AddVelocity(float x, float y)
        {
            Velocity = new Vector2(Velocity.x + x, Velocity.y + y);

            if (Velocity.y < terminalVelocity)
            {
                Velocity = new Vector2(Velocity.x, terminalVelocity);
            }
        }

        public virtual void SetVelocityX(float x)
        {
            Velocity = new Vector2(x, Velocity.y);
        }

        public virtual void SetVelocityY(float y)
        {
            Velocity = new Vector2(Velocity.x, y);
            if (Velocity.y < terminalVelocity)
            {
                Velocity = new Vector2(Velocity.x, terminalVelocity);
            }
        }

        public virtual void AddAnimationState(AnimationState state)
        {
            this.AnimationState = state;
        }
        /// <summary>
        /// 应用重力
        /// </summary>
        public virtual void ApplyGravity()
        {
            AddVelocity(0, TimeManager.FrameTime * customGravity);
            if(Velocity.y < terminalVelocity)
            {
                SetVelocityY(terminalVelocity);
            }
            

            Translate(0, Velocity.y * TimeManager.FrameTime, false);
        }

        /// <summary>
        /// Turns the foot cast hit into a signed gap: fraction * (Length + LookAhead) - Length,
        /// where a negative value means the feet are inside the ground. For example, with Length
        /// 0.5 and LookAhead 0.1, fraction 0.5 gives -0.2, and the unit is lifted 0.2. Fraction 0.9
        /// gives 0.04, which with groundedLookAhead 0.05 counts as grounded and snaps the unit down
        /// 0.04 when the movement allows snapping.
        /// </summary>
        public virtual void ApplyFeetCollisions()
        {
            float closestGroundedDistance = 0;
            float closestGroundedDistanceWithLookahead = float.MaxValue;
            GroundLayer = -1;

            // grounded is rebuilt from scratch on each call, so a frame without a hit always
            // leaves the unit airborne.
            grounded = false;

            RaycastHit2D hit = footCollider.GetRaycastHit();

            if (hit.collider != null)
            {
                float distance = hit.fraction * (footCollider.Length + footCollider.LookAhead) - footCollider.Length;

                if (distance < closestGroundedDistance)
                {
                    closestGroundedDistance = distance;
                }

                if (distance <= groundedLookAhead)
                {
                    grounded = true;

                    if (distance < closestGroundedDistanceWithLookahead)
                    {
                        closestGroundedDistanceWithLookahead = distance;
                    }
                    GroundLayer = hit.collider.gameObject.layer;
                }
            }

            //只有落地才能设置消除Y轴速度，否则一直都在减，到floorcollider具有弹功能
            if (grounded)
            {
                // Only downward speed is cancelled, so an upward launch that starts while touching
                // the ground survives.
                if (Velocity.y <= 0)//y轴向下时
                {
                    SetVelocityY(0);
                }
            }

            if (closestGroundedDistance < 0)
            {
                Translate(0, -closestGroundedDistance, false);
            }
            else if (grounded && activeMovement.ShouldSnapToGround)
            {
                Translate(0, -closestGroundedDistanceWithLookahead, true);
            }
        }

        /// <summary>
        /// The left cast is checked when the unit faces left (or has no facing) or moves left; the
        /// right cast is checked in the mirrored case. Depth is Length - fraction * (Length +
        /// LookAhead), and the deeper side wins. For example, Length 0.4, LookAhead 0.05 and
        /// fraction 0.5 give 0.175, so a right-side hit moves the unit 0.175 left. Any wall hit
        /// also cancels a pending push.
        /// </summary>
        public virtual void ApplySideCollisions()
        {
            float leftClosestDistance = 0;
            int direction = 0;

            RaycastHit2D leftHit = leftSideCollider.GetRaycastHit();
            RaycastHit2D rightHit = rightSideCollider.GetRaycastHit();

            if (currentFacingDirection <= 0 || Velocity.x < 0)
            {
                if (leftHit.collider != null)
                {
                    pushDistance = 0;
                    float distance = leftSideCollider.Length - leftHit.fraction * (leftSideCollider.Length + leftSideCollider.LookAhead);

                    if (distance > leftClosestDistance)
                    {
                        leftClosestDistance = distance;
                        direction = -1;
                    }
                }
            }

            if (currentFacingDirection >= 0 || Velocity.x > 0)
            {
                if (rightHit.collider != null)
                {
                    pushDistance = 0;
                    float distance = rightSideCollider.Length - rightHit.fraction * (rightSideCollider.Length + rightSideCollider.LookAhead);

                    if (distance > leftClosestDistance)
                    {
                        leftClosestDistance = distance;
                        direction = 1;
                    }

                }
            }

            //side collisions

            if (leftClosestDistance > 0)
            {         
                    // standstill handling, standstill collisions need to be handled on the facing direction and not on the velocity because there is no velocity at standstill
                    Translate(-direction * leftClosestDistance, 0, false);
                    
                
                

                // After the push-out, velocity is zeroed only when it points into the wall, so
                // moving away from it is kept.
                if (direction > 0)
                {
                    if (Velocity.x > 0)
                    {
                        SetVelocityX(0);
                    }
                }

                if (direction < 0)
                {
                    if (Velocity.x < 0)
                    {
                        SetVelocityX(0);
                    }
                }

            }
        }

        /// <summary>
        /// time must be positive. For example, distance 1, time 0.5 and direction -1 give pushSpeed
        /// -2 units per second.
        /// </summary>
        public void PushCharacter(float distance, float time, int direction)
        {
            pushDistance = distance;
            pushSpeed = direction * distance / time;
        }
        /// <summary>
        /// 挤开多个卡在一起的怪
        /// </summary>
        private void DoPush()
        {
            float distanceThisFrame = pushSpeed * TimeManager.FrameTime;
            Translate(distanceThisFrame * currentFacingDirection, 0, false);

            pushDistance -= Mathf.Abs(distanceThisFrame);
        }

        /// <summary>
        /// A null or empty list gives false; otherwise it is a linear scan for the first buff of
        /// the given type.
        /// </summary>
        public bool ContainsBuff(BuffType buffType)
        {
            if (BuffList == null || BuffList.Count == 0)
                return false;
            for (int i = 0; i < BuffList.Count; i++)
            {
                if (BuffList[i].buffData.buffType == buffType)
                    return true;
            }
            return false;
        }

        public void ApplyMyFeetCollisions()
        {
        }

        /// <summary>
        /// Casts 0.5 units left and right from 0.5 above the pivot against all default raycast
        /// layers and only logs other units in the way. Positions and velocity are never changed.
        /// </summary>
        public void ApplyMySideCollisions()
        {

           

                leftHitCount = Physics2D.RaycastNonAlloc(new Vector2(transform.position.x, transform.position.y + 0.5f), Vector2.left, leftRaycastHit2D, 0.5f);
                rightHitCount = Physics2D.RaycastNonAlloc(new Vector2(transform.position.x, transform.position.y + 0.5f), Vector2.right, rightRaycastHit2D, 0.5f);

                for (int i = 0; i < leftHitCount; i++)
                {
                    if (leftRaycastHit2D[i].GetCharacter() != null&&leftRaycastHit2D[i].GetCharacter()!=this)
                    {
                        Debug.Log("发现左侧有人挡着");
                    }
                }

                for (int i = 0; i < rightHitCount; i++)
                {
                    if (rightRaycastHit2D[i].GetCharacter() != null&&rightRaycastHit2D[i].GetCharacter() != this)
                    {
                        Debug.Log("发现右侧有人挡着");
                    }
                }
                rightHitCount = 0;
                leftHitCount = 0;

           

        }

        /// <summary>
        /// Does nothing if the unit already faces that way. Multiplying the skeleton's x scale by
        /// direction mirrors it only when direction is -1; for units that run ChangeScale, the
        /// scale is rewritten from the facing anyway. Movements and colliders are not told, unlike
        /// in the parameterless overload.
        /// </summary>
        public void SwitchDirection(int direction)
        {
            if(currentFacingDirection!=direction)
            {
                currentFacingDirection = direction;
                Skeleton.localScale = new Vector3(Skeleton.localScale.x * direction,Skeleton.localScale.y,1);
                
                OnSwitchDirection();
            }
        }

        /// <summary>
        /// 角色转身朝向对方基地
        /// </summary>
        public void FaceOpponentBase()
        {
            if(TeamType==TeamType.Opponent)
            {
                if (transform.position.x > FightSceneManager.Instance.PlayerBase.transform.position.x)
                {
                    SwitchDirection(-1);
                }
                else
                {
                    SwitchDirection(1);
                }
            }
            else
            {
                if (transform.position.x > FightSceneManager.Instance.EnemyBase.transform.position.x)
                {
                    SwitchDirection(-1);
                }
                else
                {
                    SwitchDirection(1);
                }
            }
           
        }

        /// <summary>
        /// aimPoint, frontPoint and backPoint must exist; only attackBasePoint may be missing.
        /// </summary>
        void RefreshPoint()
        {
            AimPoint = aimPoint.position;
            FrontPoint = frontPoint.position;
            BackPoint = backPoint.position;
            if (attackBasePoint != null)
                AttackBasePoint = attackBasePoint.position;
        }

        /// <summary>
        /// 使得远处人物变小，改变层级
        /// </summary>
        void ChangeScale()
        {
            if (IsLeaderPlayer || IsBase)
                return;
                
            if (CharacterData.selfType == CharacterType.Ground || CharacterData.selfType == CharacterType.Building || CharacterData.selfType == CharacterType.Base)
            {
                YDistance_Mine = transform.position.y - CharacterLoader.Instance.GROUND_Y_MIN;
            }
            if(CharacterData.selfType == CharacterType.Sky)
            {
                YDistance_Mine = transform.position.y - CharacterLoader.Instance.SKY_Y_MIN;
            }
            
            currentScale = 1 - (YDistance_Mine * scaleDelta / YDistance_Total);
            if (currentFacingDirection == -1 &&!IsBase)
            {
                Skeleton.localScale = new Vector3(-currentScale, currentScale, currentScale);
                transform.Find("Points").localScale = new Vector3(-1, 1, 1);
                transform.Find("Collider").localScale = new Vector3(-1, 1, 1);
            }
            if (currentFacingDirection == 1 &&!IsBase)
            {
                Skeleton.localScale = new Vector3(currentScale, currentScale, currentScale);
                transform.Find("Points").localScale = new Vector3(1, 1, 1);
                transform.Find("Collider").localScale = new Vector3(1, 1, 1);
            }
            localScale = Skeleton.localScale.y;

        }

        protected int GroundSortingOrderMax;
        protected int GroundSortingOrderMin;
        protected int SkySortingOrderMax;
        protected int SkySortingOrderMin;

        float groundYMax;
        float groundYMin;
        float skyYMax;
        float skyYMin;

        float calculatedOrder;

        /// <summary>
        /// 根据层级，改变层级数值
        /// </summary>
        public void ChangeSortingOrder()
        {
            if (IsLeaderPlayer||IsBase)
                return;
            if (CharacterData.selfType == CharacterType.Ground || CharacterData.selfType == CharacterType.Building)
            {
                calculatedOrder = GroundSortingOrderMin + (transform.position.y - groundYMax) / (groundYMin - groundYMax) * (GroundSortingOrderMax - GroundSortingOrderMin);
                // Fixed offsets keep the skeleton parts layered: renderers 0 to 3 get +0, +1, -2
                // and -1. Any renderer beyond the fourth keeps its old order.
                for (int i = 0; i < SkeletonMesRender.Length; i++)
                {
                    if (i == 0)
                    {
                        SkeletonMesRender[i].sortingOrder = (int)calculatedOrder;
                    }
                    if (i == 1)
                    {
                        SkeletonMesRender[i].sortingOrder = (int)calculatedOrder + 1;
                    }
                    if (i == 2)
                    {
                        SkeletonMesRender[i].sortingOrder =(int) calculatedOrder - 2;
                    }
                    if (i == 3)
                    {
                        SkeletonMesRender[i].sortingOrder = (int)calculatedOrder - 1;
                    }

                }

                // The HUD canvas sits one step above the body, and the shadow shares the body's
                // order.
                Canvas.sortingOrder =(int)calculatedOrder+1;
                if (Shadow != null)
                {
                    Shadow.sortingOrder = (int)calculatedOrder;
                }
            }
            if (CharacterData.selfType == CharacterType.Sky)
            {
                // Same direction as the ground formula, but over the sky lane: skyYMax maps to
                // SkySortingOrderMin and skyYMin to SkySortingOrderMax. The first two renderers
                // get +0 and +1, the rest -1, and the shadow is left alone.
                calculatedOrder = SkySortingOrderMin + (skyYMax - transform.position.y) / (skyYMax - skyYMin) * (SkySortingOrderMax - SkySortingOrderMin);
            
                for (int i = 0; i < SkeletonMesRender.Length; i++)
                {
                    if (i<2)
                    {
                        SkeletonMesRender[i].sortingOrder = (int)calculatedOrder+i;
                    }
                    else
                    {
                        SkeletonMesRender[i].sortingOrder = (int)calculatedOrder - 1;
                    }
                }
                Canvas.sortingOrder = (int)calculatedOrder + 1;
            }
            // For types handled by neither branch, this stores the order left over from the
            // previous calculation.
            SortingOrder = (int)calculatedOrder;
        }
        /// <summary>
        /// Scene bounds that EdgeDetection enforces after every Translate. They are read from
        /// PointConfig in InitOnlyOnce.
        /// </summary>
        float edge_leftX;
        float edge_rightX;
        float edge_topY;

        DeadWallTrigger deadWalltrigger;
        public SpriteRenderer FrezzeSprite;
        public ParticleSystemRenderer DizzyParticle;

        DeadLine deadLine;

        /// <summary>
        /// The world Y at which the current blast-up started.
        /// </summary>
        public float BlastUp_baseY;

        /// <summary>
        /// Records the launch height and marks the unit airborne.
        /// </summary>
        public void StartBlastUp()
        {
            grounded = false;
            BlastUp_baseY = transform.position.y;
        }
        /// <summary>
        /// Setting IDLE_FIGHT lets the next TransitionMovementControl hand control to the movement
        /// registered for that state.
        /// </summary>
        public void FinishBlastUp()
        {
            State = CharacterState.IDLE_FIGHT;
        }


        /// <summary>
        /// Clamps x into [edge_leftX, edge_rightX] and tells the DeadWallTrigger, if any, which
        /// side was hit. Y is capped only at the top, and z is always forced to 0.
        /// </summary>
        private void EdgeDetection()
        {  
            if (this.transform.position.x < edge_leftX)
            {
                transform.position = new Vector3(edge_leftX, transform.position.y,0);
                if(deadWalltrigger!=null)
                {
                    deadWalltrigger.Trigger(Direction.Left);
                }
            }
            if (this.transform.position.x > edge_rightX)
            {
                transform.position = new Vector3(edge_rightX, transform.position.y, 0);
                if (deadWalltrigger != null)
                {
                    deadWalltrigger.Trigger(Direction.Right);
                }
            }
            if (this.transform.position.y > edge_topY)
            {
                transform.position = new Vector3(transform.position.x, edge_topY, 0);
            }
        }

     
        /// <summary>
        /// 死亡
        /// </summary>
        public void OnDead()
        {
               
            IsDead = true;

            if (StrategyGameData.Instance.currentGameMode == GameMode.Endless && TeamType == TeamType.Opponent)//只有对战怪死亡才掉落
            {
                if (NPCData != null)
                {
                    if(DropItem!=null)
                    DropPackManager.Instance.Drop(this,DropItem, transform.position);
                }
                if(!IsBase&&!IsLeaderPlayer)
                FightSceneManager.Instance.EndlessTotalFuck += 1;
            }
        }

        /// <summary>
        /// True for 0.1 seconds after each Initialize, cleared by JustBornEnd through Invoke.
        /// </summary>
        public bool JustBorn { get; set; }

        void JustBornEnd()
        {
            JustBorn = false;
        }

        /// <summary>
        /// Holds the truncated order from the last ChangeSortingOrder call.
        /// </summary>
        public virtual int SortingOrder { get; set; }
        
    }
}
