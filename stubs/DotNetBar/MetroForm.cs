// Stand-in for DevComponents.DotNetBar.Metro.MetroForm (DotNetBar): a plain Form whose help and
// settings buttons sit in a strip along the top of the window and raise HelpButtonClick and
// SettingsButtonClick.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Metro
{
    public class MetroForm : Form
    {
        private readonly Button m_SettingsButton = new Button();
        private readonly Button m_HelpButton = new Button();

        public event EventHandler HelpButtonClick;
        public event EventHandler SettingsButtonClick;

        public MetroForm()
        {
            // The top padding keeps docked content below the two buttons.
            this.Padding = new Padding(0, 26, 0, 0);
            InitButton(m_SettingsButton, "Settings", (s, e) => OnSettingsButtonClick(e));
            InitButton(m_HelpButton, "Help", (s, e) => OnHelpButtonClick(e));
        }

        private void InitButton(Button p_Button, string p_Text, EventHandler p_Click)
        {
            p_Button.Text = p_Text;
            p_Button.FlatStyle = FlatStyle.Flat;
            p_Button.Size = new Size(66, 22);
            p_Button.TabStop = false;
            p_Button.Click += p_Click;
            this.Controls.Add(p_Button);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The two buttons keep to the top right corner.
            m_SettingsButton.Location = new Point(this.ClientSize.Width - 72, 2);
            m_HelpButton.Location = new Point(this.ClientSize.Width - 144, 2);
            base.OnLayout(levent);
        }

        protected virtual void OnHelpButtonClick(EventArgs e)
        {
            if (HelpButtonClick != null)
                HelpButtonClick(this, e);
        }

        protected virtual void OnSettingsButtonClick(EventArgs e)
        {
            if (SettingsButtonClick != null)
                SettingsButtonClick(this, e);
        }
    }
}
