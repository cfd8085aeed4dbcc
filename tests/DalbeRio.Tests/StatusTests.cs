// Statuszeile (RsiStatusClient, StatusUiHelper) und Kartenakzente beim Start von Main.
using DalbeRio.Classes;
using DalbeRio.Classes.Design;
using DalbeRio.Classes.RsiWebsiteStatus;

namespace DalbeRio.Tests;

public class StatusTests
{
    /// <summary>
    /// This is the same status URL TestEnv sets at start. Restoring it keeps later tests from
    /// reaching a server that has already been disposed.
    /// </summary>
    private const string DefaultUrl = "http://127.0.0.1:9/index.json";

    /// <summary>LIVE mit Bin64/StarCitizen.exe (installiert), PTU leer.</summary>
    private static void WithMain(FileServer server, Action<Main> body)
    {
        // Main reads the status URL from this variable when it starts, so it must be set before
        // WithMain opens Main.
        Environment.SetEnvironmentVariable("LAMA_STATUS_URL", server.Url + "index.json");
        var live = TestEnv.NewDir();
        Directory.CreateDirectory(Path.Combine(live, "Bin64"));
        File.WriteAllText(Path.Combine(live, "Bin64", "StarCitizen.exe"), "");
        // The live folder is passed first and holds the game executable. The other folders are
        // fresh and empty.
        try { GameDataTests.WithMain(live, TestEnv.NewDir(), TestEnv.NewDir(), body); }
        finally { Environment.SetEnvironmentVariable("LAMA_STATUS_URL", DefaultUrl); }
    }

    private static void AssertDot(Main main, string name, string text, System.Drawing.Color color)
    {
        var dot = Ui.Find<StatusDot>(main, name);
        // Text and colour are compared as one tuple, so a mismatch shows both values.
        Assert.Equal((text, color), (dot.Text, dot.ForeColor));
    }

    [Fact]
    public void MainStart_ShowsServedStatesAndCardAccents()
    {
        using var server = new FileServer();
        // There are three systems with three different words: maintenance, operational and
        // partial. The partial outage shows as Danger.
        File.WriteAllText(Path.Combine(server.Dir, "index.json"),
            """{"systems":[{"name":"Platform","status":"maintenance"},{"name":"Persistent Universe","status":"operational"},{"name":"Electronic Access","status":"partial"}]}""");
        WithMain(server, main =>
        {
            AssertDot(main, "LBL_platformStatusValue", Loc.Get("Status.Wartung"), Theme.Warn);
            AssertDot(main, "LBL_puStatusValue", Loc.Get("Status.KeineStorung"), Theme.Ok);
            AssertDot(main, "LBL_electronicAccessStatusValue", Loc.Get("Status.TeilAusfall"), Theme.Danger);
            // The installed live folder gets an Ok accent. The empty PTU folder gets Danger.
            Assert.Equal(Theme.Ok, Ui.Find<RoundedPanel>(main, "CARD_Live").AccentColor);
            Assert.Equal(Theme.Danger, Ui.Find<RoundedPanel>(main, "CARD_Ptu").AccentColor);
        });
    }

    [Fact]
    public void MainStart_ServerError_ShowsFehlerAndDangerCards()
    {
        using var server = new FileServer(); // ohne index.json: 404
        WithMain(server, main =>
        {
            foreach (var name in new[] { "LBL_platformStatusValue", "LBL_puStatusValue", "LBL_electronicAccessStatusValue" })
                Assert.Equal(Loc.Get("Status.Fehler"), Ui.Find<StatusDot>(main, name).Text);
            // When the status request fails, even the installed live card gets the Danger accent.
            Assert.Equal(Theme.Danger, Ui.Find<RoundedPanel>(main, "CARD_Live").AccentColor);
            Assert.Equal(Theme.Danger, Ui.Find<RoundedPanel>(main, "CARD_Ptu").AccentColor);
        });
    }

    /// <summary>Das Wort steht beim PU; Platform fehlt in der Antwort und zählt als Fehler.</summary>
    [Theory]
    [InlineData("operational", ServiceStatus.Operational)]
    [InlineData("maintenance", ServiceStatus.UnderMaintenance)]
    [InlineData("degraded", ServiceStatus.Degraded)]
    [InlineData("partial", ServiceStatus.PartialOutage)]
    [InlineData("major", ServiceStatus.Error)]
    public async Task GetStatusAsync_MapsStatusWord_MissingSystemIsError(string word, ServiceStatus expected)
    {
        using var server = new FileServer();
        File.WriteAllText(Path.Combine(server.Dir, "index.json"),
            $$"""{"systems":[{"name":"Persistent Universe","status":"{{word}}"},{"name":"Electronic Access","status":"operational"}]}""");
        Environment.SetEnvironmentVariable("LAMA_STATUS_URL", server.Url + "index.json");
        try
        {
            var status = await new RsiStatusClient().GetStatusAsync();
            // The tuple holds Platform, Persistent Universe and Electronic Access in that order.
            // Platform is missing from the answer, so it is always Error. For example, "major" has
            // no status of its own and also maps to Error.
            Assert.Equal((ServiceStatus.Error, expected, ServiceStatus.Operational), status);
        }
        finally { Environment.SetEnvironmentVariable("LAMA_STATUS_URL", DefaultUrl); }
    }
}
