namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 场上的单位
    /// </summary>
    public interface IMob
    {
    }
}
