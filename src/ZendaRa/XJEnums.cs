namespace ZendaRa
{
    /// <summary>
    /// 框架加载结果
    /// </summary>
    public enum LoadEvenetType
    {
        SUCCESS,
        NETWORK_TIMEOUT,
        SERVER_ERROR,
        STRATEGYGAMEDATA_LOAD_SUCCESS
    }

    public enum XJEventType
    {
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
        None
    }

    public enum FontType
    {
        Default
    }

    public enum ParticleType
    {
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
