/*
 * Loads image Data asynchronously through a given dispatcher and reports changes via
 * INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace Ticket.WPF.Util
{
    public interface IImageLoader : INotifyPropertyChanged
    {
        object Data { get; }
        Task LoadImageAsync(System.Windows.Threading.Dispatcher dispatcher);
    }
}
