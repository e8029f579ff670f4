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
    /// The lists a pool view loads: its tickets page by page, its tags and its sent and received
    /// mails.
    /// </summary>
    public static partial class ServerConnection
    {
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
    }
}
