namespace LORVAREL.Core.Materials.Assignments
{
    /// <summary>
    /// Display returns an empty string for any type other than Arbeit and Besichtigung.
    /// </summary>
    public static class AuftragstypHelper
    {
        /// <summary>
        /// Gibt ein für Anwender verständliches Label des Auftragstyps zurück
        /// </summary>
        /// <param name="typ">Der zu überstzende Auftragstyp</param>
        /// <returns>Übersetzte Bezeichnung</returns>
        public static string Display(this Auftragstyp typ)
        {
            switch (typ)
            {
                case Auftragstyp.Arbeit:
                    return "Arbeit";
                case Auftragstyp.Besichtigung:
                    return "Besichtigung";
            }
            return "";
        }

        /// <summary>
        /// Each read creates a new array, so callers may change it without effect on others.
        /// </summary>
        public static string[] Besichtigungsarten
        {
            get
            {
                return new string[] { "Besichtigung", "Angebotserstellung" };
            }
        }
    }
}
