using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// Shared steps of the window tests: a test body on its own STA thread (where the forms are
    /// created, so their Invoke calls run while the body waits), private members by reflection,
    /// and a wait that keeps the message loop going.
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
    }
}
