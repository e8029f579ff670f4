/*
 * Navigation contract: open a pool or ticket view, show a gallery item, track whether a dialog or
 * gallery is open, and reach a child handler.
 */
using System.Windows;
using Ticket.WPF.Data;
using Ticket.WPF.View;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Handler
{
    public interface INavigationHandler
    {
        bool DialogOpen { get; }
        bool GalleryOpen { get; }
        void Navigate(PoolViewModel pool);
        void Navigate(TicketViewModel ticket);
        void ShowGalleryItem(IGalleryItem item);
        void SetDialogOpen(bool open);
        INavigationHandler GetChild();
    }
}
