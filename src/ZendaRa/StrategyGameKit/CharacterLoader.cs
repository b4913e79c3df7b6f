/*
 * Builds and tracks the battle units for one fight. Init turns the point config and global spacing
 * values into ground and sky spawn lanes, loads the opponent wave lists for the current mode and
 * the saved teammate list, and must run before any spawning. GeneratePlayer, GenerateBase and the
 * CallTeammate and CallOpponent coroutines all go through GenerateOneUnit. GenerateOneUnit takes a
 * pooled prefab, skins it, places it and adds it to PlayerTeamList or OpponentTeamList. Death
 * events remove units from those lists, so AllReturnIdle reaches only units that have not reported
 * a death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using ZendaRa.StrategyGameKit;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 角色加载器，异于资源加载器
    /// </summary>
    public class CharacterLoader : MonoBehaviour
    {
        /// <summary>
        /// Bottom and top Y of the ground lanes, set from the player column in Init; a lane origin
        /// of 0 with gaps 1, 1.5 and 2 gives a range of 0 to 4.5.
        /// </summary>
        [HideInInspector]
        public float GROUND_Y_MIN;

        [HideInInspector]
        public float GROUND_Y_MAX;

        /// <summary>
        /// Bottom and top Y of the sky lanes, set from the player column's first and third sky
        /// points in Init.
        /// </summary>
        [HideInInspector]
        public float SKY_Y_MIN;

        [HideInInspector]
        public float SKY_Y_MAX;

        /// <summary>
        /// 地面出生点
        /// </summary>
        [HideInInspector]
        public Vector2[] groundBornPosition;

        /// <summary>
        /// 天空出生点
        /// </summary>
        [HideInInspector]
        public Vector2[] skyBornPosition;

        [Header("地面最外层角色层级")]
        public int GroundSortingOrderMax = 4000;

        [Header("地面最内层角色层级")]
        public int GroundSortingOrderMin = 1000;

        [Header("天空最外层角色层级")]
        public int SkySortingOrderMax = 3500;

        [Header("天空最内层角色层级")]
        public int SkySortingOrderMin = 1500;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; if several loaders exist, the last one to awaken
        /// is held here.
        /// </summary>
        public static CharacterLoader Instance;

        /// <summary>
        /// 初始化容器，敌人在一开始这里面
        /// </summary>
        public List<CharacterUnit> OpponentContainer_Init { get; protected set; }

        /// <summary>
        /// 循环容器，敌人在两关之间这里面
        /// </summary>
        public List<CharacterUnit> OpponentContainer_Loop { get; protected set; }

        /// <summary>
        /// 队友容器，
        /// </summary>
        public List<CharacterUnit> TeammateContainer { get; protected set; }

        /// <summary>
        /// idle状态的敌军
        /// </summary>
        public List<Character> OpponentTeamList { get; protected set; }

        /// <summary>
        /// idle状态的玩家
        /// </summary>
        public List<Character> PlayerTeamList { get; protected set; }

        /// <summary>
        /// Running count of units created since Init; each new unit takes the current value as its
        /// InstanceId and the value plus one in its name, so the first unit is InstanceId 0 named
        /// No.1.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Taken from the global value keyed 111 minus one, so a value of 5 allows rounds 0 through
        /// 4, after which the round stays at 4.
        /// </summary>
        private int Endlless_MaxLevel;      // 无尽模式关卡数的上限
        public int Endless_Round { get; set; }      // 无尽模式轮数
        /// <summary>
        /// Counts passes through the loop wave list in the current Endless round; InstallEnemy
        /// resets it so each round gets its own two passes.
        /// </summary>
        private int EndlessRepeatTimes;     // 循环次数

        /// <summary>
        /// Cached from the game data in Init; lookups throw KeyNotFoundException for ids missing
        /// from these tables.
        /// </summary>
        private Dictionary<string, CharacterData> characterDataDictionary;
        private Dictionary<string, NPCData> npcDataDictionary;

        /// <summary>
        /// Stage chosen in Init; Story mode reads its wave lists and the enemy base HP from it.
        /// </summary>
        private string stageId;



        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
            // Subscribed while enabled and removed in OnDisable, so a disabled loader gets no
            // death callbacks.
            Singleton<XJEventManager>.Instance.AddListener(XJEventType.CHARACTER_DEAD, OnCharacterDead);
        }

        void OnDisable()
        {
            Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.CHARACTER_DEAD, OnCharacterDead);
        }

        void OnDestroy()
        {
            StopCoroutine(CallOpponent());
            Instance = null;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(string stageId)
        {
            this.stageId = stageId;
            // Fresh lists on each call, so units from an earlier fight are not carried over;
            // totalCount restarts at zero as well.
            PlayerTeamList = new List<Character>();
            OpponentTeamList = new List<Character>();
            TeammateContainer = new List<CharacterUnit>();

            // Eight ground points: indices 0 to 3 are the player column and 4 to 7 the enemy
            // column; six sky points: 0 to 2 player, 3 to 5 enemy. GenerateOneUnit picks lanes by
            // these index ranges.
            groundBornPosition = new Vector2[8];
            skyBornPosition = new Vector2[6];
            totalCount = 0;

            // The first six global entries are read by position, so the list must hold at least
            // six.
            List<GlobalData> globalDatas = StrategyGameData.Instance.globalDataConfig.globalDataList;

            PointConfig pointConfig;
            // Story uses the first point config, and every other mode uses the second.
            if (StrategyGameData.Instance.currentGameMode == GameMode.Story)
            {
                pointConfig = FightSceneManager.Instance.PointConfig[0];
            }
            else
            {
                pointConfig = FightSceneManager.Instance.PointConfig[1];
            }

            // Each lane is the previous one raised by the next gap from globalDatas 0 to 2; with
            // an origin Y of 0 and gaps 1, 1.5 and 2 the lanes sit at 0, 1, 2.5 and 4.5. The enemy
            // column repeats the same Y values at its own X.
            groundBornPosition[0] = new Vector2(pointConfig.PlayerBornPointX, pointConfig.CharacterBornOffsetY);
            groundBornPosition[1] = new Vector2(pointConfig.PlayerBornPointX, groundBornPosition[0].y + globalDatas[0].value);
            groundBornPosition[2] = new Vector2(pointConfig.PlayerBornPointX, groundBornPosition[1].y + globalDatas[1].value);
            groundBornPosition[3] = new Vector2(pointConfig.PlayerBornPointX, groundBornPosition[2].y + globalDatas[2].value);

            groundBornPosition[4] = new Vector2(pointConfig.EnemyBornPointX, pointConfig.CharacterBornOffsetY);
            groundBornPosition[5] = new Vector2(pointConfig.EnemyBornPointX, groundBornPosition[4].y + globalDatas[0].value);
            groundBornPosition[6] = new Vector2(pointConfig.EnemyBornPointX, groundBornPosition[5].y + globalDatas[1].value);
            groundBornPosition[7] = new Vector2(pointConfig.EnemyBornPointX, groundBornPosition[6].y + globalDatas[2].value);

            // The first sky lane sits half the first ground gap plus globalDatas[5] above the
            // ground origin, and the next two add globalDatas[3] and [4]; with origin 0, first gap
            // 1 and offset 3 it starts at 3.5.
            skyBornPosition[0] = new Vector2(pointConfig.PlayerBornPointX, pointConfig.CharacterBornOffsetY + globalDatas[0].value / 2 + globalDatas[5].value);
            skyBornPosition[1] = new Vector2(pointConfig.PlayerBornPointX, skyBornPosition[0].y + globalDatas[3].value);
            skyBornPosition[2] = new Vector2(pointConfig.PlayerBornPointX, skyBornPosition[1].y + globalDatas[4].value);

            skyBornPosition[3] = new Vector2(pointConfig.EnemyBornPointX, pointConfig.CharacterBornOffsetY + globalDatas[0].value / 2 + globalDatas[5].value);
            skyBornPosition[4] = new Vector2(pointConfig.EnemyBornPointX, skyBornPosition[3].y + globalDatas[3].value);
            skyBornPosition[5] = new Vector2(pointConfig.EnemyBornPointX, skyBornPosition[4].y + globalDatas[4].value);


            // Limits come from the player column only; the enemy column has the same Y values, so
            // they cover both.
            GROUND_Y_MIN = groundBornPosition[0].y;
            GROUND_Y_MAX = groundBornPosition[3].y;

            SKY_Y_MIN = skyBornPosition[0].y;
            SKY_Y_MAX = skyBornPosition[2].y;

            if (StrategyGameData.Instance.currentGameMode == GameMode.Story)
            {
                // Story mode takes its waves straight from the selected stage, so the stage id
                // must exist in the stage table.
                StageData stageData = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[stageId];
                OpponentContainer_Init = stageData.opponentunitList_Init;
                OpponentContainer_Loop = stageData.opponentunitList_Loop;
            }

            if (StrategyGameData.Instance.currentGameMode == GameMode.Endless)
            {
                // Starts at -1 because InstallEnemy increments before use, so the first round is 0
                // when the cap allows it.
                Endless_Round = -1;
                Endlless_MaxLevel = (int)StrategyGameData.Instance.globalDataConfig.globalDataDictionary["111"].value - 1;
                InstallEnemy();
            }

            // These must be set before InstallPlayer, which reads each teammate's CDTime from the
            // character table.
            characterDataDictionary = StrategyGameData.Instance.characterDataConfig.characterDataDictionary;
            npcDataDictionary = StrategyGameData.Instance.npcConfig.npcDataDictionary;

            InstallPlayer();
        }

        /// <summary>
        /// Builds the leader unit from a template chosen by the equipped weapon's sprite name, with
        /// stats taken from the weapon, the equipment and the level.
        /// </summary>
        public Character GeneratePlayer(Vector3 position)
        {
            Dictionary<string, WeaponData> weaponDataDic = StrategyGameData.Instance.weaponConfig.weaponDataDictionary;
            CharacterData cData;
            // Sprite name 1 selects template 995, 2 selects 996, and anything else falls back to
            // 997.
            switch (weaponDataDic[StrategyGameData.Instance.profile.WeaponId].WeaponSpriteName)
            {
                case "1":
                    cData = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["995"];
                    break;

                case "2":
                    cData = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["996"];
                    break;

                case "3":
                    cData = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["997"];
                    break;

                default:
                    cData = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["997"];
                    break;
            }
            // Edits are made on a clone so the shared leader template keeps its original values.
            cData = cData.Clone();
            // An Id of Player makes GenerateOneUnit flag the unit as the leader and skip the born
            // event; outside the ground prefab path it also makes GenerateOneUnit skin the unit by
            // weapon.
            cData.Id = "Player";
            // Attack comes from the equipped weapon; defence comes from looking up the equipment
            // id in the same weapon table, so equipment ids must be keys there.
            cData.attack = weaponDataDic[StrategyGameData.Instance.profile.WeaponId].Attack;
            cData.defence = weaponDataDic[StrategyGameData.Instance.profile.EquipId].Defence;
            // HP comes from the entry keyed 998, the same entry GenerateBase clones: its base HP
            // at level 0, otherwise growList[Level - 1], so level 3 reads growList[2].
            if (cData.Level == 0)
            {
                cData.hp = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["998"].hp;
            }
            else
            {
                cData.hp = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["998"].growList[cData.Level - 1].hp;
                Debug.Log(cData.hp);
            }

            // 修改资源文件名
            cData.resourceFileName = "Player";
            // Passing a BornConfig pins the leader to the given position instead of a random lane.
            return GenerateOneUnit(cData, TeamType.Player, new BornConfig(position), null);
        }

        /// <summary>
        /// Creates a team's base from a clone of the entry keyed 998, so per-team edits do not
        /// alter the shared table entry.
        /// </summary>
        public Character GenerateBase(TeamType teamType, Vector3 position)
        {
            CharacterData oriBaseData = characterDataDictionary["998"];
            CharacterData baseData = oriBaseData.Clone();

            if (teamType == TeamType.Player)
                baseData.Id = "Base";
            else
                baseData.Id = "Base";
            // Type Base puts it in the ground placement group in GenerateOneUnit and keeps the
            // born event from firing.
            baseData.selfType = CharacterType.Base;

            if (teamType == TeamType.Player)
            {
                // 修改资源文件名
                baseData.resourceFileName = "PlayerBase";
                // The player base's HP follows the template level the same way as in
                // GeneratePlayer.
                if (baseData.Level == 0)
                {
                    baseData.hp = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["998"].hp;
                }
                else
                {
                    baseData.hp = StrategyGameData.Instance.characterDataConfig.characterDataDictionary["998"].growList[baseData.Level - 1].hp;
                }
            }
            if (teamType == TeamType.Opponent)
            {
                // 修改资源文件名
                baseData.resourceFileName = "EnemyBase";
                // Story bases use the stage's statue HP; in other modes HP is float.MaxValue,
                // which is effectively unbounded.
                if (StrategyGameData.Instance.currentGameMode == GameMode.Story)
                {
                    baseData.hp = StrategyGameData.Instance.stageDataConfig.stageDataDictionary[stageId].statueHp;
                }
                else
                {
                    baseData.hp = float.MaxValue;
                }
            }

            baseData.deathType = DeathType.ParticleAndAnimation;

            // An Id of Base makes GenerateOneUnit set IsBase; the opponent base is given no
            // npcData, so no skin change is applied to it.
            Character _base =  GenerateOneUnit(baseData, teamType, new BornConfig(position), null);

            // Requires a direct child named Skeleton with a MeshRenderer; the order is set 900
            // below GroundSortingOrderMin, which gives 100 with the default of 1000.
            MeshRenderer mesh = _base.transform.Find("Skeleton").GetComponent<MeshRenderer>();
            mesh.sortingOrder = GroundSortingOrderMin - 900;

            return _base;
        }

        /// <summary>
        /// Applies a skin chosen from CharacterData to the Spine skeletons under obj.
        /// </summary>
        private void ChangeSkin(GameObject obj, CharacterData characterData)
        {
            if (characterData == null)
            {
                Debug.LogError("characterData = null, 换装失败");
                return;
            }

            SkeletonAnimation[] skeletonAnims = obj.GetComponentsInChildren<SkeletonAnimation>();

            // Id 999 resets only the first skeleton to the default skin and returns without
            // touching the others.
            if (characterData.Id.Equals("999"))
            {
                skeletonAnims[0].Skeleton.SetSkin("default");
                skeletonAnims[0].Skeleton.SetSlotsToSetupPose();
                skeletonAnims[0].AnimationState.Apply(skeletonAnims[0].Skeleton);
                return;
            }

            // Levelled units take the skin named in growList[Level - 1], so level 2 uses
            // growList[1].skeletonName. Setting slots to the setup pose and re-applying the
            // animation state makes the new skin's attachments show right away.
            if (characterData.Level > 0)
            {
                for (int i = 0; i < skeletonAnims.Length; i++)
                {
                    skeletonAnims[i].Skeleton.SetSkin(characterData.growList[characterData.Level - 1].skeletonName);
                    skeletonAnims[i].Skeleton.SetSlotsToSetupPose();
                    skeletonAnims[i].AnimationState.Apply(skeletonAnims[i].Skeleton);
                }
            }
            else
            {
                for (int i = 0; i < skeletonAnims.Length; i++)
                {
                    // At level 0 a unit with Id Base uses skin 0, and any other unit uses skin 1.
                    if (characterData.Id.Equals("Base"))
                    {
                        skeletonAnims[i].Skeleton.SetSkin("0");
                    }
                    else
                    {
                        skeletonAnims[i].Skeleton.SetSkin("1");
                    }
                    skeletonAnims[i].Skeleton.SetSlotsToSetupPose();
                    skeletonAnims[i].AnimationState.Apply(skeletonAnims[i].Skeleton);
                }
            }
        }

        /// <summary>
        /// Skins an enemy from its NPC record; the id must be at least three characters long or
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        private void ChangeSkin(GameObject prefab, NPCData npcData)
        {
            if (npcData == null)
            {
                Debug.LogError("npcData = null, 换装失败");
                return;
            }

            // 带问号的newId
            if (npcData.Id.Substring(0, 3).Equals("999"))
            {
                // These ids only set the starting skin name on the first skeleton and do not apply
                // a skin to the live skeleton.
                prefab.GetComponentInChildren<SkeletonAnimation>().initialSkinName = "default";
                return;
            }

            SkeletonAnimation[] skeletonAnims = prefab.GetComponentsInChildren<SkeletonAnimation>();
            for (int i = 0; i < skeletonAnims.Length; i++)
            {
                skeletonAnims[i].Skeleton.SetSkin(npcData.skinName);
                skeletonAnims[i].Skeleton.SetSlotsToSetupPose();
                skeletonAnims[i].AnimationState.Apply(skeletonAnims[i].Skeleton);
            }

        }

        /// <summary>
        /// 玩家换装
        /// </summary>
        private void ChangeSkinForPlayer(GameObject player)
        {
            Dictionary<string, WeaponData> weaponDataDic = StrategyGameData.Instance.weaponConfig.weaponDataDictionary;
            string weaponId = StrategyGameData.Instance.profile.WeaponId;
            // The main skeleton and the BoneFollow skeleton both get the weapon's sprite name as
            // their skin, so the two stay matched.
            SkeletonAnimation skeletonMain = player.transform.FindDeepChild("Skeleton").GetComponent<SkeletonAnimation>();
            SkeletonAnimation skeletonFollow = player.transform.FindDeepChild("BoneFollow").GetComponent<SkeletonAnimation>();

            skeletonMain.Skeleton.SetSkin(weaponDataDic[weaponId].WeaponSpriteName);
            skeletonMain.Skeleton.SetSlotsToSetupPose();
            skeletonMain.AnimationState.Apply(skeletonMain.Skeleton);

            skeletonFollow.Skeleton.SetSkin(weaponDataDic[weaponId].WeaponSpriteName);
            skeletonFollow.Skeleton.SetSlotsToSetupPose();
            skeletonFollow.AnimationState.Apply(skeletonFollow.Skeleton);
        }

        /// <summary>
        /// 产生一个单位，自带层级处理以及层级排序的处理，需要spine动画组件支持
        /// </summary>
        public Character GenerateOneUnit(CharacterData characterData, TeamType teamType, BornConfig bornConfig = null, NPCData npcData = null)
        {
            // 初始化十八般武艺状态
            if (!characterData.Id.Equals("Player") && characterData.selfType != CharacterType.Base && teamType == TeamType.Player)
            {

                // The born event fires only for player-team units that are neither the leader nor
                // a base, and it passes the character id as the sender.
                Singleton<XJEventManager>.Instance.PostNotification(XJEventType.CHARACTER_BORN, characterData.Id, EventArgs.Empty);
            }

            GameObject prefab;
            // Player ground units load a prefab variant named by the resource file name plus the
            // weapon sprite name, so file N with sprite 2 loads Prefab/Character/N2; this path
            // applies no skin change.
            if (characterData.selfType == CharacterType.Ground && teamType == TeamType.Player)
            {
                prefab = ResourceManager.Instance.GetObjectFromPool(
                "Prefab/Character/" + characterData.resourceFileName + StrategyGameData.Instance.weaponConfig.weaponDataDictionary[StrategyGameData.Instance.profile.WeaponId].WeaponSpriteName,
                true, 1, typeof(Character), false);
                prefab.SetActive(true);
            }
            else
            {
                // Every other unit loads by file name alone; the Skeleton child is shown and any
                // Tombstone child hidden, so a pooled object starts with its living look.
                prefab = ResourceManager.Instance.GetObjectFromPool(
                "Prefab/Character/" + characterData.resourceFileName, true, 1, typeof(Character), false);
                prefab.SetActive(true);
                if (prefab.transform.Find("Skeleton") != null)
                    prefab.transform.Find("Skeleton").gameObject.SetActive(true);
                if (prefab.transform.Find("Tombstone") != null)
                    prefab.transform.Find("Tombstone").gameObject.SetActive(false);
                // Player units other than the leader are skinned from CharacterData and the leader
                // by weapon; enemies are skinned only when npcData is given.
                if (teamType == TeamType.Player)
                {
                    if (!characterData.Id.Equals("Player"))
                    {
                        ChangeSkin(prefab, characterData);
                    }
                    else
                    {
                        ChangeSkinForPlayer(prefab);
                    }
                }
                else
                {
                    if (npcData != null)
                    {
                        ChangeSkin(prefab, npcData);
                    }
                }
            }

            Character character = prefab.GetComponent<Character>();

            #region 设置位置
            // Random.Range with ints excludes the upper bound, so player ground lanes are 0 to 3
            // and sky lanes 0 to 2; a BornConfig overrides the lane. Magic units use lane 0 unless
            // a BornConfig is given.
            if (teamType == TeamType.Player)
            {
                switch (characterData.selfType)
                {
                    case CharacterType.Ground:
                    case CharacterType.Building:
                    case CharacterType.Base:
                        int groundLane = UnityEngine.Random.Range(0, 4);
                        if (bornConfig != null)
                            prefab.transform.position = bornConfig.BornPosition;
                        else
                            prefab.transform.position = new Vector3(groundBornPosition[groundLane].x, groundBornPosition[groundLane].y, 0);
                        prefab.name = "Player" + characterData.name + " - No." + (totalCount + 1);
                        break;
                    case CharacterType.Sky:
                        int skyLane = UnityEngine.Random.Range(0, 3);
                        if (bornConfig != null)
                            prefab.transform.position = bornConfig.BornPosition;
                        else
                            prefab.transform.position = new Vector3(skyBornPosition[skyLane].x, skyBornPosition[skyLane].y, 0);
                        prefab.name = "Player" + characterData.name + " - No." + (totalCount + 1);
                        break;
                    case CharacterType.Magic:
                        if (bornConfig != null)
                            prefab.transform.position = bornConfig.BornPosition;
                        else
                            prefab.transform.position = new Vector3(groundBornPosition[0].x, groundBornPosition[0].y, 0);
                        prefab.name = "Player" + characterData.name + " - No." + (totalCount + 1);
                        break;
                }
                prefab.layer = LayerMask.NameToLayer("Player");
            }
            else
            {
                // Enemy lanes are the upper index ranges: ground 4 to 7, sky 3 to 5 and magic lane
                // 4. Enemies also start with a facing direction of -1.
                switch (characterData.selfType)
                {
                    case CharacterType.Ground:
                    case CharacterType.Building:
                    case CharacterType.Base:
                        int groundLane = UnityEngine.Random.Range(4, 8);
                        if (bornConfig != null)
                            prefab.transform.position = bornConfig.BornPosition;
                        else
                            prefab.transform.position = new Vector3(groundBornPosition[groundLane].x, groundBornPosition[groundLane].y, 0);
                        prefab.name = "Enemy" + characterData.name + " - No." + (totalCount + 1);
                        break;
                    case CharacterType.Sky:
                        int skyLane = UnityEngine.Random.Range(3, 6);
                        if (bornConfig != null)
                            prefab.transform.position = bornConfig.BornPosition;
                        else
                            prefab.transform.position = new Vector3(skyBornPosition[skyLane].x, skyBornPosition[skyLane].y, 0);
                        prefab.name = "Enemy" + characterData.name + " - No." + (totalCount + 1);
                        break;
                    case CharacterType.Magic:
                        if (bornConfig != null)
                            prefab.transform.position = bornConfig.BornPosition;
                        else
                            prefab.transform.position = new Vector3(groundBornPosition[4].x, groundBornPosition[4].y, 0);
                        prefab.name = "Enemy" + characterData.name + " - No." + (totalCount + 1);
                        break;
                }
                prefab.layer = LayerMask.NameToLayer("Enemy");
                character.startFacingDirection = -1;
            }
            if (characterData.Id.Equals("Player"))
            {
                character.IsLeaderPlayer = true;
            }
            // Player and Opponent units are added to their team list here, and OnCharacterDead
            // removes them again.
            if (teamType == TeamType.Player)
            {
                PlayerTeamList.Add(character);
            }
            else if (teamType == TeamType.Opponent)
            {
                OpponentTeamList.Add(character);
            }
            #endregion

            // Records the final spawn point, whether it came from a BornConfig or from a lane.
            character.BornPosition = prefab.transform.position;

            if (characterData.Id.Equals("Base"))
            {
                character.IsBase = true;
            }

            // Initialize runs after the team, position, layer and flags are set, and it starts the
            // unit in IDLE_FIGHT.
            character.Initialize(teamType, characterData, CharacterState.IDLE_FIGHT, npcData);

            // 角色实例计数
            character.InstanceId = totalCount;
            totalCount++;

            return character;
        }

        /// <summary>
        /// 生产一批单位，调用这个函数之前要确保图片和骨骼动画早已加载进入内存
        /// </summary>
        public IEnumerator GenerateUnits(CharacterData characterData, TeamType teamType, NPCData npcData = null)
        {
            // Spawns count units and waits bornGap seconds after each one, including the last; a
            // count of 0 spawns nothing. Each unit gets a random lane because no BornConfig is
            // passed.
            for (int i = 0; i < characterData.count; i++)
            {
                GenerateOneUnit(characterData, teamType, null, npcData);
                yield return Yielders.GetWaitForSeconds(characterData.bornGap);
            }
        }

        /// <summary>
        /// 每帧判断一次cd是否到期
        /// </summary>
        public IEnumerator CallTeammate()
        {
            while (true)
            {
                // Each teammate's cooldown drops by the frame time; when it goes below zero, one
                // unit spawns and the cooldown resets to CDTime, so a CDTime of 3 spawns about
                // every 3 seconds. Any overshoot past zero is discarded rather than carried over.
                for (int i = 0; i < TeammateContainer.Count; i++)
                {
                    TeammateContainer[i].nextGap -= Time.deltaTime;
                    if (TeammateContainer[i].nextGap < 0)
                    {
                        GenerateOneUnit(StrategyGameData.Instance.characterDataConfig.characterDataDictionary[TeammateContainer[i].Id], TeamType.Player);
                        TeammateContainer[i].nextGap = characterDataDictionary[TeammateContainer[i].Id].CDTime;
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Runs the opponent waves for the current mode, starting after a 0.2 second delay.
        /// </summary>
        public IEnumerator CallOpponent()
        {
            yield return Yielders.GetWaitForSeconds(0.2f);

            if (StrategyGameData.Instance.currentGameMode == GameMode.Story)
            {
                // Each entry starts its own GenerateUnits coroutine and waits only that entry's
                // nextGap, so one batch can still be spawning when the next one begins.
                for (int i = 0; i < OpponentContainer_Init.Count; i++)
                {
                    StartCoroutine(GenerateUnits(characterDataDictionary[
                        npcDataDictionary[OpponentContainer_Init[i].Id].characterId],
                        TeamType.Opponent, npcDataDictionary[OpponentContainer_Init[i].Id]));

                    yield return Yielders.GetWaitForSeconds(OpponentContainer_Init[i].nextGap);
                }
                // After the initial waves, Story mode repeats the loop list with no end.
                if (OpponentContainer_Loop.Count > 0)
                {
                    while (true)
                    {
                        for (int i = 0; i < OpponentContainer_Loop.Count; i++)
                        {
                            StartCoroutine(GenerateUnits(characterDataDictionary[
                                npcDataDictionary[OpponentContainer_Loop[i].Id].characterId],
                                TeamType.Opponent, npcDataDictionary[OpponentContainer_Loop[i].Id]));

                            yield return Yielders.GetWaitForSeconds(OpponentContainer_Loop[i].nextGap);
                        }
                    }
                }
            }

            if (StrategyGameData.Instance.currentGameMode == GameMode.Endless)
            {
                // Endless entries offset their NPC id by the round: id 1000 in round 2 reads NPC
                // 1002, so the NPC table needs an entry for every id and round pair.
                for (int i = 0; i < OpponentContainer_Init.Count; i++)
                {
                    StartCoroutine(GenerateUnits(characterDataDictionary[
                        npcDataDictionary[int.Parse(OpponentContainer_Init[i].Id) + Endless_Round + ""].characterId],
                        TeamType.Opponent, npcDataDictionary[int.Parse(OpponentContainer_Init[i].Id) + Endless_Round + ""]));

                    yield return Yielders.GetWaitForSeconds(OpponentContainer_Init[i].nextGap);
                }

                if (OpponentContainer_Loop.Count > 0)
                {
                    // The loop list plays twice per Endless round, counted by EndlessRepeatTimes.
                    while (EndlessRepeatTimes < 2)
                    {
                        for (int i = 0; i < OpponentContainer_Loop.Count; i++)
                        {
                            StartCoroutine(GenerateUnits(characterDataDictionary[
                                npcDataDictionary[int.Parse(OpponentContainer_Loop[i].Id) + Endless_Round + ""].characterId],
                                TeamType.Opponent, npcDataDictionary[int.Parse(OpponentContainer_Loop[i].Id) + Endless_Round + ""]));

                            yield return Yielders.GetWaitForSeconds(OpponentContainer_Loop[i].nextGap);
                        }
                        EndlessRepeatTimes++;
                    }
                }
                // InstallEnemy advances the round and picks a new random stage; a fresh run of
                // this coroutine then starts unless the fight has ended.
                InstallEnemy();
                // 进入另一轮
                StopCoroutine(CallOpponent());
                if (!FightSceneManager.Instance.GameEnd)
                    StartCoroutine(CallOpponent());
            }

        }

        /// <summary>
        /// 生成队友
        /// </summary>
        private void InstallPlayer()
        {
            // Clears the list first, so calling this again rebuilds it instead of appending.
            TeammateContainer.Clear();
            string[] teammateIds = PlayerPrefsX.GetStringArray(KeyCenter.FightCandidateConfigKey);

            // An empty first entry in the saved array means no teammates are selected.
            if (teammateIds[0].Equals(string.Empty))
            {
                return;
            }

            for (int i = 0; i < teammateIds.Length; i++)
            {
                CharacterUnit characterUnit = new CharacterUnit();
                characterUnit.Id = teammateIds[i];
                // Each teammate's first summon waits a full CDTime.
                characterUnit.nextGap = characterDataDictionary[teammateIds[i]].CDTime;
                TeammateContainer.Add(characterUnit);
            }
        }

        /// <summary>
        /// Resets the loop-pass count, advances the Endless round up to its cap, and loads the init
        /// and loop waves of a randomly picked endless stage.
        /// </summary>
        private void InstallEnemy()
        {
            EndlessRepeatTimes = 0;
            if (Endless_Round < Endlless_MaxLevel)
                Endless_Round += 1;
            StageData stageData = StrategyGameData.Instance.stageDataConfig.stageDataDictionary
                [StrategyGameData.Instance.stageDataConfig.RandomAEndlessStage()];
            OpponentContainer_Init = stageData.opponentunitList_Init;
            OpponentContainer_Loop = stageData.opponentunitList_Loop;
            Debug.Log("随机到" + stageData.id);
        }

        private void OnCharacterDead(object sender, EventArgs e)
        {
            // The event args must be DeathEventArgs or the cast throws InvalidCastException, and
            // the sender must be the dead Character.
            DeathEventArgs args = (DeathEventArgs)e;
            if (args.TeamType == TeamType.Opponent)
            {
                OpponentTeamList.Remove((Character)sender);
            }
            else if (args.TeamType == TeamType.Player)
            {
                PlayerTeamList.Remove((Character)sender);
            }
        }

        /// <summary>
        /// 所有活着的角色回归idle状态
        /// </summary>
        public void AllReturnIdle()
        {
            // Sets every unit still in either team list to IDLE_FREE.
            for (int i = 0; i < PlayerTeamList.Count; i++)
            {
                PlayerTeamList[i].State = CharacterState.IDLE_FREE;
            }

            for (int i = 0; i < OpponentTeamList.Count; i++)
            {
                OpponentTeamList[i].State = CharacterState.IDLE_FREE;
            }
        }
    }
}
