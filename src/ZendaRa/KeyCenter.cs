/*
 * Shared PlayerPrefs key names; each constant's value is the same text as its name.
 */
namespace ZendaRa
{
    /// <summary>
    /// PlayerPrefs的键
    /// </summary>
    public static class KeyCenter
    {
        public const string FIRST_PURCHASE_IS_OVER = "FIRST_PURCHASE_IS_OVER";
        public const string FightCandidateConfigKey = "FightCandidateConfigKey";
    }
}
