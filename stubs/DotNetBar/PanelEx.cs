// Stand-in for DevComponents.DotNetBar.PanelEx (DotNetBar): a plain Panel.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class PanelEx : Panel
    {
    }
}
