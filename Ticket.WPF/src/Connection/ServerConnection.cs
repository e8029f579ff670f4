using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ticket.WPF.Data;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// The calls of the ticket server, over WebClient. Replies are the "value" of the server's
    /// {success, value} envelope. This part holds the start (version, updater, error report) and
    /// the account calls; the other areas add their calls in further parts of this class.
    /// </summary>
    public static partial class ServerConnection
    {
        #region Start

        /// <summary>
        /// {"version": "1.11.0.0", "changelog": ["...", ...]} of the newest release.
        /// </summary>
        public static Task<JSONObject> GetVersionInfo(CancellationToken token = default)
            => WebClient.Send(HttpMethod.Get, "/version", token: token);

        public static Task<byte[]> GetUpdater()
            => WebClient.GetFile("/update/updater");

        public static Task<byte[]> GetUpdaterAsset()
            => WebClient.GetFile("/update/asset");

        /// <summary>
        /// Sends an error report to the ticket server, in the form LORVAREL.Core's error tickets
        /// use for the same path.
        /// </summary>
        public static Task ReportError(string type, string message, string stacktrace, string inner)
            => WebClient.Send(HttpMethod.Post, "/extern/error", JSON.Map(
                ("title", $"{type}: {message}"),
                ("notes", inner),
                ("application", JSON.Map(("name", "Ticket"), ("version", App.Version.ToString()), ("build", App.IsDebug ? "debug" : "release"))),
                ("error", JSON.Map(("type", type), ("timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss")), ("message", message))),
                ("traces", JSON.Array(stacktrace))));

        #endregion

        #region Account

        /// <summary>
        /// Signs in and keeps the session the server hands out ({"session": "...", "user": {...}})
        /// as the cookie of all later calls.
        /// </summary>
        public static async Task<User> Login(string username, string password)
        {
            JSONObject value = await WebClient.Send(HttpMethod.Post, "/login", JSON.Map(("username", username), ("password", password)));
            WebClient.SetSession(value["session"].String);
            return User.FromJson(value["user"]);
        }

        public static async Task Logout()
        {
            await WebClient.Send(HttpMethod.Post, "/logout");
            WebClient.SetSession(string.Empty);
        }

        public static Task ChangePassword(string password)
            => WebClient.Send(HttpMethod.Post, "/user/password", JSON.Map(("password", password)));

        public static async Task<Organization> GetOrganization()
            => Organization.FromJson(await WebClient.Send(HttpMethod.Get, "/organization"));

        public static async Task<IEnumerable<User>> GetUsers()
            => (await WebClient.Send(HttpMethod.Get, "/users")).Array.Select(User.FromJson).ToList();

        /// <summary>
        /// Throws FileTooShortException when the user has no picture: the server then answers
        /// with an empty body or a short text instead of an image.
        /// </summary>
        public static async Task<byte[]> GetProfilePicture(int userId, CancellationToken token = default)
        {
            byte[] data = await WebClient.GetFile($"/user/{userId}/picture", token);
            if (data.Length < 256)
            {
                throw new FileTooShortException(data, System.Text.Encoding.UTF8.GetString(data));
            }
            return data;
        }

        #endregion
    }
}
