using System;
using System.Collections.Generic;
using System.Linq;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.Tax
{
	/// <summary>
	/// Holds sales-tax rates keyed by their ValidSince date, plus a small-business flag that
	/// overrides every rate with 0.
	/// </summary>
	public class TaxValues
	{
		private readonly bool _kleinunternehmer;

		private readonly IntervallListe<DateTime, TaxValue> _taxvalueList;
		public IEnumerable<TaxValue> TaxList => _taxvalueList.Values;

		[Obsolete("Don't use this any more", true)]
		public TaxValues(bool kleinunternehmer)
		{
			_kleinunternehmer = kleinunternehmer;
		}
		/// <summary>
		/// Constructor with IEnumerable of TaxValue
		/// </summary>
		/// <param name="values">TaxValue values</param>
		/// <param name="kleinunternehmer">a value which defines whether the company is a small business or not</param>
		public TaxValues(IEnumerable<TaxValue> values, bool kleinunternehmer)
		{
			// The list is seeded with a zero-rate TaxValue dated DateTime.MinValue before the
			// given values are added by ValidSince.
			_taxvalueList = new IntervallListe<DateTime, TaxValue>(new TaxValue(DateTime.MinValue, 0m, 0m));

			foreach(var val in values)
			{
				_taxvalueList.Add(val.ValidSince, val);
			}

			_kleinunternehmer = kleinunternehmer;
		}

		/// <summary>
		/// Creates a new instance of TaxValues from a Json object
		/// </summary>
		/// <param name="json">Json object, should be an array</param>
		/// <param name="kleinunternehmer"></param>
		/// <returns></returns>
		public static TaxValues Parse(JSONObject json, bool kleinunternehmer)
		{
			// For now, I suppose that its guaranted that there is a list.
			return new TaxValues(json.Array.Select(TaxValue.FromJson), kleinunternehmer);
		}

		/// <summary>
		/// Used when parsing json values without a known Taxvalue target (for instance from the office server)
		/// </summary>
		/// <param name="normal">costs for products with the <see cref="UStKategorie.Voll"/> steuerkategorie</param>
		/// <param name="reduced">costs for products with the <see cref="UStKategorie.Reduziert"/> steuerkategorie</param>
		/// <param name="small">wether it is a small company or not</param>
		/// <returns>an instance with a <see cref="TaxValue"/> from the start of the gregorian calendar to forever</returns>
		public static TaxValues CreateDummyFromSingleData(decimal normal, decimal reduced, bool small)
		{
			return new TaxValues(new TaxValue[] { new TaxValue(DateTime.MinValue.AddDays(10), normal, reduced) }, small);
		}

		[Obsolete]
		public decimal GetSteuersatz(UStKategorie kat) => GetSteuersatz(kat, DateTime.Now);
		/// <summary>
		/// Gets a tax rate according to the tax category
		/// </summary>
		/// <param name="cat">with wich tax category you want to have the value</param>
		/// <param name="when">when is the time to get, this is mandatory</param>
		/// <param name="ignoreSmallCompany"> <para>Don't use this, except when you which to get the real reduced or normal value.</para>
		/// <para>Some businesses are considered to be small businesses, which means that you don't have to (or actually must
		/// not) even show which type of taxes are taken. The flag <seealso cref="_kleinunternehmer"/>
		/// is used to indicate that this mode should be used.
		/// If you want to know the actual value, undependent of the value of the <seealso cref="_kleinunternehmer"/>, use this flag.</para></param>
		/// <returns></returns>
		public decimal GetSteuersatz(UStKategorie cat, DateTime when, bool ignoreSmallCompany = false)
		{
			// With the small-business flag set, every category and date yields 0 unless
			// ignoreSmallCompany is true.
			if(!ignoreSmallCompany && _kleinunternehmer) return 0.0m;
			// The indexer returns 0 for Kleinunternehmer and for any unknown category.
			return _taxvalueList.FromKey(when)[cat];
		}

		/// <summary>
		/// Give's you a tuple with all values  available, not respecting small businesses
		/// </summary>
		/// <returns>a tuple which contains the value</returns>
		public TaxValue GetTaxValueTuple(DateTime when) => _taxvalueList.FromKey(when);

		[Obsolete]
		public decimal[] AllTaxValuesExceptZero() => AllTaxValuesExceptZero(DateTime.Now);

		/// <summary>
		/// Only use this method if you really want all values, in cases where the tax value is not important but should be shown, use GetSteuersatz()
		/// </summary>
		/// <returns>All values except the zero one (there is no tax for products without a tax category . . .)</returns>
		public decimal[] AllTaxValuesExceptZero(DateTime when) => _taxvalueList.FromKey(when).AllTaxValuesExceptZero();

		/// <summary>
		/// Similiar to <see cref="AllTaxValuesExceptZero"/>, except that its dictionary based and not array based
		/// </summary>
		/// <returns>a dictionary with all values expect no tax info</returns>
		public Dictionary<UStKategorie, decimal> AllTaxValuesExceptZeroDict(DateTime when) => _taxvalueList.FromKey(when).AllTaxValuesExceptZeroDict();

		/// <summary>
		/// Created a clone with a given value for kleinunternehmer
		/// </summary>
		/// <returns></returns>
		public TaxValues CloneForSmallCompany(bool kleinunternehmer)
		{
			// The TaxValue instances are reused. They have no setters, so sharing them is
			// harmless.
			return new TaxValues(_taxvalueList.Values, kleinunternehmer);
		}

		/// <summary>
		/// Copies all data, but with the kleinunternehmen attribute set to false
		/// </summary>
		/// <returns></returns>
		public TaxValues CloneNotKnowingWhatItIs() => CloneForSmallCompany(false);

		/// <summary>
		/// Immutable. Ordering uses ValidSince only, but equality uses all three fields. Two values
		/// with the same date and different rates compare as 0 yet are not equal.
		/// </summary>
		public class TaxValue : IEquatable<TaxValue>, IComparable<TaxValue>, IComparable
		{
			public DateTime ValidSince { get; }

			/// <summary>
			/// Steuersatz für Lebensmittel
			/// </summary>
			public decimal ReducedValue { get; }
			/// <summary>
			/// Steuersatz für andere Waren und Dienstleistungen.
			/// </summary>
			public decimal NormalValue { get; }

			public decimal this[UStKategorie cat]
			{
				get
				{
					switch(cat)
					{
						case UStKategorie.Kleinunternehmer:
							return 0.00m;
						case UStKategorie.Voll:
							return NormalValue;
						case UStKategorie.Reduziert:
							return ReducedValue;

						default:
							return 0.00m;
					}
				}
			}

			public TaxValue(DateTime validSince, decimal normalValue, decimal reducedValue)
			{
				ValidSince = validSince;
				ReducedValue = reducedValue;
				NormalValue = normalValue;
			}


			public static TaxValue FromJson(JSONObject json)
			{
				// The time is cut to midnight, so a rate applies from the start of its day.
				return new TaxValue(json["time"].Date.Date, json["normal"].Decimal, json["reduced"].Decimal);
			}

			/// <summary>
			/// Only use this method if you really want all values, in cases where the tax value is not important but should be shown, use this[UStKategory]
			/// </summary>
			/// <returns>All values except the zero one (there is no tax for products without a tax category . . .)</returns>
			public decimal[] AllTaxValuesExceptZero()
			{
				// The order is reduced first, then normal.
				return new[] { ReducedValue, NormalValue };
			}
			/// <summary>
			/// Similiar to AllTaxValuesExceptZero(), except that its dictionary based and not array based
			/// </summary>
			/// <returns>a dictionary with all values expect no tax info</returns>
			public Dictionary<UStKategorie, decimal> AllTaxValuesExceptZeroDict() => new Dictionary<UStKategorie, decimal>()
			{
				[UStKategorie.Reduziert] = ReducedValue,
				[UStKategorie.Voll] = NormalValue
			};

			/// <summary>
			/// null sorts first, and a non-TaxValue throws InvalidCastException.
			/// CompareTo(TaxValue) with null throws NullReferenceException.
			/// </summary>
			public int CompareTo(object obj) => obj == null ? 1 : CompareTo((TaxValue)obj);
			public int CompareTo(TaxValue other) => ValidSince.CompareTo(other.ValidSince);

			public bool Equals(TaxValue other)
			{
				return !(other is null) &&
					   ValidSince == other.ValidSince &&
					   NormalValue == other.NormalValue &&
					   ReducedValue == other.ReducedValue;
			}

			/// <summary>
			/// Combines the same fields as Equals, so equal values hash alike.
			/// </summary>
			public override int GetHashCode()
			{
				var hashCode = -635102174;
				hashCode = hashCode * -1521134295 + ValidSince.GetHashCode();
				hashCode = hashCode * -1521134295 + ReducedValue.GetHashCode();
				hashCode = hashCode * -1521134295 + NormalValue.GetHashCode();
				return hashCode;
			}

			/// <summary>
			/// The % format multiplies by 100. For example, 0.19 shows as 19% and 0.075 as 7.5%.
			/// </summary>
			public override string ToString() => $"{ValidSince:dd.MM.yyyy}: {NormalValue:0.##%}; red: {ReducedValue:0.##%}";

			public override bool Equals(object obj)
			{
				return Equals(obj as TaxValue);
			}

			/// <summary>
			/// EqualityComparer handles nulls: two nulls are equal, and one null is not equal to
			/// anything else.
			/// </summary>
			public static bool operator ==(TaxValue value1, TaxValue value2)
			{
				return EqualityComparer<TaxValue>.Default.Equals(value1, value2);
			}

			public static bool operator !=(TaxValue value1, TaxValue value2)
			{
				return !(value1 == value2);
			}
		}
	}
}
