/*
 * Builds a fixed-size dialog with a read-only text box and a Close button. SetSteps fills the box
 * with the delegation steps, inserting the service account client id from StaticClass and the
 * scope constants from the Drive API library.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Google.Apis.Drive.v2;
using ValbeRia;

namespace WindowsFormsApplication_DSevComp
{
    /// <summary>
    /// Window telling the administrator how to grant the application domain-wide access.
    /// </summary>
    public class AddScope : Form
    {
        private TextBox txtSteps = new TextBox();
        private Button btnClose = new Button();

        public AddScope()
        {
            this.Text = "Add domain wide scopes";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // With manual placement the dialog opens at its Location, so the caller sets the
            // position before showing it.
            this.StartPosition = FormStartPosition.Manual;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(560, 300);

            txtSteps.Multiline = true;
            txtSteps.ReadOnly = true;
            txtSteps.ScrollBars = ScrollBars.Vertical;
            txtSteps.BackColor = Color.White;
            txtSteps.Location = new Point(10, 10);
            txtSteps.Size = new Size(540, 240);
            btnClose.Text = "Close";
            btnClose.Size = new Size(80, 26);
            btnClose.Location = new Point(470, 262);
            btnClose.Click += delegate (object sender, EventArgs e) { this.Close(); };
            // Setting CancelButton lets the Esc key close the dialog, just as the Close button
            // does.
            this.CancelButton = btnClose;

            this.Controls.Add(txtSteps);
            this.Controls.Add(btnClose);
        }

        /// <summary>
        /// Fills the window with the steps, the service account's client id and the scopes the
        /// application asks for.
        /// </summary>
        public void SetSteps()
        {
            // The box stays empty until SetSteps runs. A null SERVICE_CLIENT_ID leaves the Client
            // ID line blank, because concatenating null adds nothing. The four scope constants are
            // joined with commas and no spaces into a single line.
            txtSteps.Text = "To let " + StaticClass.ProductName + " reach the drives of the users of your domain, grant it domain-wide delegation:" + Environment.NewLine
                + "1. Sign in to the Google Admin console as a super administrator." + Environment.NewLine
                + "2. Open Security > Access and data control > API controls > Manage Domain Wide Delegation." + Environment.NewLine
                + "3. Click Add new and enter:" + Environment.NewLine
                + "   Client ID: " + StaticClass.SERVICE_CLIENT_ID + Environment.NewLine
                + "   OAuth scopes: " + string.Join(",", new string[] { DriveService.Scope.Drive, DriveService.Scope.DriveMetadata, DriveService.Scope.DriveAppdata, DriveService.Scope.DriveFile }) + Environment.NewLine
                + "4. Click Authorize, then authenticate the admin account again.";
            // Puts the caret at the start with nothing selected, so the text is not shown
            // highlighted.
            txtSteps.Select(0, 0);
        }
    }
}
