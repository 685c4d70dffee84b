/*
 * Builds one reusable message window. SetAttributes resets the result, replaces the buttons and
 * picks a system icon; the caller then shows the form and reads m_DialogResult after it closes.
 * Each button records its own result through a closure and then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ValbeRia;

namespace WindowsFormsApplication_DSevComp
{
    /// <summary>
    /// Message window of the application: a message, an icon and OK or Yes/No buttons. The button
    /// the user clicks is kept in m_DialogResult.
    /// </summary>
    public class SysAlert : Form
    {
        public enum Choice
        {
            OK,
            YESNO
        }

        public enum IconType
        {
            ERROR,
            INFORMATION,
            QUESTION
        }

        /// <summary>
        /// This is separate from Form.DialogResult. It stays None when the window is closed from
        /// the title bar, because only the buttons set it.
        /// </summary>
        public DialogResult m_DialogResult = DialogResult.None;
        private PictureBox pictIcon = new PictureBox();
        private Label lblMessage = new Label();
        private FlowLayoutPanel pnlButtons = new FlowLayoutPanel();

        public SysAlert()
        {
            this.Text = StaticClass.CompanyName + " " + StaticClass.ProductName;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(440, 150);

            pictIcon.Location = new Point(16, 30);
            pictIcon.Size = new Size(32, 32);
            lblMessage.Location = new Point(60, 12);
            lblMessage.Size = new Size(368, 80);
            lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            lblMessage.Font = new Font("Arial", 9.75F, FontStyle.Regular);
            lblMessage.ForeColor = Color.FromArgb(64, 64, 64);
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 44;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Padding = new Padding(8);

            this.Controls.Add(pictIcon);
            this.Controls.Add(lblMessage);
            this.Controls.Add(pnlButtons);
        }

        /// <summary>
        /// Sets the message, the buttons and the icon shown by the next ShowDialog.
        /// </summary>
        public void SetAttributes(string p_Message, Choice p_Choice, IconType p_IconType)
        {
            // Cleared first, so a reused instance never reports the click from its previous
            // showing.
            m_DialogResult = DialogResult.None;
            // Trim throws a NullReferenceException if the message is null.
            lblMessage.Text = p_Message.Trim();
            // Removes the buttons from the previous call, so buttons do not pile up across calls.
            pnlButtons.Controls.Clear();
            if (p_Choice == Choice.YESNO)
            {
                // Right to left: No stays at the right edge.
                AddButton("No", DialogResult.No);
                // As AcceptButton, Yes is clicked by Enter, which records DialogResult.Yes.
                this.AcceptButton = AddButton("Yes", DialogResult.Yes);
            }
            else
            {
                this.AcceptButton = AddButton("OK", DialogResult.OK);
            }

            // An IconType value outside these three cases leaves the previous image in place.
            switch (p_IconType)
            {
                case IconType.ERROR:
                    pictIcon.Image = SystemIcons.Error.ToBitmap();
                    break;
                case IconType.INFORMATION:
                    pictIcon.Image = SystemIcons.Information.ToBitmap();
                    break;
                case IconType.QUESTION:
                    pictIcon.Image = SystemIcons.Question.ToBitmap();
                    break;
            }
        }

        private Button AddButton(string p_Text, DialogResult p_Result)
        {
            Button btn = new Button();
            btn.Text = p_Text;
            btn.Size = new Size(80, 26);
            // p_Result is captured separately for each call, so No records No and Yes records Yes
            // even though both buttons run this same code.
            btn.Click += delegate (object sender, EventArgs e)
            {
                m_DialogResult = p_Result;
                this.Close();
            };
            pnlButtons.Controls.Add(btn);
            return btn;
        }
    }
}
