/*
 * Turns each transform in RotateUnitList toward an aim angle and eases it there. Init sizes the
 * angle arrays and must run before FaceTarget or ReturnInitRotation. Those two methods only set
 * targetRotation. Update then moves lerpRotation halfway toward it each frame while the character
 * is alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZendaRa.StrategyGameKit;

[Serializable]
public class RotateUnit
{
    public Transform unit;
    public float initRotation;
}
//弓步
public class WaistRotator : MonoBehaviour
{
    public List<RotateUnit> RotateUnitList;

    [Header("弓度系数: 非抛物线投掷物给0,抛物线给0-1的值")]
    public float BlendFactor;

    Vector3 vector;
    float angle;
    float deltaTheta;
    float theta;

    [HideInInspector]
    public float[] targetRotation;
    [HideInInspector]
    public float[] lerpRotation;
    Character character;
    public void Init(Character character)
    {
        this.character = character;
        targetRotation = new float[RotateUnitList.Count];
        lerpRotation = new float[RotateUnitList.Count];
        for (int i = 0; i < RotateUnitList.Count; i++)
        {
            lerpRotation[i] = RotateUnitList[i].initRotation;
        }
        ReturnInitRotation();
    }

    //瞄准目标,参数是目标的位置
    public float FaceTarget(Vector3 targetPosition)
    {
        for (int i = 0; i < RotateUnitList.Count; i++)
        {
            // 仅考虑X轴和Y轴
            vector = (targetPosition - character.AimPoint).Abs(Axis.X).ResetZ();

            // 计算目标向量与水平方向之间的夹角
            angle = Vector3.Angle(new Vector3(vector.x, 0, vector.z), vector);

            // 如果目标位于下方，调整角度方向
            if (vector.y < 0)
            {
                angle = -angle;
            }

            // 计算目标角度与竖直方向之间的夹角的差值，差值越小，调整的角度越小
            deltaTheta = (90 - angle) * BlendFactor;

            // 调整角度
            theta = angle + deltaTheta;
            theta *= 1f;

            // Ground characters get the angle negated before the unit's initRotation is added.
            if (character.CharacterData.selfType == CharacterType.Ground)
            {
                targetRotation[i] = -theta + RotateUnitList[i].initRotation;
            }
            else
            {
                targetRotation[i] = theta + RotateUnitList[i].initRotation;
            }
        }
        // Returns BlendFactor unchanged.
        return BlendFactor;
    }
    //重置基础角度
    public void ReturnInitRotation()
    {
        for (int i = 0; i < RotateUnitList.Count; i++)
        {
            targetRotation[i] = RotateUnitList[i].initRotation;
        }
    }
    void Update()
    {
        if (character != null && !character.IsDead)
        {
            for (int i = 0; i < RotateUnitList.Count; i++)
            {
                // Closing half the gap each frame, a unit moving from 0 toward 40 reads 20, 30,
                // then 35, so the turning speed depends on frame rate. The angle is negated when
                // it is applied to z.
                lerpRotation[i] = Mathf.Lerp(lerpRotation[i], targetRotation[i], 0.5f);
                RotateUnitList[i].unit.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -lerpRotation[i]));
            }
        }
    }
}
