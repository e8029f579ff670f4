using System;

namespace LORVAREL.Core.Materials
{
    /// <summary>
    /// Two persons are equal when Typ and Personeninformation match, even if they are different
    /// classes implementing IPerson.
    /// </summary>
    public abstract class APerson : AFormattable, IPerson, IEquatable<IPerson>
    {
        private Personentyp _typ;

        public abstract string Personeninformation { get; }

        /// <summary>
        /// Returns a human readable string describing this person.
        /// <br>This method is called by the object itself, if ToString is called on it, override this instead of ToString, if you want to set this as ToString option!</br>
        /// </summary>
        /// <seealso cref="ToString()"/>
        public abstract string ToInfoString();

        Personentyp IPerson.Typ => _typ;

        protected APerson(Personentyp typ)
        {
            _typ = typ;
        }

        /// <summary>
        /// Uses the same two values as Equals, so equal persons always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Personeninformation.GetHashCode() ^ _typ.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IPerson);
        }

        public bool Equals(IPerson other)
		{
            if (other == null) return false;
            return _typ == other.Typ
                && Personeninformation == other.Personeninformation;
        }

        public override string ToString()
        {
            return ToInfoString();
        }

        /// <summary>
        /// Überschreiben Sie um die Format Zeichenketten ( {0:XYZ} ) in ToString() neue Bedeutungen  zuzuordnen.
        /// </summary>
        /// <param name="format">Die Format-String, wie übergeben in ToString</param>
        /// <param name="str">Der String, der ausgegeben wirdoder null, wenn keine Aktion ausgeführt wurde.</param>
        /// <param name="formatProvider">Der Format Provider, wie er übergeben wurde.</param>
        /// <returns>true, wenn der erste Teil des format gelesen wurde, oder falls false getter aufgerufen soll.</returns>
        protected override bool ToStringFormat(ref string format, out string str, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                str = "";
                return false;
            }

            string sValue = "";

            switch (format[0])
            {
                case 't': sValue = _typ.ToString(); break;
                case 'i': sValue = Personeninformation; break;
                // A backslash escapes the next character and consumes two characters. A lone
                // backslash throws.
                case '\\':
                    if (format.Length == 1) throw new FormatException("Auf ein '\\' muss ein Zeichen folgen");
                    str = format[1].ToString();
                    format = format.Substring(2);
                    return true;
                default:
                    str = null;
                    return false;
            }
            format = format.Substring(1);
            str = sValue;
            return true;
        }

    }
}
