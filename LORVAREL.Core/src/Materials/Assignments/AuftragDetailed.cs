/*
 * Extends the full assignment with the details of one job: extra tasks, work address, phone
 * numbers, team text, several note fields, checklist text and tariff. The constructor fixes all of
 * them and hands the remaining values to Auftrag; only Flags can be set later. IsMatch filters
 * assignments by a free-text search over the assignment number, the employee name and the customer
 * name.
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

    public class AuftragDetailed : Auftrag, IAuftragDetailed
    {
        public Zusatzposten[] ExtraTasks { get; }
        public Adresse WorkingAddress { get; }
        public Telefonnummer TelephoneLandLine { get; }
        public Telefonnummer TelephoneMobile { get; }
        public string TeamString { get; }
        public string CustomerNotes { get; }
        public string Notes { get; }
        public string EmployeeNotes { get; }
        public string EmployerNotes { get; }
        public string Checklist { get; }
        public Tariff Tariff { get; }

        public int Flags { get; set; }

        public AuftragDetailed(int auftragsnummer, Auftragstyp typ, DateTime arbeitsdatum, string was, IKundeEinfach kunde, IMitarbeiterEinfach mitarbeiter, ZeitPersonPair abgegeben, Auftragsstatus status, int? owningTourID, SubBusinessLine subBusinessLine, DateTime endzeit, DateTime ersteilt, string zusatz, Money anfahrtskosten, Money anfahrtserstattung, int arbeitszeit, DateTime? statusÄnderung, DateTime? gesendetAm, Zusatzposten[] extraTasks, Adresse workingAddress, Telefonnummer telephoneLandLine, Telefonnummer telephoneMobile, string teamString, string customerNotes, string employeeNotes, string employerNotes, string checklist, Tariff tariff, IReadOnlyCollection<int> machineIDs, IReadOnlyCollection<ManualInventoryMachinaObject> manualMachines) : base(auftragsnummer, typ, arbeitsdatum, was, kunde, mitarbeiter, abgegeben, status, owningTourID, subBusinessLine, endzeit, ersteilt, zusatz, anfahrtskosten, anfahrtserstattung, arbeitszeit, statusÄnderung, gesendetAm, machineIDs, manualMachines)
        {
            ExtraTasks = extraTasks;
            WorkingAddress = workingAddress;
            TelephoneLandLine = telephoneLandLine;
            TelephoneMobile = telephoneMobile;
            TeamString = teamString;
            CustomerNotes = customerNotes;
            // Notes takes the zusatz argument, which is the same value passed on to the base
            // constructor, not a separate parameter.
            Notes = zusatz;
            EmployeeNotes = employeeNotes;
            EmployerNotes = employerNotes;
            this.Checklist = checklist;
            Tariff = tariff;
        }

        /// <summary>
        /// Every space-separated word of the query must occur in at least one of the three fields,
        /// ignoring case, and different words may match different fields. Example: "4711 meier"
        /// matches number 47110 with an employee named Meier, but fails if neither name contains
        /// "meier".
        /// </summary>
        public bool IsMatch(string query)
        {
            // A null, empty or whitespace-only query matches everything.
            if (string.IsNullOrWhiteSpace(query))
            {
                return true;
            }

            query = query.ToLowerInvariant();
            // Only spaces separate words, and empty pieces are dropped, so "a  b" gives two words.
            var queryWords = query.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var word in queryWords)
            {
                if (!Auftragsnummer.ToString().ToLowerInvariant().Contains(word) &&
                   !Mitarbeiter.Name.ToLowerInvariant().Contains(word) &&
                   !Kunde.Name.FullName.ToLowerInvariant().Contains(word))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
