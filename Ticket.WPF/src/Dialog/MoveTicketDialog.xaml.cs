/*
 * Collects the input for moving a ticket: the target pool, whether the ticket is closed as well,
 * and a comment. The window title text and the pool choices are passed in; everything else is
 * edited through bindings. After Save sets DialogResult to true, the caller reads Pool,
 * CloseTicket and Comment from the dialog.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Dialog
{
    public partial class MoveTicketDialog : Window
    {
        public static readonly DependencyProperty TicketTitleProperty = DependencyProperty.Register(nameof(TicketTitle), typeof(string), typeof(MoveTicketDialog), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Pool holds null until the user picks one from PoolList, and Save does no check on it.
        /// </summary>
        public static readonly DependencyProperty PoolProperty = DependencyProperty.Register(nameof(Pool), typeof(PoolViewModel), typeof(MoveTicketDialog), new PropertyMetadata(default));
        public static readonly DependencyProperty PoolListProperty = DependencyProperty.Register(nameof(PoolList), typeof(ObservableCollection<PoolViewModel>), typeof(MoveTicketDialog), new PropertyMetadata(default));
        /// <summary>
        /// Closing the ticket is selected by default.
        /// </summary>
        public static readonly DependencyProperty CloseTicketProperty = DependencyProperty.Register(nameof(CloseTicket), typeof(bool), typeof(MoveTicketDialog), new PropertyMetadata(true));
        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register(nameof(Comment), typeof(string), typeof(MoveTicketDialog), new PropertyMetadata(string.Empty));

        public string TicketTitle { get => (string)GetValue(TicketTitleProperty); set => SetValue(TicketTitleProperty, value); }
        public PoolViewModel Pool { get => (PoolViewModel)GetValue(PoolProperty); set => SetValue(PoolProperty, value); }
        public ObservableCollection<PoolViewModel> PoolList { get => (ObservableCollection<PoolViewModel>)GetValue(PoolListProperty); set => SetValue(PoolListProperty, value); }
        public bool CloseTicket { get => (bool)GetValue(CloseTicketProperty); set => SetValue(CloseTicketProperty, value); }
        public string Comment { get => (string)GetValue(CommentProperty); set => SetValue(CommentProperty, value); }

        public MoveTicketDialog(string title, IEnumerable<PoolViewModel> pools)
        {
            this.InitializeComponent();
            this.TicketTitle = title;
            // The pools are copied into a new collection, so adding to or removing from it here
            // does not change the caller's sequence.
            this.PoolList = new ObservableCollection<PoolViewModel>(pools);
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // True tells the caller to apply Pool, CloseTicket and Comment.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // False tells the caller to discard whatever was entered.
            this.DialogResult = false;
            this.Close();
        }
    }
}
