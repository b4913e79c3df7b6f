/*
 * Holds the game's whole configuration as one asset, plus the player's saved progress. Init must
 * run before anything reads the static Instance or any lookup dictionary. It publishes this
 * object, loads the profile from PlayerPrefs, then builds each dictionary from its serialized
 * list, keyed by id. The dictionaries and the runtime fields are not serialized, so they exist
 * only in memory after Init. Profile properties write each change straight to PlayerPrefs and save
 * it, and the gold, diamond and ads setters also raise events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 策略游戏的全部配置，启动时由ZendaRaFramework加载；玩家进度profile存在PlayerPrefs
    /// </summary>
    public class StrategyGameData : XJScriptableObject
    {
        /// <summary>
        /// Assigned in Init and null until then.
        /// </summary>
        public static StrategyGameData Instance;

        /// <summary>
        /// Runtime state that is not saved with the asset. These fields start from their
        /// initializers each time the object is created.
        /// </summary>
        [NonSerialized]
        public Profile profile;
        [NonSerialized]
        public GameMode currentGameMode = GameMode.MainMission;
        [NonSerialized]
        public string currentStageId = "1001";
        [NonSerialized]
        public bool isEndCloseSound;

        /// <summary>
        /// The asset's starting profile. Init points profile at this same object and overlays the
        /// saved values on it.
        /// </summary>
        public Profile defaultProfile;
        public List<SignInData> signInDataList;
        public CharacterDataConfig characterDataConfig;
        public AttackDataConfig attackDataConfig;
        public StageDataConfig stageDataConfig;
        public WeaponConfig weaponConfig;
        public SkillLevelConfig skillLevelConfig;
        public GlobalDataConfig globalDataConfig;
        public FirstPurchaseDataConfig firstPurchaseDataConfig;
        public RechargeDataConfig rechargeDataConfig;
        public NpcConfig npcConfig;
        public DropPackageConfig dropPackageConfig;
        public AIConfig aiConfig;
        public FightCandidateConfig fightCandidateConfig;
        public EmbattleUnlockConfig embattleUnlockConfig;
        public ChapterConfig chapterConfig;
        public Diamond2GoldDataConfig diamond2GoldDataConfig;

        public override void Init()
        {
            Instance = this;
            // After this line, profile and defaultProfile are one instance, so a change made
            // through either is seen by both.
            profile = defaultProfile;
            // Load must come before anything reads gold or the other progress fields, or those
            // reads see only the asset's defaults.
            profile.Load();
            // ToDictionary throws ArgumentException on a duplicate id and ArgumentNullException on
            // a null id or a null list. Either throw stops Init at that line and leaves every
            // later dictionary null.
            characterDataConfig.characterDataDictionary = characterDataConfig.characterDataList.ToDictionary(d => d.Id);
            attackDataConfig.attackDataDictionary = attackDataConfig.attackDataList.ToDictionary(d => d.id);
            attackDataConfig.damageBoxDataDictionary = attackDataConfig.damageBoxDataList.ToDictionary(d => d.id);
            attackDataConfig.projectileDataDictionary = attackDataConfig.projectileDataList.ToDictionary(d => d.id);
            attackDataConfig.buffDataDictionary = attackDataConfig.buffDataList.ToDictionary(d => d.id);
            stageDataConfig.stageDataDictionary = stageDataConfig.stageDataList.ToDictionary(d => d.id);
            weaponConfig.weaponDataDictionary = weaponConfig.weaponDataList.ToDictionary(d => d.Id);
            skillLevelConfig.SkillLevelDataDictionary = skillLevelConfig.SkillLevelDataList.ToDictionary(d => d.id);
            globalDataConfig.globalDataDictionary = globalDataConfig.globalDataList.ToDictionary(d => d.id);
            firstPurchaseDataConfig.FirstPurchaseDataDictionary = firstPurchaseDataConfig.FirstPurchaseDataList.ToDictionary(d => d.id);
            npcConfig.npcDataDictionary = npcConfig.npcDataList.ToDictionary(d => d.Id);
            dropPackageConfig.dropPackageDataDictionary = dropPackageConfig.dropPackageDataList.ToDictionary(d => d.id);
            aiConfig.aiDictionary = aiConfig.aiDataList.ToDictionary(d => d.id);
            embattleUnlockConfig.EmbattleUnlockDataDictionary = embattleUnlockConfig.EmbattleUnlockDataList.ToDictionary(d => d.id);
            // rechargeDataConfig, chapterConfig, diamond2GoldDataConfig, fightCandidateConfig and
            // signInDataList get no dictionary and stay plain lists.
            embattleUnlockConfig.EmbattleUnlockMagicDataDictionary = embattleUnlockConfig.EmbattleUnlockMagicDataList.ToDictionary(d => d.id);
        }
    }

    /// <summary>
    /// 玩家进度，改动即存入PlayerPrefs
    /// </summary>
    [Serializable]
    public class Profile
    {
        /// <summary>
        /// These backing fields are public, so writing one directly skips the PlayerPrefs save and
        /// the event that its property below performs.
        /// </summary>
        public int gold;
        public int diamond;
        public int adsCount;
        public string weaponId;
        public string equipId;
        public string mainMissionProgress;

        /// <summary>
        /// The gold and diamond events receive the change, not the new total.
        /// </summary>
        public event Action<int> goldRefreshEvent;
        public event Action<int> diamondRefreshEvent;
        public event Action AdsFinishedEvent;

        public void Load()
        {
            // Each read passes the current field value as its fallback, so a key that was never
            // saved keeps the value from defaultProfile.
            gold = PlayerPrefs.GetInt("profile_gold", gold);
            diamond = PlayerPrefs.GetInt("profile_diamond", diamond);
            adsCount = PlayerPrefs.GetInt("profile_adsCount", adsCount);
            weaponId = PlayerPrefs.GetString("profile_weaponId", weaponId);
            equipId = PlayerPrefs.GetString("profile_equipId", equipId);
            mainMissionProgress = PlayerPrefs.GetString("profile_mainMissionProgress", mainMissionProgress);
        }

        public int Gold
        {
            get { return gold; }
            set
            {
                // Example: gold of 100 set to 70 sends -30. Setting the same value still saves and
                // sends 0.
                int gap = value - gold;
                gold = value;
                // The value is saved before listeners run, so a listener that throws does not undo
                // the stored value.
                PlayerPrefs.SetInt("profile_gold", gold);
                PlayerPrefs.Save();
                if (goldRefreshEvent != null)
                {
                    goldRefreshEvent(gap);
                }
            }
        }

        public int Diamond
        {
            get { return diamond; }
            set
            {
                // Same order and signed difference as Gold.
                int gap = value - diamond;
                diamond = value;
                PlayerPrefs.SetInt("profile_diamond", diamond);
                PlayerPrefs.Save();
                if (diamondRefreshEvent != null)
                {
                    diamondRefreshEvent(gap);
                }
            }
        }

        public int AdsCount
        {
            get { return adsCount; }
            set
            {
                adsCount = value;
                PlayerPrefs.SetInt("profile_adsCount", adsCount);
                PlayerPrefs.Save();
                // Fires on every assignment whatever the value, and passes no argument, unlike the
                // gold and diamond events.
                if (AdsFinishedEvent != null)
                {
                    AdsFinishedEvent();
                }
            }
        }

        public string WeaponId
        {
            get { return weaponId; }
            set
            {
                // The weapon, equip and progress setters save but raise no event, so nothing here
                // tells listeners about the change.
                weaponId = value;
                PlayerPrefs.SetString("profile_weaponId", weaponId);
                PlayerPrefs.Save();
            }
        }

        public string EquipId
        {
            get { return equipId; }
            set
            {
                equipId = value;
                PlayerPrefs.SetString("profile_equipId", equipId);
                PlayerPrefs.Save();
            }
        }

        public string MainMissionProgress
        {
            get { return mainMissionProgress; }
            set
            {
                mainMissionProgress = value;
                PlayerPrefs.SetString("profile_mainMissionProgress", mainMissionProgress);
                PlayerPrefs.Save();
            }
        }
    }

    [Serializable]
    public class CharacterDataConfig
    {
        public List<CharacterData> characterDataList;
        /// <summary>
        /// Filled by StrategyGameData.Init from the list above and null before that.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, CharacterData> characterDataDictionary;
    }

    [Serializable]
    public class AttackDataConfig
    {
        public List<AttackData> attackDataList;
        public List<DamageBoxData> damageBoxDataList;
        public List<ProjectileData> projectileDataList;
        public List<BuffData> buffDataList;
        /// <summary>
        /// Each dictionary below is built by StrategyGameData.Init from the list of the same kind
        /// above.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, AttackData> attackDataDictionary;
        [NonSerialized]
        public Dictionary<string, DamageBoxData> damageBoxDataDictionary;
        [NonSerialized]
        public Dictionary<string, ProjectileData> projectileDataDictionary;
        [NonSerialized]
        public Dictionary<string, BuffData> buffDataDictionary;
    }

    [Serializable]
    public class StageDataConfig
    {
        public List<StageData> stageDataList;
        //无尽模式可随机的关卡
        public List<string> endlessStageList;
        [NonSerialized]
        public Dictionary<string, StageData> stageDataDictionary;

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so each index from 0 to Count-1
        /// is equally likely. An empty list gives index 0, and the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string RandomAEndlessStage()
        {
            return endlessStageList[UnityEngine.Random.Range(0, endlessStageList.Count)];
        }
    }

    [Serializable]
    public class WeaponConfig
    {
        public List<WeaponData> weaponDataList;
        [NonSerialized]
        public Dictionary<string, WeaponData> weaponDataDictionary;
    }

    [Serializable]
    public class SkillLevelConfig
    {
        public List<SkillLevelData> SkillLevelDataList;
        [NonSerialized]
        public Dictionary<string, SkillLevelData> SkillLevelDataDictionary;
    }

    [Serializable]
    public class GlobalDataConfig
    {
        public List<GlobalData> globalDataList;
        [NonSerialized]
        public Dictionary<string, GlobalData> globalDataDictionary;
    }

    [Serializable]
    public class FirstPurchaseDataConfig
    {
        public List<FirstPurchaseData> FirstPurchaseDataList;
        [NonSerialized]
        public Dictionary<string, FirstPurchaseData> FirstPurchaseDataDictionary;
    }

    /// <summary>
    /// A list only; Init builds no lookup for recharge entries.
    /// </summary>
    [Serializable]
    public class RechargeDataConfig
    {
        public List<RechargeData> rechargeDataList;
    }

    [Serializable]
    public class NpcConfig
    {
        public List<NPCData> npcDataList;
        [NonSerialized]
        public Dictionary<string, NPCData> npcDataDictionary;
    }

    [Serializable]
    public class DropPackageConfig
    {
        public List<DropPackageData> dropPackageDataList;
        [NonSerialized]
        public Dictionary<string, DropPackageData> dropPackageDataDictionary;
    }

    [Serializable]
    public class AIConfig
    {
        public List<AIData> aiDataList;
        [NonSerialized]
        public Dictionary<string, AIData> aiDictionary;
    }

    /// <summary>
    /// Plain id lists; Init builds no lookup for them.
    /// </summary>
    [Serializable]
    public class FightCandidateConfig
    {
        public List<string> FightCandidateList;
        public List<string> FightMagiCandidateList;
    }

    [Serializable]
    public class EmbattleUnlockConfig
    {
        public List<EmbattleUnlockSlotData> EmbattleUnlockDataList;
        public List<EmbattleUnlockMagicSlotData> EmbattleUnlockMagicDataList;
        [NonSerialized]
        public Dictionary<string, EmbattleUnlockSlotData> EmbattleUnlockDataDictionary;
        [NonSerialized]
        public Dictionary<string, EmbattleUnlockMagicSlotData> EmbattleUnlockMagicDataDictionary;
    }

    [Serializable]
    public class ChapterConfig
    {
        public List<ChapterData> ChapterDataList;
    }

    [Serializable]
    public class Diamond2GoldDataConfig
    {
        public List<Diamond2GoldData> diamond2GoldDataList;
    }
}

namespace ZendaRa
{
    /// <summary>
    /// 游戏模式；主线关卡的几个名字是同一个值
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// Normal, Story and MainLevel are aliases of value 0. A switch may therefore use only one
        /// of them as a case label, and Enum.ToString does not reliably pick one of the four names.
        /// </summary>
        MainMission = 0,
        Normal = MainMission,
        Story = MainMission,
        MainLevel = MainMission,
        Endless = 1
    }
}
