using System.Drawing;

namespace WindowsFormsApplication_DSevComp.Properties
{
    /// <summary>
    /// Images the form shows. The pictures are not shipped, so each is a blank placeholder.
    /// </summary>
    internal class Resources
    {
        private static Bitmap s_Blank = null;

        private static Bitmap Blank
        {
            get
            {
                if (s_Blank == null)
                    s_Blank = new Bitmap(32, 32);
                return s_Blank;
            }
        }

        internal static Bitmap stop2 { get { return Blank; } }
        internal static Bitmap play { get { return Blank; } }
        internal static Bitmap pause { get { return Blank; } }
        internal static Bitmap home { get { return Blank; } }
        internal static Bitmap loading { get { return Blank; } }
        internal static Bitmap logo { get { return Blank; } }
    }
}
