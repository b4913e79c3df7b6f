/*
 * Context whose UI type UIManager resolves from the name Setting.
 */
using UnityEngine;

namespace ZendaRa
{
    public class SettingContext : BaseContext
    {
        public SettingContext() : base(Singleton<UIManager>.Instance.GetUIType("Setting"))
        {

        }
    }
}
