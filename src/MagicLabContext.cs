/*
 * Holds the static state for two UI views: a constructor with no arguments opens the magic lab,
 * and the second constructor opens the upgrade view, keeps the chosen character id and an upgrade
 * callback, and stores itself as Instance.
 */
using System;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using UnityEngine;
using UnityEngine.UI;

public class MagicLabContext : BaseContext
{
	public static MagicLabContext Instance;
	public static string ID;
	public Action<CharacterSelectItem> characterUpgradeEvent;
    public MagicLabContext() : base(Singleton<UIManager>.Instance.GetUIType("MagicLabView"))
    {
    }
    public MagicLabContext(CharacterSelectItem csi, Action<CharacterSelectItem> characterUpgradeEvent) : base(Singleton<UIManager>.Instance.GetUIType("UpgradePlayerView"))
    {
        Instance = this;
        this.characterUpgradeEvent = characterUpgradeEvent;
		ID = csi.CharacterId;
	}
}
