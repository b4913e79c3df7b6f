/*
 * Rolls loot for a killed character from its drop package table and spawns pooled coin or diamond
 * objects that scatter around the character's position. The scene-wide instance is published
 * through a static field in Awake. A coroutine started there looks up the top gold and diamond
 * icons and stores their screen positions. Drop and CreateDropPack repeat that lookup if either
 * transform is still missing. GetDropPack only picks an item, Drop spawns a given item, and
 * CreateDropPack picks and spawns in one step; each piece gets its start, landing point, flight
 * time and item data through GoldItem.Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class DropPackManager : MonoBehaviour {

    /// <summary>
    /// Overwritten by every Awake, so it points to the most recently awakened manager.
    /// </summary>
    public static DropPackManager Instance;

    #region 字段定义

    /// <summary>
    /// Maximum scatter distance of a piece from the character; it also divides randomDistance to
    /// scale the flight time.
    /// </summary>
    private const float radius = 0.6f;               // 爆炸半径

    /// <summary>
    /// A piece landing on the character's spot flies for flyTime_min, one at full radius for
    /// flyTime_max, and distances in between scale linearly.
    /// </summary>
    private const float flyTime_min = 1f;           // 飞行到指定地点的时间  
    private const float flyTime_max = 1.3f;         // 飞行到指定地点的时间  

    private Character character;

    /// <summary>
    /// Shared scratch value for the cumulative-chance walk, overwritten by every roll.
    /// </summary>
    private float chanceRemain;  // 随机累加概率
    private float randomAngle;   // 随机角度
    private float randomDistance; // 随机距离

    /// <summary>
    /// Nothing in this class increments these; Clear resets them and the getters return them.
    /// </summary>
    public int TotalGold;       // 总共获取的金币
    public int TotalDiamond;    // 总共获取的砖石

    GameObject dropItemObject;  // 当前掉落物体
    GoldItem goldItem;          // 获取金币脚本

    /// <summary>
    /// Screen-pixel coordinates; z is forced to 0 by Init but to -2 by the lazy lookups in Drop and
    /// CreateDropPack.
    /// </summary>
    public Vector3 UI_diamond_position;    // 顶端 钻石标志的屏幕位置
    public Vector3 UI_gold_position;       // 顶端 金币标志的屏幕位置

    public Transform UI_diamond;
    public Transform UI_gold;

    #endregion



    void Awake()
    {
        Instance = this;
        TotalGold = 0;
        TotalDiamond = 0;
        UI_diamond_position = Vector3.zero;
        UI_gold_position = Vector3.zero;

        StartCoroutine(Init());
    }
	
    // 初始化
    IEnumerator Init()
    {
        // Each failed lookup yields one frame and retries, so icons created after Awake are still
        // found.
        while (UI_diamond == null || UI_gold == null)
        {
            if (UI_diamond == null)
            {
                // An object tagged UIRoot must exist, otherwise the transform access on the null
                // result throws.
                UI_diamond = GameObject.FindWithTag("UIRoot").transform.Find("FightView/endless/box_diamond");
                if(UI_diamond==null)
                    yield return null;
                else
                {
                    UI_diamond_position = UI_diamond.position;
                    UI_diamond_position = Camera.main.WorldToScreenPoint(UI_diamond_position);
                    UI_diamond_position = new Vector3(UI_diamond_position.x, UI_diamond_position.y, 0);
                }
            }

            if (UI_gold == null)
            {
                UI_gold = GameObject.FindWithTag("UIRoot").transform.Find("FightView/endless/box_gold");
                if (UI_gold == null)
                    yield return null;
                else
                {
                    UI_gold_position = UI_gold.position;
                    UI_gold_position = Camera.main.WorldToScreenPoint(UI_gold_position);
                    UI_gold_position = new Vector3(UI_gold_position.x, UI_gold_position.y, 0);
                }
            }
        }

        StopCoroutine("Init");
    }






    // 清零
    public void Clear()
    {
        TotalGold = 0;
        TotalDiamond = 0;
    }    

    /// <summary>
    /// 返回总的金币的 Get方法
    /// </summary>
    public int GetTotalGold()
    {
        return TotalGold;
    }
    /// <summary>
    /// 返回总的砖石数量 Get方法
    /// </summary>
    public int GetTotalDiamond()
    {
        return TotalDiamond;
    }

    // 获取掉落物
    public DropItem GetDropPack(Character character)
    {
        // A dropChance of 0.3 passes only when the uniform roll falls below 0.3, so a dropChance
        // of 0 never drops.
        if (character.NPCData.dropChance > Random.Range(0f, 1f))
        {
            // The package id must be present, or the dictionary indexer throws.
            DropPackageData dropPackageData = StrategyGameData.Instance.dropPackageConfig.dropPackageDataDictionary[character.NPCData.dropPackageId];

            // Cumulative selection: with chances 0.5 and 0.3 and a roll of 0.65, the first test
            // fails and leaves 0.15, which is below 0.3, so the second item wins; if the roll
            // exceeds the sum of all chances, null is returned.
            chanceRemain = Random.Range(0f, 1f);
            for (int i = 0; i < dropPackageData.dropItemList.Count; i++)
            {
                if (chanceRemain < dropPackageData.dropItemList[i].chance)
                {
                    return dropPackageData.dropItemList[i];
                }
                chanceRemain -= dropPackageData.dropItemList[i].chance;
            }
        }        
        return null;
    }
    /// <summary>
    /// 掉落单个物品 可以是 金币 或者 钻石
    /// </summary>
    public void Drop(Character character, DropItem dropItem, Vector3 characterPosition)
    {
        // 在坐标系内未找到 砖石，金币的位置，则自动初始化
        if (UI_diamond == null)
        {
            UI_diamond = GameObject.FindWithTag("UIRoot").transform.Find("FightView/endless/box_diamond");
            // Unlike Init, this lookup does not wait, so a missing icon path throws here.
            UI_diamond_position = UI_diamond.position;
            UI_diamond_position = Camera.main.WorldToScreenPoint(UI_diamond_position);
            UI_diamond_position = new Vector3(UI_diamond_position.x, UI_diamond_position.y, -2f);
        }
        if (UI_gold == null)
        {
            UI_gold = GameObject.FindWithTag("UIRoot").transform.Find("FightView/endless/box_gold");
            UI_gold_position = UI_gold.position;
            UI_gold_position = Camera.main.WorldToScreenPoint(UI_gold_position);
            UI_gold_position = new Vector3(UI_gold_position.x, UI_gold_position.y, -2f);
        }

        int number = dropItem.currency;
        // 预设最多生成7组
        number = Mathf.Clamp(number / 8, 1, 7);
        for (int i = 0; i < number; i++)
        {
            // Random polar offset within the radius; the sine term is halved below, so pieces land
            // in a flattened ellipse 1.2 wide and 0.6 tall.
            randomAngle = Random.Range(0, Mathf.PI * 2);
            randomDistance = Random.Range(0, radius);

            if (dropItem.cashType == BonusType.Diamond)
            {
                // One pooled object and one sound per piece, so a seven-piece drop plays the sound
                // seven times.
                dropItemObject = ResourceManager.Instance.GetObjectFromPool("Particle/Prefab/zuanshi", true, 1, typeof(GoldItem));
                AudioManager.Instance.PlayTone("diaoluozuanshi");
            }
            else
            {
                dropItemObject = ResourceManager.Instance.GetObjectFromPool("Particle/Prefab/Gold", true, 1, typeof(GoldItem));
                AudioManager.Instance.PlayTone("diaojinbi");
            }
            goldItem = dropItemObject.GetComponent<GoldItem>();

            // Pieces start one unit above the character; a piece landing 0.3 away flies 1 + 0.3 /
            // 0.6 × 0.3 = 1.15 seconds, and only the first piece gets true as the last argument.
            goldItem.Init(new Vector3(characterPosition.x, characterPosition.y + 1, -2f),
                                    characterPosition + new Vector3(randomDistance * Mathf.Cos(randomAngle), randomDistance * Mathf.Sin(randomAngle) / 2, -2f),
                                    flyTime_min + randomDistance / radius * (flyTime_max - flyTime_min),
                                    dropItem.cashType, character.CharacterData.selfType,
                                    dropItem,
                                    i == 0 ? true : false);
        }
    }
    /// <summary>
    /// 杀死随机怪物之后，创建掉落物品 如 金币 或者 钻石
    /// </summary>
    public void CreateDropPack(Character character, Vector3 characterPosition)
    {
        // 在坐标系内未找到 砖石，金币的位置，则自动初始化
        if (UI_diamond == null)
        {
            UI_diamond = GameObject.FindWithTag("UIRoot").transform.Find("FightView/endless/box_diamond");
            UI_diamond_position = UI_diamond.position;
            UI_diamond_position = Camera.main.WorldToScreenPoint(UI_diamond_position);
            UI_diamond_position = new Vector3(UI_diamond_position.x, UI_diamond_position.y, -2f);
        }
        if (UI_gold == null)
        {
            UI_gold = GameObject.FindWithTag("UIRoot").transform.Find("FightView/endless/box_gold");
            UI_gold_position = UI_gold.position;
            UI_gold_position = Camera.main.WorldToScreenPoint(UI_gold_position);
            UI_gold_position = new Vector3(UI_gold_position.x,UI_gold_position.y,-2f);
        }
        
        // 金币掉落物体
        DropPackageData dropPackageData = StrategyGameData.Instance.dropPackageConfig.dropPackageDataDictionary[character.NPCData.dropPackageId];

        // Same cumulative walk as GetDropPack; if the roll passes every entry, nothing spawns.
        chanceRemain = Random.Range(0f, 1f);
        for (int i = 0; i < dropPackageData.dropItemList.Count; i++)
        {
            if (chanceRemain < dropPackageData.dropItemList[i].chance)
            {
                int number = dropPackageData.dropItemList[i].currency;
                // 预设最多生成7组
                number = Mathf.Clamp(number / 8, 1, 7);
                for (int n = 0; n < number; n++)
                {
                    randomAngle = Random.Range(0, Mathf.PI * 2);
                    randomDistance = Random.Range(0, radius);

                    if (dropPackageData.dropItemList[i].cashType == BonusType.Diamond)
                    {
                        // These prefab paths differ from the ones Drop uses for the same
                        // currencies.
                        dropItemObject = ResourceManager.Instance.GetObjectFromPool("Prefab/Particle/prefab/ui/zuanshi", true, 1, typeof(GoldItem));
                        AudioManager.Instance.PlayTone("diaoluozuanshi");
                    }
                    else
                    {
                        dropItemObject = ResourceManager.Instance.GetObjectFromPool("Prefab/Particle/prefab/ui/Gold", true, 1, typeof(GoldItem));
                        AudioManager.Instance.PlayTone("diaojinbi");
                    }
                    goldItem = dropItemObject.GetComponent<GoldItem>();

                    goldItem.Init(new Vector3(characterPosition.x, characterPosition.y + 1, -2f),
                                            characterPosition + new Vector3(randomDistance * Mathf.Cos(randomAngle), randomDistance * Mathf.Sin(randomAngle) / 2, -2f),
                                            flyTime_min + randomDistance / radius * (flyTime_max - flyTime_min),
                                            dropPackageData.dropItemList[i].cashType, character.CharacterData.selfType,
                                            dropPackageData.dropItemList[i],
                                            n == 0 ? true : false);
                }
                // Ends the walk at the chosen entry, so one call spawns at most one item's pieces.
                break;
            }
            // Subtracting the chance makes the next entry's test cover the next slice of the roll.
            chanceRemain -= dropPackageData.dropItemList[i].chance;
        }
    }
}
