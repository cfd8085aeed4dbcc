/*
 * Drives MainForm, Program.Main, UpdaterCore and InstallerRunner end to end against a local
 * FileServer. Each test publishes version.json and setup.exe, points the static UpdateSettings at
 * them, opens the form on a shared STA UI thread and polls the status label until it shows the
 * expected text. Because UpdateSettings and UPDATER_URL are process-wide, test parallelization is
 * disabled and the constructor resets them for every test.
 */
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Updater.Tests
{
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so every test gets its own server, port and temp
        /// directory.
        /// </summary>
        private readonly FileServer _server = new();
        /// <summary>
        /// The HostApp bytes serve as the published installer payload and as the reference for hash
        /// checks.
        /// </summary>
        private readonly byte[] _installer = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostApp.exe"));

        public UpdaterTests()
        {
            // Lokale Version: DalbeRio.exe (die HostApp, Version 1.0.0) liegt neben dem Updater.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostApp.exe"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalbeRio.exe"), true);
            // The download target lies inside the server directory, so Dispose also removes it.
            UpdateSettings.TempDownloadPath = Path.Combine(_server.Dir, "download.exe");
            // Clears any override left behind by the channel test.
            Environment.SetEnvironmentVariable("UPDATER_URL", null);
        }

        public void Dispose() => _server.Dispose();

        // Monos WindowsFormsSynchronizationContext schickt alles an den Thread, der ihn zuerst
        // anlegt: darum laufen alle Fenster auf einem eigenen UI-Thread, wie unter Application.Run.
        private static readonly BlockingCollection<Action> UiQueue = new();

        static UpdaterTests()
        {
            // This thread consumes UiQueue for the life of the process. It is a background thread,
            // so it does not keep the test host alive. It needs STA for Clipboard.GetText.
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var action in UiQueue.GetConsumingEnumerable()) action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs body on the UI thread and blocks the test thread until it finishes. A captured
        /// exception is rethrown with its original stack trace, so xUnit reports the real assertion
        /// failure.
        /// </summary>
        private static void OnUi(Action body)
        {
            ExceptionDispatchInfo? error = null;
            using var done = new ManualResetEventSlim();
            UiQueue.Add(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                done.Set();
            });
            done.Wait();
            error?.Throw();
        }

        /// <summary>
        /// Produces lowercase hex without dashes. For example, bytes AB 01 become "AB-01" and then
        /// "ab01".
        /// </summary>
        private static string Sha(byte[] data) => BitConverter.ToString(SHA256.Create().ComputeHash(data)).Replace("-", "").ToLower();

        /// <summary>Legt version.json (Schlüssel in gemischter Schreibweise) und setup.exe ab und lässt UpdateInfoUrl darauf zeigen.</summary>
        private string Publish(string version, byte[]? installer = null, string? sha = null, string file = "version.json")
        {
            installer ??= _installer;
            File.WriteAllBytes(Path.Combine(_server.Dir, "setup.exe"), installer);
            File.WriteAllText(Path.Combine(_server.Dir, file), $"{{\"VERSION\":\"{version}\",\"url\":\"{_server.Url}setup.exe\",\"sha256\":\"{sha ?? Sha(installer)}\"}}");
            // Returns the URL as well, so a caller can assign the same file to another setting.
            return UpdateSettings.UpdateInfoUrl = _server.Url + file;
        }

        /// <summary>
        /// Searches nested controls; if no control has that name, indexing [0] throws.
        /// </summary>
        private static T Get<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];
        private static string Status(Form form) => Get<Label>(form, "lblStatus").Text;
        /// <summary>
        /// The form counts as loaded once the status no longer shows a loading or checking message.
        /// </summary>
        private static bool Loaded(Form form) => !Status(form).StartsWith("Lade") && !Status(form).StartsWith("Prüfe");

        /// <summary>
        /// This runs on the UI thread, so DoEvents must pump messages. Otherwise the form's posted
        /// continuations and progress reports could never run, and the condition would never
        /// change. It fails after 60 seconds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "Timeout");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static MainForm Open(bool auto = false)
        {
            var form = new MainForm(auto);
            form.Show();
            WaitFor(() => Loaded(form));
            return form;
        }

        /// <summary>
        /// Clicks start and waits only for the status prefix, so callers can assert the full text
        /// afterwards.
        /// </summary>
        private static MainForm Install(MainForm form, string status)
        {
            Get<Button>(form, "btnStartUpdate").PerformClick();
            WaitFor(() => Status(form).StartsWith(status));
            return form;
        }

        /// <summary>Startet Program.Main wie ein Nutzer und liefert die angezeigte Remote-Version.</summary>
        private static string RunProgram(params string[] args)
        {
            var remote = "";
            // Invoke below blocks this thread. The timer closes the form and records the remote
            // version once loading has finished. Until then, each tick returns and retries 50 ms
            // later.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (form == null || !Loaded(form)) return;
                timer.Stop();
                remote = Get<Label>(form, "lblRemoteVersion").Text;
                form.Close();
            };
            timer.Start();
            // The collection expression wraps args as the single argument of Main(string[]).
            typeof(MainForm).Assembly.EntryPoint!.Invoke(null, [args]);
            return remote;
        }

        [Fact]
        public void StartScreen_ShowsLocalAndRemoteVersionSizeAndHash() => OnUi(() =>
        {
            Publish("9.1.0");
            using var form = Open();
            Assert.StartsWith("Lokal: 1.0.0", Get<Label>(form, "lblVersionInfo").Text);
            Assert.EndsWith("→  Neu: 9.1.0", Get<Label>(form, "lblVersionInfo").Text);
            Assert.Equal("Remote-Version: 9.1.0", Get<Label>(form, "lblRemoteVersion").Text);
            // The expected text is built with F1 formatting, so it uses the same culture-specific
            // decimal separator as the label.
            Assert.Equal($"Paketgröße: {0.0:F1} MB", Get<Label>(form, "lblSize").Text);
            // The label shows only the first 16 hex characters of the hash, followed by an
            // ellipsis.
            Assert.Equal($"SHA256: {Sha(_installer).Substring(0, 16)}…", Get<Label>(form, "lblRemoteHash").Text);
            Assert.Equal("Version 9.1.0 verfügbar.", Status(form));
            Assert.True(Get<Button>(form, "btnStartUpdate").Enabled);
        });

        [Fact]
        public void StartUpdate_DownloadsVerifiesAndRunsInstaller() => OnUi(() =>
        {
            Publish("9.1.0");
            using var form = Install(Open(), "Update erfolgreich abgeschlossen.");
            // Fortschrittsmeldungen kommen über die Nachrichtenschleife, also evtl. erst nach dem Status.
            WaitFor(() => Get<ProgressBar>(form, "progressBar").Value == 100);
            Assert.Equal(_installer, File.ReadAllBytes(UpdateSettings.TempDownloadPath));
        });

        [Fact]
        public void Cancel_DuringDownload_EndsInAbgebrochen() => OnUi(() =>
        {
            // 2,000,000 bytes at 20 ms per 8 KB chunk take about 245 × 20 ms ≈ 4.9 s, leaving time
            // to click Cancel once progress is above 0.
            Publish("9.1.0", new byte[2_000_000]);
            _server.Delay = 20;
            using var form = Open();
            Get<Button>(form, "btnStartUpdate").PerformClick();
            WaitFor(() => Get<ProgressBar>(form, "progressBar").Value > 0);
            Get<Button>(form, "btnCancel").PerformClick();
            WaitFor(() => Status(form) == "Abgebrochen.");
            Assert.True(Get<Button>(form, "btnStartUpdate").Enabled);
        });

        [Fact]
        public void Auto_InstallsAndClosesWindow() => OnUi(() =>
        {
            Publish("9.1.0");
            // No using here: in auto mode the form is expected to dispose itself, which is the
            // wait condition.
            var form = Open(auto: true);
            WaitFor(() => form.IsDisposed);
            Assert.True(File.Exists(UpdateSettings.TempDownloadPath));
        });

        [Fact]
        public void DetailsCopyHashAndClose() => OnUi(() =>
        {
            Publish("9.1.0");
            using var form = Open();
            var log = Get<TextBox>(form, "txtLog");
            Get<Button>(form, "btnDetails").PerformClick();
            Assert.True(log.Visible);
            Assert.Contains("Prüfe auf neue Version…\r\nVersion 9.1.0 verfügbar.", log.Text);
            Get<Button>(form, "btnDetails").PerformClick();
            Assert.False(log.Visible);
            Get<Button>(form, "btnCopyHash").PerformClick();
            Assert.Equal(Sha(_installer), Clipboard.GetText());
            Get<Button>(form, "btnClose").PerformClick();
            Assert.True(form.IsDisposed);
        });

        [Fact]
        public void Channel_BetaTakesBetaUrl_UpdaterUrlOverridesIt() => OnUi(() =>
        {
            // The second Publish also repoints UpdateInfoUrl to the beta file. So the stable
            // version.json is reached only through the UPDATER_URL value set before the last run.
            Publish("9.1.0");
            UpdateSettings.BetaUpdateInfoUrl = Publish("7.0.0-beta.1", file: "version-beta.json");
            // A whitespace-only UPDATER_URL is expected not to count as an override, so the beta
            // channel URL applies.
            Environment.SetEnvironmentVariable("UPDATER_URL", " ");
            Assert.Equal("Remote-Version: 7.0.0-beta.1", RunProgram("--channel=beta"));
            Environment.SetEnvironmentVariable("UPDATER_URL", _server.Url + "version.json");
            Assert.Equal("Remote-Version: 9.1.0", RunProgram("--channel=beta"));
        });

        [Fact]
        public void VersionComparison_IgnoresSuffixes_AndReportsUnreachableServer() => OnUi(() =>
        {
            // The local version is 1.0.0. 1.0.1-beta.2+abc counts as newer, while 1.0.0-rc.1, with
            // its suffix ignored, equals 1.0.0 and is not offered.
            foreach (var (remote, status) in new[] {
                ("1.0.1-beta.2+abc", "Version 1.0.1-beta.2+abc verfügbar."),
                ("1.0.0-rc.1", "Keine neuere Version verfügbar.") })
            {
                Publish(remote);
                using var form = Open();
                Assert.Equal(status, Status(form));
                // The start button is enabled only when an update is offered.
                Assert.Equal(status.StartsWith("Version"), Get<Button>(form, "btnStartUpdate").Enabled);
            }
            // The file does not exist, so FileServer answers 404.
            UpdateSettings.UpdateInfoUrl = _server.Url + "fehlt.json";
            using var offline = Open();
            Assert.Equal("Updateinfo nicht erreichbar.", Status(offline));
        });

        [Fact]
        public void HashMismatch_StopsBeforeInstaller() => OnUi(() =>
        {
            // The published hash differs from the real one, so the check fails after the download.
            Publish("9.1.0", sha: new string('0', 64));
            using var form = Install(Open(), "Download fehlgeschlagen:");
            // The message shows the expected value as published and the downloaded hash in
            // uppercase hex.
            Assert.Equal($"Download fehlgeschlagen: SHA256-Prüfung fehlgeschlagen.\nErwartet:    {new string('0', 64)}\nHeruntergeladen: {Sha(_installer).ToUpper()}", Status(form));
            Assert.DoesNotContain("Installer starten", Get<TextBox>(form, "txtLog").Text);
            Assert.False(File.Exists(UpdateSettings.TempDownloadPath));
        });

        [Fact]
        public async Task Download_RetriesAfterFailedAttempt()
        {
            Publish("9.1.0");
            // The first request fails with 500. Gets == 2 then shows exactly one failed and one
            // successful GET.
            _server.FailNext = 1;
            var info = new UpdateInfo { Url = _server.Url + "setup.exe", Sha256 = Sha(_installer) };
            var result = await new UpdaterCore().DownloadWithResumeAndVerifyAsync(info, UpdateSettings.TempDownloadPath, new Progress<int>(), CancellationToken.None);
            Assert.Equal((true, null), result);
            Assert.Equal(2, _server.Gets);
        }

        [Fact]
        public void InstallerExitCodes() => OnUi(() =>
        {
            // /bin/sh passes the exit code through, so 5 and 3 come back unchanged. The sleep 3
            // run exceeds its 200 ms timeout and yields -1.
            Assert.Equal(5, InstallerRunner.RunInstallerAndWait("/bin/sh", "-c \"exit 5\"", TimeSpan.FromMinutes(1)));
            Assert.Equal(3, InstallerRunner.RunInstallerAndWait("/bin/sh", "-c \"exit 3\"", TimeSpan.FromMinutes(1)));
            Assert.Equal(-1, InstallerRunner.RunInstallerAndWait("/bin/sh", "-c \"sleep 3\"", TimeSpan.FromMilliseconds(200)));
            // Ein Installer, der nicht startet, gilt als fehlgeschlagen.
            Publish("9.1.0", new byte[] { 1, 2, 3 });
            using var form = Install(Open(), "Installer fehlgeschlagen");
            Assert.Equal("Installer fehlgeschlagen (Exit-Code -1).", Status(form));
        });
    }
}
