using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// Shared steps of the window tests: a test body on its own STA thread (where the forms are
    /// created, so their Invoke calls run while the body waits), private members by reflection,
    /// a wait that keeps the message loop going, and a user's answer to a file dialog.
    /// </summary>
    internal static class FormTestHelpers
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static void OnStaThread(Action test)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    test();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime timeout = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < timeout)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, Private).GetValue(form);
        }

        public static void SetField(object form, string name, object value)
        {
            form.GetType().GetField(name, Private).SetValue(form, value);
        }

        public static object Call(object form, string name, params object[] args)
        {
            return form.GetType().GetMethod(name, Private).Invoke(form, args);
        }

        /// <summary>
        /// A click through the button's own event, as the window wires it.
        /// </summary>
        public static void Click(object form, string button)
        {
            typeof(Button).GetMethod("OnClick", Private).Invoke(Field<Button>(form, button), new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Answers the next file dialog from another thread, as a user does: picks the file type,
        /// types the file name and presses Open or Save, through the dialog's BeginInvoke. Mono's dialog
        /// is a DialogForm in Application.OpenForms (the first one can take about 20 s to appear).
        /// Gives false when no dialog appears in the wait, or when it stays open after the press (a
        /// message box over it): then both are closed, so the test fails instead of hanging.
        /// </summary>
        public static Task<bool> AnswerFileDialog(string fileName, int filterIndex = 1, int seconds = 60)
        {
            return Task.Factory.StartNew(() =>
            {
                Form dialog = null;
                DateTime timeout = DateTime.Now.AddSeconds(seconds);
                while (dialog == null && DateTime.Now < timeout)
                {
                    Thread.Sleep(50);
                    try
                    {
                        dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible && f.IsHandleCreated);
                    }
                    catch (InvalidOperationException)
                    {
                        // The list changed while it was read.
                    }
                }
                if (dialog == null)
                {
                    return false;
                }
                object fileDialog = dialog.GetType().GetField("owner", Private).GetValue(dialog);
                Func<string, Control> control = name => (Control)typeof(FileDialog).GetField(name, Private).GetValue(fileDialog);
                dialog.BeginInvoke(new Action(() =>
                {
                    ((ComboBox)control("fileTypeComboBox")).SelectedIndex = filterIndex - 1;
                    control("fileNameComboBox").Text = fileName;
                    ((Button)control("openSaveButton")).PerformClick();
                }));
                timeout = DateTime.Now.AddSeconds(seconds);
                while (dialog.Visible && DateTime.Now < timeout)
                {
                    Thread.Sleep(50);
                }
                if (dialog.Visible)
                {
                    dialog.BeginInvoke(new Action(() =>
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                        {
                            box.Close();
                        }
                        ((Button)control("cancelButton")).PerformClick();
                    }));
                    return false;
                }
                return true;
            }, TaskCreationOptions.LongRunning);
        }
    }
}
