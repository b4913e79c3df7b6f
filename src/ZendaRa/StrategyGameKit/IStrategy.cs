namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 策略玩法里的单位
    /// </summary>
    public interface IStrategy
    {
    }
}
