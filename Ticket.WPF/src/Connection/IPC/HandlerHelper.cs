/*
 * Maps an IPC request path to a new handler for it and returns null for unknown paths; the JSON
 * body goes only to handlers that parse one.
 */
using LORVAREL.Core.Util;

namespace Ticket.WPF.Connection.IPC
{
    public static class HandlerHelper
    {
        public static IHandler? GetHandler(string request, JSONObject json)
        {
            return request switch
            {
                "/status" => new StatusHandler(),
                "/sendMessage" => new SendMessageHandler(json),
                "/createCallback" => new CallbackHandler(json),
                _ => null,
            };
        }
    }
}
