/*
 * Context whose UI type UIManager resolves from the name TheBasicInformationView.
 */
using UnityEngine;

namespace ZendaRa
{
    public class TheBasicInformationContext : BaseContext
    {
        public TheBasicInformationContext() : base(Singleton<UIManager>.Instance.GetUIType("TheBasicInformationView"))
        {

        }
    }
}
