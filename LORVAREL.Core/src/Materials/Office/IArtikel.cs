/*
 * Billing view of an article: number, names, unit, tariff, category, tax category, global and
 * office scope, and date-dependent prices.
 */
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Office
{
	public interface IArtikel // Muss nur die Werte zur Abrechnung beinhalten
	{
		int ID { get; }

		string Artikelnummer { get; } // LORVAREL Artikelnummer
		string Artikelname { get; } // Artikelname
		string Rechnungsbezeichnung { get; } // Bezeichnung auf der Rechnung
		string Einheit { get; }
		Tariff Wertigkeit { get; }
		ArtikelKategorie Kategorie { get; }

		bool IsGlobalArticle { get; }
		bool IsGlobalFixedArticle { get; }

		bool IstDienstleistungsartikel { get; }
		Values.Tax.UStKategorie Mehrwertsteuerkategorie { get; }

		bool IsServiceArticle_TaxDeductible { get; }

		/// <summary>
		/// Office is nullable.
		/// </summary>
		int? Office { get; }

		/// <summary>
		/// Returns the unit price in effect on the given date; ListOfAllPricePoints yields every
		/// date and price pair.
		/// </summary>
		Values.Money EinzelpreisFromDate( DateTime datum );
		bool IstAnfahrt();

		IEnumerable<KeyValuePair<DateTime, Money>> ListOfAllPricePoints();
	}
}
