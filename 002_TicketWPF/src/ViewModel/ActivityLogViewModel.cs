using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Ticket.WPF.Connection;

namespace Ticket.WPF.ViewModel
{
    /// <summary>
    /// Tab with the latest activities in the pools of the signed-in user, newest first.
    /// </summary>
    public class ActivityLogViewModel : DependencyObject, ITabModel
    {
        public record Activity(DateTime Created, string User, string Text);

        public string Name { get => "Aktivitäten"; }
        public int Count { get => Activities.Count; }

        public ObservableCollection<Activity> Activities { get; } = new ObservableCollection<Activity>();

        public async Task Load()
        {
            var activities = await ServerConnection.GetActivities();
            Activities.Clear();
            foreach (var activity in activities)
            {
                Activities.Add(activity);
            }
        }
    }
}
