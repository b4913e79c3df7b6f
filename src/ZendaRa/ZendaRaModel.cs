/*
 * Defines shared base data types. IapProduct is a serializable product entry with an id, a store
 * key, a price and a currency tag. ZendaRaObject is a base for stackable in-game items with ad,
 * gold and diamond costs and a file hook. Initialize builds a path under persistentDataPath and
 * calls WriteToProtobuf when no file exists, or ReadFromProtobuf when one does; both are empty
 * virtual methods for subclasses to fill. XJScriptableObject is the base for configuration assets,
 * whose Init the framework calls after loading each one.
 */
using System;
using UnityEngine;
using ZendaRa;

namespace ZendaRa
{
    /// <summary>
    /// 用于全局商店，在xml配置
    /// </summary>
    [Serializable]
    public class IapProduct
    {
        public string id;               //编号，方便后端同学通过id，进行商品的相关管理
        /// <summary>
        /// ZendaRaData.Init prepends the application identifier to this value when the data asset
        /// loads.
        /// </summary>
        public string iapKey;           //苹果后台商品的的编号,Bundle_id+.+id
        public float price;             //价格！ 人民币
        public string priceTag = "¥"; //货币的符号标记
    }

    //游戏里可堆叠的商品，比如钥匙之类的东西
    [Serializable]
    public class ZendaRaObject
    {
        [Header("游戏内物品数据")]
        public ZendaRaObjectType objectType;
        public int adsNeed;
        [HideInInspector]
        public bool privateAds;
        [HideInInspector]
        public int  adsFinished;
        public int goldNeed;
        public int diamondNeed;

        protected string protobufFilePath;
        [HideInInspector]
        public virtual int AdsFinished
        {
            get;
            set;
        }

        public virtual void Init()
        {

        }
        protected void Initialize(string fileName)
        {
            // For example, fileName "items.dat" gives the persistentDataPath folder followed by
            // "/items.dat".
            protobufFilePath = Application.persistentDataPath + "/" + fileName;
            if (!System.IO.File.Exists(protobufFilePath))
            {
                // With no file present, the write hook runs instead of the read hook, so a
                // subclass's WriteToProtobuf handles the first run.
                WriteToProtobuf();
            }
            else
            {
                ReadFromProtobuf();
            }
        }
        
        public virtual void ReadFromProtobuf()
        {
        }

        public virtual void WriteToProtobuf()
        {
        }
    }

    //粒子管理器情景管理器配置
    //声音管理器读取配置
    public class XJScriptableObject : ScriptableObject
    {
        /// <summary>
        /// ZendaRaFramework.DoInitFramework calls this once per asset, right after loading it, in
        /// the order given by gameDataToLoad.
        /// </summary>
        public virtual void Init()
        {

        }
    }
}
