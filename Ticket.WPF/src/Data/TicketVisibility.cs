/*
 * Ticket visibility levels with explicit values 0 to 2.
 */
using LORVAREL.Core.Util;

namespace Ticket.WPF.Data
{

    public enum TicketVisibility
    {
        Visible = 0,
        Private = 1,
        Invisible = 2
    }
}
