using System;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    static class Program
    {
        /// <summary>
        /// LicenseForm is the first window. When a stored license is valid it hides and disables
        /// itself and has already shown ProjectForm, so the message loop then runs without it.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LicenseForm licenseForm = new LicenseForm();
            if (licenseForm.Enabled)
            {
                Application.Run(licenseForm);
            }
            else
            {
                Application.Run();
            }
        }
    }
}
