using LORVAREL.Core.Connection;
using LORVAREL.Core.Values;
using Stubs;

namespace LORVAREL.Core.Tests
{
    // A fresh stand-in per test class instance, or per call of the static helpers; Login points the
    // library at it, connects and signs in with a user of its data file.
    public sealed class TestServer : IDisposable
    {
        public LorvarelServer Server { get; } = LorvarelServer.Start();

        public Task<LoginInfo> Login(string user, string password) => Login(Server, user, password);

        public void Dispose() => Server.Stop();

        public static async Task<LoginInfo> Login(LorvarelServer server, string user = "jkrueger", string password = "Hecke#7")
        {
            LORVARELConnection.ServerAddress = server.MainUrl;
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var (time, _) = LORVARELConnection.GetLoginMessage(user, password);
            return await LORVARELConnection.Login(user, password, "", time, "");
        }

        public static async Task<LorvarelServer> LoginAsync(string user = "aberg", string password = "Tulpe-42")
        {
            var server = LorvarelServer.Start();
            await Login(server, user, password);
            return server;
        }
    }
}
