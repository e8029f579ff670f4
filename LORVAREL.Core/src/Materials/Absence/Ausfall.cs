using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using System;

namespace LORVAREL.Core.Materials.Absence
{
    /// <summary>
    /// Stellt einen Mitarbeiterausfall mit den entsprechenden Informationen dar.
    /// </summary>
    /// <remarks>Ausfälle haben ein vergleichsweise aufgeblähtes Zustandssystem. Ursprünglich stand "offen", "bestätigt"
    /// und "abgelehnt" zur Verfügung, welches dann um "entschädigt", "datev-Wechsel fehlgeschlagen" und "Durchgeführt",
    /// sowie ein Krankheitssystem ergänzt wurde. Da diese Stati aber verschiedene Bereiche betreffen, werden jetzt nur noch
    /// die ursprünglichen "offen", "bestätigt" und abgelehnt" zum Status geführt. Der Status <see cref="AusfallEinfach.Ausfallstatus.Bestätigt"/>
    /// sagt allerdings nichts darüber aus ob und wann ein Ausfall entschädigt oder nach Datev transferiert wurde.
    /// Daher wurden die entsprechenden Zeitstempler mit Benutzerketten ergänzt, welche im Modell als <see cref="ZeitPersonPair"/>-Instanzen
    /// zur Verfügung stehen.</remarks>
    public class Ausfall : AusfallEinfach
    {
#pragma warning disable 1591 // Kommentar für öffentliche Datentypen oder Member wird nicht verlangt.
#pragma warning disable 1570 // Kommentar mit Tag nicht zulässig.
#pragma warning disable 1572 // XML-Kommentarparam
#pragma warning disable 1573 // XML-Kommentarparam
        /// <summary>
        /// Gibt die interne referenzielle ID des Ausfalls an.
        /// </summary>
        public int ID { get; private set; }
#pragma warning disable 1591 // Kommentar für öffentliche Datentypen oder Member wird nicht verlangt.
#pragma warning restore 1591 // Kommentar für öffentliche Datentypen oder Member wird nicht verlangt.
#pragma warning restore 1570 // Kommentar mit Tag nicht zulässig.
#pragma warning restore 1572 // XML-Kommentarparam
#pragma warning restore 1573 // XML-Kommentarparam

        /// <summary>
        /// Gibt den Grund für den Ausfall an.
        /// </summary>
        public string Grund { get; private set; }


        /// <summary>
        /// Gibt die Zeit und generell die mitarbeiterbezogenen Daten an wann der Ausfall von diesem gemeldet wurde (Wann der Anruf der Krankmeldung erfolgte).
        /// </summary>
        public DateTime GemeldetAm { get; private set; }

        /// <summary>
        /// Gibt die Bearbeitung des Ausfalls an (wer wann welchen Status angegeben hat).
        /// </summary>
        public ZeitPersonPair Bearbeitet { get; private set; }

        /// <summary>
        /// Gibt an, ob der Ausfall bereits bearbeitet wurde (außerhalb von Neuanlage).
        /// </summary>
        public bool IstBearbeitet { get { return Bearbeitet != ZeitPersonPair.NichtAusgeführt; } }

        /// <summary>
        /// The base constructor runs first and already rejects a null status or employee. Of the
        /// checks here, only the ones for grund and bearbeitet are reached.
        /// </summary>
        public Ausfall(int id, IMitarbeiterEinfach mitarbeiter, Zeitraum zeitraum, string grund, DateTime gemeldet,
            Ausfallstatus status, ZeitPersonPair bearbeitet) : base(mitarbeiter, zeitraum, status)
        {
            if (grund == null) { throw new ArgumentNullException("grund", "Der Grund darf nicht Null sein."); }
            if (status == null) { throw new ArgumentNullException("status", "Es muss ein Status angegeben werden."); }
            // An absence that has not been handled yet must pass ZeitPersonPair.NichtAusgeführt
            // here, not null.
            if (bearbeitet == null) { throw new ArgumentNullException("bearbeitet"
                , "bearbeitet darf nicht NUll sein (wenn noch nicht bearbietet ZeitPersonPair.NichtAusgeführt verwenden)."); }
            if (mitarbeiter == null) { throw new ArgumentNullException("mitarbeiter", "Der Mitarbeiter darf nicht Null sein."); }

            ID = id;
            Grund = grund;
            GemeldetAm = gemeldet;
            Bearbeitet = bearbeitet;
        }

        /// <summary>
        /// Setzt den Status des Ausfalls im lokalen Objekt.
        /// </summary>
        /// <param name="status">Neuer Status.</param>
        /// <param name="bearbeitet">Bearbeitet-Objekt (ZeitPersonPaar). Nicht angeben um die Bearbeitung zu löschen.</param>
        /// <remarks>Keine Aktualisierung am Server. Nur lokal am Objekt. Wo möglich AbstractAppModel.SetAusfallStatus nutzen.</remarks>
        public void SetStatus(Ausfallstatus status, ZeitPersonPair bearbeitet)
        {
            if (status == null) { throw new ArgumentNullException("status", "Der neue Status darf nicht leer sein."); }
            // Setting a status always needs a real editor. NichtAusgeführt is rejected, so this
            // method cannot reset an absence to "not handled".
            if (bearbeitet == null || bearbeitet == ZeitPersonPair.NichtAusgeführt) { throw new ArgumentNullException("bearbeitet", "Beim setzen des Status muss der Ausführende gesetzt sein."); }
            Status = status;
            Bearbeitet = bearbeitet;
        }
    }
}
