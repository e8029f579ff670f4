/*
 * Runs the main window: after it loads, the view model loads pools and LocalServer starts. Closing
 * chooses between a confirmed logout and a plain shutdown. Two flags steer that choice:
 * ignorePrompt, set by a logout request, skips the confirmation, and installUpdate, set when an
 * update is launched, skips the logout path entirely.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ticket.WPF.ViewModel;
using Ticket.WPF.Connection;
using LORVAREL.Core.Exceptions;
using System.ComponentModel;
using Ticket.WPF.Dialog;

namespace Ticket.WPF.View;

public partial class MainWindow
{
    private MainViewModel? viewModel;
    private bool ignorePrompt;
    private bool installUpdate;

    public MainWindow()
    {
        InitializeComponent();

        App.LogoutRequested += App_LogoutRequested;
    }

    // Public Events
    private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        viewModel = DataContext as MainViewModel;
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            await viewModel!.LoadPools();

            // The server starts only after the pools have loaded, so if LoadPools throws, Start is
            // skipped.
            LocalServer.Start(3);
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }

    private void App_LogoutRequested(object? sender, EventArgs e)
    {
        ignorePrompt = true;

        Close();
    }

    private async void Window_Closing(object? sender, CancelEventArgs e)
    {
        // Local User & not update
        if (!installUpdate && viewModel!.General.User != null)
        {
            ConfirmDialog dialog = new("Ticket beenden?");
            App.DialogOpen = true;

            // Because && short-circuits, the dialog is shown only when ignorePrompt is false, and
            // declining it cancels the close.
            if (!ignorePrompt && dialog.ShowDialog() != true)
            {
                e.Cancel = true;
            }
            else
            {
                try
                {
                    LocalServer.Destroy();

                    // First all other windows are closed, then updating stops and the session is
                    // logged out. Any error here goes to App.LogException with false.
                    foreach (Window window in Application.Current.Windows.OfType<Window>().Where(x => x != this))
                    {
                        window.Close();
                    }

                    viewModel!.KeepUpdating = false;
                    await viewModel.General.Logout();
                }
                catch (Exception ex)
                {
                    App.LogException(ex, false);
                }
            }

            App.DialogOpen = false;
        }
        else
        {
            LocalServer.Destroy();
        }
    }

    private void InstallUpdate_Click(object sender, RoutedEventArgs e)
    {
        new UpdateDialog(viewModel!.UpdateInfo!).Show();

        // This is set before Close so that Window_Closing skips the prompt and the logout and only
        // destroys the local server.
        installUpdate = true;
        Close();
    }

    private async void InstallDotNet6_Click(object sender, RoutedEventArgs e)
    {
        await viewModel!.InstallDotNet6();
    }
}
