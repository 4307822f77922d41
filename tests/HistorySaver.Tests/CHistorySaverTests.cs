/*
 * xUnit tests that run the VK calls and CHistorySaver against the local VK API stub. The static
 * constructor starts the stub on a free loopback port and points VK_API_URL at it, so
 * CProfile.Request reaches the stub. The class also serves as the saver's IProgress, recording the
 * maximum and summing steps. Expected values follow from the tokens, users and messages in the
 * stub's data.json.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

using CommonTools;
using HistorySaverWpfGui.IO;
using Vk;
using Xunit;

namespace HistorySaver.Tests;

public class CHistorySaverTests : IProgress
{
    private int mMaxValue;
    private int mValue;

    static CHistorySaverTests()
    {
        // Binding port 0 makes the OS choose a free port, which is read and then released for the
        // stub to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        CVkApiServer.Start($"http://127.0.0.1:{port}/");
        Environment.SetEnvironmentVariable("VK_API_URL", $"http://127.0.0.1:{port}/method/");
    }

    void IProgress.Reset(int maxValue)
    {
        mMaxValue = maxValue;
    }

    void IProgress.Step()
    {
        mValue++;
    }

    void IProgress.Step(int value)
    {
        mValue += value;
    }

    [Fact]
    public async Task SignInGivesTheTokensOwnerOrNull()
    {
        CUser user = null;
        CProfile.Initialized += (sender, e) => user = e;
        await CProfile.Initialize("wrong-token");
        Assert.Null(user);
        await CProfile.Initialize("anna-token");
        Assert.Equal("Anna Ivanova", user.ToString());
    }

    [Fact]
    public async Task DialogsAreTheInterlocutorsNewestFirst()
    {
        await CProfile.Initialize("anna-token");
        var ids = await CMessage.GetInterlocutorsIDs();
        Assert.Equal(new long[] { 3, 2 }, ids);
        Assert.Equal(new[] { "Vera Sidorova", "Boris Petrov" }, (await CUser.GetUsersByIDs(ids)).Select(u => u.ToString()));
        Assert.Empty(await CUser.GetUsersByIDs(new long[0]));
    }

    [Fact]
    public async Task DownloadWritesTheHistoryWithItsPhotosInEitherOrder()
    {
        await CProfile.Initialize("anna-token");
        string path = Directory.CreateTempSubdirectory().FullName;
        string history = Path.Combine(path, "history.txt");
        CHistorySaver saver = new CHistorySaver { Storage = new CStorage(), TargetDirectory = new CDirectory(path), ImageDirectoryName = "img", Progress = this };
        int downloaded = 0;
        saver.Downloaded += (sender, e) => downloaded++;
        CUser boris = (await CUser.GetUsersByIDs(new long[] { 2 }))[0];
        Func<long, string, string> entry = (date, text) => $"[{DateTimeOffset.FromUnixTimeSeconds(date).LocalDateTime:yyyy-MM-dd HH:mm:ss}] {text}";
        string[] entries = { entry(10, "Anna Ivanova: Hello"), entry(20, "Boris Petrov: Look"), "img/2_45.jpg", entry(30, "Anna Ivanova: Nice") };

        await saver.DownloadHistory(boris);
        // Default order is newest first: Anna's reply at 30, Boris's message at 20 with its image
        // line after it, then Anna's greeting at 10.
        Assert.Equal(new[] { entries[3], entries[1], entries[2], entries[0] }, File.ReadAllLines(history));
        Assert.NotEmpty(File.ReadAllBytes(Path.Combine(path, "img", "2_45.jpg")));
        // One Downloaded event, Reset to 3 messages, and one Step per message, the photo adding
        // none.
        Assert.Equal((1, 3, 3), (downloaded, mMaxValue, mValue));

        saver.IsChronologicalOrder = true;
        await saver.DownloadHistory(boris);
        // Chronological order sends rev=1, giving oldest first, and the second run deletes and
        // rewrites history.txt.
        Assert.Equal(entries, File.ReadAllLines(history));
    }
}
