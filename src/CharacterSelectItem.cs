/*
 * Drives one slot on a character selection screen, either the player or a character. Init stores
 * the slot's type, position, sort index, character id and unlock flag. For characters it also
 * finds the unlock widgets and binds three currency buttons to UnlockPlayer, and Start then swaps
 * in a sized BoxCollider2D. DisplayCurrentCharacterUi and HideOtherCharacterUi show or hide the
 * unlock options for the slot whose position matches. An unlock writes the flag into the shared
 * character data, reveals the skeleton and spawns a particle effect; once the effect's duration
 * passes, it resets the idle animation, shows the level and posts a notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;

public class CharacterSelectItem : MonoBehaviour
{
    //类型
    public SelectItemType itemType;
    //位置
    int itemIndex;
    //角色id
    string characterId;
    //当前排序索引
    [HideInInspector]
    public int sortId;
    //是否解锁
    [HideInInspector]
    public bool isUnlock;

    //金币解锁
    ZendaRa.ButtonCoin goldUnlockbtn;
    GameObject goldUnlockObj;

    //广告解锁
    ZendaRa.ButtonAds adsUnlockbtn;
    GameObject adsUnlockObj;

    //钻石解锁
    ZendaRa.ButtonDiamond diamondUnlockbtn;
    GameObject diamondUnlockObj;

    //等级text
    Text levelText;

    //消耗text
    Text goldCost;
    Text adsCost;
    Text diamondCost;

    //测试的文本
    Text goldTest;
    Text adsTest;
    Text diamondTest;

    //粒子系统播放时间
    float ParticleSystemTime;

    /// <summary>
    /// The UI methods below act only when their index argument equals this position.
    /// </summary>
    public int ItemIndex
    {
        get
        {
            return itemIndex;
        }

        set
        {
            itemIndex = value;
        }
    }

    /// <summary>
    /// Read-only here; the id is set through Init and keys every character data lookup in this
    /// class.
    /// </summary>
    public string CharacterId
    {
        get
        {
            return characterId;
        }

    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="itemType">道具栏类型</param>
    /// <param name="index">实际位置</param>
    /// <param name="sortId">排序索引</param>
    /// <param name="characterId">唯一标识（玩家可以null）</param>
    public void Init(SelectItemType itemType, int index, int sortId, string characterId = "", bool isUnlock = false)
    {
        //类型
        this.itemType = itemType;
        //记录当前位置
        this.itemIndex = index;
        //记录当前排序索引
        this.sortId = sortId;
        //角色id
        this.characterId = characterId;
        //是否解锁变量
        this.isUnlock = isUnlock;

        //解锁组件获取
        if (itemType == SelectItemType.Character)
        {
            //按钮组件获取
            goldUnlockbtn = transform.Find("Canvas/goldunlock/goldunlock").GetComponent<ZendaRa.ButtonCoin>();
            adsUnlockbtn = transform.Find("Canvas/adsunlock/adsunlock").GetComponent<ZendaRa.ButtonAds>();
            diamondUnlockbtn = transform.Find("Canvas/diamondunlock/diamondunlock").GetComponent<ZendaRa.ButtonDiamond>();

            //解锁方式的物体
            goldUnlockObj = transform.Find("Canvas/goldunlock").gameObject;
            adsUnlockObj = transform.Find("Canvas/adsunlock").gameObject;
            diamondUnlockObj = transform.Find("Canvas/diamondunlock").gameObject;

            //等级显示
            levelText = transform.Find("Canvas/Image/level").GetComponent<Text>();

            //消耗数量
            goldCost = transform.Find("Canvas/goldunlock/coinText").GetComponent<Text>();
            adsCost = transform.Find("Canvas/adsunlock/coinText").GetComponent<Text>();
            diamondCost = transform.Find("Canvas/diamondunlock/coinText").GetComponent<Text>();

            //测试的文本
            goldTest = transform.Find("Canvas/goldunlock/goldunlock/Text").GetComponent<Text>();
            adsTest = transform.Find("Canvas/adsunlock/adsunlock/Text").GetComponent<Text>();
            diamondTest = transform.Find("Canvas/diamondunlock/diamondunlock/Text").GetComponent<Text>();

            //设置解锁多语言
            goldTest.text = ZendaRa.LTLocalization.GetText("1015");
            adsTest.text = ZendaRa.LTLocalization.GetText("1015");
            diamondTest.text = ZendaRa.LTLocalization.GetText("1015");

            // Levels display one-based: a stored Level of 0 shows as level 1. For a locked slot
            // the level text keeps the prefab's state until PlayUnlockAnimation turns it on.
            if (isUnlock)
            {
                levelText.gameObject.SetActive(true);
                int currentLevel = ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].Level + 1;
                levelText.text = "等级:" + currentLevel;    
            }

            //调用角色解锁
            goldUnlockbtn.Init(ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId],
                UnlockPlayer, false);
            // Each button gets the same character data entry and the same UnlockPlayer callback,
            // so the unlock sequence here is the same whichever button invokes it.
            adsUnlockbtn.Init(ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId],
                UnlockPlayer, false);
            diamondUnlockbtn.Init(ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId],
                UnlockPlayer, false);
        }
    }

    // Use this for initialization
    public void Start()
    {
        //如果是角色
        if (itemType == SelectItemType.Character)
        {
            //隐藏原来的碰撞体，调整碰撞体
            Collider2D coll = gameObject.GetComponentInChildren<Collider2D>();
            // GetComponentInChildren also searches this object itself, so the first Collider2D on
            // the item or its children is disabled and replaced by a box on the root.
            coll.enabled = false;
            BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();


            //针对个别角色
            if (characterId == "105" || characterId == "117")
            {
                // For ids 105 and 117, height 2.7 with offset 1.4 covers local y from -0.05 to
                // 2.75. The default height of 2 with offset 1 covers y from 0 to 2.
                col.size = new Vector2(1f, 2.7f);
                col.offset = new Vector2(0f, 1.4f);
            }
            else
            {
                col.size = new Vector2(1f, 2f);
                col.offset = new Vector2(0f, 1f);
            }

            
        }
        else if (itemType == SelectItemType.Player)
        {
            // The player slot keeps any existing collider and just gains the default box; other
            // item types get no collider here.
            BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();
            col.size = new Vector2(1f, 2f);
            col.offset = new Vector2(0f, 1f);
        }
    }

    /// <summary>
    /// 角色抬手放手动画协程
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IEnumerator CountAnimationStop(float time)
    {
        // Skeletons are collected before the wait, and at least one must exist because the second
        // wait reads the first.
        SkeletonAnimation[] ans = transform.Find("Skeleton").GetComponentsInChildren<SkeletonAnimation>();

        yield return Yielders.GetWaitForSeconds(time);
        //播放放手动画
        for (int i = 0; i < ans.Length; i++)
        {
            ans[i].loop = false;
            ans[i].AnimationName = "IDLE1";
        }

        // The second wait is the duration of the clip now on track 0 of the first skeleton, the
        // IDLE1 just assigned. All skeletons return to looping IDLE0 after that one clip.
        yield return Yielders.GetWaitForSeconds(ans[0].state.GetCurrent(0).Animation.Duration);

        //动画播完恢复初始动画
        for (int i = 0; i < ans.Length; i++)
        {
            ans[i].loop = true;
            ans[i].AnimationName = "IDLE0";
        }

    }

    /*界面显示部分*/

    /// <summary>
    /// 显示当前图标下方的解锁角色按钮文字
    /// </summary>
    public void DisplayCurrentCharacterUi(int index)
    {
        // Nothing changes unless this slot is at the given position and its character is still
        // locked in the shared data.
        if (itemIndex == index && ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].Unlock == false)
        {
            // A need of -1 hides that currency's panel. Each currency is checked on its own, so
            // any subset of the three can be shown.
            if (ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].goldNeed == -1)//特殊的人物是无法解锁的，所以为-1
            {
                goldUnlockObj.gameObject.SetActive(false);
            }
            else
            {
                goldUnlockObj.gameObject.SetActive(true);
                //文本变色
                if (ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.Gold < ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].goldNeed)
                {
                    goldTest.color = Color.red;
                    goldCost.color = Color.red;
                }
                else
                {
                    goldTest.color = Color.green;
                    goldCost.color = Color.green;
                }
            }

            //特殊的人物是无法解锁的，所以为-1
            if (ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].adsNeed == -1)
            {
                adsUnlockObj.gameObject.SetActive(false);
            }
            else
            {
                adsUnlockObj.gameObject.SetActive(true);
                //文本变色
                if (ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.AdsCount < ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].adsNeed)
                {
                    adsTest.color = Color.red;
                    adsCost.color = Color.red;
                }
                else
                {
                    adsTest.color = Color.green;
                    adsCost.color = Color.green;
                }
            }


            //特殊的人物是无法解锁的，所以为-1
            if (ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].diamondNeed == -1)
            {
                diamondUnlockObj.gameObject.SetActive(false);
            }
            else
            {
                diamondUnlockObj.gameObject.SetActive(true);

                //文本变色
                if (ZendaRa.StrategyGameKit.StrategyGameData.Instance.profile.Diamond < ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].diamondNeed)
                {
                    diamondTest.color = Color.red;
                    diamondCost.color = Color.red;
                }
                else
                {
                    diamondTest.color = Color.green;
                    diamondCost.color = Color.green;
                }
            }


        }
    }

    /// <summary>
    /// 默认关闭所有解锁按钮
    /// </summary>
    public void HideOtherCharacterUi(int index)
    {
        // Only the slot at the given position hides its panels; the unlock sequence passes its own
        // position.
        if (itemIndex == index)
        {
            goldUnlockObj.gameObject.SetActive(false);
            adsUnlockObj.gameObject.SetActive(false);
            diamondUnlockObj.gameObject.SetActive(false);          
        }
    }

    /*解锁部分*/

    /// <summary>
    /// 解锁完成后回调
    /// </summary>
    void UnlockPlayer()
    {
        //将当前是否解锁状态改为已解锁
        ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].Unlock = true;
        // The shared data entry is marked unlocked before the local flag and the effects.
        isUnlock = true;
        //调用解锁时动画与特效显示
        UnlockEffectAndAnimation();
    }

    /// <summary>
    /// 解锁时动画与特效显示
    /// </summary>
    public void UnlockEffectAndAnimation()
    {
        // Player slots skip the sequence. The Skeleton and Tombstone children are toggled only if
        // they exist.
        if (itemType == SelectItemType.Character)
        {
            //将骨骼开启,将墓碑隐藏
            if (transform.Find("Skeleton") != null)
            {
                transform.Find("Skeleton").gameObject.SetActive(true);
            }

            // GenerateUnlockEffect must run before PlayUnlockAnimation starts, because the
            // coroutine reads ParticleSystemTime for its first wait as soon as it is started. In
            // the reverse order it would wait for the previous value, or zero.
            if (transform.Find("Tombstone") != null)
            {
                transform.Find("Tombstone").gameObject.SetActive(false);
            }

            //播放解锁粒子
            GenerateUnlockEffect();

            //播放骨骼切换动画
            StartCoroutine(PlayUnlockAnimation());

            //解锁完成后关闭所有按钮
            HideOtherCharacterUi(itemIndex);

        }
    }

    /// <summary>
    /// 生成解锁粒子
    /// </summary>
    void GenerateUnlockEffect()
    {
        // Spawns the effect 0.15 units below the item and stores its main duration for
        // PlayUnlockAnimation. The returned object itself must carry the ParticleSystem.
        GameObject go = ZendaRa.ParticleManager.Instance.PlayEffect(ZendaRa.ParticleType.HomeSceneUnlockCharacter, transform.position + new Vector3(0, -0.15f, 0), null, 1);
        ParticleSystemTime = go.GetComponent<ParticleSystem>().main.duration;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayUnlockAnimation()
    {
        // Waits for the particle duration, so the idle reset and the level text come after the
        // effect's duration has passed.
        SkeletonAnimation[] ans = transform.Find("Skeleton").GetComponentsInChildren<SkeletonAnimation>();

        yield return Yielders.GetWaitForSeconds(ParticleSystemTime);
        //粒子播完恢复初始动画
        for (int i = 0; i < ans.Length; i++)
        {
            ans[i].loop = true;
            ans[i].AnimationName = "IDLE0";
        }
        //将等级文本打开
        levelText.gameObject.SetActive(true);
        //文字变化
        AddPlayerLevel(ZendaRa.StrategyGameKit.StrategyGameData.Instance.characterDataConfig.characterDataDictionary[characterId].Level);
        // The level text is updated first, then an UNLOCK_REDPOINT notification is posted with
        // this item as sender.
        ZendaRa.Singleton<ZendaRa.XJEventManager>.Instance.PostNotification(ZendaRa.XJEventType.UNLOCK_REDPOINT, this, System.EventArgs.Empty);
    }
    //添加人物等级
    public void AddPlayerLevel(int level)
    {
        // Shows the stored level plus one: AddPlayerLevel(2) writes level 3.
        int currentLevel = level + 1;
        levelText.text = "等级:" + currentLevel;
    }
}
