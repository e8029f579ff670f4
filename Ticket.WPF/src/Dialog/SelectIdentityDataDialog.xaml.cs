/*
 * Runs a two-step choice over identity matches: a selection page listing matches, then a data page
 * for the chosen match. Given a list, it starts on the selection page, and Confirm first switches
 * to the data page, then closes with DialogResult true on the second click. Given a single match,
 * it skips straight to the data page with that match already selected, so one Confirm click ends
 * it. The caller reads SelectedIdentity afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Ticket.WPF.Connection.IPC;

namespace Ticket.WPF.Dialog
{
    public partial class SelectIdentityDataDialog : Window
    {
        public static readonly DependencyProperty IdentitiesProperty = DependencyProperty.Register(nameof(Identities), typeof(ObservableCollection<SendMessageHandler.IdentityMatch>), typeof(SelectIdentityDataDialog), new PropertyMetadata(default));
        public static readonly DependencyProperty SelectedIdentityProperty = DependencyProperty.Register(nameof(SelectedIdentity), typeof(SendMessageHandler.IdentityMatch), typeof(SelectIdentityDataDialog), new PropertyMetadata(default));
        /// <summary>
        /// False means the selection page is shown; Confirm_Click reads this to decide which step
        /// it is on.
        /// </summary>
        public static readonly DependencyProperty ShowDataPageProperty = DependencyProperty.Register(nameof(ShowDataPage), typeof(bool), typeof(SelectIdentityDataDialog), new PropertyMetadata(false));

        public ObservableCollection<SendMessageHandler.IdentityMatch> Identities { get => (ObservableCollection<SendMessageHandler.IdentityMatch>)this.GetValue(IdentitiesProperty); set => this.SetValue(IdentitiesProperty, value); }
        public SendMessageHandler.IdentityMatch SelectedIdentity { get => (SendMessageHandler.IdentityMatch)this.GetValue(SelectedIdentityProperty); set => this.SetValue(SelectedIdentityProperty, value); }
        public bool ShowDataPage { get => (bool)this.GetValue(ShowDataPageProperty); set => this.SetValue(ShowDataPageProperty, value); }

        public SelectIdentityDataDialog(IEnumerable<SendMessageHandler.IdentityMatch> matches)
        {
            this.InitializeComponent();
            this.Identities = new ObservableCollection<SendMessageHandler.IdentityMatch>(matches);
        }

        public SelectIdentityDataDialog(SendMessageHandler.IdentityMatch match)
        {
            this.InitializeComponent();
            // Identities is never filled on this path, because the selection page is skipped.
            this.ShowDataPage = true;
            this.SelectedIdentity = match;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost is cleared once the window has loaded, so after that it no longer stays
            // above other windows.
            this.Topmost = false;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // The first click only moves to the data page; it does not check that a match was
            // selected.
            if (!this.ShowDataPage)
            {
                this.ShowDataPage = true;
            }
            else
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
