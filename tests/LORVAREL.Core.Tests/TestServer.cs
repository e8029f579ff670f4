using LORVAREL.Core.Connection;
using LORVAREL.Core.Values;
using Stubs;

namespace LORVAREL.Core.Tests
{
    // A fresh stand-in per test class instance; Login connects and signs in through the library.
    public sealed class TestServer : IDisposable
    {
        public LorvarelServer Server { get; } = LorvarelServer.Start();

        public TestServer() => LORVARELConnection.ServerAddress = Server.MainUrl;

        public async Task<LoginInfo> Login(string user, string password)
        {
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var (time, _) = LORVARELConnection.GetLoginMessage(user, password);
            return await LORVARELConnection.Login(user, password, "", time, "");
        }

        public void Dispose() => Server.Stop();
    }
}
