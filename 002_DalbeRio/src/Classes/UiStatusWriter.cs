/*
 * Appends colored status lines to a RichTextBox from any thread. Write hops onto the control's UI
 * thread, maps fixed message colors to theme colors through Themed, appends the line, restores the
 * default color and scrolls to the bottom with a Win32 message.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DalbeRio.Classes.Design;

namespace DalbeRio.Classes {
    /// <summary>
    /// Schreibt Statusmeldungen thread-sicher in die RichTextBox und scrollt ans Ende.
    /// </summary>
    public class UiStatusWriter {
        private readonly RichTextBox _rtb;
        private readonly Control     _invoker;

        private const int WM_VSCROLL = 0x0115;
        private const int SB_BOTTOM  = 7;
        [DllImport("user32.dll")] private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public UiStatusWriter(RichTextBox rtb) {
            _rtb     = rtb;
            _invoker = rtb;
        }

        /// <summary>
        /// Wandelt die hartkodierten Meldungsfarben auf die Theme-Palette um; Farben ohne
        /// bekanntes Ziel bleiben unverändert.
        /// </summary>
        private static Color Themed(Color c) {
            // Uses Color equality, so a color built from the same ARGB values does not match a
            // named color; for example, Color.DodgerBlue has no mapping here and is returned
            // unchanged.
            if (c == Color.LimeGreen || c == Color.Green)     return Theme.Ok;
            if (c == Color.OrangeRed || c == Color.Red)       return Theme.DangerText;
            if (c == Color.Orange    || c == Color.Goldenrod) return Theme.Warn;
            if (c == Color.CornflowerBlue)                    return Theme.AccentText;
            if (c == Color.Gray)                              return Theme.Dim;
            return c;
        }

        public void Write(string text, Color color) {
            if (_invoker.InvokeRequired) {
                // Invoke blocks until the re-entered Write has finished on the UI thread, where
                // InvokeRequired is false.
                _invoker.Invoke(new Action(() => Write(text, color)));
                return;
            }
            // Moving the caret to the end before setting SelectionColor makes the appended text
            // take that color.
            _rtb.SelectionStart = _rtb.TextLength;
            _rtb.SelectionColor = Themed(color);
            _rtb.AppendText(text + Environment.NewLine);
            _rtb.SelectionColor = _rtb.ForeColor;
            // Reading Handle would force handle creation, so scrolling is skipped until the box
            // has a handle.
            if (_rtb.IsHandleCreated)
                SendMessage(_rtb.Handle, WM_VSCROLL, (IntPtr)SB_BOTTOM, IntPtr.Zero);
        }
    }
}
