/// <summary>
/// 主场景角色栏里一项的类型
/// </summary>
public enum SelectItemType
{
    Character,
    Player
}
