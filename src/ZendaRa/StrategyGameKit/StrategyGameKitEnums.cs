/*
 * Shared enums for units, attacks, projectiles, buffs and input. Members without explicit values
 * are numbered 0, 1, 2 in order, and Unity stores enum fields in assets as those numbers, so
 * inserting or reordering members changes what saved data means. AttackTeamType and
 * AttackTargetType are bit flags that are combined with | and tested with &.
 */
using System;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 动画状态；名字就是Spine里的动画名
    /// </summary>
    public enum AnimationState
    {
        /// <summary>
        /// NONE is 0, the value held by any field that was never set.
        /// </summary>
        NONE,
        INVALID,
        IDLE0,
        IDLE1,
        IDLE2,
        MOBILE0,
        MOBILE1,
        ATTACK0,
        ATTACK1,
        FLY0,
        FLY1,
        FLY2,
        FLY3,
        HIT,
        BACK,
        STOP,
        DIE
    }

    /// <summary>
    /// 角色状态，AI写入，由characterState相同的Movement接管
    /// </summary>
    public enum CharacterState
    {
        Default,
        IDLE_FREE,
        IDLE_FIGHT,
        GROUND,
        DODGE,
        DAMAGE,
        BEAT_UP,
        STAND_UP,
        DEAD,
        BUFF_DIZZY,
        BUFF_FROZEN
    }

    public enum TeamType
    {
        Player,
        Opponent
    }

    /// <summary>
    /// 受击部位，取自碰撞体的tag
    /// </summary>
    public enum CharacterPart
    {
        Head,
        Body
    }

    /// <summary>
    /// Buff类型；BuffSystem按名字找同名的Buff类
    /// </summary>
    public enum BuffType
    {
        Buff_Dizzy,
        Buff_Freeze,
        Buff_AntiDizzy,
        Buff_AntiFreeze,
        Buff_AntiFreeze_Temp,
        Buff_FinalDamageChange,
        Buff_SuperArmor
    }

    /// <summary>
    /// 攻击的阵营，可组合
    /// </summary>
    [Flags]
    public enum AttackTeamType
    {
        /// <summary>
        /// No member is 0, so a field that was never set holds no flag. ToSelf | ToAllOpponent is
        /// 5, and (value &amp; ToAllOpponent) != 0 tests a single bit.
        /// </summary>
        ToSelf = 1,
        ToAllTeammate = 2,
        ToAllOpponent = 4
    }

    /// <summary>
    /// 攻击的目标种类，可组合
    /// </summary>
    [Flags]
    public enum AttackTargetType
    {
        /// <summary>
        /// Uses the same bit scheme: ToGround | ToSky is 3 and covers both, while 0 covers none.
        /// </summary>
        ToGround = 1,
        ToSky = 2,
        ToBuilding = 4
    }

    public enum CharacterType
    {
        Default,
        Empty,
        Base,
        Building,
        Ground,
        Sky,
        Warrior,
        Magic
    }

    public enum AttackType
    {
        NormalAttack,
        PassiveAttack,
        Skill,
        GroundSlideable,
        GroundNoSlideable,
        GroundAndSkyNoSlideable
    }

    /// <summary>
    /// 攻击的道具：伤害盒或投掷物
    /// </summary>
    public enum PropType
    {
        DamageBox,
        Projectile
    }

    /// <summary>
    /// 输入键的状态；NONE是没有按下
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// DOWN_OR_HELD covers both the frame of the press and the frames of holding, so the two
        /// cannot be told apart here.
        /// </summary>
        NONE,
        DOWN_OR_HELD
    }

    public enum Direction
    {
        Left,
        Right
    }

    public enum Axis
    {
        X,
        Y
    }

    /// <summary>
    /// 投掷物命中后是否穿透
    /// </summary>
    public enum PassThroughType
    {
        NotPass,
        DamagePass,
        NoDamagePass
    }

    public enum RotateType
    {
        WithVelocity,
        Random
    }

    public enum BoxType
    {
        Square,
        Circle
    }

    public enum PathType
    {
        /// <summary>
        /// Each path shape has a NoTarget form and an AimTarget form. ProjectileData computes
        /// straight aiming in ChangeDegreeAndRotation and parabolic aiming in ChangeSpeedAndDegree.
        /// </summary>
        StraightLine_NoTarget,
        StraightLine_AimTarget,
        Parabola_NoTarget,
        Parabola_AimTarget
    }

    /// <summary>
    /// 伤害盒只打一个目标还是范围内全部
    /// </summary>
    public enum AttackCountType
    {
        OnlyOne,
        Multiple
    }

    /// <summary>
    /// 特效偏移按世界坐标还是随伤害盒旋转
    /// </summary>
    public enum OffsetType
    {
        World,
        Local
    }

    public enum DeathType
    {
        PureAnimation,
        ParticleAndAnimation,
        RagDoll
    }

    /// <summary>
    /// 货币类型；DIAMONDS和DIAMOND是同一种（钻石）
    /// </summary>
    public enum GameCashType
    {
        GOLD,
        DIAMOND,
        /// <summary>
        /// DIAMONDS has the same value, 1, as DIAMOND, so the two compare equal.
        /// </summary>
        DIAMONDS = DIAMOND
    }

    public static class BonusType
    {
        /// <summary>
        /// Being a constant, it can serve as a case label; it equals GameCashType.DIAMOND.
        /// </summary>
        public const GameCashType Diamond = GameCashType.DIAMONDS;
    }

    public static class CharacterSelfType
    {
        /// <summary>
        /// An alias constant equal to CharacterType.Base, which is 2.
        /// </summary>
        public const CharacterType SELF_CHAR_BASE = CharacterType.Base;
    }
}
