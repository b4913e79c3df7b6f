/*
 * Drives one fighting unit's AI through three calls on the same instance: Sense gates whether it
 * may act, Decide calls FindTarget and turns its result into a state and movement input, and
 * FindTarget scans for targets. FindTarget looks for enemies inside each attack's radius and
 * prepares the closest one for the first ready attack, checking skill-type attacks before others.
 * If a target is in range but no attack is ready, it sets a random pause that Sense enforces. If
 * no attack is usable at all, it scans the wider warning radius to choose a walking direction.
 * With nothing found, Decide sends the unit toward the opposing base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using ZendaRa.StrategyGameKit;
using DG.Tweening;

public class AI_Mx100 : AI
{
	#region 缓存
	/// <summary>
	/// Stays null when the configured id is "-1" or the attack type is passive, which turns off
	/// every check for this slot in FindTarget.
	/// </summary>
	private Attack attack1;
	private Attack attack2;
	//技能数据Dictionary
	private Dictionary<string, AttackData> attackDataDictionary;
	private Attacks_Mx100 attacks_Mx100;
	private GameObject skeleton;
	private Transform aimPoint;
	public DebugLog debugLog;
	/// <summary>
	/// Bounds in seconds for the random pause after a target is found in range while cooldowns
	/// still run; Random.Range with floats can return either bound.
	/// </summary>
	public float StupidTimeMin;
	public float StupidTimeMax;
    /// <summary>
    /// False means a pause has been requested but not yet scheduled; Sense schedules it once and
    /// sets this back to true.
    /// </summary>
    private bool stupidWaitInvoked;
	private CharacterState decideResult;
	private Character minDistanceCharacter_attack1;
	private Character minDistanceCharacter_attack2;
	private Character minDistanceCharacter_warning;
	private float minDistance_attack1;
	private float minDistance_attack2;
	private float minDistance_warning;
	/// <summary>
	/// -1 faces left, 1 faces right, 0 means no side was found, so Decide walks toward a base.
	/// FindTarget does not clear it at the start, so a cooldown hold keeps the side from the
	/// previous call.
	/// </summary>
	private int minDistanceCharacterIsInMyLeftOrRight;
	float distanceCache;
	Character hitCharacter;
	AttackTargetType targetType;
	protected List<Character> opponentTeamList;
	protected List<Character> playerTeamList;
	private int layerMask;
	private int hitCount_warning;
	private int hitCount_attack1;
	private int hitCount_attack2;
	private bool warning;

	private bool warningRangeHasTarget;
	/// <summary>
	/// 规定范围内能侦测到目标
	/// </summary>
	public bool WarningRangeHasTarget => warningRangeHasTarget;

	/// <summary>
	/// Set when an enemy is within range but no attack is off cooldown; Decide then idles in place
	/// and only turns to face.
	/// </summary>
	private bool hasFindOpponentButCDisNotOver;
	public bool PrepareAttack;
	private List<Character> myTargetList_attack1;
	private List<Character> myTargetList_attack2;
	private List<Character> myTargetList_warning;
	/// <summary>
	/// Fixed buffers of 100 hits reused on every scan; a non-alloc cast stores no more hits than
	/// the buffer holds, so overlaps past 100 are ignored.
	/// </summary>
	private RaycastHit2D[] raycastHit2DArray_attack1;
	private RaycastHit2D[] raycastHit2DArray_attack2;
	private RaycastHit2D[] raycastHit2DArray_warning;
	/// <summary>
	/// While true, Sense returns false and the unit makes no decisions; WaitStupidTimeOver clears
	/// it.
	/// </summary>
	private bool justStopRun;
	#endregion
	#region 公开属性
	public bool IsWarning
	{
		get
		{
			return warning;
		}
	}
	#endregion
	#region 覆盖基类,可继承
	public override CharacterPart DamagePart
	{
		get => base.DamagePart;
		set => base.DamagePart = value;
	}
	public override Character CurrentTarget { get => base.CurrentTarget; set => base.CurrentTarget = value; }
	/// <summary>
	/// The target lists are created in Init, so calling Reset before Init throws on the Clear
	/// calls.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		// Setting this to true means no pause gets scheduled until FindTarget asks for one again,
		// so a hold left from before the reset is released here.
		stupidWaitInvoked = true;
		justStopRun = false;
		minDistanceCharacterIsInMyLeftOrRight = 0;
		myTargetList_attack1.Clear();
		myTargetList_attack2.Clear();
		myTargetList_warning.Clear();
    }
	/// <summary>
	/// Init has to run before Sense or Decide. It fills the attack slots, the lists and the hit
	/// buffers that the other methods use.
	/// </summary>
	public override void Init(Character character)
	{
		base.Init(character);
		myTargetList_attack1 = new List<Character>();
		myTargetList_attack2 = new List<Character>();
		myTargetList_warning = new List<Character>();
		raycastHit2DArray_attack1 = new RaycastHit2D[100];
		raycastHit2DArray_attack2 = new RaycastHit2D[100];
		raycastHit2DArray_warning = new RaycastHit2D[100];
		attackDataDictionary = StrategyGameData.Instance.attackDataConfig.attackDataDictionary;
		skeleton = transform.Find("Skeleton").gameObject;
		aimPoint = transform.FindDeepChild("AimPoint");
		debugLog = GetComponentInChildren<DebugLog>(true);
		//有可能是Confish为"-1"
		if (!character.CharacterData.attackId_1.Equals("-1"))
		{
			// The dictionary indexer throws if the id is missing from the attack config; a passive
			// attack leaves the slot null.
			if (attackDataDictionary[character.CharacterData.attackId_1].attackType != AttackType.PassiveAttack)
			{
				attack1 = character.Attacks.AttackList[0];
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
				// A passive attack 1 is not in the list, so attack 2 is always its last entry.
				attack2 = character.Attacks.AttackList[character.Attacks.AttackList.Count - 1];
			}
		}
		else
		{
			attack2 = null;
		}
		// The direct cast throws if the character's Attacks component is not Attacks_Mx100;
		// PrepareAttackData needs this concrete type.
		attacks_Mx100 = (Attacks_Mx100)character.Attacks;
		targetType = character.CharacterData.targetType;
		// Starting at true keeps Sense from scheduling a pause before any target has been seen.
		stupidWaitInvoked = true;
	}

	/// <summary>
	/// Invoked by Sense after the random delay; clearing the flag lets Sense return true again on
	/// the next tick.
	/// </summary>
	void WaitStupidTimeOver()
	{
		justStopRun = false;
	}
	/// <summary>
	/// 更新传感器数据
	/// </summary>
	/// <returns></returns>
	public override bool Sense()
	{
		// A freshly spawned unit makes no decisions until its JustBorn flag clears.
		if (character.JustBorn)
		{
			return false;
		}

		// The pause is scheduled before the justStopRun check so the timer starts on the first
		// Sense after FindTarget asks for it. Example: a min of 0.5 and a max of 1.5 hold the unit
		// for a random time between those values.
		if (!stupidWaitInvoked)
		{
			stupidWaitInvoked = true;
			Invoke(nameof(WaitStupidTimeOver), UnityEngine.Random.Range(StupidTimeMin, StupidTimeMax));
		}
		if (justStopRun)
		{
			return false;
		}

		// The AI only decides while grounded or idling in a fight; any other state, such as
		// mid-attack, returns false.
		if (character.State == CharacterState.GROUND || character.State == CharacterState.IDLE_FIGHT)
		{
			return true;
		}
		return false;
	}
	public override bool UpdateTimer()
	{
		return base.UpdateTimer();
	}
	public override CharacterState Decide()
	{
		FindTarget();

		// A hold from FindTarget keeps the unit standing still; a side of 0 leaves the facing
		// unchanged.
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
			decideResult = CharacterState.GROUND;
			// Movement input is held down on every path that returns GROUND, including when
			// FindTarget has just prepared an attack.
			character.Input.AxisState = ButtonState.DOWN_OR_HELD;

			if (minDistanceCharacterIsInMyLeftOrRight == -1)
			{
				if (warning)
				{
					// With a warning target, the axis is the normalized direction toward it, not a
					// pure horizontal step.
					character.Input.Axis = (minDistanceCharacter_warning.transform.position - character.transform.position).ToVector2().normalized;
				}
				else
				{
					character.Input.Axis = Vector2.left;
				}
				character.SwitchDirection(-1);
			}
			else if (minDistanceCharacterIsInMyLeftOrRight == 1)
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
			//如果敌方单位没有侦测到目标，那么向玩家基地移动
			else if (character.TeamType == TeamType.Opponent)
			{
				// With no base to walk toward, the unit idles instead of moving.
				if (FightSceneManager.Instance.PlayerBase == null)
				{
					return CharacterState.IDLE_FIGHT;
				}
				// The unit walks left when it stands to the right of the base's x; at equal x it
				// walks right.
				if (this.transform.position.x > FightSceneManager.Instance.PlayerBase.transform.position.x)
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
			//如果友方单位没有侦测到目标，那么向敌方基地移动
			else
			{
				// The same rule as the opponent branch, measured against the enemy base.
				if (FightSceneManager.Instance.EnemyBase == null)
				{
					return CharacterState.IDLE_FIGHT;
				}
				if (this.transform.position.x > FightSceneManager.Instance.EnemyBase.transform.position.x)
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
		return decideResult;
	}

	public override void Damaged(DamageInfo info)
	{
		base.Damaged(info);
	}
	public override void Killed(DamageInfo info)
	{
		base.Killed(info);
	}
	public override void OnGameWin(object sender, EventArgs e)
	{
		base.OnGameWin(sender, e);
	}
	public override void OnGameFail(object sender, EventArgs e)
	{
		base.OnGameFail(sender, e);
	}
	#endregion
	#region 私有方法

	#region 寻找目标
	/// <summary>
	/// FindTarget resets all per-call results first, so each Decide works only from the current
	/// scan. It exits early once an attack is prepared or a hold is set.
	/// </summary>
	private void FindTarget()
	{
		//清理
		minDistanceCharacter_attack1 = null;
		minDistanceCharacter_attack2 = null;
		minDistanceCharacter_warning = null;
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
		// Team lists are read fresh from CharacterLoader on each call. The scans below filter by
		// TeamType instead of using these lists.
		opponentTeamList = CharacterLoader.Instance.OpponentTeamList;
		playerTeamList = CharacterLoader.Instance.PlayerTeamList;

		//根据技能的攻击目标类型筛选范围内的敌方单位
		if (attack1 != null && !character.CharacterData.attackId_1.Equals("-1"))
		{
			// A zero direction and zero distance make this an overlap test of a circle with radius
			// attackDistance_1 around the unit. No layer mask is passed.
			hitCount_attack1 = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), character.CharacterData.attackDistance_1, Vector2.zero, raycastHit2DArray_attack1, 0);
			if (hitCount_attack1 > 0)
			{
				for (int i = 0; i < hitCount_attack1; i++)
				{
					hitCharacter = raycastHit2DArray_attack1[i].GetCharacter();
					if (hitCharacter == null)
					{
						continue;
					}
					// Allies are skipped, so both target lists hold only units from another team.
					if (hitCharacter.TeamType == character.TeamType)
					{
						continue;
					}
					// Base and Empty units match both the ground and the building rule; the
					// continue stops them from being added twice.
					if (((attack1).attackData.targetType & AttackTargetType.ToGround) != 0)
					{
						if (hitCharacter.CharacterData.selfType == CharacterType.Ground || hitCharacter.CharacterData.selfType == CharacterType.Base || hitCharacter.CharacterData.selfType == CharacterType.Empty)
						{
							myTargetList_attack1.Add(hitCharacter);
							continue;
						}
					}
					// If the attack targets the sky but the hit unit is not Sky, the else-if still
					// tries the building rule.
					if (((attack1).attackData.targetType & AttackTargetType.ToSky) != 0 && hitCharacter.CharacterData.selfType == CharacterType.Sky)
					{
						myTargetList_attack1.Add(hitCharacter);
					}
					else if (((attack1).attackData.targetType & AttackTargetType.ToBuilding) != 0)
					{
						if (hitCharacter.CharacterData.selfType == CharacterType.Building || hitCharacter.CharacterData.selfType == CharacterType.Base || hitCharacter.CharacterData.selfType == CharacterType.Empty)
						{
							myTargetList_attack1.Add(hitCharacter);
						}
					}
				}
			}
		}
		if (attack2 != null && !character.CharacterData.attackId_2.Equals("-1"))
		{
			hitCount_attack2 = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), character.CharacterData.attackDistance_2, Vector2.zero, raycastHit2DArray_attack2, 0);
			if (hitCount_attack2 > 0)
			{
				for (int i = 0; i < hitCount_attack2; i++)
				{
					hitCharacter = raycastHit2DArray_attack2[i].GetCharacter();
					if (hitCharacter == null)
					{
						continue;
					}
					if (hitCharacter.TeamType == character.TeamType)
					{
						continue;
					}
					if (((attack2).attackData.targetType & AttackTargetType.ToGround) != 0)
					{
						if (hitCharacter.CharacterData.selfType == CharacterType.Ground || hitCharacter.CharacterData.selfType == CharacterType.Base || hitCharacter.CharacterData.selfType == CharacterType.Empty)
						{
							myTargetList_attack2.Add(hitCharacter);
							continue;
						}
					}
					if (((attack2).attackData.targetType & AttackTargetType.ToSky) != 0 && hitCharacter.CharacterData.selfType == CharacterType.Sky)
					{
						myTargetList_attack2.Add(hitCharacter);
					}
					else if (((attack2).attackData.targetType & AttackTargetType.ToBuilding) != 0)
					{
						if (hitCharacter.CharacterData.selfType == CharacterType.Building || hitCharacter.CharacterData.selfType == CharacterType.Base || hitCharacter.CharacterData.selfType == CharacterType.Empty)
						{
							myTargetList_attack2.Add(hitCharacter);
						}
					}
				}
			}
		}
		//自己的前端点与目标前后端点做间距计算，找出最近的目标
		//把其中一个目标当做初始目标
		if (myTargetList_attack1.Count > 0)
		{
			// Distance runs from this unit's FrontPoint to whichever of the target's front or back
			// points is nearer. The loop compares with strict less-than, so on a tie the earlier
			// list entry is kept.
			minDistanceCharacter_attack1 = myTargetList_attack1[0];
			minDistance_attack1 = Mathf.Min((character.FrontPoint - myTargetList_attack1[0].FrontPoint).magnitude, (character.FrontPoint - myTargetList_attack1[0].BackPoint).magnitude);
		}
		//遍历所有目标
		for (int i = 0; i < myTargetList_attack1.Count; i++)
		{
			//最近的距离
			distanceCache = Mathf.Min((character.FrontPoint - myTargetList_attack1[i].FrontPoint).magnitude, (character.FrontPoint - myTargetList_attack1[i].BackPoint).magnitude);
			if (distanceCache < minDistance_attack1)
			{
				minDistanceCharacter_attack1 = myTargetList_attack1[i];
				minDistance_attack1 = distanceCache;
			}
		}
		if (myTargetList_attack2.Count > 0)
		{
			minDistanceCharacter_attack2 = myTargetList_attack2[0];
			minDistance_attack2 = Mathf.Min((character.FrontPoint - myTargetList_attack2[0].FrontPoint).magnitude, (character.FrontPoint - myTargetList_attack2[0].BackPoint).magnitude);
		}
		//遍历所有目标
		for (int i = 0; i < myTargetList_attack2.Count; i++)
		{
			//最近的距离
			distanceCache = Mathf.Min((character.FrontPoint - myTargetList_attack2[i].FrontPoint).magnitude, (character.FrontPoint - myTargetList_attack2[i].BackPoint).magnitude);
			if (distanceCache < minDistance_attack2)
			{
				minDistanceCharacter_attack2 = myTargetList_attack2[i];
				minDistance_attack2 = distanceCache;
			}
		}
		//在攻击距离内有可以攻击的目标
		if (attack1 != null && attack1.attackData.attackType == AttackType.Skill && minDistanceCharacter_attack1 != null && attack1.CurrentCD <= 0)
		{
			// Priority order: a ready skill-type attack 1, then a ready skill-type attack 2, then
			// any ready attack 1, then any ready attack 2. Ready means CurrentCD is zero or below.
			attacks_Mx100.PrepareAttackData(minDistanceCharacter_attack1, 0);
			PrepareAttack = true;
			SwitchDirection(minDistanceCharacter_attack1);
			RefreshDebugLog(0);
			return;
		}

		if (attack2 != null && attack2.attackData.attackType == AttackType.Skill && minDistanceCharacter_attack2 != null && attack2.CurrentCD <= 0)
		{
			// Attack 2 is prepared by the last index of AttackList, matching how Init picked it.
			attacks_Mx100.PrepareAttackData(minDistanceCharacter_attack2, character.Attacks.AttackList.Count - 1);
			PrepareAttack = true;
			SwitchDirection(minDistanceCharacter_attack2);
			RefreshDebugLog(1);
			return;
		}

		if (attack1 != null && minDistanceCharacter_attack1 != null && attack1.CurrentCD <= 0)
		{
			attacks_Mx100.PrepareAttackData(minDistanceCharacter_attack1, 0);
			PrepareAttack = true;
			SwitchDirection(minDistanceCharacter_attack1);
			RefreshDebugLog(0);
			return;
		}

		if (attack2 != null && minDistanceCharacter_attack2 != null && attack2.CurrentCD <= 0)
		{
			attacks_Mx100.PrepareAttackData(minDistanceCharacter_attack2, character.Attacks.AttackList.Count - 1);
			PrepareAttack = true;
			SwitchDirection(minDistanceCharacter_attack2);
			RefreshDebugLog(1);
			return;
		}

		else
		{
			//如果有技能是冷却的
			float maxAttackRange = -1;
			// When a range is negative, only the other slot's range is tested. minDistance stays
			// at float.MaxValue when a slot found no target, so that test fails.
			if (character.CharacterData.attackDistance_1 < 0)
			{
				maxAttackRange = character.CharacterData.attackDistance_2;
				if (maxAttackRange > minDistance_attack2)
				{
					hasFindOpponentButCDisNotOver = true;
					justStopRun = true;
					stupidWaitInvoked = false;
					return;
				}
			}
			if (character.CharacterData.attackDistance_2 < 0)
			{
				maxAttackRange = character.CharacterData.attackDistance_1;
				if (maxAttackRange > minDistance_attack1)
				{
					hasFindOpponentButCDisNotOver = true;
					justStopRun = true;
					stupidWaitInvoked = false;
					return;
				}
			}
			// With ranges 2 and 5 and a nearest attack 1 target at 4, the check 5 > 4 sets a hold.
			// If either range is exactly 0, none of the three checks can set a hold.
			if (character.CharacterData.attackDistance_1 > 0 && character.CharacterData.attackDistance_2 > 0)
			{
				maxAttackRange = Mathf.Max(character.CharacterData.attackDistance_1, character.CharacterData.attackDistance_2);
				if (maxAttackRange > minDistance_attack1 || maxAttackRange > minDistance_attack2)
				{
					// The hold makes Decide idle, sets Sense to return false, and makes the next
					// Sense schedule a random pause. RefreshDebugLog is not called on this path.
					hasFindOpponentButCDisNotOver = true;
					justStopRun = true;
					stupidWaitInvoked = false;
					return;
				}
			}

			// This scan is reached only when no attack was prepared and no hold was set; it uses
			// the larger warning radius to choose where to walk.
			hitCount_warning = Physics2D.CircleCastNonAlloc(new Vector2(transform.position.x, transform.position.y), character.CharacterData.warningDistance, Vector2.zero, raycastHit2DArray_warning, 0);
			if (hitCount_warning > 0)
			{
				for (int i = 0; i < hitCount_warning; i++)
				{
					hitCharacter = raycastHit2DArray_warning[i].GetCharacter();
					if(hitCharacter == null)
					{
						continue;
					}
					// Only this scan skips the unit itself; the same-team check on the next line
					// would skip it anyway.
					if(hitCharacter == this.character)
					{
						continue;
					}
					if (hitCharacter.TeamType == this.character.TeamType)
					{
						continue;
					}
					// The filter uses the character's own targetType from CharacterData, not the
					// attack's targetType used in the attack scans.
					if ((targetType & AttackTargetType.ToGround) != 0)
					{
						if (hitCharacter.CharacterData.selfType == CharacterType.Ground || hitCharacter.CharacterData.selfType == CharacterType.Base || hitCharacter.CharacterData.selfType == CharacterType.Empty)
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
						if (hitCharacter.CharacterData.selfType == CharacterType.Building || hitCharacter.CharacterData.selfType == CharacterType.Base || hitCharacter.CharacterData.selfType == CharacterType.Empty)
						{
							myTargetList_warning.Add(raycastHit2DArray_warning[i].GetCharacter());
						}
					}
				}
				if (myTargetList_warning.Count > 0)
				{
					warning = true;
				}
				//自己的前端点与目标前后端点做间距计算，找出最近的目标
				//把其中一个目标当做初始目标
				if (myTargetList_warning.Count > 0)
				{
					minDistanceCharacter_warning = myTargetList_warning[0];
					minDistance_warning = Mathf.Min((this.character.FrontPoint - myTargetList_warning[0].FrontPoint).magnitude, (this.character.FrontPoint - myTargetList_warning[0].BackPoint).magnitude);
				}
				else
				{
					// Hits were found but none qualified, so the side is cleared and Decide walks
					// toward a base. This return also skips the debug refresh.
					minDistanceCharacterIsInMyLeftOrRight = 0;
					return;
				}
				//遍历所有目标
				for (int i = 0; i < myTargetList_warning.Count; i++)
				{
					//最近的距离
					distanceCache = Mathf.Min((this.character.FrontPoint - myTargetList_warning[i].FrontPoint).magnitude, (this.character.FrontPoint - myTargetList_warning[i].BackPoint).magnitude);
					if (distanceCache < minDistance_warning)
					{
						minDistanceCharacter_warning = myTargetList_warning[i];
						minDistance_warning = distanceCache;
					}
				}
				// A target at exactly the same x counts as left.
				if (minDistanceCharacter_warning.transform.position.x > this.character.transform.position.x)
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
				// With no hits at all, player units head right and opponent units head left
				// without looking at base positions.
				if (character.TeamType == TeamType.Player)
				{
					minDistanceCharacterIsInMyLeftOrRight = 1;
				}
				if (character.TeamType == TeamType.Opponent)
				{
					minDistanceCharacterIsInMyLeftOrRight = -1;
				}
			}
			RefreshDebugLog(-1);
		}	
	}
	/// <summary>
	/// Records the target's side for Decide and turns the character at once; equal x counts as
	/// left.
	/// </summary>
	private void SwitchDirection(Character target)
	{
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
	#endregion
	#region 调试相关
	/// <summary>
	/// skillIndex is 0 for attack 1, 1 for attack 2, and -1 when no attack was prepared. debugLog
	/// comes from GetComponentInChildren including inactive children, so it is null only if no
	/// DebugLog exists under the unit.
	/// </summary>
	private void RefreshDebugLog(int skillIndex)
	{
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
