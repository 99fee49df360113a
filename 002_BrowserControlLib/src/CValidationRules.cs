namespace BrowserControlLib
{
    /// <summary>
    /// '|' and ';' separate the fields of the search filters, so search text must not hold them.
    /// </summary>
    public static class CValidationRules
    {
        private static readonly char[] sm_illegalSearchChars = { '|', ';' };

        public static bool ContainsIllegalCharactersForSearchParams(string text)
        {
            return text.IndexOfAny(sm_illegalSearchChars) >= 0;
        }
    }
}
