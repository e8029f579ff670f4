using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;
using Ticket.WPF.Dialog;
using Ticket.WPF.Util;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// View model of the main window: the pools of the signed-in user, the open tabs and the
    /// refresh that runs while KeepUpdating is set.
    /// </summary>
    public class MainViewModel : DependencyObject
    {
        /// <summary>
        /// Time between two refreshes of the opened pools and the version check.
        /// </summary>
        private static readonly TimeSpan UpdateInterval = TimeSpan.FromSeconds(60);
        private const string ReleaseNotesURL = "https://project002.downloads.example/application/releasenotes.html";
        private const string DotNet6Installer = "https://aka.ms/dotnet/6.0/windowsdesktop-runtime-win-x64.exe";

        #region Dependency Properties
        public static readonly DependencyProperty GeneralProperty = DependencyProperty.Register("General", typeof(GeneralViewModel), typeof(MainViewModel));
        public static readonly DependencyProperty UpdateInfoProperty = DependencyProperty.Register("UpdateInfo", typeof(JSONObject), typeof(MainViewModel));
        public static readonly DependencyProperty SelectedTabProperty = DependencyProperty.Register("SelectedTab", typeof(ITabModel), typeof(MainViewModel));
        #endregion
        #region Properties
        public GeneralViewModel General { get => (GeneralViewModel)GetValue(GeneralProperty); set => SetValue(GeneralProperty, value); }

        /// <summary>
        /// Version info of a newer release found while running, else null.
        /// </summary>
        public JSONObject UpdateInfo { get => (JSONObject)GetValue(UpdateInfoProperty); set => SetValue(UpdateInfoProperty, value); }
        public ITabModel SelectedTab { get => (ITabModel)GetValue(SelectedTabProperty); set => SetValue(SelectedTabProperty, value); }

        public ObservableCollection<PoolViewModel> Pools { get; } = new ObservableCollection<PoolViewModel>();
        public ObservableCollection<ITabModel> Tabs { get; } = new ObservableCollection<ITabModel>();
        public LandingPageViewModel LandingPage { get; }

        /// <summary>
        /// Set by LoadPools; clearing it ends the refresh after its current round.
        /// </summary>
        public bool KeepUpdating { get; set; }
        #endregion
        #region Constructors
        public MainViewModel(GeneralViewModel general)
        {
            General = general;
            LandingPage = new LandingPageViewModel(this);
        }
        #endregion
        #region Methods
        public async Task LoadPools()
        {
            Pools.Clear();
            foreach (Pool pool in await ServerConnection.GetPools(General.Organization))
            {
                Pools.Add(new PoolViewModel(General, pool));
            }
            LandingPage.UserName = General.User.Name;

            // Started with --releasenotes, as the updater does after an update.
            if (App.ShowReleaseNotes && !Tabs.OfType<ReleaseViewModel>().Any())
            {
                ShowReleasenotes();
            }

            if (!KeepUpdating)
            {
                KeepUpdating = true;
                _ = Update();
            }
        }

        /// <summary>
        /// Looks for a newer version and loads the changes of every opened pool, until
        /// KeepUpdating is cleared. A failed round is logged without a dialog.
        /// </summary>
        private async Task Update()
        {
            while (KeepUpdating)
            {
                await Task.Delay(UpdateInterval);
                if (!KeepUpdating) break;
                try
                {
                    var info = await ServerConnection.GetVersionInfo();
                    if (App.Version < new Version(info["version"].String))
                    {
                        UpdateInfo = info;
                    }
                    foreach (PoolViewModel pool in Pools.Where(x => x.IsInitialized).ToList())
                    {
                        await pool.LoadUpdates();
                    }
                }
                catch (Exception ex)
                {
                    App.LogException(ex, false);
                }
            }
        }

        public async Task CreatePool()
        {
            try
            {
                App.DialogOpen = true;
                CreatePoolDialog dialog = new CreatePoolDialog();
                if (dialog.ShowDialog() == true)
                {
                    dialog.Pool.Organization = General.Organization;
                    await ServerConnection.CreatePool(dialog.Pool);
                    Pools.Add(new PoolViewModel(General, dialog.Pool));
                }
            }
            catch (ServerException ex)
            {
                App.LogException(ex, true);
            }
            finally
            {
                App.DialogOpen = false;
            }
        }

        /// <summary>
        /// Opens the pool's tab, or selects it when it is open, and loads the pool the first time.
        /// </summary>
        public async Task ShowPool(PoolViewModel pool)
        {
            if (!Tabs.Contains(pool))
            {
                Tabs.Add(pool);
            }
            SelectedTab = pool;
            if (!pool.IsInitialized)
            {
                await pool.Initialize();
            }
        }

        public void OpenSettings()
        {
            ITabModel settings = Tabs.OfType<SettingsViewModel>().FirstOrDefault();
            if (settings == null)
            {
                settings = new SettingsViewModel(General);
                Tabs.Add(settings);
            }
            SelectedTab = settings;
        }

        public async Task OpenActivityLog()
        {
            ActivityLogViewModel log = Tabs.OfType<ActivityLogViewModel>().FirstOrDefault();
            if (log == null)
            {
                log = new ActivityLogViewModel(General);
                Tabs.Add(log);
            }
            SelectedTab = log;
            await log.Load();
        }

        public void ShowReleasenotes()
        {
            ReleaseViewModel release = new ReleaseViewModel((tab, _) => Tabs.Remove(tab)) { URL = ReleaseNotesURL };
            Tabs.Add(release);
            SelectedTab = release;
        }

        /// <summary>
        /// Downloads the .NET 6 desktop runtime installer and starts it.
        /// </summary>
        public async Task InstallDotNet6()
        {
            try
            {
                await WebUtils.DownloadAndStart(DotNet6Installer, "windowsdesktop-runtime-6-win-x64.exe");
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }
        }
        #endregion
    }
}
