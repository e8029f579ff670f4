/*
 * A tab described by a display name and a count.
 */
using LORVAREL.Core.Util;

namespace Ticket.WPF.ViewModel
{
    public interface ITabModel
    {
        string Name { get; }
        int Count { get; }

    }
}
