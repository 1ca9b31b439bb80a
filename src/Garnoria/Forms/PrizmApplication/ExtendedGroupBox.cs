using System.Drawing;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// A group box that can be folded to its title: IsVisible tells whether it is unfolded, and
    /// VisibleSize keeps its unfolded size.
    /// </summary>
    public class ExtendedGroupBox : GroupBox
    {
        public bool IsVisible { get; set; } = true;

        public Size VisibleSize { get; set; }
    }
}
