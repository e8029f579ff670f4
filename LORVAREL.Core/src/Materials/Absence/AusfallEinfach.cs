using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values;
using System;

namespace LORVAREL.Core.Materials.Absence
{
    /// <summary>
    /// Stellt die Basis einen Mitarbeiterausfalls mit den entsprechenden von der Zeitraum API benötigten Informationen dar.
    /// </summary>
    /// <remarks>Ausfälle haben ein vergleichsweise aufgeblähtes Zustandssystem. Ursprünglich stand "offen", "bestätigt"
    /// und "abgelehnt" zur Verfügung, welches dann um "entschädigt", "datev-Wechsel fehlgeschlagen" und "Durchgeführt",
    /// sowie ein Krankheitssystem ergänzt wurde. Da diese Stati aber verschiedene Bereiche betreffen, werden jetzt nur noch
    /// die ursprünglichen "offen", "bestätigt" und abgelehnt" zum Status geführt. Der Status <see cref="Ausfallstatus.Bestätigt"/>
    /// sagt allerdings nichts darüber aus ob und wann ein Ausfall entschädigt oder nach Datev transferiert wurde.</remarks>
    public class AusfallEinfach
    {
#pragma warning disable 1591 // Kommentar für öffentliche Datentypen oder Member wird nicht verlangt.
#pragma warning disable 1570 // Kommentar mit Tag nicht zulässig.
#pragma warning disable 1572 // XML-Kommentarparam
#pragma warning disable 1573 // XML-Kommentarparam
        /// <summary>
        /// Gibt den Mitarbeiter an auf den sich das Objekt bezieht.
        /// </summary>
        public IMitarbeiterEinfach Mitarbeiter { get; protected set; }

        /// <summary>
        /// Gibt den Zeitraum an in welchen diese Abwesenheit fällt.
        /// </summary>
        public Zeitraum Zeitraum { get; protected set; }

        /// <summary>
        /// Gibt an ob der Ausfall angenommen, abgelehnt wurde. Noch nicht bearbeitet Ausfälle sind "offen".
        /// </summary>
        public Ausfallstatus Status { get; protected set; }

        /// <summary>
        /// Zeitraum is not checked and may be null.
        /// </summary>
        public AusfallEinfach(IMitarbeiterEinfach mitarbeiter, Zeitraum zeitraum,
            Ausfallstatus status)
        {
            if (status == null){ throw new ArgumentNullException("status", "Es muss ein Status angegeben werden."); }
            if (mitarbeiter == null){ throw new ArgumentNullException("mitarbeiter", "Der Mitarbeiter darf nicht Null sein."); }

            Mitarbeiter = mitarbeiter;
            Zeitraum = zeitraum;
            Status = status;
        }

        /// <summary>
        /// Klasse modelliert die Statusse von Ausfällen und gewährt rudimentäre Konversionsmöglichkeiten.
        /// Implementiert auch Comparable und die entsprechenden Interfaces IComparable zum bestimmen der Sortierfolge und IEquatable zum prüfen der gleichheit nach Referenz.
        /// </summary>
        public sealed class Ausfallstatus : IEquatable<Ausfallstatus>, IComparable<Ausfallstatus>
        {
            /// <summary>
            /// Gibt den Status für noch nicht bearbeitet, offen, an (Validierung eingeleitet).
            /// </summary>
            public static readonly Ausfallstatus Offen = new Ausfallstatus() { Bezeichnung = "Offen", Datenbankstring = "" };
            /// <summary>
            /// Gibt an ob der Ausfall angenommen (genehmigt) wurde.
            /// </summary>
            public static readonly Ausfallstatus Bestätigt = new Ausfallstatus() { Bezeichnung = "Bestätigt", Datenbankstring = "bestätigt" };
            /// <summary>
            /// Gibt an ob der Ausfall abgelehnt wurde.
            /// </summary>
            public static readonly Ausfallstatus Abgelehnt = new Ausfallstatus() { Bezeichnung = "Abgelehnt", Datenbankstring = "abgelehnt" };
            /// <summary>
            /// The order of this array defines the sort order in CompareTo: Offen, then Bestätigt,
            /// then Abgelehnt.
            /// </summary>
            private static readonly Ausfallstatus[] Alle = { Offen, Bestätigt, Abgelehnt };

            /// <summary>
            /// Gibt eine Bezeichnung (zur Anzeige) für diesen Ausfallstatus.
            /// </summary>
            public string Bezeichnung { get; private set; }
            /// <summary>
            /// Gibt die Zuordnung an um aus der Datenbank geladenen Ausfalltypen mit diesem Wert zu ersetzen.
            /// </summary>
            public string Datenbankstring { get; private set; }


            /// <summary>
            /// Gibt anhand des Datenbankstrings die zugehörige Instanz zurück.
            /// </summary>
            /// <param name="status">Datenbankstring</param>
            /// <returns>Objektinstanz oder Standardwert "Offen" falls kein Treffer gefunden wird.</returns>
            public static Ausfallstatus FromString(string status)
            {
                // The comparison ignores case. A string with no match gives Offen.
                foreach (Ausfallstatus s in Alle) { if (s.Datenbankstring.ToLower() == status.ToLower()) { return s; } }
                return Ausfallstatus.Offen;
            }

#pragma warning disable 1591 // Kommentar für öffentliche Datentypen oder Member wird nicht verlangt.
#pragma warning restore 1591 // Kommentar für öffentliche Datentypen oder Member wird nicht verlangt.
#pragma warning restore 1570 // Kommentar mit Tag nicht zulässig.
#pragma warning restore 1572 // XML-Kommentarparam
#pragma warning restore 1573 // XML-Kommentarparam
            /// <summary>
            /// The constructor is private, so the three static fields are the only instances that
            /// exist.
            /// </summary>
            private Ausfallstatus() { }

            /// <summary>
            /// Liefert die Bezeichnung.
            /// </summary>
            /// <returns>Bezeichnung.</returns>
            public override string ToString() { return Bezeichnung; }

            public override bool Equals(object obj) { return Equals(obj as Ausfallstatus); }
            public override int GetHashCode() { return base.GetHashCode(); }
            /// <summary>
            /// Only the three shared instances exist, so equality by reference is equality by
            /// status.
            /// </summary>
            public bool Equals(Ausfallstatus other) { return this == other; }
            /// <summary>
            /// Compares positions in Alle. A null other sorts before every status.
            /// </summary>
            public int CompareTo(Ausfallstatus other) { if (other == null) { return 1; } return Array.IndexOf(Alle, this).CompareTo(Array.IndexOf(Alle, other)); }
        }
    }
}
