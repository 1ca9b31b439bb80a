using System.Threading;
using System.Windows.Forms;

namespace Garnoria.Utilities
{
    /// <summary>
    /// Shows a file dialog on a thread of its own in the single-threaded apartment, from any caller's thread.
    /// </summary>
    public class FileDialogSTA<T> where T : FileDialog
    {
        public T FileDialog { get; private set; }

        public FileDialogSTA(T fileDialog)
        {
            FileDialog = fileDialog;
        }

        public DialogResult ShowDialog()
        {
            DialogResult result = DialogResult.None;
            Thread thread = new Thread(() => result = FileDialog.ShowDialog());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return result;
        }
    }
}
