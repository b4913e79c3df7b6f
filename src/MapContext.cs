/*
 * UI context bound to the type UIManager returns for MapView.
 */
using ZendaRa;

public class MapContext:BaseContext
{
	public MapContext(): base(Singleton<UIManager>.Instance.GetUIType("MapView"))
	{

	}
}
