using System.Windows.Forms;

namespace SysFramework.Tools.SysGroupBox
{
    /// <summary>
    /// Group box used by the application's screens.
    /// </summary>
    public class SysGroupBox : GroupBox
    {
    }
}
