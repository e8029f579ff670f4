/*
 * Holds the editable fields of a tree inspection report for one office, employee, assignment and
 * customer, and maps them to and from a TreeControlData record. Load checks the record's office
 * and assignment, and turns a finished record into an unfinished copy with a new document number
 * and an ID of 0. ToData writes the fields back into the held record or into a new one. Missing
 * optional values travel through the record as markers: 0,0 for no position, a vitality of 0 or
 * below, and -1 for each absent enum.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using static LORVAREL.Core.Values.Assignments.Tree;
using System;
using System.Text.RegularExpressions;
using IMitarbeiter = LORVAREL.Core.Materials.Employee.IMitarbeiter;

namespace LORVAREL.Core.Model
{
    public class TreeControlModel
    {
        public Standort Office { get; }
        public IMitarbeiterEinfach Employee { get; }
        public int AssignmentID { get; }
        public int Customer { get; }
        /// <summary>
        /// Holds the record loaded or last written by ToData; ToData reuses it, so later saves
        /// overwrite its fields.
        /// </summary>
        private TreeControlData data;
        /// <summary>
        /// Null when no record is held or the record's ID is 0, as happens after a finished record
        /// is loaded as a copy.
        /// </summary>
        public int? DataID => data is null || data.ID == 0 ? null : (int?) data.ID;

        public string DocumentID { get; set; }
        public string CustomerDetails { get; set; }
        public string EmployerDetails { get; set; }
        public string EmployerPhone { get; set; }
        /// <summary>
        /// ControlDate defaults to today and NextControl to one year later; Load overwrites both.
        /// </summary>
        public DateTime ControlDate { get; set; } = DateTime.Today;

        public string EmployeeName { get; set; }
        public string TreeLocation { get; set; }
        public GPSTuple? GPS { get; set; }

        public float Accuracy { get; set; }

        public string TreeCharacteristic { get; set; }
        public string TreeType { get; set; }
        public string TreeNumber { get; set; }
        public int? Vitality { get; set; }
        public MaturityPhase? MaturityPhase { get; set; }
        public SafetyExpectation? SafetyExpectation { get; set; }
        public string Crown { get; set; }
        public TrafficSafety? CrownSafety { get; set; }
        public string Trunk { get; set; }
        public TrafficSafety? TrunkSafety { get; set; }
        public string Root { get; set; }
        public TrafficSafety? RootSafety { get; set; }
        public string Inspection { get; set; }
        public string InspectionUrgency { get; set; }
        public string SafetyActions { get; set; }
        public string SafetyActionsUrgency { get; set; }
        public Health? Health { get; set; }
        public bool IsNextControlPlanned { get; set; }
        public DateTime NextControl { get; set; } = DateTime.Today.AddYears(1);
        public string Recommendations { get; set; }
        public DateTime SignTime { get; set; }

        public Sign Sign { get; set; } = new Sign();

        public TreeControlModel(Standort office, IMitarbeiterEinfach employee, int assignmentID, int customer)
        {
            Office = office;
            Employee = employee;
            AssignmentID = assignmentID;
            Customer = customer;
            // Document numbers start as "TC-", the assignment ID, '-' and three random characters;
            // Load appends a copy number to this form.
            DocumentID = $"TC-{assignmentID}-{MiscHelper.GenerateShortRandom(MiscHelper.AlphaNumChars, 3)}";
            EmployeeName = employee.Name;
            EmployerPhone = office.Telefon1;
            EmployerDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace,
                                                  office.Standortname, office.Adresse.Straße,
                                                  office.Adresse.Zusatz, office.Adresse.PLZOrt);
        }

        /// <summary>
        /// Takes the assignment ID and customer number from the assignment, and adds the customer's
        /// short name and the working address as customer details.
        /// </summary>
        public TreeControlModel(Standort office, IMitarbeiterEinfach employee, IAuftragDetailed assignment)
            : this(office, employee, assignment.Auftragsnummer, assignment.Kunde.Kundennummer.Number)
        {
            CustomerDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace,
                                                  assignment.Kunde.Name_Kurz, assignment.WorkingAddress.Straße,
                                                  assignment.WorkingAddress.Zusatz,
                                                  assignment.WorkingAddress.PLZOrt);
        }

        /// <summary>
        /// Load runs after the main constructor, so its office and assignment checks compare
        /// against the values passed here; the customer number is not compared.
        /// </summary>
        public TreeControlModel(Standort office, IMitarbeiterEinfach employee, int assignmentID, int customer, TreeControlData data)
            : this(office, employee, assignmentID, customer)
        {
            Load(data);
        }

        /// <summary>
        /// CustomerDetails, EmployerDetails and EmployerPhone from the record replace the values
        /// the constructor built from the office and assignment.
        /// </summary>
        public void Load(TreeControlData source)
        {
            _ = source ?? throw new ArgumentNullException("TreeControl source data is null");
            // Office and assignment are checked before the record is held, so a rejected record is
            // never written by ToData.
            if (source.Office != Office.Standortnummer)
            {
                throw new ArgumentException("Office number from table does not match current office number");
            }
            if (source.AssignmentID != AssignmentID)
            {
                throw new ArgumentException("Assignment ID from table does not match current assignment ID");
            }
            // The record object is held from here on, and the copy handling below changes its ID
            // and IsFinished directly.
            data = source;
            // A finished record is reopened as a copy. TC-15-AB3 does not match the pattern and
            // becomes TC-15-AB3-2, while TC-15-AB3-2 matches with copy number 2 and becomes
            // TC-15-AB3-3.
            if (data.IsFinished)
            {
                var match = Regex.Match(data.DocumentID, @"(TC-[0-9]+-[A-Z0-9]{3})-([0-9]+)");
                if (match?.Success ?? false)
                {
                    var nextCopy = int.Parse(match.Groups[2].Value) + 1;
                    DocumentID = $"{match.Groups[1].Value}-{nextCopy}";
                }
                else
                {
                    DocumentID = $"{data.DocumentID}-2";
                }
                // Clearing the ID makes DataID return null, and the held record is no longer
                // marked finished, so loading it again would keep its document number.
                data.ID = 0;
                data.IsFinished = false;
            }
            else
            {
                DocumentID = data.DocumentID;
            }
            CustomerDetails = data.CustomerDetails;
            EmployerDetails = data.EmployerDetails;
            EmployerPhone = data.EmployerPhone;
            ControlDate = data.ControlDate;
            EmployeeName = data.EmployeeName;
            TreeLocation = data.TreeLocation;
            // ToData stores 0,0 when there is no fix, so that position reloads as null.
            if (data.Lat == 0.0 && data.Lon == 0.0)
            {
                GPS = null;
            }
            else
            {
                GPS = new GPSTuple(data.Lat, data.Lon);
            }
            Accuracy = data.Accuracy;
            TreeCharacteristic = data.TreeCharacteristic;
            TreeType = data.TreeType;
            TreeNumber = data.TreeNumber;
            // Values of 0 or below load as null; ToData writes -1 for a null vitality.
            Vitality = data.Vitality <= 0 ? null : (int?) data.Vitality;
            // Each enum is read only when its stored number is not negative, so the -1 written by
            // ToData for a missing value reloads as null.
            if (data.MaturityPhaseInt >= 0)
            {
                MaturityPhase = data.MaturityPhase;
            }
            if (data.SafetyExpectationInt >= 0)
            {
                SafetyExpectation = data.SafetyExpectation;
            }
            Crown = data.Crown;
            if (data.CrownSafetyInt >= 0)
            {
                CrownSafety = data.CrownSafety;
            }
            Trunk = data.Trunk;
            if (data.TrunkSafetyInt >= 0)
            {
                TrunkSafety = data.TrunkSafety;
            }
            Root = data.Root;
            if (data.RootSafetyInt >= 0)
            {
                RootSafety = data.RootSafety;
            }
            Inspection = data.Inspection;
            InspectionUrgency = data.InspectionUrgency;
            SafetyActions = data.SafetyActions;
            SafetyActionsUrgency = data.SafetyActionsUrgency;
            if (data.HealthInt >= 0)
            {
                Health = data.Health;
            }
            IsNextControlPlanned = data.IsNextControlPlanned;
            NextControl = data.NextControl;
            Recommendations = data.Recommendations;
            SignTime = data.SignTime;
        }

        /// <summary>
        /// Copies the model fields into the held record, creating it when none is held, and returns
        /// that same object, so calling it twice updates one record.
        /// </summary>
        public TreeControlData ToData()
        {
            if (data == null)
            {
                data = new TreeControlData();
            }
            data.Office = Office.Standortnummer;
            data.User = Employee.Mitarbeiternummer.ToInt();
            data.AssignmentID = AssignmentID;
            data.Customer = Customer;
            data.CustomerDetails = CustomerDetails;
            data.EmployerDetails = EmployerDetails;
            data.EmployerPhone = EmployerPhone;
            data.DocumentID = DocumentID;
            data.ControlDate = ControlDate;
            data.EmployeeName = EmployeeName;
            data.TreeLocation = TreeLocation;
            data.Lat = GPS?.Lat ?? 0.0;
            data.Lon = GPS?.Lon ?? 0.0;
            // Accuracy is written as 0 when there is no position, whatever the Accuracy property
            // holds.
            data.Accuracy = GPS == null ? 0.0f : Accuracy;
            data.TreeCharacteristic = TreeCharacteristic;
            data.TreeType = TreeType;
            data.TreeNumber = TreeNumber;
            data.Vitality = Vitality ?? -1;
            // A present enum goes through its typed property, and an absent one is stored as -1 in
            // the matching Int field, which Load skips.
            if (MaturityPhase.HasValue)
            {
                data.MaturityPhase = MaturityPhase.Value;
            }
            else
            {
                data.MaturityPhaseInt = -1;
            }
            if (SafetyExpectation.HasValue)
            {
                data.SafetyExpectation = SafetyExpectation.Value;
            }
            else
            {
                data.SafetyExpectationInt = -1;
            }
            data.Crown = Crown;
            if (CrownSafety.HasValue)
            {
                data.CrownSafety = CrownSafety.Value;
            }
            else
            {
                data.CrownSafetyInt = -1;
            }
            data.Trunk = Trunk;
            if (TrunkSafety.HasValue)
            {
                data.TrunkSafety = TrunkSafety.Value;
            }
            else
            {
                data.TrunkSafetyInt = -1;
            }
            data.Root = Root;
            if (RootSafety.HasValue)
            {
                data.RootSafety = RootSafety.Value;
            }
            else
            {
                data.RootSafetyInt = -1;
            }

            data.Inspection = Inspection;
            data.InspectionUrgency = InspectionUrgency;
            data.SafetyActions = SafetyActions;
            data.SafetyActionsUrgency = SafetyActionsUrgency;
            if (Health.HasValue)
            {
                data.Health = Health.Value;
            }
            else
            {
                data.HealthInt = -1;
            }
            data.IsNextControlPlanned = IsNextControlPlanned;
            data.NextControl = NextControl;
            data.Recommendations = Recommendations;
            data.SignTime = SignTime;
            return data;
        }
    }
}
