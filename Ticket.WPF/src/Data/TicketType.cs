/*
 * Kinds of ticket entries; GetMailItem tags mail items with EMail.
 */
using LORVAREL.Core.Util;

namespace Ticket.WPF.Data
{
    public enum TicketType
    {
        EMail = 0, File = 1, Comment = 2, Callback = 3
    }
}
