using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// The forms' panel; the forms draw it through their own Paint handlers.
    /// </summary>
    public class ExtendedPanel : Panel
    {
    }
}
