using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Values.Employee
{
	/// <summary>
	/// Represents the employee form of employment.
	/// </summary>
	public sealed class Beschäftigungsform : IDBSerializable
	{
		private static readonly Dictionary<string, Beschäftigungsform> map;
		private static readonly Beschäftigungsform[] data;

		#region Data
		public static readonly Beschäftigungsform Kurzfristig;
		public static readonly Beschäftigungsform Geringfügig;
		public static readonly Beschäftigungsform Teilzeit;
		public static readonly Beschäftigungsform Vollzeit;
		public static readonly Beschäftigungsform Auszubildender;
		public static readonly Beschäftigungsform Praktikant;
		public static readonly Beschäftigungsform PraktikantUnbezhalt;
		public static readonly Beschäftigungsform Werkstudent;
		public static readonly Beschäftigungsform Altersteilzeit;
		public static readonly Beschäftigungsform Vorruhestandsgeld;
		public static readonly Beschäftigungsform Subunternehmer;
		public static readonly Beschäftigungsform GesellschafterPG;
		#endregion Data

		static Beschäftigungsform()
		{
			map = new Dictionary<string, Beschäftigungsform>();
			// Order in this array is the order All returns. PraktikantUnbezhalt is listed before
			// Praktikant, unlike the field declarations, so callers showing All see the unpaid
			// form first.
			data = new Beschäftigungsform[]
			{
				Kurzfristig = new Beschäftigungsform("Kurzfristig beschäftigt", "KB", "kurz", false),
				Geringfügig = new Beschäftigungsform("Geringfügig beschäftigt", "GB", "gering", false),
				Teilzeit = new Beschäftigungsform("Teilzeit beschäftigt", "SV-TZ", "tz", true),
				Vollzeit = new Beschäftigungsform("Vollzeit beschäftigt", "SV-VZ", "vz", true),
				Auszubildender = new Beschäftigungsform("Auszubildender", "Azubi", "azubi", true),
				PraktikantUnbezhalt = new Beschäftigungsform("Praktikant (unbezahlt)", "Intern-0", "intern0", false),
				Praktikant = new Beschäftigungsform("Praktikant", "Intern 1", "intern1", true),
				Werkstudent = new Beschäftigungsform("Werkstudent", "Student", "ws", true),
				Altersteilzeit = new Beschäftigungsform("Altersteilzeit beschäftigt", "SV-ATZ", "atz", true),
				Vorruhestandsgeld = new Beschäftigungsform("Vorruhestandsgeldbezieher", "VRG-Bezieher", "vrg", true),
				Subunternehmer = new Beschäftigungsform("Subunternehmer", "SubU", "sub", false),
				GesellschafterPG = new Beschäftigungsform("Gesellschafter (PG)", "Inh.", "inh", false)
			};

			// Keys are DatenbankString lowercased; a later entry with the same code would silently
			// replace an earlier one, so database codes must stay unique ignoring case.
			foreach (var b in data)
				map[b.DatenbankString.ToLower()] = b;
		}

		/// <summary>
		/// Returns an array with all forms of employment
		/// </summary>
		public static Beschäftigungsform[] All => (Beschäftigungsform[])data.Clone();

		/// <summary>
		/// Reference equality is enough because the constructor is private and every instance is
		/// one of the static fields.
		/// </summary>
		public bool IsMinijob => this == Kurzfristig || this == Geringfügig;
		public string AnzeigeString { get; }

		/// <summary>
		/// Returns the designation of this form of employment in the database.
		/// </summary>
		public string DatenbankString { get; }
		/// <summary>
		/// Returns a short name for this form of employment.
		/// </summary>
		public string ShortName { get; }
		/// <summary>
		/// Returns true if this employment relationship is subject to social insurance.
		/// </summary>
		public bool IsSocialInsurance { get; }


		/// <summary>
		/// Private so the only instances are the fixed ones created in the static constructor.
		/// </summary>
		private Beschäftigungsform(string display, string shortname, string database, bool sv)
		{
			AnzeigeString = display;
			DatenbankString = database;
			ShortName = shortname;
			IsSocialInsurance = sv;
		}

		/// <summary>
		/// Creates an employment form from a database string.
		/// </summary>
		/// <param name="form">The string representation as it would appear in the database.</param>
		/// <param name="allowNull">Should an unknown string return null instead of throwing.</param>
		/// <returns>The employment form which would be used in the database, null if no employment form is stored in this string.</returns>
		/// <exception cref="ArgumentException">The specified string doesn't represent an employment form.</exception>
		public static Beschäftigungsform FromString(string form, bool allowNull = false)
		{
			// Lookup lowercases the input to match the lowercased keys built in the static
			// constructor, so "VZ" and "vz" both resolve. A null form throws from ToLower before
			// allowNull is checked.
			if (map.ContainsKey(form.ToLower()))
				return map[form.ToLower()];
			else if (allowNull)
				return null;
			
			throw new ArgumentException(string.Format("'{0}' konnte nicht gefunden werden", form));
		}

		#region Formatting

		public override string ToString()
		{
			return AnzeigeString;
		}

		/// <summary>
		/// Use this value, not ToString, when storing; FromString accepts it back in any letter
		/// case.
		/// </summary>
		public string ToDatenbankString()
		{
			return DatenbankString;
		}
		#endregion Formatting
	}


}
