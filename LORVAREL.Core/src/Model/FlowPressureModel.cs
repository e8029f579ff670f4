/*
 * Holds the editable contents of one flow pressure record for an office, employee and assignment,
 * and converts it to and from the storable FlowPressureData. The constructors fill header fields
 * from the office and employee, plus date, customer number and working address when an assignment
 * object is given, and preset fifteen measurement slots with -1. Load copies a stored record over
 * these fields after checking its office and keeps that record, so a later ToData writes into the
 * same instance. Measurements are stored as invariant-culture text: pairs separated by spaces,
 * values by commas.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LORVAREL.Core.Model
{
	public class FlowPressureModel
	{
		public Standort Office
		{
			get;
		}

		public IAuftragDetailed Assignment
		{
			get;
		}

		public int AssignmentID
		{
			get;
			set;
		}
		public int User
		{
			get;
			set;
		}
		private FlowPressureData data;

		/// <summary>
		/// Null until Load or ToData has attached a record.
		/// </summary>
		public int? DataID => data?.ID;

		public string DocumentID
		{
			get;
			set;
		}
		public int CustomerNumber
		{
			get;
			set;
		}
		public DateTime Date
		{
			get;
			set;
		}
		public string CustomerDetails
		{
			get;
			set;
		}
		public string EmployerDetails
		{
			get;
			set;
		}
		public string EmployerPhone
		{
			get;
			set;
		}	   
		public string EmployeeName
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}
		public string FreeUnit
		{
			get;
			set;
		}
		public string SteppedUnit
		{
			get;
			set;
		}
		public string[] UnitArray
		{
			get;
			set;
		}
		public List<Tuple<float, float>> FreeMeasure
		{
			get;
			set;
		} = new List<Tuple<float, float>>();
		public List<float> SteppedMeasure
		{
			get;
			set;
		} = new List<float>();
		public GPSTuple GPS
		{
			get;
			set;
		}
		public float Accuracy
		{
			get;
			set;
		}
		public Sign EmployeeSign
		{
			get;
			set;
		} = new Sign();
		public DateTime EmployeeSignTime
		{
			get;
			set;
		}
		public Sign CustomerSign
		{
			get;
			set;
		} = new Sign();

		public DateTime CustomerSignTime
		{
			get;
			set;
		}
		public SignState CustomerSignState
		{
			get;
			set;
		}
		public FlowPressureModel(Standort office, IMitarbeiterEinfach employee, int assignmentID)
		{
			Office = office;
			AssignmentID = assignmentID;
			// Assignment 4711 gives "FP-4711-" followed by three random characters from
			// MiscHelper.AlphaNumChars; Load replaces it with the stored ID.
			DocumentID = $"FP-{assignmentID}-{MiscHelper.GenerateShortRandom(MiscHelper.AlphaNumChars, 3)}";

			AssignmentID = assignmentID;
			User = (int)employee.Mitarbeiternummer;
			EmployeeName = employee.Name;

			EmployerPhone = office.Telefon1;
			// Only non-blank parts are joined, so a missing address supplement leaves no empty
			// line.
			EmployerDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace, 
				office.Brand, office.Firmenname, office.Adresse.Straße, office.Adresse.Zusatz, office.Adresse.PLZOrt);

			// Fifteen slots with -1 marking an unfilled value; only the first free pair starts at
			// (0, -1).
			for (int i = 0; i < 15; i++)
			{
				SteppedMeasure.Add(-1);
				FreeMeasure.Add(Tuple.Create(i == 0 ? 0f : -1f, (float)-1));
			}
		}

		/// <summary>
		/// Chains to the ID constructor with the assignment number, then adds assignment fields;
		/// with the other constructors Assignment stays null.
		/// </summary>
		public FlowPressureModel(Standort office, IMitarbeiterEinfach employee, IAuftragDetailed assignment) : this(office, employee, assignment.Auftragsnummer)
		{
			Assignment = assignment;

			Date = assignment.Arbeitsdatum;
			CustomerNumber = assignment.Kunde.Kundennummer.Number;
			CustomerDetails = StringHelper.JoinIf("\n", StringHelper.IsNotNullOrWhiteSpace, assignment.WorkingAddress.Straße, assignment.WorkingAddress.Zusatz, assignment.WorkingAddress.PLZOrt);
		}

		/// <summary>
		/// Builds the defaults first, then overwrites them from the stored record.
		/// </summary>
		public FlowPressureModel(Standort office, IMitarbeiterEinfach employee, int assignmentID, FlowPressureData table) : this(office, employee, assignmentID)
		{
			Load(table);
		}

		public void Load(FlowPressureData data)
		{
			// Loading a record from another office throws rather than mixing offices, before the
			// record is held.
			if (data.OfficeNumber != Office.Standortnummer) throw new ArgumentException("Office number from table does not match current office number");
			// Keeping the instance lets ToData update it instead of creating a new record, so
			// DataID stays the same.
			this.data = data;

			User = data.User;
			DocumentID = data.DocumentID;
			AssignmentID = data.AssignmentID;
			CustomerNumber = data.CustomerNumber;
			Date = data.Date;

			CustomerDetails = data.CustomerDetails;
			EmployerDetails = data.EmployerDetails;
			EmployerPhone = data.EmployerPhone;
			EmployeeName = data.EmployeeName;

			Description = data.Description;

			// "0,-1 2.5,3" gives (0, -1) and (2.5, 3); invariant culture keeps '.' as the decimal
			// point. An entry without a comma throws, and fields already assigned above keep their
			// new values.
			FreeMeasure = data.FreeMeasure.Split(' ').Select(x => x.Split(',')).Select(x => Tuple.Create(float.Parse(x[0], CultureInfo.InvariantCulture), float.Parse(x[1], CultureInfo.InvariantCulture))).ToList();
			// "-1,2.5" gives [-1, 2.5]; the list length follows the stored text, not the fifteen
			// preset slots.
			SteppedMeasure = data.SteppedMeasure.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToList();

			GPS = new GPSTuple(data.Lat, data.Lon);
			Accuracy = data.Accuracy;

			EmployeeSignTime = data.EmployeeSignTime;

			CustomerSignTime = data.CustomerSignTime;
			CustomerSignState = data.CustomerSignState;
		}

		public FlowPressureData ToData()
		{
			// Reuses the attached record or creates one, which then stays attached for later
			// calls.
			data ??= new FlowPressureData();
			// Both office fields and both employee fields receive the same value.
			data.OfficeNumber = data.Office = Office.Standortnummer;
			data.EmployeeNumber = data.User = User;
			data.CustomerNumber = CustomerNumber;
			data.AssignmentID = AssignmentID;

			data.DocumentID = DocumentID;
			data.Date = Date;

			data.CustomerDetails = CustomerDetails;
			data.EmployerDetails = EmployerDetails;
			data.EmployerPhone = EmployerPhone;
			data.EmployeeName = EmployeeName;

			data.Description = Description;

			// Writes pairs as "x,y" joined by spaces and stepped values joined by commas, in
			// invariant culture, matching what Load parses.
			data.FreeMeasure = string.Join(" ", FreeMeasure.Select(x => $"{x.Item1.ToString(CultureInfo.InvariantCulture)},{x.Item2.ToString(CultureInfo.InvariantCulture)}"));
			data.SteppedMeasure = string.Join(",", SteppedMeasure.Select(x => x.ToString(CultureInfo.InvariantCulture)));
			
			data.Lat = GPS.Lat;
			data.Lon = GPS.Lon;
			data.Accuracy = Accuracy;

			data.EmployeeSignTime = EmployeeSignTime;

			data.CustomerSignTime = CustomerSignTime;
			data.CustomerSignState = CustomerSignState;

			return data;
		}
	}
}
