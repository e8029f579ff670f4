using LORVAREL.Core.Util;
using System.Threading.Tasks;
using Ticket.WPF.Data;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// The identity calls of a pool. An identity is stored without its entries; mail and other
    /// entries have calls of their own.
    /// </summary>
    public static partial class ServerConnection
    {
        #region Identities

        /// <summary>
        /// Stores a new identity and sets the ID the server gives it.
        /// </summary>
        public static async Task CreateIdentity(int poolId, Identity identity)
        {
            identity.ID = (await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/identity", identity.ToJson())).Int;
            identity.Pool = poolId;
        }

        public static Task UpdateIdentity(int poolId, Identity identity)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/identity/{identity.ID}", identity.ToJson());

        /// <summary>
        /// Moves all entries and tickets of the source identity to the target and deletes the source.
        /// </summary>
        public static Task MergeIdentities(int poolId, int sourceId, int targetId)
            => WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/identity/{sourceId}/merge/{targetId}");

        /// <summary>
        /// Fails with code 13 when the address is already stored.
        /// </summary>
        public static async Task CreateIdentityMail(int poolId, int identityId, Identity.IdentityMail mail)
        {
            mail.Identity = identityId;
            mail.ID = (await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/identity/{identityId}/mail", mail.ToJson())).Int;
        }

        /// <summary>
        /// Saves the entry under the identity it names in mail.Identity, which may be another one
        /// than identityId.
        /// </summary>
        public static Task UpdateIdentityMail(int poolId, int identityId, Identity.IdentityMail mail)
            => WebClient.Send(HttpMethod.Put, $"/pool/{poolId}/identity/{identityId}/mail/{mail.ID}", mail.ToJson());

        public static async Task CreateIdentityOther(int poolId, int identityId, Identity.IdentityOther other)
        {
            other.Identity = identityId;
            other.ID = (await WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/identity/{identityId}/other", other.ToJson())).Int;
        }

        #endregion
    }
}
