/*
 * Fully settable implementation of the detailed assignment interface that can be created empty and
 * filled field by field, as BlankSubAssignment does. It holds its own copy of every value instead
 * of inheriting from Auftrag and takes its employee from a BlankEmployee. It refuses the
 * operations it cannot serve: shifting the time span and reading the machine collections both
 * throw NotSupportedException.
 */
namespace LORVAREL.Core.Materials.Assignments
{
    using System;
    using System.Collections.Generic;
    using LORVAREL.Core.Materials.Customer;
    using LORVAREL.Core.Materials.Employee;
    using LORVAREL.Core.Materials.Inventory;
    using LORVAREL.Core.Materials.Office;
    using LORVAREL.Core.Values;
    using LORVAREL.Core.Values.Address;
    using LORVAREL.Core.Values.Employee;
    using LORVAREL.Core.Values.Office;

    public class AuftragOffline : IAuftragDetailed
    {
        public Zusatzposten[] ExtraTasks { get; set; }
        public Adresse WorkingAddress { get; set; }
        public Telefonnummer TelephoneLandLine { get; set; }
        public Telefonnummer TelephoneMobile { get; set; }
        public string TeamString { get; set; }
        public string CustomerNotes { get; set; }
        public string Notes { get; set; }
        public string EmployeeNotes { get; set; }
        public string EmployerNotes { get; set; }
        public string Checklist { get; set; }
        public Tariff Tariff { get; set; }
        public DateTime Endzeit { get; set; }
        public DateTime Erteilt { get; set; }
        public Money Anfahrtskosten { get; set; }
        public Money Anfahrtserstattung { get; set; }
        public int Arbeitszeit { get; set; }
        public DateTime? Statusänderung { get; set; }
        public DateTime? GesendetAm { get; set; }
        public int Auftragsnummer { get; set; }
        public DateTime Arbeitsdatum { get; set; }
        public string Was { get; set; }
        public string Zusatz { get; set; }
        public IKundeEinfach Kunde { get; set; }
        /// <summary>
        /// There is no setter: the employee is read through Employee, so replacing Employee changes
        /// what Mitarbeiter returns.
        /// </summary>
        public IMitarbeiterEinfach Mitarbeiter => Employee;
        public ZeitPersonPair Abgegeben { get; set; }
        public Auftragsstatus Status { get; set; }
        public string StatusString { get; set; }
        public Auftragstyp Typ { get; set; }
        public bool IsTourPart { get; set; }
        public int? OwningTourID { get; set; }
        public SubBusinessLine BusinessLine { get; set; }

        public int Flags { get; set; }

        /// <summary>
        /// Starts as a new BlankEmployee, so Mitarbeiter is not null on a fresh object.
        /// </summary>
        public BlankEmployee Employee { get; set; } = new BlankEmployee();

        public void ShiftAssignment(DateTime start, DateTime end)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike the detailed class, this does not split the query into words. The whole string
        /// must appear in the number, the employee name or the customer's full name, and a match in
        /// any one field returns true.
        /// </summary>
        public bool IsMatch(string query)
        {
            if (Auftragsnummer.ToString().ToLowerInvariant().Contains(query) ||
                   Mitarbeiter.Name.ToLowerInvariant().Contains(query) ||
                   Kunde.Name.FullName.ToLowerInvariant().Contains(query))
            {
                return true;
            }

            return false;
        }

        #region not-implementing

        /// <summary>
        /// Code that handles this type through the interface must not read these two properties.
        /// </summary>
        public IReadOnlyCollection<int> MachineIDs => throw new NotSupportedException();

        public IReadOnlyCollection<ManualInventoryMachinaObject> ManualMachines => throw new NotSupportedException();
        #endregion
    }
}
