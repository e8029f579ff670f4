/*
 * Displays a single ticket item and handles buttons that only apply to certain item kinds, chosen
 * by pattern-matching the Item dependency property against FileItem, MailItem or CallbackItem.
 * File, child and mail actions are not handled here but passed to the owner through the
 * DownloadItem, OpenItem and ShowMail events, each raised with a null Parent. Callback actions
 * change the item directly, either by toggling its editing flag or by running a modal dialog and
 * copying its results back. The small EventArgs classes at the end carry the items for those
 * events.
 */
using System.Windows;
using System.Windows.Controls;
using Ticket.WPF.Controls;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Controls;

/// <summary>
/// Interaction logic for TicketItemControl.xaml
/// </summary>
public partial class TicketItemControl : UserControl
{
    public event EventHandler<DownloadClickArgs>? DownloadItem;
    private void DownloadFile_Click(object sender, RoutedEventArgs e)
    {
        // Does nothing when Item is not a file, so the button has no effect on other item kinds.
        if (Item is FileItem item) DownloadItem?.Invoke(this, new DownloadClickArgs(null, item));
    }

    public event EventHandler<OpenItemClickArgs>? OpenItem;
    private void ChildItem_Click(object sender, EventArgs e)
    {
        // The sender's own Item, not this control's Item, is passed on, so the handler receives
        // the clicked child; a FileControl with no item raises nothing.
        if (sender is FileControl control && control.Item is not null)
        {
            OpenItem?.Invoke(this, new OpenItemClickArgs(null, control.Item));
        }
    }

    public event EventHandler<ShowMailArgs>? ShowMail;
    private void OpenInBrowser_Click(object sender, RoutedEventArgs e)
    {
        if (Item is MailItem mail) ShowMail?.Invoke(this, new ShowMailArgs(mail));
    }

    private void ToggleMailHeader_Click(object sender, RoutedEventArgs e)
    {
        // Only flips the flag on the mail item itself; nothing is sent anywhere from here.
        if (Item is MailItem mail) mail.ShowHeader = !mail.ShowHeader;
    }

    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register("ViewModel", typeof(TicketViewModel), typeof(TicketItemControl));
    public TicketViewModel ViewModel
    {
        get { return (TicketViewModel)GetValue(ViewModelProperty); }
        set { SetValue(ViewModelProperty, value); }
    }

    public static readonly DependencyProperty ItemProperty =
        DependencyProperty.Register("Item", typeof(TicketItem), typeof(TicketItemControl));
    public TicketItem Item
    {
        get { return (TicketItem)GetValue(ItemProperty); }
        set { SetValue(ItemProperty, value); }
    }

    public TicketItemControl()
    {
        InitializeComponent();
    }

    private void CallbackNotes_Click(object sender, RoutedEventArgs e)
    {
        if (Item is CallbackItem callback)
        {
            callback.IsEditing = true;
        }
    }

    /// <summary>
    /// Leaves editing mode by flipping the flag back; this handler saves nothing itself.
    /// </summary>
    private void CallbackSave_Click(object sender, RoutedEventArgs e)
    {
        if (Item is CallbackItem callback) callback.IsEditing = false;
    }

    private void CallbackEdit_Click(object sender, RoutedEventArgs e)
    {
        if (Item is CallbackItem callback)
        {
            // DialogOpen is true only while the modal dialog is shown and is reset after it
            // closes.
            App.DialogOpen = true;
            CallbackDialog dialog = new(callback);

            if (dialog.ShowDialog() == true)
            {
                // Dialog results are first applied to a separate copy of the callback and then
                // pushed back in one Update call, so the original changes only after every field
                // is set.
                CallbackItem edited = new();
                edited.Update(callback, false);

                // Text that does not parse as a date, including empty text, clears the deadline
                // instead of keeping the old value.
                if (DateTime.TryParse(dialog.When, out DateTime result))
                {
                    edited.Deadline = result;
                }
                else
                {
                    edited.Deadline = null;
                }

                // A blank or whitespace-only contact is stored as null rather than as text.
                if (dialog.Contact is not null && string.IsNullOrWhiteSpace(dialog.Contact)) dialog.Contact = null;
                edited.Title = dialog.Topic;
                edited.Priority = dialog.Priority;
                edited.Status = dialog.Status;
                edited.Contact = dialog.Contact;
                edited.Notes = dialog.Notes;

                callback.Update(edited, true);
            }

            App.DialogOpen = false;
        }
    }
}

public class DownloadClickArgs : EventArgs
{
    public TicketItem? Parent { get; }
    public FileItem? File { get; }

    public DownloadClickArgs(TicketItem? parent, FileItem? file)
    {
        Parent = parent;
        File = file;
    }
}

public class OpenItemClickArgs : EventArgs
{
    public TicketItem? Parent { get; }
    public TicketItem? Item { get; }

    public OpenItemClickArgs(TicketItem? parent, TicketItem? item)
    {
        Parent = parent;
        Item = item;
    }
}

public class ShowMailArgs : EventArgs
{
    public MailItem? Mail { get; }

    public ShowMailArgs(MailItem? mail)
    {
        Mail = mail;
    }
}
