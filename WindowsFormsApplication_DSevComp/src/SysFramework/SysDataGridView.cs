using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysDataGridView
{
    /// <summary>
    /// Grid used by the application's screens: rows are added by code only, whole rows are
    /// selected and columns share the grid's width.
    /// </summary>
    public class SysDataGridView : DataGridView
    {
        public SysDataGridView()
        {
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.AllowUserToResizeRows = false;
            this.RowHeadersVisible = false;
            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.MultiSelect = false;
            this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.BackgroundColor = Color.White;
        }
    }
}
