/*
 * Builds a notice window that holds one centred message label and gives the user no way to close
 * it.
 */
using System.Drawing;
using System.Windows.Forms;
using ValbeRia;

namespace WindowsFormsApplication_DSevComp
{
    /// <summary>
    /// Modal window shown while the domain users are checked; the form closes it when the check
    /// ends.
    /// </summary>
    public class Processing : Form
    {
        private Label lblProcessing = new Label();

        public Processing()
        {
            this.Text = StaticClass.CompanyName + " " + StaticClass.ProductName;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            // With the control box turned off the caption has no close button, so the window stays
            // open until code closes it.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(340, 90);

            lblProcessing.Dock = DockStyle.Fill;
            lblProcessing.TextAlign = ContentAlignment.MiddleCenter;
            // The font and colour match the message label of SysAlert.
            lblProcessing.Font = new Font("Arial", 10.25F, FontStyle.Regular);
            lblProcessing.ForeColor = Color.FromArgb(64, 64, 64);
            lblProcessing.Text = "Authenticating users. Please wait...";
            this.Controls.Add(lblProcessing);
        }
    }
}
