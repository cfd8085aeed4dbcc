/*
 * Draws menu bars and drop-down menus in a dark scheme. The renderer passes its colour table to
 * the base class, so background, selection and separator fills all come from Theme values. It then
 * overrides item text, border, separator and arrow drawing where the table alone decides nothing.
 * Text colour follows item state, drop-downs get a one-pixel frame, and separators become single
 * inset lines.
 */
namespace DalbeRio.Classes.Design;

using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Dunkles Renderer-Profil für Menüleiste und Kontextmenüs.
/// </summary>
public class LamaDarkRenderer : ToolStripProfessionalRenderer
{
    public LamaDarkRenderer() : base(new LamaDarkColorTable())
    {
        // Square corners match the plain rectangular frame that OnRenderToolStripBorder draws
        // around drop-downs.
        RoundedEdges = false;
    }

    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        // Disabled wins first with Dim, then selected or pressed items get Text, then top-level
        // menu bar items get Muted and everything else Text. For example, an enabled menu bar
        // entry shows Muted and switches to Text on hover.
        e.TextColor = !e.Item.Enabled ? Theme.Dim : (e.Item.Selected || e.Item.Pressed) ? Theme.Text :
            e.Item.Owner is MenuStrip ? Theme.Muted : Theme.Text;
        base.OnRenderItemText(e);
    }

    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
        // The base border painting is never called, so menu bars and other strips get no border
        // and only drop-downs are framed.
        if (e.ToolStrip is ToolStripDropDown)
        {
            using var pen = new Pen(Theme.Border);
            // DrawRectangle's outline reaches one pixel past the given size, so subtracting 1
            // keeps the right and bottom edges inside the strip.
            e.Graphics.DrawRectangle(pen, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
        }
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
        using var pen = new Pen(Theme.Border);
        int y = e.Item.Height / 2;
        // For an item 100 wide and 6 high, this draws from (8,3) to (92,3). Skipping the base call
        // suppresses the default two-tone separator.
        e.Graphics.DrawLine(pen, 8, y, e.Item.Width - 8, y);
    }

    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
        // The colour must be set before the base call because the base draws with e.ArrowColor.
        e.ArrowColor = Theme.Muted;
        base.OnRenderArrow(e);
    }
}

/// <summary>Farbtabelle für die Toolstrips im dunklen Theme.</summary>
public class LamaDarkColorTable : ProfessionalColorTable
{
    /// <summary>
    /// Every selected and pressed gradient stop uses the same Selection colour, so hovered and open
    /// items get a flat fill.
    /// </summary>
    public override Color MenuItemSelected => Theme.Selection;
    public override Color MenuItemSelectedGradientBegin => Theme.Selection;
    public override Color MenuItemSelectedGradientEnd => Theme.Selection;
    public override Color MenuItemPressedGradientBegin => Theme.Selection;
    public override Color MenuItemPressedGradientMiddle => Theme.Selection;
    public override Color MenuItemPressedGradientEnd => Theme.Selection;
    public override Color MenuItemBorder => Theme.Selection;

    /// <summary>
    /// All strip, drop-down and image-margin gradient stops share Bar, which makes backgrounds
    /// flat, and both separator shades use Border.
    /// </summary>
    public override Color ToolStripDropDownBackground => Theme.Bar;
    public override Color ImageMarginGradientBegin => Theme.Bar;
    public override Color ImageMarginGradientMiddle => Theme.Bar;
    public override Color ImageMarginGradientEnd => Theme.Bar;
    public override Color MenuBorder => Theme.Border;
    public override Color MenuStripGradientBegin => Theme.Bar;
    public override Color MenuStripGradientEnd => Theme.Bar;
    public override Color ToolStripGradientBegin => Theme.Bar;
    public override Color ToolStripGradientMiddle => Theme.Bar;
    public override Color ToolStripGradientEnd => Theme.Bar;
    public override Color SeparatorDark => Theme.Border;
    public override Color SeparatorLight => Theme.Border;
}
