using System.Drawing;
using System.Windows.Forms;
using DalbeRio.Classes.Design;

namespace DalbeRio;

/// <summary>
/// Flat accent bar on the Bar surface. In Marquee style a segment keeps sliding across it.
/// </summary>
public class ThemedProgressBar : ProgressBar
{
    private readonly System.Windows.Forms.Timer marquee = new() { Interval = 30 };
    private int marqueePos;

    public ThemedProgressBar()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        marquee.Tick += (_, _) =>
        {
            marqueePos = (marqueePos + 4) % (Width + Width / 3);
            Invalidate();
        };
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        marquee.Enabled = Style == ProgressBarStyle.Marquee && Visible;
        e.Graphics.Clear(Theme.Bar);
        var bar = Style == ProgressBarStyle.Marquee
            ? new Rectangle(marqueePos - Width / 3, 0, Width / 3, Height)
            : new Rectangle(0, 0, (int)((long)Width * (Value - Minimum) / Math.Max(1, Maximum - Minimum)), Height);
        using var brush = new SolidBrush(Theme.Accent);
        e.Graphics.FillRectangle(brush, bar);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            marquee.Dispose();
        base.Dispose(disposing);
    }
}
