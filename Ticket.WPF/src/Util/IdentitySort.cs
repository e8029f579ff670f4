using System;
using System.Collections;
using System.Linq;
using Ticket.WPF.Data;

namespace Ticket.WPF.Util
{
    /// <summary>
    /// Sorts identities by last name, first name and first mail address, ignoring case; identities
    /// without any name come after the named ones.
    /// </summary>
    public class IdentitySort : IComparer
    {
        public int Compare(object? x, object? y)
        {
            if (x is not Identity a || y is not Identity b)
                return 0;

            bool aNamed = !string.IsNullOrWhiteSpace(a.Firstname) || !string.IsNullOrWhiteSpace(a.Lastname);
            bool bNamed = !string.IsNullOrWhiteSpace(b.Firstname) || !string.IsNullOrWhiteSpace(b.Lastname);
            if (aNamed != bNamed)
                return aNamed ? -1 : 1;

            int result = string.Compare(a.Lastname, b.Lastname, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
                result = string.Compare(a.Firstname, b.Firstname, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
                result = string.Compare(a.Mail.FirstOrDefault()?.Mail, b.Mail.FirstOrDefault()?.Mail, StringComparison.OrdinalIgnoreCase);
            return result;
        }
    }
}
