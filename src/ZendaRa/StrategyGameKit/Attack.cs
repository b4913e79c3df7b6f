/*
 * Pairs an AttackData with a CurrentCD float; the constructor sets both and both are public
 * fields.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    public class Attack
    {
        public AttackData attackData;
        public float CurrentCD;
        public Attack(AttackData attackData, float currentCD)
        {
            this.attackData = attackData;
            this.CurrentCD = currentCD;
        }
    }
}
