/*
 * Context whose UI type UIManager resolves from the name RateUsView.
 */
using UnityEngine;

public class RateUsContext : ZendaRa.BaseContext
{
    public RateUsContext() : base(ZendaRa.Singleton<ZendaRa.UIManager>.Instance.GetUIType("RateUsView"))
    {

    }
}
