/*
 * UI context bound to the UI type that the UI manager registers as "WinView".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZendaRa;

namespace ZendaRa
{
    public class WinContext : BaseContext
    {
        public WinContext() :
            base(Singleton<UIManager>.Instance.GetUIType("WinView"))
        {

        }
    }
}
