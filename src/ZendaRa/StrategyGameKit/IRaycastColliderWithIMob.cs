namespace ZendaRa.StrategyGameKit
{
	/// <summary>
	/// 属于某个单位的射线
	/// </summary>
	public interface IRaycastColliderWithIMob
	{
	}
}
