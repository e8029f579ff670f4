/*
 * Turns a PoolViewModel into one ticket count, picked by the converter parameter string. Once
 * TicketModels is loaded, counts come from each ticket's Root.Status; while it is null, the totals
 * fall back to the figures on pool.Pool and the per-status counts report 0. Conversion is one-way.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Ticket.WPF.Data;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Converter
{
    public class PoolInfoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PoolViewModel pool)
            {
                switch (parameter as string)
                {
                    case "CountTotalOpen":
                        // Relies on the TicketStatus ordering: every status below Closed counts as
                        // open.
                        return pool.TicketModels == null ? pool.Pool.OpenTickets : pool.TicketModels.Count(x => x.Root.Status < TicketStatus.Closed);
                    case "CountTotalClosed":
                        // Without loaded tickets, closed is total minus open, so 10 total and 4
                        // open report 6; with tickets, every status above Callback counts.
                        return pool.TicketModels == null ? pool.Pool.TotalTickets - pool.Pool.OpenTickets : pool.TicketModels.Count(x => x.Root.Status > TicketStatus.Callback);
                    case "CountOpen":
                        return pool.TicketModels == null ? 0 : pool.TicketModels.Count(x => x.Root.Status == TicketStatus.Open);
                    case "CountOnHold":
                        return pool.TicketModels == null ? 0 : pool.TicketModels.Count(x => x.Root.Status == TicketStatus.OnHold);
                    case "CountCallback":
                        return pool.TicketModels == null ? 0 : pool.TicketModels.Count(x => x.Root.Status == TicketStatus.Callback);
                    case "CountEscalated":
                        return pool.TicketModels == null ? 0 : pool.TicketModels.Count(x => x.Root.Status == TicketStatus.Escalated);
                    case "CountClosed":
                        return pool.TicketModels == null ? 0 : pool.TicketModels.Count(x => x.Root.Status == TicketStatus.Closed);
                    case "CountSpam":
                        return pool.TicketModels == null ? 0 : pool.TicketModels.Count(x => x.Root.Status == TicketStatus.SPAM);
                    case "CountAssigned":
                        // Assigned means below Closed and owned by the signed-in user; a ticket
                        // with no User fails the ID comparison through the null-conditional.
                        return pool.TicketModels == null ? pool.Pool.AssignedTickets : pool.TicketModels.Count(x => x.Root.Status < TicketStatus.Closed && x.Root.User?.ID == App.General.User.ID);
                    case "CountAssignedOld":
                        // Adds an age test: last activity before midnight three days ago. Before
                        // tickets load it returns the same AssignedTickets figure as
                        // CountAssigned.
                        return pool.TicketModels == null ? pool.Pool.AssignedTickets : pool.TicketModels.Count(x => x.Root.Status < TicketStatus.Closed && x.Root.User?.ID == App.General.User.ID && x.Root.LastActivity < DateTime.Today.AddDays(-3));
                    default:
                        // An unknown parameter yields null, unlike the DoNothing returned for a
                        // value that is not a pool.
                        return null;
                }
            }
            return global::System.Windows.Data.Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return global::System.Windows.Data.Binding.DoNothing;
        }
    }
}
