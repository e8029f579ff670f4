using System;
using System.Collections.Generic;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.Office
{
	public static class SubBusinessLineHelper
	{
		/// <summary>
		/// Converts the enum to a string that can be pasted into the database
		/// </summary>
		public static string ToDatenbankString(this SubBusinessLine x)
		{
			var names = Enum.GetNames(typeof(SubBusinessLine));
			var values = ArrayHelper.GetValuesFromEnum<SubBusinessLine>();

			var list = new List<string>();

			for(int i = 0; i < names.Length; i++)
			{
				var val = values[i];

				// Only single-bit members are listed, so combined members are not written twice.
				// This assumes values[i] belongs to names[i].
				if(MiscHelper.IsPowerOfTwo((ulong)val) &&
					(x & val) == val)
					list.Add(names[i]);

			}

			// The result is comma-separated without spaces. It is empty when no single-bit flag is
			// set.
			return string.Join(",", list);
		}
	}
}
