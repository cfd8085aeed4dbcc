// Ticketportal (? → Reporting) über Main, PortalSetupDialog und PortalClient gegen den Stand-in
// stubs/PortalServer (im Prozess gestartet). Einen Browser öffnet Mono nicht: ein Lauf endet dort in "Portal.OpenFailed".
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using DalbeRio.Classes;
using DalbeRio.Classes.Portal;
using DalbeRio.Windows;
using PortalServer;

namespace DalbeRio.Tests;

/// <summary>
/// Drives the ticket portal feature against a PortalApi server started once in this process on a
/// free local address. Each test points LAMA_PORTAL_URL at it, and Dispose points the variable back
/// to an address that does not answer and deletes the stored credentials. The UI tests open Main,
/// choose the Reporting menu entry and operate PortalSetupDialog through the localized button
/// texts, while DialogAnswerer records every message box. Other tests call PortalClient and
/// FileCredentialStore directly, and one uses a bare HttpListener to hold back a response.
/// </summary>
public sealed class PortalTests : IDisposable
{
    /// <summary>
    /// A static initializer starts the server once, and every test in this class shares it.
    /// </summary>
    private static readonly string Url = StartPortal();
    private static string CredsFile => Path.Combine(TestEnv.AppFolder, "portal.json");

    public PortalTests() => Environment.SetEnvironmentVariable("LAMA_PORTAL_URL", Url);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("LAMA_PORTAL_URL", "http://127.0.0.1:9/");
        File.Delete(CredsFile);
    }

    [Fact]
    public void Reporting_Unregistered_RegistersShowsCodeOnceAndOpensPortal() => Ui.Run(async () =>
    {
        using var answer = Answer();
        var dlg = await Reporting();
        var next = Button(dlg, "Portal.Next");
        // With an empty name, Next sends nothing and stays enabled.
        next.PerformClick(); // leerer Name: keine Anfrage
        Assert.True(next.Enabled);
        Input(dlg).Text = "Hans";
        next.PerformClick();
        await Until(() => Code(dlg).Visible);
        Assert.NotEmpty(Code(dlg).Text);
        Assert.True(Button(dlg, "Portal.Copy").Visible);
        // Registration stores the entered name as the label in the credentials file that the
        // dialog reads.
        Assert.Equal("Hans", new FileCredentialStore(CredsFile).Load()!.Label);

        // While the code is still shown, a cancel result must not close the dialog, so it is still
        // visible 200 ms later.
        dlg.DialogResult = DialogResult.Cancel; // wie Escape oder das Schließkreuz
        await Task.Delay(200);
        Assert.True(dlg.Visible);
        Button(dlg, "Portal.Done").PerformClick();
        await Until(() => answer.Texts.Count == 2);
        // Mono cannot start a browser, so the second recorded message is the open failure followed
        // by the system text for Win32 error 2.
        Assert.Contains(Loc.Get("Portal.OpenFailed") + "\n" + new Win32Exception(2).Message, answer.Texts[1]);
    });

    [Fact]
    public void Setup_Recover_ShowsServerMessageForWrongCode_AndNewCodeForValidOne() => Ui.Run(async () =>
    {
        // Registers a second installation with its own credentials file. RegisterAsync returns the
        // recovery code used below.
        var old = await new PortalClient(new Uri(Url), "LL", "1.0", new FileCredentialStore(Path.Combine(TestEnv.NewDir(), "p.json"))).RegisterAsync("Zweitgerät");
        using var answer = Answer();
        var dlg = await Reporting();
        Button(dlg, "Portal.ModeRecover").PerformClick();
        Input(dlg).Text = "FALSCH";
        Button(dlg, "Portal.Next").PerformClick();
        await Until(() => answer.Texts.Count == 2);
        // The server's own error text reaches the user unchanged.
        Assert.Contains("Der Wiederherstellungscode ist ungültig.", answer.Texts[1]);

        // Die Meldung ist erst zu, wenn "Weiter" wieder frei ist (finally nach MessageBox.Show).
        await Until(() => Button(dlg, "Portal.Next").Enabled);
        Input(dlg).Text = old;
        Button(dlg, "Portal.Next").PerformClick();
        await Until(() => Code(dlg).Visible);
        // Recovering issues a fresh code, and the label of the recovered installation is stored.
        Assert.NotEqual(old, Code(dlg).Text);
        Assert.Equal("Zweitgerät", new FileCredentialStore(CredsFile).Load()!.Label);
        Button(dlg, "Portal.Done").PerformClick();
        await Until(() => answer.Texts.Count == 3);
    });

    [Fact]
    public void Setup_CancelWhileRequestRuns_KeepsDialogOpenForTheCode() => Ui.Run(async () =>
    {
        // Ein Portal, das erst antwortet, nachdem der Nutzer abbrechen wollte.
        using var slow = new HttpListener { Prefixes = { FileServer.FreeUrl() } };
        // The listener accepts the request but does not answer, so the registration stays pending
        // while the test cancels.
        slow.Start();
        Environment.SetEnvironmentVariable("LAMA_PORTAL_URL", slow.Prefixes.Single());
        using var answer = Answer();
        var dlg = await Reporting();
        Input(dlg).Text = "Hans";
        Button(dlg, "Portal.Next").PerformClick();
        // Returns as soon as the dialog's request arrives, so the cancel below happens while that
        // request is still open.
        var request = await slow.GetContextAsync();
        Button(dlg, "Btn.Cancel").PerformClick();
        dlg.DialogResult = DialogResult.Cancel; // wie Escape oder das Schließkreuz
        await Task.Delay(200);
        // Neither the Cancel button nor a cancel result closes the dialog while a request is
        // running.
        Assert.True(dlg.Visible);

        // A successful registration answer with a device token, a recovery code and the
        // installation label. The dialog must show that code.
        var body = System.Text.Encoding.UTF8.GetBytes("""{"deviceToken":"t1","recoveryCode":"CODE-1","installation":{"label":"Hans"}}""");
        request.Response.OutputStream.Write(body, 0, body.Length);
        request.Response.Close();
        await Until(() => Code(dlg).Visible);
        Assert.Equal("CODE-1", Code(dlg).Text);
    });

    [Fact]
    public void Reporting_Registered_FetchesSessionAndOpensItsUrl() => Ui.Run(async () =>
    {
        var client = new PortalClient(new Uri(Url), "LL", "1.0", new FileCredentialStore(CredsFile));
        await client.RegisterAsync("Hans");
        // Diese Adresse bekäme der Browser.
        Assert.StartsWith(Url, (await client.CreatePortalUrlAsync()).ToString());

        using var answer = Answer();
        var main = MainWindow.Open(MainWindow.Settings(hints: false));
        // BeginInvoke queues the menu click on the message loop, so the test keeps awaiting while
        // the click handler runs.
        main.BeginInvoke(new Action(Ui.MenuItem(main, "reportingToolStripMenuItem").PerformClick));
        // Already registered, so no setup dialog appears and only the browser open failure is
        // reported.
        await Until(() => answer.Texts.Count == 1);
        Assert.Contains(Loc.Get("Portal.OpenFailed") + "\n" + new Win32Exception(2).Message, answer.Texts[0]);
    });

    [Fact]
    public void Reporting_RejectedToken_ClearsCredentialsAndShowsSetup() => Ui.Run(async () =>
    {
        // The server does not know this token, so it rejects the stored credentials.
        new FileCredentialStore(CredsFile).Save(new PortalCredentials("unbekannt", "Alt"));
        using var answer = Answer();
        var dlg = await Reporting();
        // The rejected credentials are deleted before the setup dialog opens.
        Assert.False(File.Exists(CredsFile));
        dlg.DialogResult = DialogResult.Cancel;
    });

    [Fact]
    public void Setup_PortalDown_SaysUnreachable() => Ui.Run(async () =>
    {
        Environment.SetEnvironmentVariable("LAMA_PORTAL_URL", "http://127.0.0.1:9/");
        using var answer = Answer();
        var dlg = await Reporting();
        Input(dlg).Text = "Hans";
        Button(dlg, "Portal.Next").PerformClick();
        await Until(() => answer.Texts.Count == 2);
        // A refused connection maps to the unreachable message and not to a server error.
        Assert.Contains("Das Portal ist nicht erreichbar", answer.Texts[1]);
        dlg.DialogResult = DialogResult.Cancel;
    });

    [Fact]
    public void FileCredentialStore_LoadsSavesAndClears()
    {
        // The subfolder does not exist yet, so Save has to create it.
        var path = Path.Combine(TestEnv.NewDir(), "neu", "portal.json");
        var store = new FileCredentialStore(path);
        Assert.Null(store.Load());
        store.Save(new PortalCredentials("t1", "Hans"));
        // PortalCredentials compares by value, so a record read back from disk equals the one
        // saved.
        Assert.Equal(new PortalCredentials("t1", "Hans"), store.Load());
        File.WriteAllText(path, "{kaputt");
        // An unreadable file loads as null and does not throw.
        Assert.Null(store.Load());
        store.Clear();
        Assert.False(File.Exists(path));
    }

    [Fact]
    public async Task Client_MapsErrorBodies_AndSendsNothingWhenUnregistered()
    {
        var client = new PortalClient(new Uri(Url), "LL", "1.0", new FileCredentialStore(Path.Combine(TestEnv.NewDir(), "p.json")));
        var ex = await Assert.ThrowsAsync<PortalApiException>(() => client.RecoverAsync("FALSCH"));
        Assert.Equal((404, "invalid_recovery_code", "Der Wiederherstellungscode ist ungültig."), (ex.Status, ex.Code, ex.Message));
        // Ohne Registrierung kein Aufruf: sonst antwortete das Portal mit "invalid_token".
        ex = await Assert.ThrowsAsync<PortalApiException>(() => client.CreatePortalUrlAsync());
        // 401 with not_registered comes from the client itself when no credentials are stored.
        Assert.Equal((401, "not_registered"), (ex.Status, ex.Code));

        // A plain file server answers 404 without a JSON body.
        using var files = new FileServer(); // 404 ohne JSON
        ex = await Assert.ThrowsAsync<PortalApiException>(() => new PortalClient(new Uri(files.Url), "LL", "1.0", new FileCredentialStore(CredsFile)).RegisterAsync("Hans"));
        // Without an error body, the client falls back to http_error and a generic message built
        // from the status code.
        Assert.Equal((404, "http_error", "Fehler 404."), (ex.Status, ex.Code, ex.Message));
    }

    private static string StartPortal()
    {
        var url = FileServer.FreeUrl();
        // Binds the API to a free local URL and returns that URL.
        new PortalApi().Start(url);
        return url;
    }

    /// <summary>Lässt den Einrichtungsdialog offen (der Test bedient ihn), Meldungen bekommen OK.</summary>
    private static DialogAnswerer Answer() => new(f => f is PortalSetupDialog ? DialogResult.None : DialogResult.OK);

    /// <summary>Startet Main (ohne Hinweise: deren Timer überlebt das Dispose des Tests), wählt ? → Reporting und wartet auf den Einrichtungsdialog.</summary>
    private static async Task<PortalSetupDialog> Reporting()
    {
        // Hints stay off because their timer would outlive the test's Dispose.
        var main = MainWindow.Open(MainWindow.Settings(hints: false));
        main.BeginInvoke(new Action(Ui.MenuItem(main, "reportingToolStripMenuItem").PerformClick));
        await Until(() => Application.OpenForms.OfType<PortalSetupDialog>().Any(d => d.Visible));
        // Single fails if a second setup dialog ever opens.
        return Application.OpenForms.OfType<PortalSetupDialog>().Single();
    }

    /// <summary>
    /// Walks the whole control tree depth first, so controls nested inside panels are found as
    /// well.
    /// </summary>
    private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

    /// <summary>
    /// Finds the button by its localized caption. Single throws if none or more than one matches.
    /// </summary>
    private static Button Button(Form f, string key) => All(f).OfType<Button>().Single(b => b.Text == Loc.Get(key));

    /// <summary>
    /// The editable box is the input. The read-only box shows the issued code.
    /// </summary>
    private static TextBox Input(Form f) => All(f).OfType<TextBox>().Single(t => !t.ReadOnly);

    private static TextBox Code(Form f) => All(f).OfType<TextBox>().Single(t => t.ReadOnly);

    /// <summary>
    /// Polls every 20 ms with await, so the UI thread keeps pumping messages between checks, and
    /// gives up after 15 s with a TimeoutException.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        for (var watch = System.Diagnostics.Stopwatch.StartNew(); !condition(); await Task.Delay(20))
            if (watch.ElapsedMilliseconds > 15_000) throw new TimeoutException("Bedingung nicht erreicht.");
    }
}
