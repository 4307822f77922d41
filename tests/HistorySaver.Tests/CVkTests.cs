using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

using Vk;
using VkApi;
using Xunit;

namespace HistorySaver.Tests
{
    [Collection("VK API stand-in")]
    public class CVkTests
    {
        public const string Token = "anna-token";

        static CVkTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            CVkApiServer.Start($"http://127.0.0.1:{port}/");
            Environment.SetEnvironmentVariable("VK_API_URL", $"http://127.0.0.1:{port}/method/");
        }

        public static async Task<CUser> SignIn(string token)
        {
            CUser user = null;
            EventHandler<CUser> handler = (sender, e) => user = e;
            CProfile.Initialized += handler;
            await CProfile.Initialize(token);
            CProfile.Initialized -= handler;
            return user;
        }

        [Fact]
        public async Task SignInGivesTheTokensOwnerOrNull()
        {
            Assert.Null(await SignIn("wrong-token"));
            Assert.Equal("Anna Ivanova", (await SignIn(Token)).ToString());
        }

        [Fact]
        public async Task DialogsAreTheInterlocutorsNewestFirst()
        {
            await SignIn(Token);
            var users = await CUser.GetUsersByIDs(await CMessage.GetInterlocutorsIDs());
            Assert.Equal(new[] { "Vera Sidorova", "Boris Petrov" }, users.Select(u => u.ToString()));
            Assert.Empty(await CUser.GetUsersByIDs(new long[0]));
        }
    }
}
