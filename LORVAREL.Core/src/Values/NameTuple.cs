/*
 * Holds a person's name as an immutable value. The constructor trims the forename, surname and
 * title, computes the hash once, and builds a display name from the salutation, title, forename
 * and surname, leaving out empty parts. Equality and the hash use all four fields. Sorting goes by
 * surname, then forename, then title, then salutation, comparing strings with the current culture.
 */
using System;
using System.Linq;

namespace LORVAREL.Core.Values {
	public sealed class NameTuple : IComparable, IComparable<NameTuple>, IEquatable<NameTuple> {

		/// <summary>
		/// Placeholder person whose surname is "X" and whose other text fields are empty.
		/// </summary>
		public static readonly NameTuple MrX   = new NameTuple("", "X", AnredeEnum.Herr, "");
		public static readonly NameTuple MrsX  = new NameTuple("", "X", AnredeEnum.Frau, "");
		public static readonly string[]  DefaultTitles = { "Dr.", "Prof." };


		public string Forename { get; }
		public string Surname { get; }
		public AnredeEnum Style { get; }
		public string Title { get; }

		public string FullName { get; }
		public string Name_short { get => (Forename + " " + Surname).Trim(); }

		/// <summary>
		/// The title gets a trailing space only when it is non-empty, so title "Dr." with surname
		/// "X" gives "Dr. X".
		/// </summary>
		public string Name_short_titel { get => (Title == "" ? "" : Title + " ") + (Forename + " " + Surname).Trim(); }



		private readonly int _hash;

		/// <summary>
		/// A null argument returns 1, so every instance sorts after null.
		/// </summary>
		public int CompareTo(NameTuple other) {
			if (other == null)
				return 1;
			if (ReferenceEquals(this, other))
				return 0;

			int result = String.Compare(this.Surname, other.Surname, StringComparison.CurrentCulture);
			if (result != 0)
				return result;
			result = String.Compare(this.Forename, other.Forename, StringComparison.CurrentCulture);
			if (result != 0)
				return result;
			result = String.Compare(this.Title, other.Title, StringComparison.CurrentCulture);
			if (result != 0)
				return result;
			return this.Style.CompareTo(other.Style);
		}

		public int CompareTo(object obj) {
			return this.CompareTo(obj as NameTuple);
		}

		public override string ToString() {
			return base.ToString();
		}

		public override int GetHashCode() {
			return this._hash;
		}

		public override bool Equals(object obj) {
			return Equals(obj as NameTuple);
		}

		public bool Equals(NameTuple other) {
			if (other == null)
				return false;
			else if (ReferenceEquals(this, other))
				return true;
			else
				return this.Forename == other.Forename
					&& this.Surname == other.Surname
					&& this.Style   == other.Style
					&& this.Title   == other.Title;
		}


		public NameTuple(string forename, string surname, AnredeEnum style, string title) {
			this.Forename = forename.Trim();
			this.Surname  = surname.Trim();
			this.Style    = style;
			this.Title    = title.Trim();
			// The hash is computed once here, which is valid because all four fields are get-only.
			this._hash    = CaculateHash();


			// Empty parts are filtered out so the joined name never has doubled spaces.
			this.FullName = String.Join(" ", new string[] {
					AnredeEnumHelper.Nominative(this.Style),
					this.Title,
					this.Forename,
					this.Surname,
				}.Where(x => x != ""));
		}

		/// <summary>
		/// Combines the field hashes with multiplier 31; overflow wraps in the default unchecked
		/// context.
		/// </summary>
		private int CaculateHash() {
			int result = this.Forename.GetHashCode();
			result = result * 31 + this.Surname.GetHashCode();
			result = result * 31 + this.Style.GetHashCode();
			result = result * 31 + this.Title.GetHashCode();
			return result;
		}
	}
}
