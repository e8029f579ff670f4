using System;
using System.Text.RegularExpressions;

namespace LORVAREL.Core.Values
{
    /// <summary>
    /// E-mail address stored trimmed as entered. Equality ignores case, so "Max@Web.de" and
    /// "max@web.de" are the same address.
    /// </summary>
    public sealed class EMailAdresse : IEquatable<EMailAdresse>
    {
        private readonly string _mail;

        /// <summary>
        /// Two nulls are equal, and null never equals an instance.
        /// </summary>
        public static bool operator ==(EMailAdresse a, EMailAdresse b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            return a.Equals(b);
        }
        public static bool operator !=(EMailAdresse a, EMailAdresse b) => !(a == b);

        private EMailAdresse(string mail)
        {
            _mail = mail.Trim();
        }

        /// <summary>
        /// Ruft eine E-Mail-Adresse ab
        /// </summary>
        /// <exception cref="ArgumentNullException">mail is null</exception>
        /// <exception cref="FormatException">mail is no address</exception>
        public static EMailAdresse GibEMailAdresse(string mail)
        {
            if (mail == null)
                throw new ArgumentNullException(nameof(mail), "mail darf nicht null sein");
            if (!FormatPrüfen(mail))
                throw new FormatException("mail hat nicht das richtige Format: " + mail);
            return new EMailAdresse(mail);
        }

        /// <summary>
        /// Gibt zurück, ob das Format von mail stimmig ist: genau ein '@' mit Text davor und
        /// danach, ohne Leerraum. ':' and ';' are refused because EMailNotizCollection uses them
        /// as separators.
        /// </summary>
        private static bool FormatPrüfen(string mail)
        {
            if (mail == null)
                throw new ArgumentNullException(nameof(mail));
            return Regex.IsMatch(mail.Trim(), @"^[^@\s:;]+@[^@\s:;]+$");
        }

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(_mail);
        public override bool Equals(object obj) => Equals(obj as EMailAdresse);
        public bool Equals(EMailAdresse other) => other is not null && string.Equals(_mail, other._mail, StringComparison.OrdinalIgnoreCase);

        public string ToInfoString() => _mail;

        public override string ToString() => ToInfoString();
    }
}
