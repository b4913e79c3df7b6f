/*
 * Context that opens the view the UI manager registers as UpgradeCoreView.
 */
using UnityEngine;
using ZendaRa;

public class UpgradeCoreContext : BaseContext 
{
	public UpgradeCoreContext():base(Singleton<UIManager>.Instance.GetUIType("UpgradeCoreView"))
	{
	}
}
