/*
 * Drives a blast-up knockback. When it gains control, a grounded character is launched, its
 * collider becomes a trigger, it gets a temporary anti-freeze buff and its shadow is hidden. Each
 * DoMove then adds scaled gravity to BlastVelocityRemain and moves the character until it drops
 * below BlastUp_baseY. At that point it either dies or is snapped back and grounded. While
 * airborne, its vertical speed picks the FLY animation state, and LosingControl undoes the buff
 * and the trigger change.
 */
using ZendaRa.StrategyGameKit;
using UnityEngine;

/// <summary>
/// 击飞：落地第一帧 -- 关键帧1 -- 关键帧2 -- 关键帧3
/// 空中上升阶段:循环播放最后一帧
/// 空中下降阶段:平躺倒转
/// FLY0:      1 -- 1 -- 1 -- 1
/// FLY0:      1 -- 2 -- 2 -- 2
/// FLY0:      1 -- 2 -- 3 -- 3
/// FLY0:      1 -- 2 -- 3 -- 4
/// FLY0: 1 -- 2 -- 3 -- 4 -- 4
/// FLY0: 1 -- 2 -- 3 -- 4 -- 5
/// FLY1:平躺(速度阈值 -- 速度阈值)
/// FLY2:平躺(-速度阈值 -- -速度阈值)
/// FLY3:平躺(落地)
/// </summary>
public class BlastUpMovement_Common : BlastUpMovement 
{
    /// <summary>
    /// Compared against the absolute vertical velocity, so with 0.5 any speed between -0.5 and 0.5
    /// counts as the top of the arc and selects FLY1.
    /// </summary>
    [Header("速度阈值(正数),在此阈值内角色采用空中平躺的击飞动画-FLY1")]
    public float SpeedThreshold = 0.5f;

    /// <summary>
    /// Multiplies Physics2D gravity every frame, so a smaller value gives a slower, floatier fall.
    /// </summary>
    [Header("重力倍率,数越大重力越大")]
    public float GravityScale = 0.1f;

    #region private vars
    private float speed;
    private int direction;

    private float deltaHeight;

    private Color shadowColor;

    private BuffData antiFreezeBuff;

    /// <summary>
    /// Starts as INVALID and is changed only inside DoMove, so it reads INVALID until the first
    /// DoMove call.
    /// </summary>
    private ZendaRa.StrategyGameKit.AnimationState animationState = ZendaRa.StrategyGameKit.AnimationState.INVALID;

    public override ZendaRa.StrategyGameKit.AnimationState AnimationState
    {
        get { return animationState; }
    }
    #endregion

    #region public functions
    public override Movement Init(Character character)
    {
        // Cleared so a reused movement does not start with leftover vertical speed.
        BlastVelocityRemain = 0;

        // Built once here and wrapped in a new BuffInfo on every GainingControl.
        antiFreezeBuff = new BuffData(BuffType.Buff_AntiFreeze_Temp);

        return base.Init(character);
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override bool DoMove()
    {
        deltaHeight = transform.position.y - character.BlastUp_baseY;
        // Cached every frame; GainingControl reuses these RGB values when it hides the shadow.
        shadowColor = character.Shadow.color;

        if (!character.Grounded)
        {
            // Dropping below the base height is the landing test, and it only runs while the
            // character is not grounded.
            if (transform.position.y < character.BlastUp_baseY)
            {
                // Landing with no blood left ends the character instead of grounding it; a pooled
                // character is left untouched here.
                if (character.Blood <= 0)
                {
                    if (!character.isPooled)
                    {
                        character.OnDead();
                        GameObject.Destroy(character.gameObject);
                    }
                }
                else
                {
                    // Snapping to baseY and zeroing the velocity keeps the landing height exact
                    // even when the last step overshot; z is forced to 0.
                    transform.position = new Vector3(transform.position.x, character.BlastUp_baseY, 0);

                    BlastVelocityRemain = 0;

                    #region 重置状态
                    character.Grounded = true;
                    character.Shadow.color = new Color(shadowColor.r, shadowColor.g, shadowColor.b, 1);
                    animationState = ZendaRa.StrategyGameKit.AnimationState.FLY3;
                    #endregion
                }
            }
            else
            {
                // Example: with gravity.y -9.81, deltaTime 0.02, GravityScale 0.1 and timeScale 1,
                // the velocity drops by about 0.0196 each frame.
                BlastVelocityRemain += Physics2D.gravity.y * Time.deltaTime * GravityScale * Time.timeScale;

                // Horizontal speed comes from the character's current velocity; only the vertical
                // part is driven here.
                character.Translate(character.CurrentVelocity.x, BlastVelocityRemain, false);
            }
        }

        // Checked again because the landing branch above can set Grounded, and in that case FLY3
        // is kept.
        if (!character.Grounded)
        {
            if(Mathf.Abs(character.CurrentVelocity.y) < SpeedThreshold)
            {
                animationState = ZendaRa.StrategyGameKit.AnimationState.FLY1;
            }
            else if(character.CurrentVelocity.y < 0)
            {
                animationState = ZendaRa.StrategyGameKit.AnimationState.FLY2;
            }
            else
            {
                animationState = ZendaRa.StrategyGameKit.AnimationState.FLY0;
            }
        }

        // Returns true on every path, including landing and death.
        return true;
    }

    public override void GainingControl()
    {
        //只有角色在平地的时候，才执行击飞;
        if (character.Grounded)
        {
            // Only a grounded start launches the character and makes ForceMaintainControl report
            // true; an airborne call skips both.
            character.StartBlastUp();
            forceControl = true; 
        }

        //阴影去除更快
        character.Shadow.color = new Color(shadowColor.r, shadowColor.g, shadowColor.b, 0);

        //增加一个抗冻结buff用于防止被冻结
        BuffSystem.GetInstance().AddSingleBuff(new BuffInfo(antiFreezeBuff), character, character);
        //escape from damage test
        character.Collider2D.isTrigger = true;
    }

    public override bool LosingControl()
    {
        BuffSystem.GetInstance().ForceRemoveSingleBuff(BuffType.Buff_AntiFreeze_Temp, character);
        // Restores a solid collider and returns false on every call.
        character.Collider2D.isTrigger = false;
        return false;
    }

    public override bool ForceMaintainControl()
    {
        return forceControl;
    }

    #endregion
}
