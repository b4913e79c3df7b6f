/*
 * Scriptable data holding UI sprite arrays; Init publishes the asset as the static Instance and
 * indexes skillIcons by sprite name. The lookup dictionary is NonSerialized, so it is empty until
 * Init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZendaRa;

/// <summary>
/// 界面用到的图片；启动时由ZendaRaFramework加载
/// </summary>
public class WiardGameData : XJScriptableObject
{
    public static WiardGameData Instance;
    public UISpriteArray UISpriteArray;

    public override void Init()
    {
        Instance = this;
        UISpriteArray.skillIconsDictionary = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in UISpriteArray.skillIcons)
        {
            // Indexer assignment, so two icons with the same name keep the later one instead of
            // throwing.
            UISpriteArray.skillIconsDictionary[sprite.name] = sprite;
        }
    }
}

[Serializable]
public class UISpriteArray
{
    public Sprite[] mySprites;
    public Sprite[] bloodSprites;
    public Sprite[] playerEquipSprites;
    public Sprite[] playerIconSprites;
    public Sprite[] playerSprites;
    public Sprite[] skillIcons;
    public Sprite[] CongratulationViewArray;
    [NonSerialized]
    public Dictionary<string, Sprite> skillIconsDictionary;
}
