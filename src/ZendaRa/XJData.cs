/*
 * Holds serializable configuration records for particles, scenes and transitions, UI prefabs,
 * fonts, products and payment keys, grouped in the ZendaRaData asset. ZendaRaData.Init publishes
 * the asset as the static Instance, prefixes each product's iapKey with the application
 * identifier, and builds an id-to-product dictionary from the list. Other code reads these through
 * Instance, so Init must run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace ZendaRa
{
    [System.Serializable]
    public class DailyGiftInfo
    {
        public int day;
        public int coinCount;
    }
    [System.Serializable]
    public class SpecialRewardInfo : IapProduct
    {
        public int gold;
        public int silver;
    }

    [System.Serializable]
    public class ParticleObject
    {
        public ParticleType particleType;//粒子的枚举
        public string path;//路径
        public bool notDestroy;
    }
    [System.Serializable]
    public class SceneTypeToName
    {
        public SceneType sceneType;
        public string sceneName;
    }
    [System.Serializable]
    public class SceneTransition
    {
        public SceneTransitionType transitionType;
        public string prefabPath;
    }
    [System.Serializable]
    public class SceneTypeToSceneTransition
    {
        public SceneType sceneType;
        public SceneTransitionType transition;
    }
    [System.Serializable]
    public class SceneTransitionConfig
    {
        public SceneTypeToName[] sceneTypeToNameArray;
        public SceneTransition[] transitionArray;
        public SceneTypeToSceneTransition[] sceneToTransitionArray;
    }

    [System.Serializable]
    public class UIConfig
    {
        public string name;
        public string resoucePath;
    }

    [System.Serializable]
    public class FontObject
    {
        public FontType fontType;
        public Font font;
    }
    [System.Serializable]
    public class FontConfig
    {
        public Font defaultFont;
        public FontObject[] fontObjectArray;
    }

    [System.Serializable]
    public class WXPayConfig
    {
        public string appId;
        public string mchId;
        public string apiKey;
    }

    public class ZendaRaData : XJScriptableObject
    {
        public static ZendaRaData Instance;
        public ParticleObject[] particleObjectArray;
        public ClaimTimerObject[] claimTimerArray;
        public SceneTransitionConfig sceneTransitionConfig;
        public UIConfig[] uiConfig;
        public FontConfig fontConfig;
        public List<IapProduct> iapProductDataList;
        /// <summary>
        /// Unity does not serialize Dictionary fields, so this is only filled by Init, from
        /// iapProductDataList.
        /// </summary>
        public Dictionary<string, IapProduct> iapProductDataDictionary;
        public List<string> toneNameList;
        public List<string> musicNameList;
        public WXPayConfig wxConfig;

        /// <summary>
        /// Init rewrites iapKey in place, so each call prepends the identifier again to the value
        /// left by the previous call.
        /// </summary>
        public override void Init()
        {
            Instance = this;
            for (int i = 0; i < iapProductDataList.Count; i++)
            {
                IapProduct cur = iapProductDataList[i];
                // For example, identifier "com.example.game" and key "gold100" give
                // "com.example.game.gold100".
                cur.iapKey = Application.identifier + "." + cur.iapKey;
            }

            // ToDictionary throws if two products share an id or an id is null, which stops Init
            // before the dictionary is assigned.
            iapProductDataDictionary = iapProductDataList.ToDictionary((IapProduct dd) => { return dd.id; }, (IapProduct dd) => { return dd; });
        }
    }
}
