/*
 * Context for the unlock-character view. The constructor that takes a CharacterSelectItem stores
 * itself, the item and the item's character ID in static fields, which the view reads during
 * initialization.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;


public class UnlockPlayerContext : BaseContext
{
    public static UnlockPlayerContext Instance;
    public static string ID;
    public CharacterSelectItem csi;

    public UnlockPlayerContext()
        : base(Singleton<UIManager>.Instance.GetUIType("UnlockPlayerView"))
    {
    }
    public UnlockPlayerContext(CharacterSelectItem csi)
        : base(Singleton<UIManager>.Instance.GetUIType("UnlockPlayerView"))
    {
        Instance = this;
        this.csi = csi;
        ID = csi.CharacterId;
    }
}
