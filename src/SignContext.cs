/*
 * Context whose UI type UIManager resolves from the name SignView.
 */
using UnityEngine;

public class SignContext : ZendaRa.BaseContext
{
    public SignContext() : base(ZendaRa.Singleton<ZendaRa.UIManager>.Instance.GetUIType("SignView"))
    {

    }
}
