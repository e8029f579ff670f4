using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ticket.WPF.Data;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// The pool calls: the pools of the signed-in user, their settings, users and identities,
    /// and the activity log.
    /// </summary>
    public static partial class ServerConnection
    {
        #region Pools

        /// <summary>
        /// The pools the signed-in user belongs to, with their ticket counts.
        /// </summary>
        public static async Task<IEnumerable<Pool>> GetPools(Organization organization)
            => (await WebClient.Send(HttpMethod.Get, "/pools")).Array
                .Select(x => Pool.FromJson(x, id => organization?.ID == id ? organization : null)).ToList();

        /// <summary>
        /// Stores a new pool and sets the ID the server gives it.
        /// </summary>
        public static async Task CreatePool(Pool pool)
        {
            pool.ID = (await WebClient.Send(HttpMethod.Post, "/pool", pool.ToJson())).Int;
        }

        public static Task UpdatePool(Pool pool)
            => WebClient.Send(HttpMethod.Put, $"/pool/{pool.ID}", pool.ToJson());

        /// <summary>
        /// The IDs of the pool's users.
        /// </summary>
        public static async Task<IEnumerable<int>> GetPoolUsers(int poolId)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/users")).Array.Select(x => x.Int).ToList();

        public static Task AddUserToPool(int poolId, int userId)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/user/{userId}");

        public static Task RemoveUserFromPool(int poolId, int userId)
            => WebClient.Send(HttpMethod.Delete, $"/pool/{poolId}/user/{userId}");

        /// <summary>
        /// The pool's identities with their mail, phone and other entries.
        /// </summary>
        public static async Task<IEnumerable<Identity>> GetIdentities(int poolId)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/identities")).Array.Select(Identity.FromJson).ToList();

        #endregion

        #region Tickets, tags and mails of a pool

        /// <summary>
        /// A page of the pool's tickets, latest activity first.
        /// </summary>
        public static async Task<IEnumerable<TicketContainer>> GetTickets(int poolId, int offset, int count, Func<int, User> userSelector)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/tickets?offset={offset}&count={count}")).Array
                .Select(x => TicketContainer.FromJson(x, userSelector)).ToList();

        /// <summary>
        /// The tickets created or changed since the given UTC time.
        /// </summary>
        public static async Task<IEnumerable<TicketContainer>> GetTicketUpdates(int poolId, DateTime since, Func<int, User> userSelector)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/tickets?since={Uri.EscapeDataString(since.ToString("yyyy-MM-dd HH:mm:ss"))}")).Array
                .Select(x => TicketContainer.FromJson(x, userSelector)).ToList();

        /// <summary>
        /// The server gives the new ticket the pool's next number.
        /// </summary>
        public static async Task<TicketContainer> CreateTicket(int poolId, string title, Func<int, User> userSelector)
            => TicketContainer.FromJson(await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket", JSON.Map(("Title", title))), userSelector);

        public static async Task<IEnumerable<TicketTag>> GetTags(int poolId)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/tags")).Array.Select(TicketTag.FromJson).ToList();

        public static async Task<TicketTag> CreateTag(int poolId, string name)
            => TicketTag.FromJson(await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/tag", JSON.Map(("Name", name))));

        public static Task UpdateTag(int poolId, int tagId, string name)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/tag/{tagId}", JSON.Map(("Name", name)));

        public static Task DeleteTag(int poolId, int tagId)
            => WebClient.Send(HttpMethod.Delete, $"/pool/{poolId}/tag/{tagId}");

        /// <summary>
        /// A page of the mails the pool sent and received, newest first.
        /// </summary>
        public static async Task<IEnumerable<MailItem>> GetPoolMails(int poolId, int offset, int count, Func<int, User> userSelector, Func<int, Identity> identitySelector, CancellationToken token)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/mails?offset={offset}&count={count}", token: token)).Array
                .Select(x => TicketItem.FromJson(x, userSelector, identitySelector)).OfType<MailItem>().ToList();

        #endregion

        #region Activity

        /// <summary>
        /// [{"Created": "yyyy-MM-dd HH:mm" (UTC), "User": id or null, "Text": "..."}], newest first;
        /// the user is named from the organization's users.
        /// </summary>
        public static async Task<IEnumerable<ActivityLogViewModel.Activity>> GetActivities()
            => (await WebClient.Send(HttpMethod.Get, "/activity")).Array.Select(x => new ActivityLogViewModel.Activity(
                x["Created"].DateTimeUTC.ToLocalTime(),
                x["User"].IsNull ? string.Empty : App.General.Users.FirstOrDefault(u => u.ID == x["User"].Int)?.Name ?? string.Empty,
                x["Text"].String)).ToList();

        #endregion
    }
}
