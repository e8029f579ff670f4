using LORVAREL.Core.Connection;
using LORVAREL.Core.Values;
using Stubs;

namespace LORVAREL.Core.Tests
{
    // A fresh stand-in per test, with the library's static connection pointed at it.
    public sealed class TestServer : IDisposable
    {
        public LorvarelServer Server { get; } = LorvarelServer.Start();

        public TestServer() => LORVARELConnection.ServerAddress = Server.MainUrl;

        public async Task<LoginInfo> Login(string user = "aberg", string password = "Tulpe-42")
        {
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var (time, _) = LORVARELConnection.GetLoginMessage(user, password);
            return await LORVARELConnection.Login(user, password, "", time, "");
        }

        public void Dispose() => Server.Stop();
    }
}
