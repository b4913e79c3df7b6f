/*
 * Serializable bundle of spawn X values, base and main player positions, horizontal movement
 * bounds, knock-up height limit and spawn Y offset, edited in the Inspector under the Header
 * labels shown.
 */
using UnityEngine;

[System.Serializable]
public class PointConfig // 角色的各项配置
{
    [Header("配置备注")]
    public string ConfigName;

    [Header("友军出生点X")]
    public float PlayerBornPointX;

    [Header("敌军出生点X")]
    public float EnemyBornPointX;

    [Header("友军老家位置")]
    public Vector3 PlayerBasePosition;

    [Header("敌军老家位置")]
    public Vector3 EnemyBasePosition;

    [Header("主角位置")]
    public Vector3 MainPlayerPosition;

    [Header("移动范围 X最小值")]
    public float MoveRange_X_Min;

    [Header("移动范围 X最大值")]
    public float MoveRange_X_Max;		

    [Header("击飞范围 Y最大值")]
    public float FlyRange_Y_Max;        

    [Header("角色出生Y值起始偏移量")]
    public float CharacterBornOffsetY;
}
