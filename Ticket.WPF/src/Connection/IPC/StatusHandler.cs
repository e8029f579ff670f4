/*
 * Answers the status request with a fixed readiness text; validation and handling do nothing, so
 * it works even with no pools loaded.
 */
using LORVAREL.Core.Util;

namespace Ticket.WPF.Connection.IPC
{
    internal class StatusHandler : IHandler
    {
        public JSONObject GetResponse()
        {
            return "Ready for request";
        }

        public Task Handle()
        {
            return Task.CompletedTask;
        }

        public void Validate()
        {
        }
    }
}
