using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// The forms' button; the forms draw it through their own Paint handlers.
    /// </summary>
    public class ExtendedButton : Button
    {
    }
}
