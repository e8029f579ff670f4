/*
 * Shows a searchable, draggable dialog for picking a ticket or asking for a new one. The
 * constructor wraps a copied list of tickets in a ListCollectionView filtered by Filter, and each
 * change to Searchquery refreshes that view so every ticket is tested again. Select gives true
 * with NewTicket false, New ticket gives true with NewTicket true, and Cancel gives false.
 */
using System;
using System.Linq;
using System.Windows;
using Ticket.WPF.ViewModel;
using System.Windows.Data;
using System.Collections.Generic;

namespace Ticket.WPF.Dialog
{
    /// <summary>
    /// Interaction logic for SelectTicketDialog.xaml
    /// </summary>
    public partial class SelectTicketDialog : Window
    {
        public ListCollectionView Tickets
        {
            get { return (ListCollectionView)GetValue(TicketsProperty); }
            set { SetValue(TicketsProperty, value); }
        }

        public static readonly DependencyProperty TicketsProperty =
            DependencyProperty.Register("Tickets", typeof(ListCollectionView), typeof(SelectTicketDialog), new PropertyMetadata(null));

        public TicketViewModel Ticket
        {
            get { return (TicketViewModel)GetValue(TicketProperty); }
            set { SetValue(TicketProperty, value); }
        }

        public static readonly DependencyProperty TicketProperty =
            DependencyProperty.Register("Ticket", typeof(TicketViewModel), typeof(SelectTicketDialog), new PropertyMetadata(null));

        public bool NewTicket
        {
            get { return (bool)GetValue(NewTicketProperty); }
            set { SetValue(NewTicketProperty, value); }
        }

        public static readonly DependencyProperty NewTicketProperty =
            DependencyProperty.Register("NewTicket", typeof(bool), typeof(SelectTicketDialog), new PropertyMetadata(false));

        public string Searchquery
        {
            get { return (string)GetValue(SearchqueryProperty); }
            set { SetValue(SearchqueryProperty, value); }
        }

        /// <summary>
        /// The change callback runs only when the value actually changes, so the empty default does
        /// not cause a refresh before Tickets has been created.
        /// </summary>
        public static readonly DependencyProperty SearchqueryProperty =
            DependencyProperty.Register("Searchquery", typeof(string), typeof(SelectTicketDialog), new PropertyMetadata(string.Empty, OnSearchChanged));

        public SelectTicketDialog(IEnumerable<TicketViewModel> tickets)
        {
            InitializeComponent();

            Tickets = new ListCollectionView(tickets.ToList()) { Filter = Filter };
        }

        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left) DragMove();
        }

        private static void OnSearchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectTicketDialog dialog = d as SelectTicketDialog;

            if (dialog != null)
            {
                dialog.Tickets.Refresh();
            }
        }

        /// <summary>
        /// Keeps a ticket only when every space-separated term matches somewhere: in the root title
        /// or the identity's first or last name, ignoring case, or as a whole number equal to the
        /// root's number. For example, "smith 42" keeps ticket 42 of a Smith but drops ticket 42 of
        /// anyone else, because each term must match on its own.
        /// </summary>
        private bool Filter(object obj)
        {
            TicketViewModel ticket = obj as TicketViewModel;

            if (ticket == null) return false;

            // A blank query shows every ticket.
            if (string.IsNullOrWhiteSpace(Searchquery)) return true;

            // Splitting on single spaces gives empty terms where spaces are doubled; an empty term
            // is contained in any title, so it never rejects a ticket.
            foreach (string query in Searchquery.Split(' '))
            {
                if (ticket.Root.Title.Contains(query, StringComparison.OrdinalIgnoreCase)) continue;

                if (ticket.Identity?.Firstname?.Contains(query, StringComparison.OrdinalIgnoreCase) == true) continue;
                if (ticket.Identity?.Lastname?.Contains(query, StringComparison.OrdinalIgnoreCase) == true) continue;
                // The term must parse as a whole number, so "42" and "042" both match ticket 42,
                // while "42a" can match only as text.
                if (int.TryParse(query, out int number) == true && ticket.Root.Number == number) continue;
                
                return false;
            }

            return true;
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            NewTicket = false;
            DialogResult = true;
            Close();
        }

        private void NewTicket_Click(object sender, RoutedEventArgs e)
        {
            NewTicket = true;
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
