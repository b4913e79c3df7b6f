/*
 * Binds the ChooseView UI type to a context for the context stack.
 */
using UnityEngine;
using ZendaRa;

public class ChooseContext : BaseContext
{
    public ChooseContext() : base(Singleton<UIManager>.Instance.GetUIType("ChooseView"))
    {

    }
}
