/*
 * Employee interfaces: IMitarbeiterEinfach carries number, formatted number, inactive flag and
 * names; IMitarbeiter adds a database id, salutation, rank, rights, pay class periods, points
 * account, home address, location, phone and mail, dates, finished assignments, status, tariff,
 * bank, tax and insurance data and a login name.
 */
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using System;

namespace LORVAREL.Core.Materials.Employee
{
	/// <summary>
	/// Dieses Interface wird von allen Datensätzen implementiert, die Mitarbeiter repräsentieren. 
	/// Durch das Casten auf üblicherweise einfachere andere Klassen/Interfaces können 
	/// speichersparendere Strukturen zu tragen kommen.
	/// </summary>
	public interface IMitarbeiterEinfach : IPerson, IEquatable<IMitarbeiterEinfach>
	{
		Mitarbeiternummer Mitarbeiternummer { get; }
		string MitarbeiternummerFormat { get; }
		bool Inaktiv { get; }

		string Vorname { get; }
		string Nachname { get; }
		string Name { get; }
		string Name_Getrennt { get; }
	}

	/// <summary>
	/// Equality is declared twice, against IMitarbeiter here and against IMitarbeiterEinfach
	/// through the base, so implementers supply both Equals overloads.
	/// </summary>
	public interface IMitarbeiter : IMitarbeiterEinfach, IEquatable<IMitarbeiter>
	{
		/// <summary>
		/// The int ID is a separate value from Mitarbeiternummer.
		/// </summary>
		int ID { get; }

		AnredeEnum Anrede { get; }

		// -------------------- Mitarbeiterinformationen ------------------- //

		string Jobbezeichnung { get; }
		UserRank Rang { get; }

		BenutzerRechte Rechte { get; }

		LohndatenListe LohnklassenZeiträume { get; }
		Punktekonto PunkteKonto { get; }

		// --------------------- Adresse --------------------- //

		Adresse Wohnadresse { get; }
		/// <summary>
		/// A flag that is stored next to the home address.
		/// </summary>
		bool WohnadresseFreigeben { get; }

		Standort Standort { get; }

		// ---------------- Telefon und E-Mail -------------- //

		string Telefon { get; } // private
		string Telefon2 { get; } // private
		string Mobil { get; } // Dienst
		string Mobil_SMS { get; }
		string EMail { get; } // Dienst
		string EMail2 { get; } // private
		string EMail_Eltern { get; }

		string Etin { get; }

		// ------------------- zeitliche Faktoren ------------------- //

		DateTime Geburtstag { get; }
		DateTime Arbeitsbeginn { get; }

		// --------------------- Sonstiges --------------------- //

		ErledigterAuftragListe Aufträge { get; }

		string Status { get; }
		Tariff Abrechnungstarif { get; }

		Values.Kontodaten Konto { get; }

		string SteuerID { get; }

		/// <summary>
		/// Steuersatz is a decimal, unlike the string tax id.
		/// </summary>
		decimal Steuersatz { get; }

		string Rentenversicherungsnummer { get; }

		string Krankenkassennummer { get; }
		string Krankenkasse { get; }

		string Benutzername { get; }

		/// <summary>
		/// Sets the id and the employee number in one call.
		/// </summary>
		void MitarbeiterInfoAktualisieren( int id, Mitarbeiternummer mitarbeiternummer );
	}
}
