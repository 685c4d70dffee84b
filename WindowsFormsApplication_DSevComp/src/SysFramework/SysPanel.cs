using System.Windows.Forms;

namespace SysFramework.Tools.SysPanel
{
    /// <summary>
    /// Panel used by the application's screens.
    /// </summary>
    public class SysPanel : Panel
    {
    }
}
