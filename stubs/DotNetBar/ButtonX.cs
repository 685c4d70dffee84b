// Stand-in for DevComponents.DotNetBar.ButtonX (DotNetBar): a Button whose Tooltip text is shown
// when the pointer rests on it.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        private readonly ToolTip m_ToolTip = new ToolTip();
        private string m_Tooltip = null;

        public string Tooltip
        {
            get { return m_Tooltip; }
            set
            {
                m_Tooltip = value;
                m_ToolTip.SetToolTip(this, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_ToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
