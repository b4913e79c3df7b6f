namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 本游戏的单位
    /// </summary>
    public interface IWiardGame
    {
    }
}
