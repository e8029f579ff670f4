/*
 * Code-behind for a WPF view of one ticket pool. Its event handlers read the clicked element's
 * DataContext to pick out a TicketViewModel, User, TicketTag, Identity or MailItem, then pass the
 * work to the pool view model or the ticket view model. The pool view model is captured in model
 * when the DataContext changes, and most handlers use it without a check, so they rely on that
 * having happened first. A second field, ticket, remembers the ticket last targeted by a context
 * menu or user popup, and the user, tag and forward handlers act on it later. Errors from the
 * status, flag and refresh calls are passed to App.LogException.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using LORVAREL.Core.Exceptions;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Controls
{
    /// <summary>
    /// PoolControl
    /// </summary>
    public partial class PoolControl : UserControl
    {
        /// <summary>
        /// The pool view model bound to this control; it is set only in DataContextChanged and is
        /// null when the DataContext is not a PoolViewModel.
        /// </summary>
        private PoolViewModel model;
        /// <summary>
        /// The ticket chosen by the last context-menu or user-popup opening; the user-assignment
        /// handlers reset it to null once they finish.
        /// </summary>
        private TicketViewModel ticket;

        public PoolControl()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Because of the as cast, any other DataContext type leaves model null, and only
            // MainTicketList_SelectionChanged checks for that.
            model = DataContext as PoolViewModel;
        }

        private void Ticket_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketViewModel selected)
            {
                // Remembering the ticket here lets the menu's tag and forward items find their
                // ticket, because the tag items' own DataContext is a TicketTag.
                ticket = selected;
                selected.UpdateAvailableTags();
            }
        }

        private async void OpenUserPopup_Click(object sender, RoutedEventArgs e)
        {
            // Every ticket's user popup is closed first, so afterwards only the clicked ticket's
            // popup is shown.
            foreach (TicketViewModel item in model.TicketModels)
            {
                item.ShowUserPopup = false;
            }
            try
            {
                if (sender is FrameworkElement element && element.DataContext is TicketViewModel selected)
                {
                    // The user list is loaded before the popup opens; if this throws a
                    // ServerException, ticket is not updated and the popup stays closed, and only
                    // that exception type is caught.
                    await selected.UpdateUserList();
                    ticket = selected;
                    selected.ShowUserPopup = true;
                }
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
        }

        private async void SetUser_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem menu && menu.DataContext is User user && ticket != null)
            {
                await ticket.SetUser(user);
                ticket.ShowUserPopup = false;
                ticket = null;
            }
        }

        /// <summary>
        /// Does the same assignment as SetUser_Click, but on preview mouse-down; ticket is copied
        /// to a local first, so the popup closed after the await belongs to the ticket that was
        /// actually assigned, even if the field has changed meanwhile.
        /// </summary>
        private async void SetUser_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is User user && ticket != null)
            {
                TicketViewModel target = ticket;
                await target.SetUser(user);
                target.ShowUserPopup = false;
                ticket = null;
            }
        }

        private async void ClearUser_Click(object sender, RoutedEventArgs e)
        {
            if (ticket != null)
            {
                // SetUser is called with null, and then the popup is closed and the remembered
                // ticket dropped, the same way the set-user handlers do it.
                await ticket.SetUser(null);
                ticket.ShowUserPopup = false;
                ticket = null;
            }
        }

        private async void StatusChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index is cast directly to TicketStatus, so the order of the combo box
            // items must match the enum's numeric values; indices of 6 and above are ignored, and
            // the comparison skips the call when the ticket already has that status.
            if (sender is ComboBox box && box.DataContext is TicketViewModel selected && box.SelectedIndex < 6
                && (TicketStatus)box.SelectedIndex != selected.Root.Status)
            {
                await selected.SetStatus((TicketStatus)box.SelectedIndex, true);
            }
        }

        private async void SetStatus_Click(object sender, RoutedEventArgs e)
        {
            // CommandParameter is cast to string and parsed as the numeric TicketStatus value; a
            // non-numeric parameter skips the call.
            if (sender is MenuItem item && item.DataContext is TicketViewModel selected
                && int.TryParse((string)item.CommandParameter, out int status))
            {
                try
                {
                    await selected.SetStatus((TicketStatus)status, true);
                }
                catch (Exception ex)
                {
                    App.LogException(ex, true);
                }
            }
        }

        private async void CloseTicket_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketViewModel selected)
            {
                try
                {
                    await selected.SetStatus(TicketStatus.Closed, true);
                }
                catch (Exception ex)
                {
                    App.LogException(ex, true);
                }
            }
        }

        private void CommentTicket_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketViewModel selected)
            {
                // The pool's page index is set to 1, the same page that the double-click and
                // ticket creation switch to, before the ticket is marked as being commented on.
                model.PageIndex = 1;
                selected.IsCommenting = true;
            }
        }

        private void TicketList_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            model.PageIndex = 1;
        }

        private async void FlagTicket_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketViewModel selected)
            {
                try
                {
                    // Toggles the flag: an unflagged ticket gets the OrangeLight2 resource colour
                    // as a string, in Color.ToString's #AARRGGBB form, and a flagged ticket gets
                    // null sent to the server.
                    string color = selected.Root.FlagColor == null
                        ? ((Color)Application.Current.Resources["OrangeLight2"]).ToString()
                        : null;
                    await ServerConnection.SetFlag(model.Pool.ID, selected.Root.Number, color, default(CancellationToken));
                    // The local FlagColor is changed only after SetFlag returns, so a failed call
                    // leaves the shown flag as it was.
                    selected.Root.FlagColor = color;
                }
                catch (Exception ex)
                {
                    App.LogException(ex, true);
                }
            }
        }

        private async void CreateTicket_Click(object sender, RoutedEventArgs e)
        {
            App.DialogOpen = true;
            // The dialog shows the next number, worked out from the pool: LastTicket 41 gives
            // "[#42]".
            CreateTicketDialog dialog = new CreateTicketDialog { TicketNumber = $"[#{model.Pool.LastTicket + 1}]" };
            if (dialog.ShowDialog() == true)
            {
                TicketViewModel created = await model.CreateTicket(dialog.TicketTitle, true);
                if (created != null)
                {
                    await created.Initialize();
                    // The identity is the first in IdentityList whose IsHit matches the recipient
                    // entered in the dialog, or null if none matches.
                    created.Identity = model.IdentityList.FirstOrDefault(x => x.IsHit(dialog.TicketTo, true));
                    created.SetTarget(dialog.TicketTo);
                    model.PageIndex = 1;
                }
            }
            App.DialogOpen = false;
        }

        private async void TicketList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // More tickets load only when scrolling downward brings the bottom of the viewport to
            // the end of the content, e.g. offset 600 + viewport 400 = extent 1000; nothing loads
            // while a user popup is open.
            if (e.VerticalChange > 0d && e.VerticalOffset + e.ViewportHeight == e.ExtentHeight
                && (ticket == null || !ticket.ShowUserPopup))
            {
                await model.LoadMoreTickets();
            }
        }

        private async void ForwardMail_Click(object sender, RoutedEventArgs e)
        {
            if (ticket != null)
            {
                await ticket.ForwardLatest();
            }
        }

        private async void SetTag_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketTag tag && ticket != null)
            {
                await ticket.SetTag(tag);
            }
        }

        private async void RemoveTag_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketTag tag && ticket != null)
            {
                await ticket.RemoveTag(tag);
            }
        }

        private async void NewTag_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare Enter creates the tag; with any modifier held, such as Shift, the call
            // is skipped.
            if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                await model.CreateTag();
            }
        }

        private async void CreateTag_Click(object sender, RoutedEventArgs e)
        {
            await model.CreateTag();
        }

        private async void EditTag_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketTag tag)
            {
                await model.EditTag(tag);
            }
        }

        private async void DeleteTag_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is TicketTag tag)
            {
                await model.DeleteTag(tag);
            }
        }

        private void IdentityCreated(object sender, IdentityControl.IdentityCreatedArgs e)
        {
            // The new identity is added to the list, and the Identities view is refreshed so that
            // it shows the entry.
            model.IdentityList.Add(e.Identity);
            model.Identities.Refresh();
        }

        private void ShowFilter_Click(object sender, RoutedEventArgs e)
        {
            model.ShowFilter = !model.ShowFilter;
        }

        private async void Refresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await model.LoadUpdates();
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }
        }

        private void URL_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink link)
            {
                // UseShellExecute has the system's default handler open the link's absolute URI.
                Process.Start(new ProcessStartInfo(link.NavigateUri.AbsoluteUri) { UseShellExecute = true });
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire during InitializeComponent, before FontSizePreview exists, so
            // it is checked for null.
            if (FontSizePreview != null && sender is Slider slider)
            {
                // The slider value replaces the ??font-size?? placeholder in the HTML template,
                // which is then loaded into the preview.
                WebUtils.SetMailHTML(FontSizePreview, WebUtils.HtmlFontSizeVariable.Replace("??font-size??", slider.Value.ToString()));
            }
        }

        private async void AddBot_Click(object sender, RoutedEventArgs e)
        {
            await model.AddIssueTracker();
        }

        private void UseDefaultSignature_Click(object sender, RoutedEventArgs e)
        {
            model.UseDefaultSignature();
        }

        private async void SaveDefaultSignature_Click(object sender, RoutedEventArgs e)
        {
            await model.SaveDefaultSignature();
        }

        private async void RemoveBot_Click(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.DataContext is Identity identity)
            {
                await model.RemoveIssueTracker(identity);
            }
        }

        private void ShowPassword_Click(object sender, RoutedEventArgs e)
        {
            model.ShowPassword = true;
        }

        private async void SavePool_Click(object sender, RoutedEventArgs e)
        {
            await model.SavePool();
        }

        private void CancelInOutBoxLoading_Click(object sender, RoutedEventArgs e)
        {
            model.CancelInOutLoading();
        }

        private void OpenInBrowser_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink link && link.DataContext is MailItem mail && !string.IsNullOrWhiteSpace(mail.HTML))
            {
                // The temp file is named after the first 20 characters of the subject, or the
                // whole subject if it is shorter, plus ".html"; the mail HTML is written as UTF-8
                // bytes.
                TempFile.CreateAndOpen(mail.Subject.Substring(0, Math.Min(20, mail.Subject.Length)) + ".html", Encoding.UTF8.GetBytes(mail.HTML));
            }
        }

        private async void InOutBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The next batch loads when the scroll offset reaches ScrollableHeight, meaning the
            // viewer is at its bottom.
            if (sender is ScrollViewer scroll && scroll.VerticalOffset == scroll.ScrollableHeight)
            {
                await model.LoadInOutMore();
            }
        }

        private void MainTicketList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (model != null)
            {
                // TicketSelection holds a deferred Where query, so it is evaluated again each time
                // it is enumerated; Count() here runs it once for the label.
                model.TicketSelection = model.TicketModels.Where(x => x.IsSelected);
                int count = model.TicketSelection.Count();
                // Singular text for exactly one ticket, otherwise the count is put into the plural
                // text, including for zero.
                TicketSelectionText.Text = count == 1 ? "1 ausgewähltes Ticket" : $"{count} ausgewählte Tickets";
            }
        }

        private async void SelectionSpam_Click(object sender, RoutedEventArgs e)
        {
            // Selected tickets are set to SPAM one at a time, each call awaited before the next,
            // and each ticket is deselected after its own call; these calls pass false as the
            // second argument, while the single-ticket actions pass true.
            foreach (TicketViewModel selected in model.TicketModels.Where(x => x.IsSelected))
            {
                await selected.SetStatus(TicketStatus.SPAM, false);
                selected.IsSelected = false;
            }
            // After the loop the stored selection and its label are cleared, the same as in
            // SelectionClose_Click.
            model.TicketSelection = null;
            TicketSelectionText.Text = "";
        }

        private async void SelectionClose_Click(object sender, RoutedEventArgs e)
        {
            foreach (TicketViewModel selected in model.TicketModels.Where(x => x.IsSelected))
            {
                // Same sequence as SelectionSpam_Click, but the status set is Closed.
                await selected.SetStatus(TicketStatus.Closed, false);
                selected.IsSelected = false;
            }
            model.TicketSelection = null;
            TicketSelectionText.Text = "";
        }
    }
}
