/*
 * Forwards the start page's actions to MainViewModel and App: showing a pool, opening the activity
 * log or the settings, and logging out. Pools is the same collection as Main.Pools, so changes
 * there appear here. ShowPool and OpenActivityLog are async void and log every exception
 * themselves. Logout returns its task for the caller to await.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// The start page beside the tabs: the pools to open, the signed-in user, settings, the
    /// activity log and the logout.
    /// </summary>
    public class LandingPageViewModel : DependencyObject
    {
        #region Dependency Properties
        public static readonly DependencyProperty UserNameProperty = DependencyProperty.Register("UserName", typeof(string), typeof(LandingPageViewModel), new PropertyMetadata(string.Empty));
        #endregion
        #region Properties
        public MainViewModel Main { get; }
        /// <summary>
        /// Returns Main's own collection, not a copy.
        /// </summary>
        public ObservableCollection<PoolViewModel> Pools => Main.Pools;
        public string UserName { get => (string)GetValue(UserNameProperty); set => SetValue(UserNameProperty, value); }
        #endregion
        #region Constructors
        public LandingPageViewModel(MainViewModel main)
        {
            Main = main;
        }
        #endregion
        #region Methods
        /// <summary>
        /// No caller can await or catch an async void method, so every exception is logged here
        /// with App.LogException and the flag true.
        /// </summary>
        public async void ShowPool(PoolViewModel pool)
        {
            try
            {
                await Main.ShowPool(pool);
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }
        }

        /// <summary>
        /// Same pattern as ShowPool: failures are logged here and reach no caller.
        /// </summary>
        public async void OpenActivityLog()
        {
            try
            {
                await Main.OpenActivityLog();
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }
        }

        public void OpenSettings()
        {
            Main.OpenSettings();
        }

        /// <summary>
        /// Returns App.RequestLogout's task unchanged, so the caller awaits the logout and sees its
        /// exceptions.
        /// </summary>
        public Task Logout()
        {
            return App.RequestLogout(this, EventArgs.Empty);
        }
        #endregion
    }
}
