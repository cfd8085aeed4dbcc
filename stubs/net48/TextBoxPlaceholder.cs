// Stand-in: TextBox.PlaceholderText gibt es erst ab .NET Core 3.0; für net48 (Mono) steht hier
// eine C#-14-Extension-Property. Sie merkt sich den Text und reicht ihn per EM_SETCUEBANNER an
// das native Eingabefeld weiter, sobald dessen Handle existiert (Mono beantwortet SendMessage).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DalbeRio;

internal static class TextBoxPlaceholder
{
    private const int EM_SETCUEBANNER = 0x1501;
    private static readonly ConditionalWeakTable<TextBox, string> texts = new();

    [DllImport("user32.dll")]
    private static extern nint SendMessage(nint hWnd, int msg, nint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

    extension(TextBox box)
    {
        public string PlaceholderText
        {
            get => texts.TryGetValue(box, out var text) ? text : "";
            set
            {
                texts.Remove(box);
                texts.Add(box, value);
                if (box.IsHandleCreated)
                    SetCueBanner(box);
                else
                    box.HandleCreated += (_, _) => SetCueBanner(box);
            }
        }
    }

    // wParam 1: der Hinweis bleibt auch sichtbar, solange das Feld den Fokus hat.
    private static void SetCueBanner(TextBox box) => SendMessage(box.Handle, EM_SETCUEBANNER, 1, box.PlaceholderText);
}
