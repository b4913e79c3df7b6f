/*
 * Drives one combat unit's decisions in a 2D fight scene. Sense decides whether the unit may act,
 * and Decide calls FindTarget, then turns the scan into a state, a movement axis and a facing.
 * FindTarget casts three circles around the unit, one for each weapon range and one for the
 * warning range. It keeps only opposing characters whose type matches the attack's or the unit's
 * target flags, and picks the nearest of each set. It then either hands a ready attack to
 * Attacks_Mx100, or raises flags that make Decide idle and make Sense schedule a random hold
 * through Invoke. Init must run before Reset or Decide, because it creates the lists and hit
 * buffers and resolves both weapon slots that the scans read.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZendaRa.CommonKit;

public class AI_Mx104 : AI
{
    #region Field

    /// <summary>
    /// Set in Init from AttackList[0]; while it is null, FindTarget skips the first range scan and
    /// never chooses the first attack.
    /// </summary>
    Attack attack1;//武器技能1
    /// <summary>
    /// Set in Init from the last AttackList entry; while it is null, the second range scan and the
    /// second attack branch are skipped.
    /// </summary>
    Attack attack2;//武器技能2
    /// <summary>
    /// Shared attack configuration keyed by attack id; Init reads it only to tell passive attacks
    /// apart.
    /// </summary>
    Dictionary<string, AttackData> attackDataDictionary;
    /// <summary>
    /// The same object as character.Attacks, cast once in Init; FindTarget hands the chosen target
    /// and skill index to it.
    /// </summary>
    Attacks_Mx100 attacks_Mx100;
    GameObject skeleton;
    Transform aimPoint;
    /// <summary>
    /// Filled by RefreshDebugLog with target counts, nearest targets and the chosen skill index.
    /// </summary>
    public DebugLog debugLog;//筹划中

    /// <summary>
    /// Bounds in seconds of the random hold that Sense schedules after FindTarget stops the unit
    /// short of an attack.
    /// </summary>
    public float StupidTimeMin;
    public float StupidTimeMax;


    //if(Follow) 如果跟随目标 // else 在attackDistance外则移动至攻击范围之内 直到有敌人进入warningRange则移动至敌人的attackDistance 并攻击



    //随机性等待
    private bool stupidWaitInvoked = false;

    /// <summary>
    /// State returned by Decide: IDLE_FIGHT when FindTarget stopped the unit, otherwise GROUND.
    /// </summary>
    private CharacterState decideResult;
    /// <summary>
    /// Nearest qualifying target of each scan, rebuilt by every FindTarget call; null when that
    /// scan found none.
    /// </summary>
    private Character minDistanceCharacter_attack1;
    private Character minDistanceCharacter_attack2;
    private Character minDistanceCharacter_warning;
    /// <summary>
    /// Distance from this unit's FrontPoint to the closer of the target's FrontPoint and BackPoint;
    /// float.MaxValue when the list is empty, so range tests against it fail.
    /// </summary>
    private float minDistance_attack1;
    private float minDistance_attack2;
    private float minDistance_warning;

    //当目标超出警戒距离 不用管他 和僵尸一样朝目标方向移动
    private int minDistanceCharacterIsInMyLeftOrRight = 0;

    /// <summary>
    /// Scratch value for the distance loops in FindTarget.
    /// </summary>
    private float distanceCache;
    private Character hitCharacter;
    /// <summary>
    /// Target flags from the character data, used by the warning scan instead of either attack's
    /// own flags.
    /// </summary>
    private AttackTargetType targetType;
    protected List<Character> opponentTeamList;
    protected List<Character> playerTeamList;
    private int layerMask;

    /// <summary>
    /// Hit counts returned by the three circle casts; only that many leading entries of each buffer
    /// are valid.
    /// </summary>
    private int hitCount_warning = 0;
    private int hitCount_attack1 = 0;
    private int hitCount_attack2 = 0;
    /// <summary>
    /// 敌人用来预警的距离
    /// </summary>
    private bool warning = false;

    /// <summary>
    /// True after a scan found at least one qualifying character in warning range; Decide then
    /// steers toward a target instead of straight along x.
    /// </summary>
    public bool IsWarning { get { return warning; } }
    /// <summary>
    /// 对战范围内有玩家角色
    /// </summary>
    private bool warningRangeHasTarget = false;
    public bool WarningRangeHasTarget { get { return warningRangeHasTarget; } }
    /// <summary>
    /// 攻击范围内找到了目标，但是技能CD未完成，需停止移动
    /// </summary>
    private bool hasFindOpponentButCDisNotOver = false;

    /// <summary>
    /// True only when the latest FindTarget call handed an attack to Attacks_Mx100; it is cleared
    /// at the start of each scan.
    /// </summary>
    public bool PrepareAttack = false;
    /// <summary>
    /// 攻击方式1 将对战范围内所有有效的目标Collider加入其中
    /// </summary>
    List<Character> myTargetList_attack1;
    /// <summary>
    /// Like the attack 1 list, but filtered by attack 2's flags within attackDistance_2.
    /// </summary>
    List<Character> myTargetList_attack2;
    /// <summary>
    /// 将预警范围内所有有效的目标Collider加入其中
    /// </summary>
    List<Character> myTargetList_warning;

    /// <summary>
    /// Reusable hit buffers of 100 entries each; CircleCastNonAlloc drops any hits past that count.
    /// </summary>
    private RaycastHit2D[] raycastHit2DArray_attack1;
    private RaycastHit2D[] raycastHit2DArray_attack2;
    private RaycastHit2D[] raycastHit2DArray_warning;

    /// <summary>
    /// While true, Sense returns false and no decision is made; FindTarget sets it when stopping
    /// short of an attack, and WaitStupidTimeOver clears it.
    /// </summary>
    private bool justStopRun = false;

    /// <summary>
    /// Sky-type characters taken from the warning list; the nearest of them goes to
    /// myMinDistanceSkyTarget and takes priority over ground targets for steering and for attack 1.
    /// </summary>
    private List<Character> mySkyTargetList;
    private Character myMinDistanceSkyTarget;
    private float myMinDistanceSkyTargetDistance;
    private int myMinDistanceSkyTargetInstanceId;

    #endregion


    /// <summary>
    /// Reads and writes the base AI's value unchanged, as CurrentTarget below also does.
    /// </summary>
    public override CharacterPart DamagePart
    {
        get
        {
            return base.DamagePart;
        }

        set
        {
            base.DamagePart = value;
        }

    }

    public override Character CurrentTarget
    {
        get
        {
            return base.CurrentTarget;
        }

        set
        {
            base.CurrentTarget = value;
        }
    }





    /// <summary>
    /// Needs Init to have run, because it clears the lists that Init creates.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        // Setting this to true stops Sense from scheduling a new wait after a reset, so a hold
        // left from before the reset is released here. The target lists are emptied so that no
        // stale characters carry over.
        stupidWaitInvoked = true;
        justStopRun = false;
        minDistanceCharacterIsInMyLeftOrRight = 0;
        myTargetList_attack1.Clear();
        myTargetList_attack2.Clear();
        myTargetList_warning.Clear();
        mySkyTargetList.Clear();
    }

    #region Method

    #region 键入方法

    public override void Init(Character character)
    {
        base.Init(character);
        // The lists and hit arrays are created once here and cleared on each scan, so scans create
        // no new containers.
        myTargetList_attack1 = new List<Character>();
        myTargetList_attack2 = new List<Character>();
        myTargetList_warning = new List<Character>();
        mySkyTargetList = new List<Character>();
        raycastHit2DArray_attack1 = new RaycastHit2D[100];
        raycastHit2DArray_attack2 = new RaycastHit2D[100];
        raycastHit2DArray_warning = new RaycastHit2D[100];
        // The dictionary indexer below throws KeyNotFoundException for an id that is neither "-1"
        // nor configured.
        attackDataDictionary = StrategyGameData.Instance.attackDataConfig.attackDataDictionary;
        skeleton = transform.Find("Skeleton").gameObject;
        aimPoint = transform.FindDeepChild("AimPoint");
        // Passing true also finds a DebugLog on an inactive child.
        debugLog = GetComponentInChildren<DebugLog>(true);

        // "-1" marks an unused weapon slot. attackId_1 maps to AttackList[0] and attackId_2 maps
        // to the last entry, AttackList[1], or AttackList[0] when attack 1 is passive and so not
        // in the list.
        if (!character.CharacterData.attackId_1.Equals("-1"))
        {
            // A passive attack leaves attack1 unassigned here, so FindTarget treats slot 1 as
            // having no active attack.
            if (attackDataDictionary[character.CharacterData.attackId_1].attackType != AttackType.PassiveAttack)
            {
                attack1 = character.Attacks.AttackList[0];//可能为null
            }
        }
        else
        {
            attack1 = null;
        }
        if (!character.CharacterData.attackId_2.Equals("-1"))
        {
            if (attackDataDictionary[character.CharacterData.attackId_2].attackType != AttackType.PassiveAttack)
            {
                attack2 = character.Attacks.AttackList[character.Attacks.AttackList.Count - 1];//可能为null
            }
        }
        else
        {
            attack2 = null;
        }

        if (character.CharacterData.warningDistance > 0)
        {

        }

        // A direct cast, which throws InvalidCastException if the character's Attacks is of
        // another type.
        attacks_Mx100 = (Attacks_Mx100)character.Attacks;
        targetType = character.CharacterData.targetType;

        // Starting true means Sense schedules no hold until FindTarget first stops the unit and
        // clears this flag.
        stupidWaitInvoked = true;

    }

    #endregion



    #region AI接口表示的功能




    /// <summary>
    /// 决策时间
    /// </summary>
    private void WaitStupidTimeOver()
    {
        // Invoke calls this by name from Sense; clearing justStopRun lets Sense return true again.
        justStopRun = false;
    }



    /// <summary>
    /// 侦察通常应检查自己的周边环境和自己当前的状 态。侦察最简单的做法是：每帧都访问所有 sense 节点，
    /// 不过按照这种方式，每个角色都令人恐怖地以同样频率对环境进行侦察，伴随而来的是执行处理 时这样不平滑的峰值，可能是有问题的。
    /// 取而代之，我们将使用计时器来触发 Sense 模式的访问。计时器会随机地间隔 .1 秒超时。
    /// 这样每个角色看起来就具有不同的行为，令侦察看起来更平滑。
    /// 当 sense 节点访问返回时，重设计时器，这样它再次开始倒计时
    /// </summary>
    public override bool Sense()
    {
        // A newly spawned unit never decides.
        if (character.JustBorn)
        {
            return false;
        }

        // The hold is scheduled once per stop: FindTarget clears the flag, and setting it here
        // keeps later frames from queuing more Invoke calls before the first one runs.
        if (!stupidWaitInvoked)
        {
            stupidWaitInvoked = true;
            // Float Random.Range can return either bound; with StupidTimeMin 0.5 and StupidTimeMax
            // 1.5 the unit pauses for 0.5 to 1.5 seconds.
            Invoke("WaitStupidTimeOver", UnityEngine.Random.Range(StupidTimeMin, StupidTimeMax));
        }

        // Until the scheduled WaitStupidTimeOver clears justStopRun, no new decision is made.
        if (justStopRun)
        {
            return false;
        }


        // Only grounded or idle-in-fight units decide; every other state returns false.
        if (character.State == CharacterState.GROUND ||
            character.State == CharacterState.IDLE_FIGHT)
        {
            return true;
        }
        return false;


    }

    /// <summary>
    /// 更新决策计时器
    /// </summary>
    public override bool UpdateTimer()
    {
        // Timing is left entirely to the base AI.
        return base.UpdateTimer();
    }


    /// <summary>
    /// 制定Decide 节点由 AddForce 的 wander、回避行为等 arrive/follow行为组成
    /// 逻辑：一定优先寻找技能范围内的合法目标，有经过技能计时器筛选
    /// </summary>
    /// <returns></returns>
    public override CharacterState Decide()
    {
        // FindTarget rebuilds all scan state and may already have prepared an attack or turned the
        // unit; the branches below read the flags and the side it left behind.
        FindTarget();
        // Set only when a target is within a configured attack range but no attack fired; the unit
        // then stands and faces the remembered side.
        if (hasFindOpponentButCDisNotOver)
        {
            decideResult = CharacterState.IDLE_FIGHT;
            if (minDistanceCharacterIsInMyLeftOrRight == -1)
            {
                character.SwitchDirection(-1);
            }
            else if (minDistanceCharacterIsInMyLeftOrRight == 1)
            {
                character.SwitchDirection(1);
            }
        }
        else
        {
            // A prepared attack also reaches this branch, because FindTarget leaves
            // hasFindOpponentButCDisNotOver false on that path.
            decideResult = CharacterState.GROUND;
            character.Input.AxisState = ButtonState.DOWN_OR_HELD;
            if (minDistanceCharacterIsInMyLeftOrRight == -1)
            {
                // With a target in warning range, the axis is the normalized direction to it,
                // vertical offset included, so a target at (3,4) from the unit gives (0.6,0.8).
                // The sky target is checked first because, when one exists, FindTarget picks no
                // nearest warning target.
                if (warning)
                {
                    if (myMinDistanceSkyTarget != null)
                    {
                        character.Input.Axis = (myMinDistanceSkyTarget.transform.position - character.transform.position).ToVector2().normalized;
                    }
                    else
                    {
                        character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
                    }

                }
                else
                {
                    // With nothing in warning range, the unit walks straight along x toward the
                    // remembered side.
                    character.Input.Axis = Vector2.left;
                }
                character.SwitchDirection(-1);
            }
            else if (minDistanceCharacterIsInMyLeftOrRight == 1)
            {
                if (warning)
                {
                    if (myMinDistanceSkyTarget != null)
                    {
                        character.Input.Axis = (myMinDistanceSkyTarget.transform.position - character.transform.position).ToVector2().normalized;
                    }
                    else
                    {
                        character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
                    }
                }
                else
                {
                    character.Input.Axis = Vector2.right;
                }
                character.SwitchDirection(1);
            }
            else //后续需考虑character有可能挂在地 敌方 的孩子结点 //20180205 已处理
            {
                // 目前有三种情况：两队中一队皆没有角色/角色均未处于warning范围之内/即出现Input.GetAxis()==0其他无法处理的情况
                if (character.TeamType == TeamType.Opponent)
                {
                    // Side 0 is reached, for example, when the warning cast hit only characters
                    // that do not qualify. The unit then heads for the opposing base, and with no
                    // base it returns IDLE_FIGHT without updating decideResult.
                    if (FightSceneManager.Instance.PlayerBase == null)
                        return CharacterState.IDLE_FIGHT; ;

                    // Only x is compared: a unit at x 8 with the player base at x 2 heads left,
                    // and one at or left of the base heads right.
                    if (transform.position.x > FightSceneManager.Instance.PlayerBase.transform.position.x)
                    {
                        if (warning)
                        {
                            character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
                        }
                        else
                        {
                            character.Input.Axis = Vector2.left;
                        }
                        character.SwitchDirection(-1);
                    }
                    else
                    {
                        if (warning)
                        {
                            character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
                        }
                        else
                        {
                            character.Input.Axis = Vector2.right;
                        }
                        character.SwitchDirection(1);
                    }

                }
                else
                {
                    // Player-side units mirror this against the enemy base.
                    if (FightSceneManager.Instance.EnemyBase == null)
                        return CharacterState.IDLE_FIGHT; ;

                    if (transform.position.x > FightSceneManager.Instance.EnemyBase.transform.position.x)
                    {
                        if (warning)
                        {
                            character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
                        }
                        else
                        {
                            character.Input.Axis = Vector2.left;
                        }
                        character.SwitchDirection(-1);
                    }
                    else
                    {
                        if (warning)
                        {
                            character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
                        }
                        else
                        {
                            character.Input.Axis = Vector2.right;
                        }
                        character.SwitchDirection(1);
                    }

                }
            }
        }







        return decideResult;

    }



    /// <summary>
    /// 在执行 hit 节点之前必须先执行 flinch 节点
    /// 伤到了僵尸 所有主动防御型生物均会调用其AI_SM企图转身而导致僵尸角色转身
    /// </summary>
    public override void Damaged(DamageInfo info)
    {
        // Damage, death and game-end events are all handled by the base AI unchanged.
        base.Damaged(info);
    }





    /// <summary>
    /// 当被击杀
    /// </summary>
    /// <param name="info"></param>
    public override void Killed(DamageInfo info)
    {
        base.Killed(info);
    }

    public override void OnGameWin(object sender, System.EventArgs e)
    {
        base.OnGameWin(sender, e);
    }

    /// <summary>
    /// 基地被破坏时出发失败事件
    /// </summary>
    public override void OnGameFail(object sender, System.EventArgs e)
    {
        base.OnGameFail(sender, e);
    }
    #endregion




    #region 功能方法

    /// <summary>
    /// Rebuilds all target memory on every call. It runs two weapon-range scans, takes the nearest
    /// target per weapon, runs a warning-range scan that sets the steering side, checks for sky
    /// targets, then chooses to attack, stop or keep moving. It returns early at several points,
    /// and only the attack paths and the keep-moving path refresh the debug panel.
    /// </summary>
    private void FindTarget()
    {
        // Everything is reset first, so no target or flag from an earlier scan survives into this
        // one.
        minDistanceCharacter_attack1 = null;
        minDistanceCharacter_attack2 = null;
        minDistanceCharacter_warning = null;
        myMinDistanceSkyTarget = null;
        minDistance_attack1 = float.MaxValue;
        minDistance_attack2 = float.MaxValue;
        minDistance_warning = float.MaxValue;
        hitCharacter = null;
        hitCount_warning = 0;
        hitCount_attack1 = 0;
        hitCount_attack2 = 0;
        warning = false;
        hasFindOpponentButCDisNotOver = false;
        PrepareAttack = false;
        myTargetList_attack1.Clear();
        myTargetList_attack2.Clear();
        myTargetList_warning.Clear();
        mySkyTargetList.Clear();
        opponentTeamList = CharacterLoader.Instance.OpponentTeamList;
        playerTeamList = CharacterLoader.Instance.PlayerTeamList;

        // Both checks must pass; an unused or passive slot skips the scan and leaves
        // hitCount_attack1 at 0.
        if (attack1 != null && !character.CharacterData.attackId_1.Equals("-1"))
        {
            // A cast with zero direction and zero distance acts as an overlap test of a circle of
            // radius attackDistance_1 around the unit. No layer mask is passed, so Physics2D's
            // default raycast layers apply.
            hitCount_attack1 = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), character.CharacterData.attackDistance_1, Vector2.zero, raycastHit2DArray_attack1, 0);
            if (hitCount_attack1 > 0)
            {
                for (int i = 0; i < hitCount_attack1; i++)
                {
                    hitCharacter = raycastHit2DArray_attack1[i].GetCharacter();
                    // Hits for which GetCharacter gives null are skipped, and so are characters of
                    // this unit's own team, which covers the unit itself.
                    if (hitCharacter == null) continue;
                    if (hitCharacter.TeamType == character.TeamType) continue;//不攻击同阵营生物
                    // A Ground or Base target that matches the ground flag is added and then
                    // skipped past the later checks, so a Base that also matches the building flag
                    // is added only once.
                    if ((attack1.attackData.targetType & AttackTargetType.ToGround) != 0)
                    {
                        if (hitCharacter.CharacterData.selfType == CharacterType.Ground || hitCharacter.CharacterData.selfType == CharacterType.Base)
                        {
                            myTargetList_attack1.Add(hitCharacter);
                            continue;
                        }
                    }
                    // Otherwise a sky target needs the sky flag, and a building or base needs the
                    // building flag; each hit adds its character at most once.
                    if ((attack1.attackData.targetType & AttackTargetType.ToSky) != 0 && hitCharacter.CharacterData.selfType == CharacterType.Sky)
                    {
                        myTargetList_attack1.Add(hitCharacter);
                    }
                    else if ((attack1.attackData.targetType & AttackTargetType.ToBuilding) != 0)
                    {
                        if (hitCharacter.CharacterData.selfType == CharacterType.Building || hitCharacter.CharacterData.selfType == CharacterType.Base)
                        {
                            myTargetList_attack1.Add(hitCharacter);
                        }
                    }
                }
            }
        }
        // Same scan and filter for the second weapon, using attackDistance_2 and attack2's flags.
        if (attack2 != null && !character.CharacterData.attackId_2.Equals("-1"))
        {

            hitCount_attack2 = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), character.CharacterData.attackDistance_2, Vector2.zero, raycastHit2DArray_attack2, 0);
            if (hitCount_attack2 > 0)
            {
                for (int i = 0; i < hitCount_attack2; i++)
                {
                    hitCharacter = raycastHit2DArray_attack2[i].GetCharacter();
                    if (hitCharacter == null) continue;
                    if (hitCharacter.TeamType == character.TeamType) continue;//不攻击同阵营生物
                    if ((attack2.attackData.targetType & AttackTargetType.ToGround) != 0)
                    {
                        if (hitCharacter.CharacterData.selfType == CharacterType.Ground || hitCharacter.CharacterData.selfType == CharacterType.Base)
                        {
                            myTargetList_attack2.Add(hitCharacter);
                            continue;
                        }
                    }
                    if ((attack2.attackData.targetType & AttackTargetType.ToSky) != 0 && hitCharacter.CharacterData.selfType == CharacterType.Sky)
                    {
                        myTargetList_attack2.Add(hitCharacter);
                    }
                    else if ((attack2.attackData.targetType & AttackTargetType.ToBuilding) != 0)
                    {
                        if (hitCharacter.CharacterData.selfType == CharacterType.Building || hitCharacter.CharacterData.selfType == CharacterType.Base)
                        {
                            myTargetList_attack2.Add(hitCharacter);
                        }
                    }
                }
            }
        }

        //Make Memory
        if (myTargetList_attack1.Count > 0)
        {
            // Distance is the shorter of front-to-front and front-to-back; 5 to the target's front
            // and 2 to its back gives 2. Strict less-than keeps the earlier entry on ties.
            minDistanceCharacter_attack1 = myTargetList_attack1[0];
            minDistance_attack1 = Mathf.Min((character.FrontPoint - myTargetList_attack1[0].FrontPoint).magnitude,
                (character.FrontPoint - myTargetList_attack1[0].BackPoint).magnitude);
        }
        for (int i = 0; i < myTargetList_attack1.Count; i++)
        {
            distanceCache = Mathf.Min((character.FrontPoint - myTargetList_attack1[i].FrontPoint).magnitude,
                (character.FrontPoint - myTargetList_attack1[i].BackPoint).magnitude);
            if (distanceCache < minDistance_attack1)
            {
                minDistanceCharacter_attack1 = myTargetList_attack1[i];
                minDistance_attack1 = distanceCache;
            }
        }

        // Same nearest pick for attack 2; both values stay null and float.MaxValue when the list
        // is empty.
        if (myTargetList_attack2.Count > 0)
        {
            minDistanceCharacter_attack2 = myTargetList_attack2[0];
            minDistance_attack2 = Mathf.Min((character.FrontPoint - myTargetList_attack2[0].FrontPoint).magnitude,
                (character.FrontPoint - myTargetList_attack2[0].BackPoint).magnitude);
        }
        for (int i = 0; i < myTargetList_attack2.Count; i++)
        {
            distanceCache = Mathf.Min((character.FrontPoint - myTargetList_attack2[i].FrontPoint).magnitude,
                (character.FrontPoint - myTargetList_attack2[i].BackPoint).magnitude);
            if (distanceCache < minDistance_attack2)
            {
                minDistanceCharacter_attack2 = myTargetList_attack2[i];
                minDistance_attack2 = distanceCache;
            }
        }



        #region 在warning范围进行目标侦察
        // The warning scan runs even when both weapon slots are empty, and it uses the unit's own
        // target flags. Unlike the weapon scans, it also skips the unit explicitly.
        hitCount_warning = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), character.CharacterData.warningDistance, Vector2.zero, raycastHit2DArray_warning, 0);
        if (hitCount_warning > 0)
        {
            for (int i = 0; i < hitCount_warning; i++)
            {
                hitCharacter = raycastHit2DArray_warning[i].GetCharacter();
                if (hitCharacter == null) continue;
                if (hitCharacter == character) continue;
                if (hitCharacter.TeamType == character.TeamType) continue;//不攻击同阵营生物
                if ((targetType & AttackTargetType.ToGround) != 0)
                {
                    if (hitCharacter.CharacterData.selfType == CharacterType.Ground || hitCharacter.CharacterData.selfType == CharacterType.Base)
                    {
                        myTargetList_warning.Add(raycastHit2DArray_warning[i].GetCharacter());
                        continue;
                    }
                }
                if ((targetType & AttackTargetType.ToSky) != 0 && hitCharacter.CharacterData.selfType == CharacterType.Sky)
                {
                    myTargetList_warning.Add(raycastHit2DArray_warning[i].GetCharacter());
                }
                else if ((targetType & AttackTargetType.ToBuilding) != 0)
                {
                    if (hitCharacter.CharacterData.selfType == CharacterType.Building || hitCharacter.CharacterData.selfType == CharacterType.Base)
                    {
                        myTargetList_warning.Add(raycastHit2DArray_warning[i].GetCharacter());
                    }
                }
            }
            // warning becomes true as soon as any qualifying character is within warning range.
            if (myTargetList_warning.Count > 0)
            {
                warning = true;
            }

            // Sky characters are collected separately so that the nearest of them can override the
            // nearest ground target.
            for (int i = 0; i < myTargetList_warning.Count; i++)
                if (myTargetList_warning[i].CharacterData.selfType == CharacterType.Sky)
                    mySkyTargetList.Add(myTargetList_warning[i]);
            if (mySkyTargetList.Count > 0)
            {
                myMinDistanceSkyTargetDistance = Mathf.Min((character.FrontPoint - mySkyTargetList[0].FrontPoint).magnitude, (character.FrontPoint - mySkyTargetList[0].BackPoint).magnitude);
                myMinDistanceSkyTarget = mySkyTargetList[0];
                for (int i = 0; i < mySkyTargetList.Count; i++)
                {
                    distanceCache = Mathf.Min((character.FrontPoint - mySkyTargetList[i].FrontPoint).magnitude,
                        (character.FrontPoint - mySkyTargetList[i].BackPoint).magnitude);
                    if (distanceCache < myMinDistanceSkyTargetDistance)
                    {
                        myMinDistanceSkyTargetDistance = distanceCache;
                        myMinDistanceSkyTarget = mySkyTargetList[i];
                    }
                }
            }

            // A sky target alone decides facing and side; no nearest warning target is picked on
            // this path.
            if (myMinDistanceSkyTarget != null)
            {
                SwitchDirection(myMinDistanceSkyTarget);
                if (myMinDistanceSkyTarget.transform.position.x > character.transform.position.x)
                {
                    minDistanceCharacterIsInMyLeftOrRight = 1;
                }
                else
                {
                    minDistanceCharacterIsInMyLeftOrRight = -1;
                }
            }
            else
            {

                if (myTargetList_warning.Count > 0)
                {
                    minDistanceCharacter_warning = myTargetList_warning[0];
                    minDistance_warning = Mathf.Min((character.FrontPoint - myTargetList_warning[0].FrontPoint).magnitude,
                        (character.FrontPoint - myTargetList_warning[0].BackPoint).magnitude);
                }
                else
                {
                    // Hits were found but none qualified. Side 0 sends Decide toward the opposing
                    // base, and returning here skips the attack and stop checks, so nothing fires
                    // on this scan.
                    minDistanceCharacterIsInMyLeftOrRight = 0;
                    return;
                }

                for (int i = 0; i < myTargetList_warning.Count; i++)
                {
                    distanceCache = Mathf.Min((character.FrontPoint - myTargetList_warning[i].FrontPoint).magnitude, (character.FrontPoint - myTargetList_warning[i].BackPoint).magnitude);
                    if (distanceCache < minDistance_warning)
                    {
                        minDistanceCharacter_warning = myTargetList_warning[i];
                        minDistance_warning = distanceCache;
                    }
                }

                // An exact tie in x counts as the left side.
                if (minDistanceCharacter_warning.transform.position.x > character.transform.position.x)
                {
                    minDistanceCharacterIsInMyLeftOrRight = 1;
                }
                else
                {
                    minDistanceCharacterIsInMyLeftOrRight = -1;
                }
            }

        }
        else
        {
            // Nothing was hit at all: Player units default to moving right and Opponent units to
            // moving left, while any other team keeps its previous side.
            if (character.TeamType == TeamType.Player)
            {
                minDistanceCharacterIsInMyLeftOrRight = 1;
            }
            if (character.TeamType == TeamType.Opponent)
            {
                minDistanceCharacterIsInMyLeftOrRight = -1;
            }
        }
        #endregion

        // With no target in attack 1 range, any sky character in warning range turns the unit and
        // ends the scan, so attack 2 is never considered while one is near.
        bool emergence = false;
        #region 追踪SKY Emergency
        if (minDistanceCharacter_attack1 == null)
        {

            for (int i = 0; i < myTargetList_warning.Count; i++)
            {
                if (myTargetList_warning[i].CharacterData.selfType == CharacterType.Sky)
                {
                    emergence = true;
                    // This loop keeps the last sky entry in list order, not the nearest; here it
                    // drives facing only, while Decide steers toward myMinDistanceSkyTarget.
                    minDistanceCharacter_warning = myTargetList_warning[i];
                }
            }
            if (emergence)
            {
                SwitchDirection(minDistanceCharacter_warning);
                return;
            }
        }
        #endregion


        #region old moveToWarning
        // Attack 1 fires only when it has a target in range, its cooldown has run out and a sky
        // target is in warning range. It is aimed at that nearest sky target with skill index 0,
        // and that target need not be in attack 1's own list.
        if (attack1 != null
            && minDistanceCharacter_attack1 != null
            && attack1.CurrentCD <= 0
            && myMinDistanceSkyTarget != null
            )
        {
            //如果在攻击范围之内找到目标，交给动画驱动类控制
            attacks_Mx100.PrepareAttackData(myMinDistanceSkyTarget, 0);
            PrepareAttack = true;
            SwitchDirection(myMinDistanceSkyTarget);

            RefreshDebugLog(0);
            return;
        }
        else if (attack2 != null
            && minDistanceCharacter_attack2 != null
            && attack2.CurrentCD <= 0
            && myMinDistanceSkyTarget == null
            )
        {
            // Attack 2 is used only when no sky target is near, and its index is the last
            // AttackList slot, matching how Init resolved attack2.
            attacks_Mx100.PrepareAttackData(minDistanceCharacter_attack2, character.Attacks.AttackList.Count - 1);
            PrepareAttack = true;
            SwitchDirection(minDistanceCharacter_attack2);
            RefreshDebugLog(1);
            return;
        }
        else
        {//不满足攻击条件，继续移动
            // No attack fired. A slot whose configured distance is negative counts as absent, and
            // if a remaining range reaches the nearest target, the unit stops and waits instead of
            // walking on. An empty list leaves its distance at float.MaxValue, so that test fails.
            float attackDistanceMax = -1;
            if (character.CharacterData.attackDistance_1 < 0)
            {
                attackDistanceMax = character.CharacterData.attackDistance_2;

                // With attackDistance_2 of 4, a nearest attack 2 target at 3.2 stops the unit; at
                // 4 or more it keeps moving, since the test is strict.
                if (attackDistanceMax > minDistance_attack2)
                {
                    hasFindOpponentButCDisNotOver = true;
                    justStopRun = true;
                    stupidWaitInvoked = false;
                    return;
                }
            }
            if (character.CharacterData.attackDistance_2 < 0)
            {
                attackDistanceMax = character.CharacterData.attackDistance_1;
                if (attackDistanceMax > minDistance_attack1)
                {
                    hasFindOpponentButCDisNotOver = true;
                    justStopRun = true;
                    stupidWaitInvoked = false;
                    return;
                }
            }
            // With both ranges positive, the larger range is tested against both nearest
            // distances: ranges 2 and 5 with an attack 1 target at 3 stop the unit, since 5 > 3. A
            // range of exactly 0 matches none of the three tests.
            if (character.CharacterData.attackDistance_1 > 0 && character.CharacterData.attackDistance_2 > 0)
            {
                attackDistanceMax = Mathf.Max(character.CharacterData.attackDistance_1, character.CharacterData.attackDistance_2);

                if (attackDistanceMax > minDistance_attack1 || attackDistanceMax > minDistance_attack2)
                {
                    // These three flags work together: Decide returns IDLE_FIGHT, Sense returns
                    // false, and the next Sense call schedules the random hold that ends the stop.
                    hasFindOpponentButCDisNotOver = true;
                    justStopRun = true;
                    stupidWaitInvoked = false;
                    return;
                }
            }


        }

        #endregion

        // Reached only when the unit keeps moving; -1 marks that no skill was chosen.
        RefreshDebugLog(-1);
    }
    /// <summary>
    /// 值为1 或者  值为 -1
    /// </summary>
    /// <param name="target"></param>
    private void SwitchDirection(Character target)
    {
        // Stores the side and turns the unit in one step; a target at exactly the same x counts as
        // left.
        if (target.transform.position.x > character.transform.position.x)
        {
            minDistanceCharacterIsInMyLeftOrRight = 1;
            character.SwitchDirection(1);
        }
        else
        {
            minDistanceCharacterIsInMyLeftOrRight = -1;
            character.SwitchDirection(-1);
        }
    }

    /// <summary>
    /// 刷新debug面板
    /// </summary>
    /// <param name="skillIndex"></param>
    void RefreshDebugLog(int skillIndex)
    {
        // Copies the latest scan into the debug panel; callers pass 0 for attack 1, 1 for attack 2
        // and -1 when no attack was chosen.
        debugLog.warningNum = myTargetList_warning.Count;
        debugLog.attack1Num = myTargetList_attack1.Count;
        debugLog.attack2Num = myTargetList_attack2.Count;
        debugLog.MinDistanceCharacter1 = minDistanceCharacter_attack1;
        debugLog.MinDistanceCharacter2 = minDistanceCharacter_attack2;
        debugLog.SkillIndex = skillIndex;
    }


    #endregion

    #endregion

}
