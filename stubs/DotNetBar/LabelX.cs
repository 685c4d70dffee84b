// Stand-in for DevComponents.DotNetBar.LabelX (DotNetBar): a label whose text may hold one
// <a href="...">link</a>; the link is shown underlined and a click on it raises MarkupLinkClick.
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public delegate void MarkupLinkClickEventHandler(object sender, MarkupLinkClickEventArgs e);

    public class MarkupLinkClickEventArgs : System.EventArgs
    {
        public readonly string Name;
        public readonly string HRef;

        public MarkupLinkClickEventArgs(string p_Name, string p_HRef)
        {
            Name = p_Name;
            HRef = p_HRef;
        }
    }

    public class LabelX : LinkLabel
    {
        public event MarkupLinkClickEventHandler MarkupLinkClick;

        public override string Text
        {
            get { return base.Text; }
            set
            {
                Match link = Regex.Match(value ?? string.Empty, "<a href=\"([^\"]*)\">(.*?)</a>");
                if (!link.Success)
                {
                    base.Text = value;
                    this.Links.Clear();
                    return;
                }
                base.Text = value.Substring(0, link.Index) + link.Groups[2].Value + value.Substring(link.Index + link.Length);
                this.Links.Clear();
                this.Links.Add(link.Index, link.Groups[2].Value.Length, new string[] { link.Groups[2].Value, link.Groups[1].Value });
            }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            string[] link = (string[])e.Link.LinkData;
            if (MarkupLinkClick != null)
                MarkupLinkClick(this, new MarkupLinkClickEventArgs(link[0], link[1]));
        }
    }
}
