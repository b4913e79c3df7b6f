/*
 * Context whose UI type UIManager resolves from the name QuitGameView.
 */
using UnityEngine;

public class QuitGameContext : ZendaRa.BaseContext
{
    public QuitGameContext() : base(ZendaRa.Singleton<ZendaRa.UIManager>.Instance.GetUIType("QuitGameView"))
    {

    }
}
