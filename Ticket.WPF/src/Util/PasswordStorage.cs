/*
 * Reads and deletes stored credentials, each kept as encrypted JSON with the fields Username,
 * Password and TicketID. The file name is derived from the ticket user's name.
 * AreCredentialsStored only tests that the file exists, RetrieveCredentials decrypts and maps it,
 * and DeleteCredentials removes it if it is present.
 */
using LORVAREL.Core.Util;
using System.Security.Cryptography;
using System.Text;
using Ticket.WPF.Data;

namespace Ticket.WPF.Util
{
    /// <summary>
    /// Stored LORVAREL credentials, one file per ticket user name under RootPath/credentials,
    /// encrypted for the Windows account (DPAPI).
    /// </summary>
    public static class PasswordStorage
    {
        /// <summary>
        /// The name is the hex of the user name's UTF-8 bytes, so any user name gives a valid file
        /// name. For example, "ab" becomes 6162.dat.
        /// </summary>
        private static string GetPath(User user)
            => Path.Combine(App.RootPath, "credentials", Convert.ToHexString(Encoding.UTF8.GetBytes(user.Username)) + ".dat");

        public static bool AreCredentialsStored(User user) => File.Exists(GetPath(user));

        public static Credentials RetrieveCredentials(User user)
        {
            // ReadAllBytes throws when the file is missing, so callers check AreCredentialsStored
            // first. Unprotect throws for data written under another Windows account.
            byte[] data = ProtectedData.Unprotect(File.ReadAllBytes(GetPath(user)), null, DataProtectionScope.CurrentUser);
            JSONObject json = JSON.Parse(Encoding.UTF8.GetString(data));
            return new Credentials
            {
                Username = json["Username"].String,
                Password = json["Password"].String,
                TicketID = json["TicketID"].Int,
            };
        }

        public static void DeleteCredentials(User user) { if (AreCredentialsStored(user)) File.Delete(GetPath(user)); }
    }
}
