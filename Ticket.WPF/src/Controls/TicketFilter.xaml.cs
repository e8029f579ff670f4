/*
 * Code-behind for the ticket filter control; its only logic is loading the XAML layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Ticket.WPF.Data;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Controls;

/// <summary>
/// Interaktionslogik für TicketFilter.xaml
/// </summary>
public partial class TicketFilter : UserControl
{
    public TicketFilter()
    {
        InitializeComponent();
    }
}
