/*
 * Component that stores the attack team type it receives through Init; the skill collider object
 * carries it.
 */
using UnityEngine;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class SkillController : MonoBehaviour 
{
    [HideInInspector]
    public AttackTeamType attackTeamType;

    public void Init(AttackTeamType attackTeamType)
    {
        this.attackTeamType = attackTeamType;
    }
}
