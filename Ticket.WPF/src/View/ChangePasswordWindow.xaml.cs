/*
 * Changes the user's password through a view model that arrives via DataContext. The contents of
 * both password boxes are sent to the view model on every change, and only the first box is saved.
 * When the window is built with openMain set, it shows a forced-change message and opens the main
 * window after a successful save.
 */
using System.Windows;
using System.Windows.Controls;
using LORVAREL.Core.Exceptions;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.View;

public partial class ChangePasswordWindow
{
    private ChangePasswordViewModel? viewModel;
    private readonly bool openMain;

    public ChangePasswordWindow(bool openMain)
    {
        // Set first: the XAML binds DataContext while InitializeComponent runs, and
        // Window_DataContextChanged reads openMain.
        this.openMain = openMain;

        InitializeComponent();
    }

    // Public Events
    private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The handlers below use viewModel with the null-forgiving operator, so DataContext must
        // be a ChangePasswordViewModel before any of them runs.
        viewModel = DataContext as ChangePasswordViewModel;
        if (openMain)
        {
            viewModel!.ErrorMessage = "Du musst dein Passwort ändern";
        }
    }

    private void PW_Changed(object sender, RoutedEventArgs e)
    {
        viewModel!.PasswordChanged(PW1.Password, PW2.Password);
    }

    // Save
    private async void Save_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            await viewModel!.SaveNewPassword(PW1.Password);

            if (openMain)
            {
                new MainWindow().Show();
            }
            Close();
        }
        catch (ServerException ex)
        {
            App.LogException(ex, true);
        }
    }

    // cancel
    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
