/*
 * Serializable row types for game configuration. ProgressData subclasses overlay saved progress on
 * configured values: Level, Unlock and, for attacks, skillLevelId read PlayerPrefs under a per-row
 * key, fall back to the configured field when nothing is saved, and save immediately on set. The
 * remaining rows are plain data holders, several of whose string ids default to "-1".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 可解锁、可升级的数据；配置里是初始值，玩家的解锁和等级存在PlayerPrefs
    /// </summary>
    [Serializable]
    public abstract class ProgressData : ZendaRaObject
    {
        /// <summary>
        /// Configured defaults only. Setting Level or Unlock never changes them, and once a value
        /// is saved, reads return that value instead.
        /// </summary>
        public int level;
        public bool unlock;

        /// <summary>
        /// Each subclass returns a per-row prefix, and every progress key is that prefix plus a
        /// suffix.
        /// </summary>
        protected abstract string SaveKey { get; }

        public int Level
        {
            // For example, Id "12" on a CharacterData reads "character_12_level", falling back to
            // level.
            get { return PlayerPrefs.GetInt(SaveKey + "_level", level); }
            set
            {
                PlayerPrefs.SetInt(SaveKey + "_level", value);
                PlayerPrefs.Save();
            }
        }

        public bool Unlock
        {
            // Saved as 1 or 0; any other stored int reads as false.
            get { return PlayerPrefs.GetInt(SaveKey + "_unlock", unlock ? 1 : 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(SaveKey + "_unlock", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 角色（兵种、主角模板995-997、基地998、默认皮肤999）
    /// </summary>
    [Serializable]
    public class CharacterData : ProgressData
    {
        public string Id;
        public string name;
        public string AIBehaviorId;
        public string attackId_1;
        public string attackId_2 = "-1";
        public string resourceFileName;
        public string deathTone;
        public ParticleType DeathAction;
        public int count = 1;
        public float attack;
        public float defence;
        public float hp;
        public float CDTime;
        public float bornGap;
        public float speed_forward;
        public float speed_back;
        public float speed_warning;
        public float warningDistance;
        public float attackDistance_1;
        public float attackDistance_2;
        public CharacterType selfType;
        public AttackTargetType targetType;
        public DeathType deathType;
        public List<CharacterGrowData> growList;

        //存档键取第一次用到时的Id，改名后仍是同一个存档
        [NonSerialized]
        private string saveKey;

        protected override string SaveKey
        {
            // Built on first read, for example "character_5" for Id "5".
            get { return saveKey ?? (saveKey = "character_" + Id); }
        }

        public CharacterData Clone()
        {
            // MemberwiseClone is shallow: the clone shares growList and copies the cached saveKey,
            // so it saves under the same key even if its Id is changed afterwards.
            return (CharacterData)MemberwiseClone();
        }
    }

    [Serializable]
    public class CharacterGrowData : ZendaRaObject
    {
        public float attack;
        public float defence;
        public float hp;
        public string skeletonName;
    }

    /// <summary>
    /// 攻击和技能
    /// </summary>
    [Serializable]
    public class AttackData : ProgressData
    {
        public string id;
        public string name;
        public string description;
        public string skillDescription;
        public string icon;
        public string segments;
        public int sortId = -1;
        public bool startActive;
        public float CDMax;
        public int energyConsume;
        public AnimationState animation;
        public AttackType attackType;
        public AttackTargetType targetType;
        public PropType propType;
        public float damageAddedValue;
        public Vector2 previewOffset;
        public Vector2 previewColliderOffset;
        public Vector2 previewColliderSize;
        public float previewColliderAngle;
        public string skillLevel = "";

        protected override string SaveKey
        {
            // Rebuilt from id on every read, so changing id moves to a different set of saved
            // values.
            get { return "attack_" + id; }
        }

        public string skillLevelId
        {
            // With nothing saved, returns the configured skillLevel, which is "" by default.
            get { return PlayerPrefs.GetString(SaveKey + "_skillLevelId", skillLevel); }
            set
            {
                PlayerPrefs.SetString(SaveKey + "_skillLevelId", value);
                PlayerPrefs.Save();
            }
        }
    }

    [Serializable]
    public class DamageBoxData
    {
        public string id;
        public string buffId = "-1";
        public string toneId = "-1";
        public string effectResourcePath = "-1";
        public string targetEffectResourcePath = "-1";
        public float duration;
        public float delayTime;
        public float damageRate = 1;
        public float blastUpHeigh;
        public float parentShift;
        public float parentShiftTime;
        public float targetShift;
        public float targetShiftTime;
        public float targetHoldDuration;
        public float particleDuration;
        public float particleLayerFactor;
        public float shockScreenTime;
        public float shockScreenAmplitude;
        public bool canBlastUp;
        public bool isPauseOnce;
        public bool showEffectOnlyWhenTouchGround;
        public Vector3 offset;
        public Vector2 boxSize;
        public Vector2 particleOffset;
        public OffsetType particleOffsetType;
        public BoxType boxType;
        public AttackCountType attackCountType;
        public AttackTeamType attackTeamType;
        public AttackTargetType attackTargetType;
    }

    [Serializable]
    public class BuffData
    {
        public string id;
        public BuffType buffType;
        public float duration;
        public float interval;
        public float value;
        public string effectResourcePath = "-1";

        /// <summary>
        /// Leaves duration and interval at 0, unlike the BuffType constructor.
        /// </summary>
        public BuffData()
        {
        }

        /// <summary>
        /// 代码里临时加的buff，和BuffConfig一样默认一直持续，直到被移除
        /// </summary>
        public BuffData(BuffType buffType)
        {
            this.buffType = buffType;
            // Both are set to float.MaxValue so neither runs out.
            duration = float.MaxValue;
            interval = float.MaxValue;
        }
    }

    [Serializable]
    public class AIData
    {
        public string id;
        public int triggerTimes;
        public float triggerChance;
        public float dodgeDistance_min;
        public float dodgeDistance_max;
        public bool forward;
    }

    [Serializable]
    public class NPCData
    {
        public string Id;
        public string characterId;
        public string aiId;
        public string skinName;
        public string dropPackageId = "-1";
        public float dropChance;
        public float attack;
        public float defence;
        public float hp;
    }

    /// <summary>
    /// 武器（塔）和装备；id的最后两位是等级减一
    /// </summary>
    [Serializable]
    public class WeaponData : ZendaRaObject
    {
        public string Id;
        public string NextLevelId = "-1";
        public string DescribeId;
        public string WeaponSpriteName;
        public float Attack;
        public float Defence;
        public float Blood;
        public float MpRecoverSpeed;
    }

    [Serializable]
    public class SkillLevelData : ZendaRaObject
    {
        public string id;
        public string describe;
        public float addValue1;
        public float addValue2 = -1;
    }

    [Serializable]
    public class StageData
    {
        public string id;
        public string nextStageId = "-1";
        public int goldAward;
        public float statueHp;
        public List<CharacterUnit> opponentunitList_Init;
        public List<CharacterUnit> opponentunitList_Loop;
        public List<string> stagePreviewList;
    }

    [Serializable]
    public class CharacterUnit
    {
        public string Id;
        public float nextGap;
    }

    [Serializable]
    public class GlobalData
    {
        public string id;
        public float value;
    }

    [Serializable]
    public class SignInData
    {
        public int goldCount = -1;
        public int diamondCount = -1;
    }

    [Serializable]
    public class FirstPurchaseData
    {
        public string id;
        public int gold;
        public int diamond;
    }

    [Serializable]
    public class RechargeData
    {
        public int diamondCount;
    }

    [Serializable]
    public class DropPackageData
    {
        public string id;
        public List<DropItem> dropItemList;
    }

    [Serializable]
    public class DropItem
    {
        public GameCashType cashType;
        public int currency;
        public float chance;
    }

    [Serializable]
    public class EmbattleUnlockSlotData : ZendaRaObject
    {
        public string id;
    }

    [Serializable]
    public class EmbattleUnlockMagicSlotData : ZendaRaObject
    {
        public string id;
    }

    [Serializable]
    public class Diamond2GoldData
    {
        public float chance;
        public int goldRandomMin;
        public int goldRandomMax;
        public string goldImageName;
    }
}

namespace ZendaRa
{
    /// <summary>
    /// Declared in the outer ZendaRa namespace, unlike the other rows.
    /// </summary>
    [Serializable]
    public class ChapterData
    {
        public int chapter;
        public int GoldReward;
        public int DiamondReward;
    }
}
