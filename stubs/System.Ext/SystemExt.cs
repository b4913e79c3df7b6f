// Placeholder for the namespaces System.Ext.Generics.Object, System.Ext.Generics.Collections and
// System.Collections.Generic.Utils: the game only names them in `using` (BuyCoinView.cs, BuySlotView.cs,
// BuySlotContext.cs) and uses no type from them, so one empty type in each makes the namespace exist.
namespace System.Ext.Generics.Object
{
    public static class ObjectPlaceholder
    {
    }
}

namespace System.Ext.Generics.Collections
{
    public static class CollectionsPlaceholder
    {
    }
}

namespace System.Collections.Generic.Utils
{
    public static class UtilsPlaceholder
    {
    }
}
