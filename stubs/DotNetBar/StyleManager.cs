// Stand-in for DevComponents.DotNetBar.StyleManager (DotNetBar): the component that sets the
// application's colour style. Plain Windows Forms keeps its own look, so it holds nothing.
using System.ComponentModel;

namespace DevComponents.DotNetBar
{
    public class StyleManager : Component
    {
        public StyleManager(IContainer p_Container)
        {
            p_Container.Add(this);
        }
    }
}
