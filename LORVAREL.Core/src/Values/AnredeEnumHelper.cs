namespace LORVAREL.Core.Values
{
    public static class AnredeEnumHelper
    {
        /// <summary>
        /// Parses a string to the anrede enum value. Currently only German is supported.
        /// </summary>
        /// <param name="str">The anrede string to convert.</param>
        /// <returns>The AnredeEnum value representation of the string.
        /// If the string cannot be mapped, AnredeEnum.Keine is returned.</returns>
        public static AnredeEnum Parse(string str)
        {
            switch (str)
            {
                case "Herr": return AnredeEnum.Herr;
                case "Frau": return AnredeEnum.Frau;
                case "Familie": return AnredeEnum.Familie;
                // Matching is exact and case-sensitive; null, "herr" or " Herr" all map to Keine.
                default: return AnredeEnum.Keine;
            }
        }

        /// <summary>
        /// Bestimmt den nominativen Text für die aktuelle Anrede.
        /// Beispiel:Familie Mustermann
        /// </summary>
        /// <param name="s"></param>
        public static string Nominative(this AnredeEnum s)
        {
            switch (s)
            {
                case AnredeEnum.Familie:
                    return "Familie";
                case AnredeEnum.Herr:
                    return "Herr";
                case AnredeEnum.Frau:
                    return "Frau";
                case AnredeEnum.Keine:
                default:
                    return "";
            }
        }

        /// <summary>
        /// Gibt die Anrede im Genitiv für die aktuelle Anrede zurück.
        /// Beispiel: Einladung an: Familie Mustermann
        /// </summary>
        public static string Genitive(this AnredeEnum anrede)
        {
            switch (anrede)
            {
                case AnredeEnum.Keine:
                    return "";
                case AnredeEnum.Herr:
                    // Only Herr changes form in the genitive/dative address ("Herrn"); Frau and
                    // Familie stay unchanged.
                    return "Herrn";
                case AnredeEnum.Frau:
                    return "Frau";
                case AnredeEnum.Familie:
                    return "Familie";
                default:
                    return "";
            }
        }
    }
}
