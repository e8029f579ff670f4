using System;

namespace LORVAREL.Core.Materials
{
	/// <summary>
	/// Stored as a byte. Values are implicit (Kunde = 0, Unbekannt = 1, LORVAREL = 2, Mitarbeiter =
	/// 3), so reordering the members changes what saved data means.
	/// </summary>
	public enum Personentyp : byte
	{
		/// <summary>
		/// <para>Es handelt sich um eine allgemeine Kunde von einem LORVAREL-Standort.</para>
		/// <para>Ermöglicht die Angabe von Anrede-Namen, Brief-Namen sowie 
		/// (mindestens einer) Adresse. Existiert nicht in DRATAVAN.</para>
		/// </summary>
		Kunde,

		Unbekannt,

		LORVAREL,

		/// <summary>
		/// <para>Es handelt sich um einen Mitarbeiter von des Arbeitsbereichs.</para>
		/// <para>Ist immer zu einem <see cref="IMitarbeiter"/> (Vorname, Nachname, 
		/// Mitarbeiternummer) kastbar. Verfügt ebenfalls über einen Geburtstag, 
		/// kastet also von <see cref="IPerson"/> auf <see cref="IMitarbeiterEinfach"/>.</para>
		/// </summary>
		Mitarbeiter,
	}

	/// <summary>
	/// Persons are compared through IEquatable and formatted through IFormattable, so
	/// implementations must provide both.
	/// </summary>
	public interface IPerson : IEquatable<IPerson>, IFormattable
	{
		Personentyp Typ { get; }

		string Personeninformation { get; }
		/// <summary>
		/// Returns a readable summary of the person as text.
		/// </summary>
		string ToInfoString();
	}
}
