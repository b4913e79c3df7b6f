/*
 * Enums shared across the framework for load results, events, scenes, particles, UI layouts and
 * slot types. None sets explicit values, so each member's value is its position counted from 0.
 * Adding a member anywhere but the end renumbers every member after it.
 */
namespace ZendaRa
{
    /// <summary>
    /// 框架加载结果
    /// </summary>
    public enum LoadEvenetType
    {
        /// <summary>
        /// SUCCESS is 0, so a result that was never assigned reads as success.
        /// </summary>
        SUCCESS,
        NETWORK_TIMEOUT,
        SERVER_ERROR,
        STRATEGYGAMEDATA_LOAD_SUCCESS
    }

    public enum XJEventType
    {
        /// <summary>
        /// Members are in alphabetical order, so a new event placed in order shifts the numbers of
        /// all the events after it.
        /// </summary>
        BASE_IS_BEING_ATTACK,
        CAMERA_SHAKE,
        CHANGE_DIAMOND,
        CHANGE_GOLD,
        CHARACTER_BORN,
        CHARACTER_DEAD,
        DAILYGIFT_END,
        GAME_FAIL,
        GAME_WIN,
        GUIDE_EVENT_BLOCK,
        GUIDE_EVENT_END,
        GUIDE_EVENT_START,
        SKILL_END,
        SKILL_RELEASE,
        SKILL_RELEASE_END,
        UNLOCK_REDPOINT,
        WATCHADS_END
    }

    public enum SceneType
    {
        HOMESCENE,
        FIGHTSCENE
    }

    public enum SceneTransitionType
    {
        /// <summary>
        /// In a single-member enum, that member is 0, the default of any unset field.
        /// </summary>
        None
    }

    public enum FontType
    {
        Default
    }

    public enum ParticleType
    {
        /// <summary>
        /// HomeSceneUnlockCharacter is 0, so each Magic_skillN has the value N, from 1 to 15.
        /// </summary>
        HomeSceneUnlockCharacter,
        Magic_skill1,
        Magic_skill2,
        Magic_skill3,
        Magic_skill4,
        Magic_skill5,
        Magic_skill6,
        Magic_skill7,
        Magic_skill8,
        Magic_skill9,
        Magic_skill10,
        Magic_skill11,
        Magic_skill12,
        Magic_skill13,
        Magic_skill14,
        Magic_skill15
    }

    public enum ClaimTimerType
    {
        DailyGift
    }

    public enum ZendaRaObjectType
    {
        CHARACTER,
        CHARACTERGROW,
        WEAPON,
        COMBATSLOT,
        COMBATMAGICSLOT
    }
}

namespace ZendaRa
{
    /// <summary>
    /// 通用对话框的布局
    /// </summary>
    public enum UiLayoutType
    {
        normal_oneBtn,
        normal_twoBtn,
        special_oneBtn,
        special_twoBtn
    }

    /// <summary>
    /// 章节宝箱：预览、可领取、已领取
    /// </summary>
    public enum ChestState
    {
        Preview,
        Unreceived,
        Received
    }

    /// <summary>
    /// 活动界面的返回方式
    /// </summary>
    public enum ReturnType
    {
        NormalBuy
    }

    /// <summary>
    /// 布阵格子的类型：兵种格、魔法格
    /// </summary>
    public enum FightCombatSlotType
    {
        Character,
        Magic
    }

    public enum CutPageType
    {
        Weapon,
        Equip
    }

    public enum CurrentInterface
    {
        Defense,
        Skill
    }
}
