/*
 * Lets the user pick a callback date from a calendar popup and creates the callback through the
 * view model. The window closes itself after a successful create or when the app raises a logout
 * request. If creating fails, the error goes to App.LogException and the window stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LORVAREL.Core.Exceptions;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.View;

public partial class CallbackWindow
{
    private readonly CallbackViewModel model;

    public CallbackWindow(CallbackViewModel model)
    {
        InitializeComponent();

        DataContext = this.model = model;

        App.LogoutRequested += App_LogoutRequested;
    }

    // Public Events
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        Topmost = false;
    }

    private void App_LogoutRequested(object? sender, EventArgs e)
    {
        Close();
    }

    // Calendar
    private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
    {
        // If the event carries no DateTime, FirstOrDefault yields DateTime.MinValue, which is then
        // written to When as 01.01.0001.
        DateTime date = e.AddedItems.OfType<DateTime>().FirstOrDefault();

        model.When = date.ToString("dd.MM.yyyy");
        // close calendar
        CalendarToggle.IsChecked = false;
    }

    private async void CreateCallback_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            await model.Create();

            Close();
        }
        catch (Exception ex)
        {
            App.LogException(ex, true);
        }
    }
}
