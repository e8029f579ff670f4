using System;

namespace LORVAREL.Core.Values.Tax
{
	public static class ParserUStKategorie
	{
		#region FromString

		/// <summary>
		/// Versucht einen UStKategorie zu konvertieren. Wirft Ausnahme, wenn die Eingabe nicht korrekt ist!
		/// </summary>
		/// <exception cref="ArgumentException">Wenn die eingegebene UStKategorie Kodierung noch nicht definiert wurde.</exception>
		/// <param name="kat">Die zu konvertierende um</param>
		/// <returns>Die UStKategorie</returns>
		public static UStKategorie FromString(string kat)
		{
			int uk;
			// Numbers other than 1 and 2 fall through to the exception without a text check. A
			// null kat fails TryParse and then throws from Trim.
			if(int.TryParse(kat, out uk))
			{
				// Ziffern Eingaabe
				switch(uk)
				{
					case 1:
						return UStKategorie.Voll;
					case 2:
						return UStKategorie.Reduziert;
				}
			}
			else
			{
				// Text format
				kat = kat.Trim().ToLower();
				switch(kat)
				{
					case "voll":
						return UStKategorie.Voll;
					case "reduziert":
						return UStKategorie.Reduziert;
				}
			}
			throw new ArgumentException();
		}
		/// <summary>
		/// This is the inverse of the numeric form accepted by FromString.
		/// </summary>
		public static string FromUStKategorie_Nummer(this UStKategorie kat)
		{
			switch(kat)
			{
				case UStKategorie.Voll:
					return "1";
				case UStKategorie.Reduziert:
					return "2";
				case UStKategorie.Kleinunternehmer:
				default:
					throw new ArgumentException();
			}
		}
		public static string FromUStKategorie_Name(this UStKategorie kat)
		{
			switch(kat)
			{
				case UStKategorie.Voll:
					return "voll";
				case UStKategorie.Reduziert:
					return "reduziert";
				case UStKategorie.Kleinunternehmer:
				default:
					throw new ArgumentException();
			}
		}
		#endregion
	}
}
