using LORVAREL.Core.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ticket.WPF.Data;

namespace Ticket.WPF.Connection
{
    /// <summary>
    /// The user, role and permission calls.
    /// </summary>
    public static partial class ServerConnection
    {
        #region Users

        /// <summary>
        /// The server sends the new account its temporary password and answers with the user.
        /// </summary>
        public static async Task<User> CreateUser(string mail, string username, string title, string firstname, string lastname)
            => User.FromJson(await WebClient.Send(HttpMethod.Post, "/user", JSON.Map(
                ("Mail", mail), ("Username", username), ("Title", title), ("Firstname", firstname), ("Lastname", lastname))));

        public static Task UpdateUser(User user)
            => WebClient.Send(HttpMethod.Put, $"/user/{user.ID}", user.ToJson());

        public static Task DeleteUser(int userId)
            => WebClient.Send(HttpMethod.Delete, $"/user/{userId}");

        public static Task ResetPassword(int userId)
            => WebClient.Send(HttpMethod.Post, $"/user/{userId}/resetPassword");

        public static Task SetProfilePicture(int userId, byte[] data)
            => WebClient.SendFile($"/user/{userId}/picture", data);

        #endregion

        #region Roles and permissions

        /// <summary>
        /// Whether the signed-in user holds the permission.
        /// </summary>
        public static async Task<bool> HasPermission(string permission)
            => (await WebClient.Send(HttpMethod.Get, $"/permission/{permission}")).Bool;

        /// <summary>
        /// The permissions given to the user directly, each with whether it is granted.
        /// </summary>
        public static async Task<IEnumerable<Permission>> GetUserPermissions(int userId)
            => (await WebClient.Send(HttpMethod.Get, $"/user/{userId}/permissions")).Array.Select(Permission.FromJson).ToList();

        /// <summary>
        /// Every permission there is, none of them set.
        /// </summary>
        public static async Task<IEnumerable<Permission>> GetPermissions()
            => (await WebClient.Send(HttpMethod.Get, "/permissions")).Array.Select(Permission.FromJson).ToList();

        public static async Task<IEnumerable<Role>> GetRoles()
            => (await WebClient.Send(HttpMethod.Get, "/roles")).Array.Select(Role.FromJson).ToList();

        /// <summary>
        /// The roles the user holds in the pool, each with its permissions.
        /// </summary>
        public static async Task<IEnumerable<Role>> GetRolesAndPermissions(int poolId, int userId)
            => (await WebClient.Send(HttpMethod.Get, $"/pool/{poolId}/user/{userId}/roles")).Array.Select(Role.FromJson).ToList();

        /// <summary>
        /// Stores the role with its granted permissions and sets the ID the server gives it.
        /// </summary>
        public static async Task CreateRole(Role role)
        {
            role.ID = (await WebClient.Send(HttpMethod.Post, "/role", role.ToJson())).Int;
        }

        public static Task AddRole(int poolId, int userId, int roleId)
            => WebClient.Send(HttpMethod.Post, $"/pool/{poolId}/user/{userId}/role/{roleId}");

        #endregion
    }
}
