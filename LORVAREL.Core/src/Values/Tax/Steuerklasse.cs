using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Values.Tax
{
	public sealed class Steuerklasse : IDBSerializable, IComparable<Steuerklasse>, IComparable, IEquatable<Steuerklasse>
	{
		#region Static stuff

		private static readonly Dictionary<string, Steuerklasse> map = new Dictionary<string, Steuerklasse>();
		private static readonly Steuerklasse[] data;

		public static readonly Steuerklasse
			I = new Steuerklasse("I", "I", "I"),
			II = new Steuerklasse("II", "II", "II"),
			III = new Steuerklasse("III", "III", "III"),
			IV = new Steuerklasse("IV", "IV", "IV"),
			V = new Steuerklasse("V", "V", "V"),
			VI = new Steuerklasse("VI", "VI", "VI");

		static Steuerklasse()
		{
			// Build list with all possibilities
			data = new[]
				{
					I,
					II,
					III,
					IV,
					V,
					VI
				};
			
			// Keys are lowercased, and FromString trims and lowercases its input, so lookup
			// ignores case and surrounding spaces; e.g. " iii " finds III.
			foreach(var e in data)
				map[e.DatenbankString.ToLower()] = e;
		}

		/// <summary>
		/// Gets a fresh array of all tax classes
		/// </summary>
		public static Steuerklasse[] All => (Steuerklasse[])data.Clone();

		#endregion

		#region Non static stuff

		private Steuerklasse(string display, string shortname, string database)
		{
			AnzeigeString = display;
			DatenbankString = database;
			ShortName = shortname;
		}

		/// <summary>
		/// allowNull only turns an unknown name into null; e.g. "VII" returns null instead of
		/// throwing ArgumentException.
		/// </summary>
		public static Steuerklasse FromString(string from, bool allowNull = false)
		{
			if(map.ContainsKey(from.Trim().ToLower())) return map[from.Trim().ToLower()];
			if(allowNull) return null;
			throw new ArgumentException($"'{from}' konnte nicht gefunden werden.");
		}
		public string AnzeigeString { get; }
		public string DatenbankString { get; }
		public string ShortName { get; }

		public override string ToString() => AnzeigeString;

		#endregion

		#region Compare implementaion

		public string ToDatenbankString() => DatenbankString;

		public int CompareTo(Steuerklasse other)
		{
			if(other == null) throw new ArgumentNullException();
			// Order is the position in data, so I < II < … < VI; in CompareTo(object), an argument
			// that is not a Steuerklasse becomes null and throws.
			return Array.IndexOf(data, this).CompareTo(Array.IndexOf(data, other));
		}
		public int CompareTo(object obj) => CompareTo(obj as Steuerklasse);
		public bool Equals(Steuerklasse other) => this == other;
		#endregion

	}
}
