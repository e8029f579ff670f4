/*
 * Hosts the window for sending a message and binds it to a MessageViewModel, which does the work
 * while the handlers here forward clicks and read the edited body. The body is loaded into the
 * WebView2 when the window loads and read back with a script on Send. The model then either sends
 * the message and the window closes, or waits for the user to choose between a new ticket and an
 * existing one. Errors from those actions are logged with App.LogException and leave the window
 * open. A logout request closes the window.
 */
using System;
using System.Windows;
using LORVAREL.Core.Util;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.View;

/// <summary>
/// A message another program asked to send (/sendMessage). The body is edited in the page of
/// Properties.Resources.trumbowyg, whose #editor element holds it.
/// </summary>
public partial class MessageWindow
{
    private readonly MessageViewModel model;

    public MessageWindow(MessageViewModel model)
    {
        InitializeComponent();

        DataContext = this.model = model;

        // Subscribed here, so a logout closes this window.
        App.LogoutRequested += App_LogoutRequested;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Topmost only brings the window to the front when it opens.
        Topmost = false;

        // Runs on Loaded, once the control is part of the laid-out window. SetMailHTML is async
        // void and returns before the page is shown.
        WebUtils.SetMailHTML(Web, model.HTML);
    }

    private void App_LogoutRequested(object? sender, EventArgs e)
    {
        Close();
    }

    private void SelectIdentity_Click(object sender, RoutedEventArgs e)
    {
        // Without a candidate list there is nothing to choose from, so the click does nothing.
        if (model.Matches is null) return;

        SelectIdentityDataDialog dialog = new(model.Matches) { Owner = this };
        // Match changes only on a true result with a selection, so cancelling keeps the previous
        // match.
        if (dialog.ShowDialog() == true && dialog.SelectedIdentity is not null)
        {
            model.Match = dialog.SelectedIdentity;
        }
    }

    private void AddAttachment_Click(object sender, RoutedEventArgs e)
    {
        model.AddAttachment();
    }

    private void ShowAttachment_Click(object sender, RoutedEventArgs e)
    {
        // The clicked element's DataContext is the FileItem it was created for, and any other type
        // makes the cast throw.
        model.ShowAttachment((FileItem)((FrameworkElement)sender).DataContext);
    }

    private void ToggleAttachment_Click(object sender, RoutedEventArgs e)
    {
        FileItem attachment = (FileItem)((FrameworkElement)sender).DataContext;
        // A visible attachment is removed and any other one is restored, so the same button
        // toggles between the two.
        if (attachment.Visibility == TicketVisibility.Visible)
        {
            model.RemoveAttachment(attachment);
        }
        else
        {
            model.RestoreAttachment(attachment);
        }
    }

    private async void Send_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The script's result is the body as a JSON string.
            string html = JSON.Parse(await Web.ExecuteScriptAsync("document.getElementById('editor').innerHTML")).String;

            // False with an open ticket asks where to send (CreateTicket_Click or UseExistingTicket_Click).
            if (await model.TrySendMail(html))
            {
                Close();
            }
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }

    private async void CreateTicket_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Close runs only if CreateTicket completes; an exception skips it and the window
            // stays open.
            await model.CreateTicket();

            Close();
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }

    private async void UseExistingTicket_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // As with CreateTicket, the window closes only after the model has finished without an
            // exception.
            await model.UseExistingTicket();

            Close();
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
