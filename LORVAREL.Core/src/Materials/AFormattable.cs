/*
 * Builds a formatted string by walking the format from left to right. Derived classes consume the
 * pieces they recognise through ToStringFormat, and any other character is copied unchanged.
 */
using System;
using System.Text;

namespace LORVAREL.Core.Materials;

public abstract class AFormattable : IFormattable
{
    public string ToString(string format, IFormatProvider formatProvider)
    {
        if (format == null) return ToString();
        if (string.IsNullOrEmpty(format)) return "";
        StringBuilder res = new StringBuilder();
        while (!string.IsNullOrEmpty(format))
        {
            string s;
            // An override that returns true must shorten format, or this loop never ends.
            if (!ToStringFormat(ref format, out s, formatProvider))
            {
                s = format[0].ToString();
                format = format.Substring(1);
            }
            res.Append(s);
        }
        return res.ToString();
    }

    protected virtual bool ToStringFormat(ref string format, out string str, IFormatProvider formatProvider)
    {
        str = null;
        return false;
    }
}
