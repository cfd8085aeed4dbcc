using System.Drawing;
using System.Windows.Forms;
using DalbeRio.Classes.Design;

namespace DalbeRio;

/// <summary>Small section heading in the muted semibold face.</summary>
public class SectionLabel : Label
{
    public SectionLabel()
    {
        Font = Theme.UiSemi(9f);
        ForeColor = Theme.Muted;
        BackColor = Color.Transparent;
    }
}
