/*
 * Holds the editable fields of a vacation request for one office and employee, and maps them to
 * and from a VacationData record. Clear restores defaults drawn from the office and employee and
 * drops the held record. Load fills the fields from a stored record of the same office and
 * employee, and CreateTable writes the fields into the held record or into a new one.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Vacation;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using System;
using IMitarbeiter = LORVAREL.Core.Materials.Employee.IMitarbeiter;

namespace LORVAREL.Core.Model
{
    public class VacationModel
    {
        /// <summary>
        /// Record loaded or last returned by CreateTable; it is null after Clear, so the next
        /// CreateTable starts a new record.
        /// </summary>
        private VacationData table = null;
        private readonly Standort office;
        public string DocumentID { get; set; }
        public string EmployerPhone { get; set; }
        public string EmployerDetails { get; set; }
        public IMitarbeiter Employee { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool IsPaid { get; set; }
        public int[] DayNumbers { get; set; }
        public string Notes { get; set; }
        public GPSTuple GPS { get; set; }
        public float Accuracy { get; set; }
        public DateTime SignTime { get; set; }

        public Sign Sign { get; set; } = new Sign();

        /// <summary>
        /// Clear runs at once and dereferences the office, the user and the user's home address, so
        /// none may be null.
        /// </summary>
        public VacationModel(Standort office, IMitarbeiter user)
        {
            this.office = office;
            this.Employee = user;
            Clear();
        }

        public void Clear()
        {
            // Document numbers join "VAC", the office short code, the employee number and three
            // random characters with '-'.
            DocumentID = string.Join("-", "VAC", office.Standortkürzel, Employee.Mitarbeiternummer.ToInt(), MiscHelper.GenerateShortRandom(MiscHelper.AlphaNumChars, 3));
            EmployerPhone = office.Telefon1;
            EmployerDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace, office.Standortname, office.Adresse.Straße, office.Adresse.Zusatz, office.Adresse.PLZOrt);
            Name = Employee.Name;
            Address = string.Join("\n", Employee.Wohnadresse.AllesLines);
            // Start, End and SignTime reset to tick 0, which is DateTime.MinValue.
            Start = new DateTime(0L);
            End = new DateTime(0L);
            DayNumbers = null;
            IsPaid = true;
            Notes = "";
            // Load always builds a GPSTuple from the stored coordinates, so this default lasts
            // only until a record is loaded.
            GPS = default(GPSTuple);
            Accuracy = 0.0f;
            SignTime = new DateTime(0L);
            Sign.Clear();
            table = null;
        }

        /// <summary>
        /// Office and user are checked before the table is held, so a rejected table is never
        /// written by CreateTable.
        /// </summary>
        public void Load(VacationData table)
        {
            if (table.Office != office.Standortnummer)
            {
                throw new ArgumentException("Office number from table does not match current office number");
            }
            if (table.User != Employee.Mitarbeiternummer.ToInt())
            {
                throw new ArgumentException("User number from table does not match current user number");
            }
            this.table = table;

            // Only the stored fields are copied; DayNumbers, the employer fields and Sign keep
            // their current values.
            DocumentID = table.DocumentID;
            Name = table.Name;
            Address = table.Address;
            Start = table.Start;
            End = table.End;
            IsPaid = table.IsPaid;
            Notes = table.Notes;
            GPS = new GPSTuple(table.Lat, table.Lon);
            Accuracy = table.Accuracy;
            SignTime = table.SignTime;
        }

        /// <summary>
        /// Repeated calls fill and return the same object, so saves after a Load update the loaded
        /// record instance.
        /// </summary>
        public VacationData CreateTable()
        {
            if (table == null)
            {
                table = new VacationData();
            }
            table.Office = office.Standortnummer;
            table.User = Employee.Mitarbeiternummer.ToInt();
            table.DocumentID = DocumentID;
            table.Name = Name;
            table.Address = Address;
            table.Start = Start;
            table.End = End;
            table.IsPaid = IsPaid;
            table.Notes = Notes;
            table.Lat = GPS.Lat;
            table.Lon = GPS.Lon;
            table.Accuracy = Accuracy;
            table.SignTime = SignTime;
            return table;
        }

    }
}
