// Stand-in for DevComponents.DotNetBar.LabelItem (DotNetBar): a text item; here a Label that
// raises Click like any control.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class LabelItem : Label
    {
    }
}
