/*
 * Checks that values entered in the main window and confirmed with their Update buttons are
 * written to the project and come back when a new window is built for the same project. The
 * helpers read private MainForm fields and raise button clicks by reflection, so no window needs
 * to be shown. NewProject gives each test its own project folder under My Documents. The second
 * test saves a tracking device choice and a FreeD port, then builds the window again and sends
 * FreeD packets to that port until the device's client reports it is active.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data.Filtering;
using Garnoria.Devices.FreeDClient;
using Garnoria.Net.FreeD;
using Garnoria.Forms.PrizmApplication;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// Settings saved by the Update buttons. My Documents is the tests' own HOME (test.runsettings).
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// GetField returns null for a name MainForm does not declare, so a mistyped field name
        /// fails the test here with a NullReferenceException.
        /// </summary>
        static T Member<T>(MainForm form, string name) => (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        // A click through the button's own event, as the window wires it.
        static void Click(MainForm form, string button) => typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Member<Button>(form, button), new object[] { EventArgs.Empty });

        // A project folder, as ProjectForm creates it before it opens the window.
        static string NewProject()
        {
            // The "N" format gives 32 hex digits without hyphens, so every run gets a fresh folder
            // name that is valid on disk.
            string project = "Settings" + Guid.NewGuid().ToString("N");
            // CreateDirectory also creates the Garnoria and ProjectData parents when they are
            // missing.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData", project));
            return project;
        }

        [Fact]
        public void ValuesUpdatedInTheWindowAreBackWhenItIsCreatedAgain()
        {
            string project = NewProject();
            // The using block disposes the first window before the second is built, so the second
            // window can only get these values from what the Update handlers saved.
            using (var form = new MainForm(project))
            {
                Member<TextBox>(form, "txtZoomEncoderAverageFilter").Text = "7";
                Click(form, "btnZoomEncoderAverageFilterUpdate");
                Member<TextBox>(form, "txtFreeDClientTrackingDevicePort").Text = "9101";
                Click(form, "btnFreeDClientTrackingDeviceUpdate");
            }
            using (var form = new MainForm(project))
            {
                Assert.Equal("7", Member<TextBox>(form, "txtZoomEncoderAverageFilter").Text);
                // Index 4 of the zoom encoder filter set is cast to the averaging filter; an
                // Amount of 7 shows that the saved text reached the filter itself, not just the
                // text box.
                Assert.Equal(7, ((AverageNumericFilter)Member<DataFilterSet<float>>(form, "zoomEncoderNumericFilterSet")[4]).Amount);
                Assert.Equal("9101", Member<TextBox>(form, "txtFreeDClientTrackingDevicePort").Text);
                Assert.Equal(9101, Member<int>(form, "FreeDClientPort0"));
            }
        }

        [Fact]
        public void DeviceChosenOnTheConfigurationTabIsCreatedFromItsSettingsAfterRestart()
        {
            string project = NewProject();
            int port;
            // Binding to port 0 lets the system pick a free loopback port; the socket is closed at
            // once so that the form's FreeD client can bind that number later.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            using (var form = new MainForm(project))
            {
                // The rest of the test passes only if entry 6 is the device that starts the FreeD
                // client on the saved port.
                Member<ComboBox>(form, "cbCameraTargetTrackingDevice").SelectedIndex = 6;
                Click(form, "btnCameraTargetTrackingDeviceUpdate");
                Member<TextBox>(form, "txtFreeDClientTrackingDevicePort").Text = port.ToString();
                Click(form, "btnFreeDClientTrackingDeviceUpdate");
                // The device choice is applied only to a window created later, so the console asks
                // for a restart instead.
                Assert.Contains("Application restart required!", Member<RichTextBox>(form, "rtxtCalibrationConsole").Text);
            }
            // The data thread starts the FreeD client on the saved port; the window handles its calls.
            using (var form = new MainForm(project))
            using (var udp = new UdpClient())
            {
                Assert.Equal(6, Member<ComboBox>(form, "cbCameraTargetTrackingDevice").SelectedIndex);
                var freeD = Member<FreeDClientEnvironment>(form, "freedClientEnvironment0");
                byte[] packet = new FreeDD1Message(1, 0, 0, 0, 64000, 0, 0, 0, 0).Serialize();
                DateTime end = DateTime.UtcNow.AddSeconds(20);
                // Each pass pumps the message loop so the window runs the calls marshalled to it,
                // then resends the packet in case the client was not yet listening; the loop gives
                // up after 20 seconds.
                while (!freeD.IsActive && DateTime.UtcNow < end)
                {
                    Application.DoEvents();
                    udp.Send(packet, packet.Length, new IPEndPoint(IPAddress.Loopback, port));
                    Thread.Sleep(20);
                }
                Assert.True(freeD.IsActive);
                // The client is stopped before the window is disposed.
                freeD.Stop();
            }
        }
    }
}
