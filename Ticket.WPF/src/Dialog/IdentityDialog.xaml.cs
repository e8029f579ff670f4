/*
 * Lets the user pick one identity from a list that is narrowed as a mail address is typed. The
 * constructor wraps a list built from the given identities in a ListCollectionView that is sorted
 * by IdentitySort and filtered by FilterIdentity. Each change to MailAddress runs OnQueryChanged,
 * which refreshes the view so the filter is evaluated again. Choosing an identity writes its first
 * mail address back into MailAddress, which triggers another refresh. The caller reads Identity
 * after DialogResult is true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ticket.WPF.Data;
using Ticket.WPF.Util;

namespace Ticket.WPF.Dialog
{
    public partial class IdentityDialog : Window
    {
        public static readonly DependencyProperty MailAddressProperty = DependencyProperty.Register(nameof(MailAddress), typeof(string), typeof(IdentityDialog),
            new PropertyMetadata(string.Empty, OnQueryChanged));
        public static readonly DependencyProperty IdentityProperty = DependencyProperty.Register(nameof(Identity), typeof(Identity), typeof(IdentityDialog), new PropertyMetadata(default));
        public static readonly DependencyProperty IdentitiesProperty = DependencyProperty.Register(nameof(Identities), typeof(ListCollectionView), typeof(IdentityDialog), new PropertyMetadata(default));

        public string MailAddress { get => (string)GetValue(MailAddressProperty); set => SetValue(MailAddressProperty, value); }
        public Identity Identity { get => (Identity)GetValue(IdentityProperty); set => SetValue(IdentityProperty, value); }
        public ListCollectionView Identities { get => (ListCollectionView)GetValue(IdentitiesProperty); set => SetValue(IdentitiesProperty, value); }

        private static void OnQueryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IdentityDialog identityDialog)
            {
                // Refresh re-applies both the filter and the custom sort to every item.
                identityDialog.Identities.Refresh();
            }
        }

        public IdentityDialog(IEnumerable<Identity> identities)
        {
            this.InitializeComponent();
            // ToList builds a new list, so later changes to the passed sequence do not appear in
            // the view.
            this.Identities = new ListCollectionView(identities.ToList())
            {
                CustomSort = new IdentitySort(),
                Filter = this.FilterIdentity
            };
        }

        private bool FilterIdentity(object obj)
        {
            if (!(obj is Identity identity))
                return false;
            // A blank or whitespace-only address shows every identity.
            if (string.IsNullOrWhiteSpace(this.MailAddress))
                return true;
            // Any other address keeps only the identities for which IsHit returns true.
            return identity.IsHit(this.MailAddress, false);
        }

        private void Identity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a single newly selected identity is handled; a deselection or a change with
            // several added items leaves MailAddress alone.
            if (e.AddedItems.Count == 1 && e.AddedItems[0] is Identity identity)
            {
                // An identity without mail entries keeps the address already typed.
                this.MailAddress = identity.Mail.FirstOrDefault()?.Mail ?? this.MailAddress;
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
