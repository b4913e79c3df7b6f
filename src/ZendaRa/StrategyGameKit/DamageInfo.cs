/*
 * Event argument and payload types for combat. DeathEventArgs carries a character, its team and a
 * Killer that no constructor sets. DamageInfoEventArgs wraps a DamageInfo that
 * UpdateDamageInfoEventArgs can replace, so one argument object can carry a new DamageInfo.
 * DamageInfo is what DamageBox hands to each hurt box it damages: the source box plus the hit
 * part, an optional bone name, projectile data and causer velocity.
 */
using System;
using UnityEngine;

public class DeathEventArgs : EventArgs
{
	public DeathEventArgs() { }
    public DeathEventArgs(ZendaRa.StrategyGameKit.Character character, ZendaRa.StrategyGameKit.TeamType teamType)
    {
        this.Character = character;
        this.TeamType = teamType;
    }

    public DeathEventArgs(ZendaRa.StrategyGameKit.TeamType teamType)
    {
        this.TeamType = teamType;
    }

	public ZendaRa.StrategyGameKit.Character Killer{
		get;
		set;
	}
    public ZendaRa.StrategyGameKit.Character Character{
        get;
        set;
    }
    public ZendaRa.StrategyGameKit.TeamType TeamType
    {
        get;
        set;
    }
}

namespace ZendaRa.StrategyGameKit
{
	public class DamageInfoEventArgs:EventArgs
	{
		public DamageInfoEventArgs(){}
		public DamageInfoEventArgs(DamageInfo damageInfo)
		{
			this.DamageInfo = damageInfo;
		}
		public DamageInfo DamageInfo{
			get;
			protected set;
		}
		public virtual void UpdateDamageInfoEventArgs(DamageInfo damageInfo)
		{
			this.DamageInfo = damageInfo;
		}
	}

    public class DamageInfo
    {
        private DamageBox damageBox;
        public DamageInfo(DamageBox damageBox, Vector3 causerVelocity, ProjectileData projectileData)
        {
            this.damageBox = damageBox;
            this.damageCauserVelocity = causerVelocity;
            this.ProjectileData = projectileData;
        }

        /// <summary>
        /// Leaves ProjectileData null and damageCauserVelocity at Vector3.zero; DamageBox uses this
        /// form and sets only CharacterPart.
        /// </summary>
        public DamageInfo(DamageBox damageBox)
        {
            this.damageBox = damageBox;
            
        }

        public DamageBox DamageBox
        {
            get
            {
                return damageBox;
            }
        }

        public virtual CharacterPart CharacterPart
        {
            get;
            set;
        }

        public virtual string BoneName
        {
            get;
            set;
        }

        public virtual ProjectileData ProjectileData
        {
            get;
            set;
        }

        public virtual Vector3 damageCauserVelocity
        {
            get;
            set;
        }
    }
}
