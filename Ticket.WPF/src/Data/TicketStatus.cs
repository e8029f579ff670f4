/*
 * Ticket states with fixed numeric values, from Open as 0 to SPAM as 5.
 */
using LORVAREL.Core.Util;
using static Ticket.WPF.Data.TicketType;

namespace Ticket.WPF.Data
{
    public enum TicketStatus
    {
        Open = 0,
        OnHold = 1,
        Callback = 2,
        Escalated = 3,
        Closed = 4,
        SPAM = 5
    }
}
