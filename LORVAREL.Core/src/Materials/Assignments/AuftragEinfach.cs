/*
 * Holds one order in list form, with every value set once by the constructor. Only Abgegeben and
 * Status have public setters; Arbeitsdatum reads the arbeitsdatum field.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using LORVAREL.Core.Materials.Customer;
    using LORVAREL.Core.Materials.Employee;
    using LORVAREL.Core.Values;
    using LORVAREL.Core.Values.Office;

    /// <summary>
    /// Einfacher Auftrag für Listen: Nummer, Typ, Datum, Kunde, Mitarbeiter und Status.
    /// </summary>
    public class AuftragEinfach : IAuftragEinfach
    {
        /// <summary>
        /// Protected so Auftrag can move the order.
        /// </summary>
        protected DateTime arbeitsdatum;

        public int Auftragsnummer { get; }
        public DateTime Arbeitsdatum => arbeitsdatum;
        public string Was { get; }
        public string Zusatz { get; }
        public IKundeEinfach Kunde { get; }
        public IMitarbeiterEinfach Mitarbeiter { get; }
        public ZeitPersonPair Abgegeben { get; set; }
        public Auftragsstatus Status { get; set; }
        /// <summary>
        /// Enum.ToString gives the member name, or the number for a value that has no member.
        /// </summary>
        public string StatusString => Status.ToString();
        public Auftragstyp Typ { get; }
        /// <summary>
        /// True exactly when OwningTourID holds a value; an order with a null tour ID stands alone.
        /// </summary>
        public bool IsTourPart => OwningTourID.HasValue;
        public int? OwningTourID { get; }
        public SubBusinessLine BusinessLine { get; }

        public AuftragEinfach(int auftragsnummer, Auftragstyp typ, DateTime arbeitsdatum, string was, string zusatz,
                      IKundeEinfach kunde, IMitarbeiterEinfach mitarbeiter, ZeitPersonPair abgegeben,
                      Auftragsstatus status, int? owningTourID, SubBusinessLine subBusinessLine)
        {
            Auftragsnummer = auftragsnummer;
            Typ = typ;
            // Sets the field, because the Arbeitsdatum property has no setter.
            this.arbeitsdatum = arbeitsdatum;
            Was = was;
            Zusatz = zusatz;
            Kunde = kunde;
            Mitarbeiter = mitarbeiter;
            Abgegeben = abgegeben;
            Status = status;
            OwningTourID = owningTourID;
            BusinessLine = subBusinessLine;
        }
    }
}
