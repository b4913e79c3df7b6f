namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 可以受伤的物体
    /// </summary>
    public interface IHurtable
    {
    }
}
