/*
 * Assignment model interfaces layered by detail: IAuftragEinfach holds number, date, customer,
 * employee, status and type; IAuftrag adds end and issue times, travel costs, work minutes,
 * machines and a shift method; IAuftragDetailed adds extra tasks, address, phones, notes, tariff
 * and search. The file also declares a collision record and two packing list enums.
 */
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Assignments
{
	/// <summary>
	/// Every member is settable, unlike the read-only assignment views below.
	/// </summary>
	public interface IObjectAssignmentCollision
	{
		int Auftragsnummer { get; set; }
		DateTime Start { get; set; }
		DateTime Ende { get; set; }
		IMitarbeiterEinfach Mitarbeiter { get; set; }
		IKundeEinfach Kunde { get; set; }
	}

	public interface IAuftrag : IAuftragEinfach
	{
		DateTime Endzeit { get; }
		DateTime Erteilt { get; }
		Money Anfahrtskosten { get; }
		Money Anfahrtserstattung { get; }
		int Arbeitszeit { get; } // Min.
		/// <summary>
		/// Both are nullable, so a missing status change or send time is null.
		/// </summary>
		DateTime? Statusänderung { get; }
		DateTime? GesendetAm { get; }

		IReadOnlyCollection<int> MachineIDs { get; }
		IReadOnlyCollection<ManualInventoryMachinaObject> ManualMachines { get; }

		/// <summary>
		/// Zeit wird durch <see cref="Arbeitsdatum"/> und <see cref="ReadableZeit.AssignmentTime"/> definiert.
		/// </summary>
		void ShiftAssignment( DateTime start, DateTime end );
	}

	public enum PackingItemKind
	{
		Transaction,
		Tool,
		ManualTool,
	}

	public enum PackingListSelection
	{
		None, // Item is generated but not actively in the list, no item is red or green
		Green,
		Red
	}

	public interface IAuftragDetailed : IAuftrag, IAuftragEinfach
	{
		Zusatzposten[] ExtraTasks { get; }
		Values.Address.Adresse WorkingAddress { get; }
		Values.Telefonnummer TelephoneLandLine { get; }
		Values.Telefonnummer TelephoneMobile { get; }
		string TeamString { get; }
		string CustomerNotes { get; }
		string Notes { get; }
		string EmployeeNotes { get; }
		string EmployerNotes { get; }
		string Checklist { get; }
		Tariff Tariff { get; }

		bool IsMatch( string query );

		/// <summary>
		/// Flags is a plain settable int, not the Auftragsstatus flag enum.
		/// </summary>
		int Flags { get; set; }
	}

	public interface IAuftragEinfach
	{
		int Auftragsnummer { get; }
		DateTime Arbeitsdatum { get; }
		string Was { get; }
		string Zusatz { get; }
		IKundeEinfach Kunde { get; }
		IMitarbeiterEinfach Mitarbeiter { get; }
		ZeitPersonPair Abgegeben { get; set; }
		/// <summary>
		/// Status is settable and uses the Auftragsstatus flag enum, whose sent and billed values
		/// all contain the confirmed bit.
		/// </summary>
		Auftragsstatus Status { get; set; }
		string StatusString { get; }
		Auftragstyp Typ { get; }
		bool IsTourPart { get; }
		int? OwningTourID { get; }
		SubBusinessLine BusinessLine { get; }
	}
}
