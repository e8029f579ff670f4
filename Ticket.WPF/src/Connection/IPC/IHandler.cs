/*
 * Contract for IPC request handlers: check and parse the request, supply a reply, then perform the
 * action.
 */
using LORVAREL.Core.Util;

namespace Ticket.WPF.Connection.IPC
{
    public interface IHandler
    {
        void Validate();
        JSONObject GetResponse();
        Task Handle();
    }
}
