/*
 * UI context bound to the UI type that the UI manager registers as "StatsView".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZendaRa;

namespace ZendaRa
{
    public class StatsContext : BaseContext
    {
        public StatsContext() :
            base(Singleton<UIManager>.Instance.GetUIType("StatsView"))
        {
        }
    }
}
