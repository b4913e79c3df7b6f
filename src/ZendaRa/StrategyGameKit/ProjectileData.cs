/*
 * Holds one projectile's settings and turns a start point and a target point into the launch angle
 * and speed it flies with. Both aim methods write their results into degree, and the parabola
 * method also writes speed, so they change this object in place and must run before those fields
 * are read for a shot.
 */
using System;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 投掷物配置。瞄准目标的弹道由ChangeDegreeAndRotation（直线）和ChangeSpeedAndDegree（抛物线）
    /// 算出，结果直接写回degree和speed。
    /// </summary>
    [Serializable]
    public class ProjectileData
    {
        public string id;
        public string resourcePath = "-1";
        public string damageBoxs;
        public string toneId = "-1";
        /// <summary>
        /// Launch speed. The straight-line branch of ChangeSpeedAndDegree reads it, and the gravity
        /// branch replaces it.
        /// </summary>
        public float speed;
        public float degree;
        public float distance;
        public float delayTime;
        /// <summary>
        /// Multiplies Physics2D.gravity.y. At zero or below, ChangeSpeedAndDegree aims in a
        /// straight line at the current speed.
        /// </summary>
        public float gravityScale;
        public float rotationSpeed;
        public float parentShift;
        public float parentShiftTime;
        public float particleLayerFactor;
        public bool bombTouchGround;
        public bool groundRemain;
        public Vector2 particleOffset;
        public Vector3 projectileOffset;
        public Vector2 projectileBoxSize;
        public BoxType boxType;
        public PathType pathType;
        public RotateType rotateType;
        public PassThroughType passThroughType;
        public AttackTeamType attackTeamType;
        public AttackTargetType attackTargetType;

        /// <summary>
        /// 直线瞄准：degree设为从起点指向目标的角度（度）
        /// </summary>
        public void ChangeDegreeAndRotation(Vector3 startPosition, Vector3 targetPosition)
        {
            // Atan2 also handles a vertical aim. A target at (-1, 1) from the start gives 135, and
            // results stay within -180..180.
            degree = (float)Math.Atan2(targetPosition.y - startPosition.y, targetPosition.x - startPosition.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// 抛物线瞄准：按重力(Physics2D.gravity * gravityScale)算出正好落到目标点的初速度。
        /// 弧顶比起点、终点中较高的一个再高 factor * 水平距离。
        /// 发射时朝左的投掷物速度整体取反，所以目标在左边时degree存的是反方向的角度。
        /// </summary>
        public void ChangeSpeedAndDegree(Vector3 startPosition, Vector3 targetPosition, float factor)
        {
            float dx = targetPosition.x - startPosition.x;
            float dy = targetPosition.y - startPosition.y;
            float g = -Physics2D.gravity.y * gravityScale;
            float vx;
            float vy;
            if (g <= 0)
            {
                // 没有重力就走直线，速度不变
                float length = Mathf.Sqrt(dx * dx + dy * dy);
                // Start and target are the same point, so there is no direction and speed and
                // degree keep their old values.
                if (length <= 0)
                {
                    return;
                }
                vx = dx / length * speed;
                vy = dy / length * speed;
            }
            else
            {
                // Apex height above the start, traced with g 10, dx 4, dy 0 and factor 0.5: height
                // 2, vy 6.32, 0.632 s up, 0.632 s down, vx 3.16, speed 7.07, degree 63.4.
                float height = Mathf.Max(dy, 0) + factor * Mathf.Abs(dx);
                height = Mathf.Max(height, 0.01f);
                vy = Mathf.Sqrt(2 * g * height);
                float timeUp = vy / g;
                float timeDown = Mathf.Sqrt(2 * (height - dy) / g);
                vx = dx / (timeUp + timeDown);
                speed = Mathf.Sqrt(vx * vx + vy * vy);
            }
            // With dx set to -4 in that example, vx is -3.16 and the reversed vector gives a
            // degree of -63.4.
            if (vx >= 0)
            {
                degree = (float)Math.Atan2(vy, vx) * Mathf.Rad2Deg;
            }
            else
            {
                degree = (float)Math.Atan2(-vy, -vx) * Mathf.Rad2Deg;
            }
        }
    }
}
