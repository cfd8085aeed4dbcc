/*
 * Holds the launcher's dark palette, font setup and window theming. Initialize extracts embedded
 * font resources to a per-user folder, registers them with GDI, and then probes which families
 * actually load, storing the results in UiFamily, UiSemiFamily and MonoFamily. The Ui, UiSemi and
 * Mono factories read those properties on every call, so fonts created before Initialize use the
 * system defaults. Shutdown unregisters exactly the files that Initialize recorded. Apply sets a
 * form's colors and font and hooks up dark title bar and scrollbar styling, deferring native calls
 * until a window handle exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;

namespace DalbeRio.Classes.Design;

/// <summary>
/// "Bridge Console" - the launcher's dark navigation-deck palette plus the
/// shared font factory and form theming helpers.
/// </summary>
public static class Theme
{
    private static readonly Logger log = LogManager.GetCurrentClassLogger();

    // Surfaces
    public static readonly Color Bg = Color.FromArgb(8, 12, 16);
    public static readonly Color Bar = Color.FromArgb(13, 19, 25);
    public static readonly Color Card = Color.FromArgb(11, 17, 23);
    public static readonly Color CardTop = Color.FromArgb(15, 26, 34);
    public static readonly Color Border = Color.FromArgb(30, 44, 55);
    public static readonly Color Separator = Color.FromArgb(24, 34, 43);

    // Accent
    public static readonly Color Accent = Color.FromArgb(22, 160, 189);
    public static readonly Color AccentHover = Color.FromArgb(36, 178, 207);
    public static readonly Color AccentText = Color.FromArgb(95, 211, 234);

    // Text
    public static readonly Color Text = Color.FromArgb(217, 228, 234);
    public static readonly Color Muted = Color.FromArgb(138, 155, 166);
    public static readonly Color Dim = Color.FromArgb(92, 112, 125);
    public static readonly Color Subtle = Color.FromArgb(108, 127, 140);
    public static readonly Color ControlBorder = Color.FromArgb(42, 59, 72);
    public static readonly Color OnAccent = Color.FromArgb(4, 20, 26);
    public static readonly Color Selection = Color.FromArgb(18, 32, 42);

    // Semantic states
    public static readonly Color Ok = Color.FromArgb(61, 220, 132);
    public static readonly Color OkBorder = Color.FromArgb(31, 107, 67);
    public static readonly Color Danger = Color.FromArgb(229, 83, 75);
    public static readonly Color DangerText = Color.FromArgb(255, 122, 114);
    public static readonly Color DangerBorder = Color.FromArgb(110, 43, 39);
    public static readonly Color Warn = Color.FromArgb(232, 176, 74);
    public static readonly Color WarnBorder = Color.FromArgb(107, 82, 38);

    // Log terminal
    public static readonly Color LogBg = Color.FromArgb(5, 8, 11);
    public static readonly Color LogText = Color.FromArgb(184, 199, 208);

    public static readonly Color LaunchTeal = Color.FromArgb(15, 155, 142);
    public static readonly Color OnLaunchTeal = Color.FromArgb(4, 20, 18);

    /// <summary>
    /// System families serve as defaults until Initialize swaps in whichever embedded families
    /// Resolve confirms; the private setters keep changes inside this class.
    /// </summary>
    public static string UiFamily { get; private set; } = "Segoe UI";
    public static string UiSemiFamily { get; private set; } = "Segoe UI Semibold";
    public static string MonoFamily { get; private set; } = "Consolas";

    private const string UiName = "Chakra Petch";
    private const string UiSemiName = "Chakra Petch SemiBold";
    private const string MonoName = "JetBrains Mono Medium";

    /// <summary>
    /// Holds the paths whose AddFontResourceEx call returned a positive count; Shutdown removes
    /// exactly these and then empties the list.
    /// </summary>
    private static readonly List<string> registeredFiles = new();

    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    private static extern int AddFontResourceEx(string name, uint flags, nint reserved);

    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    private static extern bool RemoveFontResourceEx(string name, uint flags, nint reserved);

    [DllImport("user32.dll")]
    private static extern nint SendMessageTimeout(nint hWnd, uint msg, nint wParam, nint lParam, uint flags, uint timeout, out nint result);

    [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
    private static extern int SetWindowTheme(nint hwnd, string subAppName, string subIdList);

    [DllImport("dwmapi.dll")]
    private static extern int DwmSetWindowAttribute(nint hwnd, int attribute, ref int value, int size);

    /// <summary>
    /// Copies the embedded typefaces into a per-user folder, registers them
    /// and falls back to system fonts when unavailable.
    /// </summary>
    public static void Initialize()
    {
        try
        {
            var fontDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velmerex", "DalbeRio", "fonts");
            Directory.CreateDirectory(fontDir);
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Only resources whose names start with "Fonts." are taken, and the prefix is stripped
            // to form the file name, so a resource Fonts.X.ttf becomes X.ttf in the folder.
            foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Fonts.", StringComparison.Ordinal)))
            {
                var target = Path.Combine(fontDir, resource["Fonts.".Length..]);
                using (var resourceStream = assembly.GetManifestResourceStream(resource)!)
                {
                    // A file is written only when it is missing or its size differs from the
                    // resource, so an unchanged copy is reused across launches.
                    if (!File.Exists(target) || new FileInfo(target).Length != resourceStream.Length)
                    {
                        using var fileStream = File.Create(target);
                        resourceStream.CopyTo(fileStream);
                    }
                }
                // Registration is attempted even when the file was reused, and only successful
                // registrations are recorded for Shutdown.
                if (AddFontResourceEx(target, 0, IntPtr.Zero) > 0)
                    registeredFiles.Add(target);
            }
            // The notification is sent only when at least one font was registered, and it waits at
            // most 1000 ms.
            if (registeredFiles.Count > 0)
                SendMessageTimeout((nint)0xffff, 0x001D, IntPtr.Zero, IntPtr.Zero, 0x0002, 1000, out _);
        }
        catch (Exception exc)
        {
            // Any exception ends the extraction loop early, but the Resolve calls below still run,
            // so each family falls back on its own.
            log.Warn(exc, "Fonts could not be registered, falling back to system fonts.");
        }

        UiFamily = Resolve(UiName, UiFamily);
        // For example, if Chakra Petch resolved, the semibold fallback is Chakra Petch itself, so
        // a missing SemiBold face makes UiSemi synthesize bold; if it did not resolve, Segoe UI
        // Semibold stays the fallback.
        UiSemiFamily = Resolve(UiSemiName, UiFamily == UiName ? UiName : UiSemiFamily);
        MonoFamily = Resolve(MonoName, MonoFamily);
    }

    /// <summary>Unloads the registered fonts again.</summary>
    public static void Shutdown()
    {
        // Each removal is wrapped separately so that one failing file does not stop the rest, and
        // clearing afterwards makes a second Shutdown do nothing.
        foreach (var file in registeredFiles)
        {
            try { RemoveFontResourceEx(file, 0, IntPtr.Zero); }
            catch { /* best effort */ }
        }
        registeredFiles.Clear();
    }

    /// <summary>A font counts as available when GDI+ reports the real family name back.</summary>
    private static string Resolve(string wanted, string fallback)
    {
        try
        {
            // GDI+ substitutes another family when the requested one is not installed, so a
            // differing Name means the font is unavailable.
            using var probe = new Font(wanted, 10f);
            if (string.Equals(probe.Name, wanted, StringComparison.OrdinalIgnoreCase))
                return wanted;
        }
        catch { /* ignored, fallback wins */ }
        return fallback;
    }

    /// <summary>
    /// Each call returns a new Font that the caller owns and should dispose; sizes are in points.
    /// </summary>
    public static Font Ui(float pt, FontStyle style = FontStyle.Regular) => new(UiFamily, pt, style, GraphicsUnit.Point);

    /// <summary>
    /// When no separate semibold family was found, the UI family in bold stands in; otherwise the
    /// semibold face is used at regular weight.
    /// </summary>
    public static Font UiSemi(float pt) => UiSemiFamily == UiFamily ? new Font(UiFamily, pt, FontStyle.Bold, GraphicsUnit.Point) : new Font(UiSemiFamily, pt, FontStyle.Regular, GraphicsUnit.Point);

    public static Font Mono(float pt) => new(MonoFamily, pt, FontStyle.Regular, GraphicsUnit.Point);

    /// <summary>
    /// Themes a top-level form: dark surface, Chakra Petch, light text, and the
    /// native dark title bar (silently skipped where unsupported).
    /// </summary>
    public static void Apply(Form form)
    {
        form.BackColor = Bg;
        form.ForeColor = Text;
        form.Font = Ui(9.75f);
        form.AutoScaleMode = AutoScaleMode.Dpi;
        // DWM attributes need a real window handle, so styling waits for HandleCreated when the
        // form has none yet.
        if (form.IsHandleCreated)
            DarkTitleBar(form);
        else
            form.HandleCreated += (_, _) => DarkTitleBar(form);

        // Only controls already in the form at this point are visited; controls added later need
        // another DarkScrollbars call.
        DarkScrollbars(form);
    }

    /// <summary>
    /// Styles native scrollbars to follow the dark theme. Multiline text boxes
    /// carry their own native Win32 scrollbars, which ignore the app palette,
    /// hence we apply the OS-provided dark Explorer scrollbar theme.
    /// </summary>
    public static void DarkScrollbars(Control root)
    {
        // The root itself is not themed, only its descendants, which are visited depth-first
        // through the recursion below.
        foreach (Control child in root.Controls)
        {
            if (child is RichTextBox || child is TextBox { Multiline: true })
            {
                var target = child;
                // SetWindowTheme needs a handle, so a control without one is themed once its
                // handle exists.
                if (target.IsHandleCreated)
                    SetWindowTheme(target.Handle, "DarkMode_Explorer", null);
                else
                    target.HandleCreated += (_, _) => SetWindowTheme(target.Handle, "DarkMode_Explorer", null);
            }

            if (child.HasChildren)
                DarkScrollbars(child);
        }
    }

    /// <summary>
    /// Recolors the actual title bar through DwmSetWindowAttribute; attributes
    /// 34/35/36 are honored on Windows 11 and skipped silently on older systems.
    /// Colors are GDI COLORREF values, meaning 0x00BBGGRR.
    /// </summary>
    public static void DarkTitleBar(Form form)
    {
        try
        {
            int on = 1;
            // The return codes are ignored, so a rejected attribute leaves that part of the chrome
            // unchanged while the remaining calls still run.
            DwmSetWindowAttribute(form.Handle, 20, ref on, sizeof(int));
            // Bar, Muted and Border go to attributes 35, 36 and 34 respectively, each converted to
            // a COLORREF first.
            int caption = ToColorRef(Bar);
            DwmSetWindowAttribute(form.Handle, 35, ref caption, sizeof(int));
            int text = ToColorRef(Muted);
            DwmSetWindowAttribute(form.Handle, 36, ref text, sizeof(int));
            int border = ToColorRef(Border);
            DwmSetWindowAttribute(form.Handle, 34, ref border, sizeof(int));
        }
        catch { /* cosmetic only, the default chrome stays */ }
    }

    /// <summary>
    /// For example, Accent (22, 160, 189) gives 22 | 160&lt;&lt;8 | 189&lt;&lt;16 = 12427286, which
    /// is 0xBDA016.
    /// </summary>
    private static int ToColorRef(Color c) => c.R | (c.G << 8) | (c.B << 16);
}
