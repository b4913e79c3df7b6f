/*
 * Sets up and judges a fight. Start initialises the UI managers, places both bases and the main
 * player from the lane set picked by game mode, pushes the fight view and starts both spawn
 * coroutines on the loader. Update then fills energy each frame until GameEnd is set. The result
 * comes only from CHARACTER_DEAD events, listened to between OnEnable and OnDisable: the first
 * base death that counts ends the fight, stops the loader's coroutines and posts GAME_WIN or
 * GAME_FAIL.
 */
using System;
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 战斗场景管理：按当前关卡和模式通过CharacterLoader摆好基地、主角，开始刷兵，打开战斗界面；
/// 能量随时间按武器的回能速度增长到上限（全局配置第10行）；
/// 敌方基地被摧毁发GAME_WIN（无尽模式除外），我方基地被摧毁发GAME_FAIL。
/// </summary>
public class FightSceneManager : MonoBehaviour
{
    public static FightSceneManager Instance { get; private set; }

    /// <summary>
    /// 出生点和移动范围：0号给主线关卡，1号给其他模式
    /// </summary>
    public PointConfig[] PointConfig;

    public bool ShowDebugLog;

    public float CurrentEnergy { get; set; }

    /// <summary>
    /// 无尽模式杀敌数
    /// </summary>
    public int EndlessTotalFuck { get; set; }

    public bool GameEnd { get; set; }

    public Character MainPlayer { get; set; }

    public Character PlayerBase { get; set; }

    public Character EnemyBase { get; set; }

    private float energyMax;
    private float energyRecoverSpeed;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHARACTER_DEAD, OnCharacterDead);
    }

    void OnDisable()
    {
        Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHARACTER_DEAD, OnCharacterDead);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Start()
    {
        StartFight();
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    private void StartFight()
    {
        StrategyGameData gameData = StrategyGameData.Instance;

        // The UI managers are initialised here, before the fight view is pushed at the end of this
        // method.
        Singleton<ContextManager>.Instance.Init();
        Singleton<UIManager>.Instance.Init();

        GameEnd = false;
        CurrentEnergy = 0;
        EndlessTotalFuck = 0;
        // Example: a cap of 100 with a recover speed of 5 fills energy from 0 in 20 seconds.
        energyMax = gameData.globalDataConfig.globalDataList[10].value;
        energyRecoverSpeed = gameData.weaponConfig.weaponDataDictionary[gameData.profile.WeaponId].MpRecoverSpeed;

        if (CharacterLoader.Instance == null)
        {
            gameObject.AddComponent<CharacterLoader>();
        }
        // 无尽模式的单位出生时就要决定掉落，战斗界面也要读掉落统计
        if (gameData.currentGameMode == GameMode.Endless && DropPackManager.Instance == null)
        {
            gameObject.AddComponent<DropPackManager>();
        }

        CharacterLoader loader = CharacterLoader.Instance;
        loader.Init(gameData.currentStageId);

        // 和CharacterLoader取同一套配置
        PointConfig pointConfig = gameData.currentGameMode == GameMode.Story ? PointConfig[0] : PointConfig[1];

        // 基地死亡时是移走它的父节点，所以各自放在一个父节点下
        PlayerBase = loader.GenerateBase(TeamType.Player, pointConfig.PlayerBasePosition);
        // The true flag keeps the base's world position as it moves under its new root.
        PlayerBase.transform.SetParent(new GameObject("PlayerBaseRoot").transform, true);
        EnemyBase = loader.GenerateBase(TeamType.Opponent, pointConfig.EnemyBasePosition);
        EnemyBase.transform.SetParent(new GameObject("EnemyBaseRoot").transform, true);

        // 主角最后生成，MainPlayer就是主角
        MainPlayer = loader.GeneratePlayer(pointConfig.MainPlayerPosition);
        // 主角（Warrior）不在GenerateOneUnit按兵种摆放的类型里，位置在这里摆
        MainPlayer.transform.position = pointConfig.MainPlayerPosition;

        Singleton<ContextManager>.Instance.Push(new FightViewContext());

        // Both spawn loops run on the loader, which is why EndFight's StopAllCoroutines on the
        // loader ends spawning.
        loader.StartCoroutine(loader.CallTeammate());
        loader.StartCoroutine(loader.CallOpponent());
    }

    void Update()
    {
        if (GameEnd)
        {
            return;
        }
        // 能量按主角武器的回能速度每秒增长
        CurrentEnergy = Mathf.Min(CurrentEnergy + energyRecoverSpeed * Time.deltaTime, energyMax);
    }

    /// <summary>
    /// 基地死亡决定胜负
    /// </summary>
    private void OnCharacterDead(object sender, EventArgs e)
    {
        // Once a result is posted, later deaths are ignored, so a second base falling never posts
        // a second result.
        if (GameEnd)
        {
            return;
        }
        Character character = sender as Character;
        if (character == null)
        {
            return;
        }
        // 无尽模式没有胜利，只会在我方基地被摧毁时结束
        if (character == EnemyBase && StrategyGameData.Instance.currentGameMode != GameMode.Endless)
        {
            EndFight(XJEventType.GAME_WIN);
        }
        else if (character == PlayerBase)
        {
            EndFight(XJEventType.GAME_FAIL);
        }
    }

    private void EndFight(XJEventType result)
    {
        // GameEnd is set before the post, so handlers of the result and this class's own Update
        // already see the fight as over.
        GameEnd = true;
        // 停止刷兵
        if (CharacterLoader.Instance != null)
        {
            CharacterLoader.Instance.StopAllCoroutines();
        }
        Singleton<XJEventManager>.Instance.PostNotification(result, this, EventArgs.Empty);
    }
}
