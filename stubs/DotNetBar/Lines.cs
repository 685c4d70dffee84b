// Stand-in for DevComponents.DotNetBar.Separator and DevComponents.DotNetBar.Controls.Line
// (DotNetBar): controls that draw a one-pixel line across their middle, along their longer side.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Separator : Control
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DevComponents.DotNetBar.Controls.Line.DrawMiddleLine(e.Graphics, this.ClientRectangle, Color.Silver);
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class Line : Control
    {
        internal static void DrawMiddleLine(Graphics p_Graphics, Rectangle p_Rect, Color p_Color)
        {
            using (Pen pen = new Pen(p_Color))
            {
                if (p_Rect.Width >= p_Rect.Height)
                    p_Graphics.DrawLine(pen, p_Rect.Left, p_Rect.Height / 2, p_Rect.Right, p_Rect.Height / 2);
                else
                    p_Graphics.DrawLine(pen, p_Rect.Width / 2, p_Rect.Top, p_Rect.Width / 2, p_Rect.Bottom);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawMiddleLine(e.Graphics, this.ClientRectangle, this.ForeColor);
        }
    }
}
