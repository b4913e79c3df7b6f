/*
 * Context for the upgrade-character view. The constructor that takes an item stores the item and
 * an upgrade callback, and publishes itself and the item's character ID through static fields.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using System;

public class UpgradePlayerContext : BaseContext
{
    public static UpgradePlayerContext Instance;
    public static string ID;
    public CharacterSelectItem csi;
    public Action<CharacterSelectItem> characterUpgradeEvent;
    /// <summary>
    /// The parameterless constructor leaves the static Instance and ID as they were.
    /// </summary>
    public UpgradePlayerContext()
        : base(Singleton<UIManager>.Instance.GetUIType("UpgradePlayerView"))
    {
    }
    public UpgradePlayerContext(CharacterSelectItem csi,Action<CharacterSelectItem> characterUpgradeEvent)
        : base(Singleton<UIManager>.Instance.GetUIType("UpgradePlayerView"))
    {
        Instance = this;
        this.csi = csi;
        this.characterUpgradeEvent = characterUpgradeEvent;
        ID = csi.CharacterId;
    }
}
