using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ticket.WPF.Data;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// The pool calls: the pools of the signed-in user, their settings, users and identities,
    /// and the activity log. The tickets, tags and mails of a pool are in the PoolTickets part.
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

        #region Activity

        /// <summary>
        /// [{"Created": "yyyy-MM-dd HH:mm" (UTC), "User": id or null, "Text": "..."}], newest first;
        /// the user is named through userSelector.
        /// </summary>
        public static async Task<IEnumerable<Activity>> GetActivities(Func<int, User> userSelector)
            => (await WebClient.Send(HttpMethod.Get, "/activity")).Array.Select(x => new Activity(
                x["Created"].DateTimeUTC.ToLocalTime(),
                x["User"].IsNull ? string.Empty : userSelector(x["User"].Int)?.Name ?? string.Empty,
                x["Text"].String)).ToList();

        #endregion
    }
}
