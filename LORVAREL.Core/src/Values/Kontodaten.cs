using System.Text;

namespace LORVAREL.Core.Values
{
	public sealed class Kontodaten
	{
		public string Kontoinhaber { get; private set; }
		public bool   HatKontoinhaber
			=> !string.IsNullOrEmpty(Kontoinhaber);
		/// <summary> Full IBAN without spaces </summary>
		public string IBAN { get; private set; }
		/// <summary> IBAN with formatting </summary>
		public string IBAN_Format  {
			get {
				// Groups of four, e.g. "DE89370400440532013000" becomes "DE89 3704 0044 0532 0130
				// 00". Throws if IBAN is null.
				string clean = IBAN.Replace(" ", "");
				StringBuilder builder = new StringBuilder(clean.Length + clean.Length / 4 + 2);
				for (int i = 0; i < clean.Length; i++) {
					if (i > 0 && i % 4 == 0) builder.Append(' ');
					builder.Append(clean[i]);
				}
				return builder.ToString();
			}
		}
		/// <summary> IBAN with only the last 4 digits visible </summary>
		public string IBAN_Concealed {
			get {
				string clean = IBAN.Replace(" ", "");
				StringBuilder builder = new StringBuilder(clean.Length + clean.Length / 4 + 2);
				for (int i = 0; i < clean.Length; i++) {
					if (i > 0 && i % 4 == 0) {
						builder.Append(' ');
					}

					// Only the last four characters stay visible; shorter values are shown whole.
					if (i >= clean.Length - 4) {
						builder.Append(clean[i]);
					}
					else {
						builder.Append('*');
					}
				}
				return builder.ToString();
			}
		}
		/// <summary> IBAN with only the first and last 4 digits visible </summary>
		public string IBAN_Concealed_Ex {
			get {
				string clean = IBAN.Replace(" ", "");
				StringBuilder builder = new StringBuilder(clean.Length + clean.Length / 4 + 2);
				for (int i = 0; i < clean.Length; i++) {
					if (i > 0 && i % 4 == 0) {
						builder.Append(' ');
					}

					if (i >= clean.Length - 4 || i < 4) {
						builder.Append(clean[i]);
					}
					else {
						builder.Append('*');
					}
				}
				return builder.ToString();
			}
		}
		/// <summary> BIC of the bank </summary>
		public string BIC { get; private set; }
		/// <summary> Natural language name of the bank </summary>
		public string Institut { get; private set; }




		public Kontodaten(string iban, string bic, string institut) : this(iban, bic, institut, "") { }
		public Kontodaten(string iban, string bic, string institut, string kontoinhaber)
		{
			IBAN = iban;
			BIC = bic;
			Institut = institut;
			Kontoinhaber = kontoinhaber;
		}




		/// <summary>
		/// Checks the IBAN checksum, following http://www.ecbs.org/iban/algorithm-extreme.htm and https://stackoverflow.com/a/24266879
		/// </summary>
		public static bool CheckIBAN(string iban)
		{
			// Throws on null input. After removing spaces and uppercasing, a valid IBAN has 10 to
			// 34 characters.
			iban = iban.Trim().Replace(" ", "").ToUpperInvariant();

			// Reject if IBAN is longer than supported
			if (iban.Length > 34)
				return false;

			// Reject if IBAN is shorter than the supported minimum
			if (iban.Length < 10)
				return false;

			if (!char.IsLetter(iban[0]) || !char.IsLetter(iban[1]) || !char.IsDigit(iban[2]) || !char.IsDigit(iban[3])) {
				return false;
			}

			StringBuilder tmpIBAN = new StringBuilder(iban.Length * 2 - 2);
			// Moves the first four characters to the end via the wrapping index, then turns each
			// letter into two digits (A=10 … Z=35).
			for (int i = 4; i < iban.Length + 4; i++) {
				char ibanChar = iban[i % iban.Length];

				if (char.IsDigit(ibanChar)) tmpIBAN.Append(ibanChar);
				else if (char.IsLetter(ibanChar)) tmpIBAN.Append(CharToNumber(ibanChar));
				else return false;
			}
			string strIBAN = tmpIBAN.ToString();

			int modulo;
			// Up to 19 digits always fit in a ulong.
			if (strIBAN.Length <= 19) {
				ulong temp = ulong.Parse(strIBAN) % 97;
				modulo = (int)(temp%97);
			}
			else if(strIBAN.Length <= 36) {
				// Splits into a head and the last 18 digits: 10^18 mod 97 is 89, so head*10^18 +
				// tail is reduced with head%97*89 + tail%97.
				int len = strIBAN.Length - 18;
				ulong part1 = ulong.Parse(strIBAN.Substring(0, len)); // First up to-18 letters
				ulong part2 = ulong.Parse(strIBAN.Substring(len));    // Last 18 letters
				ulong temp = (part1 % 97) * 89 + (part2 % 97);
				modulo = (int)(temp%97);
			}
			else {
				// Longer strings are reduced in steps of at most seven digits, each time
				// multiplying the remainder by 10^length of the part.
				int[] modulos = { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000 };
				int temp = int.Parse(strIBAN.Substring(0, 9)) % 97;
				int remaining = 9;
				while(remaining < strIBAN.Length) {
					int curLen = System.Math.Min(7, strIBAN.Length - remaining);
					int curPart = int.Parse(strIBAN.Substring(remaining, curLen));
					temp = (temp % 97 * modulos[curLen] + curPart) % 97;
					remaining += curLen;
				}
				modulo = temp % 97;
			}

			// A valid checksum leaves a remainder of exactly 1.
			return 1 == modulo;
		}
		private static int CharToNumber(char c) =>
			c - 'A' + 10;
	}
}
