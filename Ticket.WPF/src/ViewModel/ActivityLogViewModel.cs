/*
 * Fills a tab's Activities list from the server and resolves each activity's user id against
 * General.Users. Load fetches first and then replaces the list, so a failed fetch leaves the old
 * entries in place. Count reads the collection directly and raises no change notification of its
 * own.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// Tab with the latest activities in the pools of the signed-in user, newest first.
    /// </summary>
    public class ActivityLogViewModel : DependencyObject, ITabModel
    {
        public string Name { get => "Aktivitäten"; }
        public int Count { get => Activities.Count; }

        public GeneralViewModel General { get; }
        public ObservableCollection<Activity> Activities { get; } = new ObservableCollection<Activity>();

        public ActivityLogViewModel(GeneralViewModel general)
        {
            General = general;
        }

        public async Task Load()
        {
            // An id that General.Users does not contain resolves to null.
            var activities = await ServerConnection.GetActivities(id => General.Users.FirstOrDefault(x => x.ID == id));
            // Cleared only after the fetch returns, so the list is not empty while the request is
            // waiting.
            Activities.Clear();
            foreach (var activity in activities)
            {
                Activities.Add(activity);
            }
        }
    }
}
