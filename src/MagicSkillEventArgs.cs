/*
 * Event payload carrying a magic skill id and a position. The parameterless constructor leaves the
 * id null and the position zero.
 */
using System;
using UnityEngine;

public class MagicSkillEventArgs : EventArgs
{
    public MagicSkillEventArgs()
    {
    }
    public MagicSkillEventArgs(string skillId, Vector3 skillPosition)
    {
        this.skillId = skillId;
        this.skillPosition = skillPosition;
    }
    /// <summary>
    /// 魔法技能id
    /// </summary>
    public string skillId { get; set; }

    /// <summary>
    /// 魔法技能坐标
    /// </summary>
    public Vector3 skillPosition { get; set; }
}
