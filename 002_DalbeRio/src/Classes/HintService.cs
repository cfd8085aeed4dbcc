using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalbeRio.Classes.Design;

namespace DalbeRio.Classes
{
    /// <summary>
    /// Zeigt nach kurzem Verweilen mit der Maus einen eigenen, dunklen Hinweis unter dem Control an
    /// und blendet ihn weich ein. Verlassen des Controls blendet ihn aus.
    /// </summary>
    public sealed class HintService : IDisposable
    {
        private readonly Dictionary<Control, (string Title, Func<string> Body)> _hints = new();
        private readonly System.Windows.Forms.Timer _hoverTimer = new();
        private readonly System.Windows.Forms.Timer _fadeTimer = new();
        private HintWindow? _window;
        private Control? _current;

        public int HoverDelayMs { get; set; } = 500;
        public int FadeIntervalMs { get; set; } = 15;
        public double FadeStep { get; set; } = 0.08;
        public Point Offset { get; set; }
        public bool Enabled { get; set; } = true;

        public HintService()
        {
            _hoverTimer.Tick += (_, _) =>
            {
                _hoverTimer.Stop();
                if (Enabled && _current != null)
                    Show(_current);
            };
            _fadeTimer.Tick += (_, _) =>
            {
                if (_window == null)
                    return;
                _window.Opacity = Math.Min(1.0, _window.Opacity + FadeStep);
                if (_window.Opacity >= 1.0)
                    _fadeTimer.Stop();
            };
        }

        public void Attach(Control control, string title, string body) => Attach(control, title, () => body);

        /// <summary>The body is read again each time the hint shows.</summary>
        public void Attach(Control control, string title, Func<string> body)
        {
            if (!_hints.ContainsKey(control))
            {
                control.MouseEnter += OnMouseEnter;
                control.MouseLeave += OnMouseLeave;
                // Ein Klick kann einen modalen Dialog öffnen, bevor MouseLeave ankommt: der Hinweis geht vorher weg.
                control.MouseDown += OnMouseLeave;
            }
            _hints[control] = (title, body);
        }

        private void OnMouseEnter(object? sender, EventArgs e)
        {
            if (!Enabled)
                return;
            _current = (Control)sender!;
            _hoverTimer.Stop();
            _hoverTimer.Interval = HoverDelayMs;
            _hoverTimer.Start();
        }

        private void OnMouseLeave(object? sender, EventArgs e)
        {
            _hoverTimer.Stop();
            _fadeTimer.Stop();
            _current = null;
            _window?.Hide();
        }

        private void Show(Control control)
        {
            var (title, body) = _hints[control];
            _window ??= new HintWindow();
            _window.SetContent(title, body());
            var below = control.PointToScreen(new Point(0, control.Height));
            _window.Location = new Point(below.X + Offset.X, below.Y + Offset.Y);
            _window.Opacity = 0;
            _window.Show();
            _fadeTimer.Interval = FadeIntervalMs;
            _fadeTimer.Start();
        }

        public void Dispose()
        {
            _hoverTimer.Dispose();
            _fadeTimer.Dispose();
            foreach (var control in _hints.Keys)
            {
                control.MouseEnter -= OnMouseEnter;
                control.MouseLeave -= OnMouseLeave;
                control.MouseDown -= OnMouseLeave;
            }
            _hints.Clear();
            _window?.Dispose();
            _window = null;
        }

        /// <summary>Borderless hint window: title above, body below, Border outline.</summary>
        private sealed class HintWindow : Form
        {
            private const int Pad = 10;
            private const int MaxTextWidth = 320;
            private readonly Label _title = new() { AutoSize = false, ForeColor = Theme.AccentText, Font = Theme.UiSemi(9.75f) };
            private readonly Label _body = new() { AutoSize = false, ForeColor = Theme.Text, Font = Theme.Ui(9f) };

            public HintWindow()
            {
                Name = "HintWindow";
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.Manual;
                ShowInTaskbar = false;
                TopMost = true;
                BackColor = Theme.Bar;
                Controls.Add(_title);
                Controls.Add(_body);
            }

            protected override bool ShowWithoutActivation => true;

            public void SetContent(string title, string body)
            {
                _title.Text = title;
                _body.Text = body;
                var titleSize = TextRenderer.MeasureText(title, _title.Font, new Size(MaxTextWidth, 0), TextFormatFlags.WordBreak);
                var bodySize = TextRenderer.MeasureText(body, _body.Font, new Size(MaxTextWidth, 0), TextFormatFlags.WordBreak);
                // Some slack keeps the labels from wrapping or clipping differently than measured.
                int width = Math.Max(titleSize.Width, bodySize.Width) + 12;
                _title.Bounds = new Rectangle(Pad, Pad, width, titleSize.Height + 2);
                _body.Bounds = new Rectangle(Pad, _title.Bottom + 4, width, bodySize.Height + 6);
                ClientSize = new Size(width + 2 * Pad, _body.Bottom + Pad);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                using var pen = new Pen(Theme.Border);
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
