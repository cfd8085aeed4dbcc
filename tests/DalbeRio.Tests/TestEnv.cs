// Gemeinsame Helfer der DalbeRio-Tests:
// - TestEnv: eigenes AppData/LocalAppData je Testlauf (gesetzt, bevor eine Klasse des Programms geladen wird),
//   frische Ordner, Pfad der HostApp (steht für die Windows-Programme, siehe stubs/HostApp).
// - Ui.Run: UI-Code auf einem festen STA-Thread mit Nachrichtenschleife; Ui.WaitUntil pumpt, bis eine Bedingung gilt.
// - DialogAnswerer: beantwortet modale Dialoge (MessageBox, Formulare), solange er lebt.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalbeRio.Tests;

public static class TestEnv
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "dalberio-tests-" + Guid.NewGuid().ToString("N"));

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
        // Kein Test erreicht die festen Adressen: ohne eigenen Server zeigen sie auf einen geschlossenen Port.
        Environment.SetEnvironmentVariable("LAMA_STATUS_URL", "http://127.0.0.1:9/index.json");
        Environment.SetEnvironmentVariable("LAMA_PORTAL_URL", "http://127.0.0.1:9/");
        // Monos Dateidialog beginnt im zuletzt benutzten Ordner (~/.mono/mwf_config). Gibt es ihn nicht mehr (ein gelöschter
        // Klon), beginnt er auf dem Desktop und findet den eingetippten Pfad nicht: daher ein Ordner, den es gibt.
        Type.GetType("System.Windows.Forms.MWFConfig, System.Windows.Forms")?.GetMethod("SetValue", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(null, ["FileDialog", "LastFolder", Environment.CurrentDirectory]);
        // Wie Program.Main: Velopack zuerst (sonst scheitert die Updateprüfung beim Start von Main).
        Velopack.VelopackApp.Build().Run();
    }

    /// <summary>%AppData%\Velmerex\DalbeRio, wie SettingsManager und ShowLog ihn bilden.</summary>
    public static string AppFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velmerex", "DalbeRio");

    public static string SettingsJson => Path.Combine(AppFolder, "settings.json");

    public static string HostApp => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostApp.exe");

    public static string NewDir()
    {
        var dir = Path.Combine(Root, Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Legt die HostApp unter dem Namen an, den ein Lauf braucht (z. B. "RSI Launcher.exe"); außerhalb von
    /// Windows das Bündel "HostApp" (stubs/HostApp), das Mono unter diesem Namen als Prozess wiederfindet.
    /// </summary>
    public static string CopyHostApp(string folder, string fileName)
    {
        Directory.CreateDirectory(folder);
        var target = Path.Combine(folder, fileName);
        var bundle = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostApp");
        File.Copy(File.Exists(bundle) ? bundle : HostApp, target, true);
        return target;
    }
}

public static class Ui
{
    private static readonly BlockingCollection<Action> Queue = new();

    static Ui()
    {
        var thread = new Thread(() => { foreach (var action in Queue.GetConsumingEnumerable()) action(); }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    public static void Run(Action body) => Run(() => { body(); return Task.CompletedTask; });

    /// <summary>
    /// Führt den Testkörper auf dem UI-Thread aus und pumpt, bis er fertig ist. Am Ende des Körpers schließt er
    /// offene modale Dialoge: läuft der Körper in ihrer Schleife, scheitert ein Fehler darin, statt zu hängen.
    /// </summary>
    public static void Run(Func<Task> test)
    {
        async Task body()
        {
            try { await test(); }
            // Hide statt Close: beendet auch einen Dialog, der das Schließen ablehnt (PortalSetupDialog mit Code).
            finally { foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) form.Hide(); }
        }

        ExceptionDispatchInfo? error = null;
        using var done = new ManualResetEventSlim();
        Queue.Add(() =>
        {
            try
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                var task = body();
                WaitUntil(() => task.IsCompleted, 120_000);
                task.GetAwaiter().GetResult();
            }
            catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
            finally
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Close vor Dispose, damit OnFormClosed läuft (Main gibt dort die Hinweis-Timer frei).
                    form.Close();
                    form.Dispose();
                }
                done.Set();
            }
        });
        done.Wait();
        error?.Throw();
    }

    /// <summary>Pumpt die Nachrichten des UI-Threads, bis die Bedingung gilt.</summary>
    public static void WaitUntil(Func<bool> condition, int timeoutMs = 15_000)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("Bedingung nicht erreicht.");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    public static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

    /// <summary>Eintrag eines Menüs (MenuStrip) nach Name, auch in Untermenüs.</summary>
    public static ToolStripMenuItem MenuItem(Form form, string name) =>
        form.Controls.OfType<MenuStrip>().SelectMany(m => All(m.Items)).OfType<ToolStripMenuItem>().Single(i => i.Name == name);

    private static IEnumerable<ToolStripItem> All(ToolStripItemCollection items) =>
        items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? All(d.DropDownItems) : []));
}

/// <summary>
/// Beantwortet jeden neu geöffneten modalen Dialog mit dem Ergebnis von <c>answer</c> und merkt sich
/// seine Texte. DialogResult.None lässt den Dialog offen (der Test bedient ihn dann selbst).
/// </summary>
public sealed class DialogAnswerer : IDisposable
{
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 50 };
    private readonly HashSet<Form> _seen = [];

    public List<string> Texts { get; } = [];

    public DialogAnswerer(Func<Form, DialogResult> answer)
    {
        _timer.Tick += (_, _) =>
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                if (!_seen.Add(form)) continue;
                Texts.Add(TextOf(form));
                var result = answer(form);
                if (result != DialogResult.None) form.DialogResult = result;
            }
        };
        _timer.Start();
    }

    public DialogAnswerer(DialogResult result) : this(_ => result) { }

    /// <summary>Titel, Meldungstext (Monos MessageBox zeichnet ihn selbst) und die Texte der Steuerelemente.</summary>
    public static string TextOf(Control control) =>
        string.Join("\n", new[] { control.Text, control.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(control) as string }
            .Concat(control.Controls.Cast<Control>().Select(TextOf)).Where(t => !string.IsNullOrEmpty(t)));

    public void Dispose() => _timer.Dispose();
}
