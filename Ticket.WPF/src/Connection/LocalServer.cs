using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using System.Net;
using System.Text;
using System.Windows;
using Ticket.WPF.Connection.IPC;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// Takes requests of other programs on this machine: http://localhost:Port/&lt;path&gt; with a JSON
    /// body, e.g. POST /sendMessage. HandlerHelper picks the handler by the path. Validate and
    /// GetResponse run on the UI thread (they read the view models), the answer is
    /// {"success": true, "value": response} or {"success": false, "error": {"code", "message"}},
    /// as the ticket server answers, and only then Handle opens its window on the UI thread.
    /// </summary>
    public static class LocalServer
    {
        public const int Port = 48080;

        private static HttpListener? listener;

        /// <summary>
        /// Starts listening (again, after Stop) with <paramref name="workers"/> requests taken at the same time.
        /// </summary>
        public static void Start(int workers)
        {
            if (listener is null)
            {
                listener = new HttpListener();
                listener.Prefixes.Add($"http://localhost:{Port}/");
            }
            if (listener.IsListening)
            {
                return;
            }
            listener.Start();
            for (int i = 0; i < workers; i++)
            {
                _ = Listen(listener);
            }
        }

        /// <summary>
        /// Stops taking requests; Start listens again on the same port.
        /// </summary>
        public static void Stop()
        {
            if (listener is not null && listener.IsListening)
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// Stops taking requests and frees the port.
        /// </summary>
        public static void Destroy()
        {
            listener?.Close();
            listener = null;
        }

        private static async Task Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Stop or Destroy ends the waiting call.
                    return;
                }
                await Answer(context);
            }
        }

        private static async Task Answer(HttpListenerContext context)
        {
            IHandler? handler = null;
            JSONObject reply;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }
                JSONObject json = string.IsNullOrWhiteSpace(body) ? JSONObject.Null : JSON.Parse(body);

                handler = HandlerHelper.GetHandler(context.Request.Url!.AbsolutePath, json);
                if (handler is null)
                {
                    context.Response.StatusCode = 404;
                    throw new InvalidOperationException($"Unknown request {context.Request.Url.AbsolutePath}");
                }
                JSONObject response = await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    handler.Validate();
                    return handler.GetResponse();
                });
                reply = JSON.Map(("success", true), ("value", response));
            }
            catch (Exception ex)
            {
                handler = null;
                if (context.Response.StatusCode == 200)
                {
                    context.Response.StatusCode = 400;
                }
                int code = ex is ServerException server ? server.ErrorCode : 1001;
                reply = JSON.Map(("success", false), ("error", JSON.Map(("code", code), ("message", ex.Message))));
            }

            try
            {
                byte[] data = Encoding.UTF8.GetBytes(reply.ToJson());
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                await context.Response.OutputStream.WriteAsync(data);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The caller has gone; its request is handled all the same.
            }

            if (handler is not null)
            {
                await Application.Current.Dispatcher.InvokeAsync(handler.Handle);
            }
        }
    }
}
