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
    /// The ticket calls: a ticket is addressed by its pool and its number in that pool, its items
    /// by their ID below it.
    /// </summary>
    public static partial class ServerConnection
    {
        #region Tickets

        /// <summary>
        /// color is "#AARRGGBB", or null to take the flag off.
        /// </summary>
        public static Task SetFlag(int poolId, int ticketNumber, string? color, CancellationToken token = default)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/ticket/{ticketNumber}/flag", JSON.Map(("color", color)), token);

        public static Task SetStatus(int poolId, int ticketNumber, TicketStatus status)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/ticket/{ticketNumber}/status", JSON.Map(("status", (int)status)));

        /// <summary>
        /// userId null leaves the ticket to nobody.
        /// </summary>
        public static Task SetTicketUser(int poolId, int ticketNumber, int? userId)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/ticket/{ticketNumber}/user", JSON.Map(("user", userId.HasValue ? userId.Value : JSONObject.Null)));

        public static Task SetTicketIdentity(int poolId, int ticketNumber, int identityId)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/ticket/{ticketNumber}/identity", JSON.Map(("identity", identityId)));

        public static Task SetTicketTag(int poolId, int ticketNumber, int tagId)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/ticket/{ticketNumber}/tag/{tagId}");

        public static Task RemoveTicketTag(int poolId, int ticketNumber, int tagId)
            => WebClient.Send(HttpMethod.Delete, $"/pool/{poolId}/ticket/{ticketNumber}/tag/{tagId}");

        /// <summary>
        /// Moves the ticket into another pool, optionally closed, with a comment and a new title
        /// (null keeps the title).
        /// </summary>
        public static Task MoveTicket(int poolId, int ticketNumber, int targetPoolId, bool close, string? comment, string? title)
            => WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket/{ticketNumber}/move",
                JSON.Map(("pool", targetPoolId), ("close", close), ("comment", comment), ("title", title)));

        #endregion

        #region Items

        /// <summary>
        /// All items of the ticket, attachments included; User and Identity IDs are resolved by
        /// the selectors.
        /// </summary>
        public static async Task<List<TicketItem>> GetItems(int poolId, int ticketNumber, Func<int, User?> userSelector, Func<int, Identity?> identitySelector)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/ticket/{ticketNumber}/items")).Array
                .Select(x => TicketItem.FromJson(x, userSelector, identitySelector)).ToList();

        /// <summary>
        /// Creates the item and sets its new ID; a file's bytes are uploaded after it.
        /// </summary>
        public static async Task CreateItem(int poolId, int ticketNumber, TicketItem item)
        {
            item.ID = (await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket/{ticketNumber}/item", item.ToJson())).Int;
            if (item is FileItem file && file.Data != null)
            {
                await WebClient.SendFile($"/pool/{poolId}/ticket/{ticketNumber}/file/{item.ID}", file.Data);
            }
        }

        public static Task UpdateItem(int poolId, TicketItem item)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/item/{item.ID}", item.ToJson());

        /// <summary>
        /// Sends a created mail item with its attachments.
        /// </summary>
        public static Task SendItem(int poolId, int ticketNumber, int itemId)
            => WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket/{ticketNumber}/item/{itemId}/send");

        public static Task SetItemVisibility(int poolId, int ticketNumber, int itemId, TicketVisibility visibility)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/ticket/{ticketNumber}/item/{itemId}/visibility", JSON.Map(("visibility", (int)visibility)));

        public static Task MoveItem(int poolId, int ticketNumber, int itemId, int targetTicketNumber)
            => WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket/{ticketNumber}/item/{itemId}/move", JSON.Map(("ticket", targetTicketNumber)));

        /// <summary>
        /// Forwards a mail with its attachments, the message put above it; returns the sent mail's
        /// item.
        /// </summary>
        public static Task<JSONObject> ForwardItem(int poolId, int ticketNumber, int itemId, string to, string cc, string bcc, string subject, string message)
            => WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket/{ticketNumber}/item/{itemId}/forward",
                JSON.Map(("to", to), ("cc", cc), ("bcc", bcc), ("subject", subject), ("message", message)));

        public static Task<byte[]> GetFile(int poolId, int ticketNumber, int fileId)
            => WebClient.GetFile($"/pool/{poolId}/ticket/{ticketNumber}/file/{fileId}");

        #endregion

        #region Answers

        public static async Task<IEnumerable<ResponseDraft>> GetDrafts(int poolId, int ticketNumber)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/ticket/{ticketNumber}/drafts")).Array.Select(ResponseDraft.FromJson).ToList();

        public static async Task<ResponseDraft> CreateDraft(int poolId, int ticketNumber, string content)
            => ResponseDraft.FromJson(await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/ticket/{ticketNumber}/draft", JSON.Map(("content", content))));

        public static async Task<IEnumerable<ResponseTemplate>> GetTemplates(int poolId)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/templates")).Array.Select(ResponseTemplate.FromJson).ToList();

        #endregion
    }
}
