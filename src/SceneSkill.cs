/*
 * Component with an empty initialization method and no state.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class SceneSkill : MonoBehaviour 
{
	
	public void Initialzation()
	{

	}	
}
