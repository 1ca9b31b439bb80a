using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// The forms' combo box.
    /// </summary>
    public class ExtendedComboBox : ComboBox
    {
    }
}
