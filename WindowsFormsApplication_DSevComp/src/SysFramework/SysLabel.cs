using System.Windows.Forms;

namespace SysFramework.Tools.SysLabel
{
    /// <summary>
    /// Label used by the application's screens.
    /// </summary>
    public class SysLabel : Label
    {
    }
}
