/*
 * Drives the main window and the license window on an STA thread: each test creates a fresh
 * project folder with chosen settings, shows MainForm for it, waits for the start-up message in
 * its consoles, then clicks buttons, calls handlers and reads private fields by reflection. Device
 * tests accept the UR robot client's connections on a loopback TcpListener and send FreeD packets
 * over loopback UDP, then watch connections close and reopen. Translation and layout changes
 * outlive a window, so the tests that make them restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Garnoria.Data.Filtering;
using Garnoria.Forms.PrizmApplication;
using Garnoria.Net.FreeD;
using Xunit;
using static GarnoriaPrizm.Tests.FormTestHelpers;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// The main window's own jobs (start-up, navigation, devices, window buttons, autosave) and the
    /// license window's clipboard buttons, run through the windows' controls and handlers. My
    /// Documents is the tests' own HOME (test.runsettings).
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Root of the project folders; NewProject and the autosave check both build their paths
        /// from it.
        /// </summary>
        private static readonly string projectData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData");

        /// <summary>
        /// A new project folder, as ProjectForm creates it, with the given saved settings.
        /// </summary>
        private static string NewProject(Action<ApplicationConfiguration> settings = null)
        {
            // A GUID in "N" form keeps each test's project apart, so files from one test never
            // reach another's checks.
            string project = "Main" + Guid.NewGuid().ToString("N");
            // Creating the AutoSave folder also creates CalibrationData and the project folder
            // above it.
            Directory.CreateDirectory(Path.Combine(projectData, project, "CalibrationData", "AutoSave"));
            ApplicationConfiguration config = new ApplicationConfiguration(Path.Combine(projectData, project, "Garnoria Prizm.app.config"));
            settings?.Invoke(config);
            // Saved before the window opens, so MainForm finds these settings at start-up.
            config.Save();
            return project;
        }

        /// <summary>
        /// Both consoles are joined so a message is found whichever of them wrote it.
        /// </summary>
        private static string Console(MainForm form) => Field<RichTextBox>(form, "rtxtCalibrationConsole").Text + Field<RichTextBox>(form, "rtxtTrackingConsole").Text;

        /// <summary>
        /// Shows the window of a new project on an STA thread and waits until the view thread
        /// reports the start-up complete.
        /// </summary>
        private static void WithShownForm(Action<ApplicationConfiguration> settings, Action<MainForm, string> test)
        {
            string project = NewProject(settings);
            OnStaThread(() =>
            {
                // The form is created, shown and disposed on the STA thread itself, so its handle
                // belongs to that thread; WaitFor pumps its messages for up to 60 s.
                using (MainForm form = new MainForm(project))
                {
                    form.Show();
                    // Test bodies run only after this message, so they do not overlap the start-up
                    // work.
                    Assert.True(WaitFor(() => Console(form).Contains("Initialization complete")));
                    test(form, project);
                }
            });
        }

        /// <summary>
        /// Settings of a project whose camera tracking is a UR robot client on a loopback listener.
        /// </summary>
        private static Action<ApplicationConfiguration> URClient(TcpListener robot) => config =>
        {
            config.SetValue(true, "Devices", "CameraTracking", "URClient", "Enabled");
            // The listener was bound to port 0, so the port chosen by the system is read back and
            // written into the settings.
            config.SetValue(((IPEndPoint)robot.LocalEndpoint).Port, "Devices", "CameraTracking", "URClient", "Port");
        };

        private static bool IsClosed(TcpClient client)
        {
            // A 100 ms timeout makes a read on a live idle connection end in an IOException
            // instead of blocking, while a read of 0 bytes means the peer closed it; WaitFor polls
            // this until closed or timed out.
            client.ReceiveTimeout = 100;
            try { return client.GetStream().Read(new byte[1], 0, 1) == 0; }
            catch (IOException) { return !client.Connected; }
        }

        [Fact]
        public void WindowOpensLaidOutTranslatedWithStatusBarAndConsoles()
        {
            // One translation in the application's dictionary reaches the window's texts.
            Dictionary<string, string> dictionary = Field<Dictionary<string, string>>(ApplicationDictionary.Instance, "dictionary");
            // The dictionary is private, so the entry goes in by reflection and is removed in
            // finally, leaving later windows untranslated.
            dictionary["Devices"] = "Geräte";
            try
            {
                WithShownForm(null, (form, project) =>
                {
                    Assert.Equal("Geräte", Field<Button>(form, "btnDevicesTab").Text);
                    foreach (string section in new[] { "Devices", "Calibration", "Tracking" })
                    {
                        // The handlers take a sender and EventArgs; null is passed as the sender.
                        Call(form, "btn" + section + "Tab_Click", null, EventArgs.Empty);
                        Panel panel = Field<Panel>(form, "pnl" + section);
                        Assert.True(panel.Visible && panel.Width > 0 && panel.Height > 0 && panel.Controls.Count > 0, section);
                    }
                    // The numbers after the project name are matched by pattern only, not by
                    // value.
                    Assert.Matches("^     " + Regex.Escape(form.Text + " - " + project + " - ") + @"[0-9.]+:\d+ - \d+ \(.+\)$", Field<Label>(form, "lblStatusBar").Text);
                    Assert.DoesNotContain("Exception", Console(form));
                });
            }
            finally
            {
                dictionary.Remove("Devices");
            }
        }

        [Fact]
        public void TabsShowTheirPagesGroupBoxesFoldAndShortcutsReachTheirHandlers()
        {
            string[] sections = { "Devices", "Calibration", "Tracking" };
            string folded = null;
            WithShownForm(null, (form, project) =>
            {
                foreach (FieldInfo button in typeof(MainForm).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(t => Regex.IsMatch(t.Name, "^btn.+Tab$")))
                {
                    // Strips "btn" and "Tab": for btnZoomEncoderTab, Substring(3, 17 − 6) gives
                    // ZoomEncoder, so the page is pnlZoomEncoder.
                    Panel page = Field<Panel>(form, "pnl" + button.Name.Substring(3, button.Name.Length - 6));
                    // The section whose panel contains the page is clicked first so the sub-page
                    // can show; when no section panel contains it, only the button itself is
                    // clicked.
                    string section = sections.FirstOrDefault(t => Field<Panel>(form, "pnl" + t).Contains(page));
                    if (section != null)
                    {
                        Click(form, "btn" + section + "Tab");
                    }
                    Click(form, button.Name);
                    Assert.True(page.Visible, button.Name);
                }

                // A double-click folds a group box and saves it folded; the next window folds it again.
                Click(form, "btnDevicesTab");
                Click(form, "btnZoomEncoderTab");
                ExtendedGroupBox groupBox = Field<ExtendedGroupBox>(form, "gbZoomEncoderDevice");
                folded = groupBox.Name;
                // Two clicks at (5, 5) make a left double-click inside the box.
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(groupBox, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) });
                Assert.False(groupBox.IsVisible);

                // Ctrl+M on the zoom encoder page takes the device's reading (0, no device) as the clamp maximum.
                typeof(Form).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(Keys.Control | Keys.M) });
                // Index 1 is the second filter of the zoom encoder set, the clamp whose Maximum
                // the shortcut sets.
                Assert.Equal(0f, ((ClampNumericFilter)Field<DataFilterSet<float>>(form, "zoomEncoderNumericFilterSet")[1]).Maximum);
            });
            try
            {
                // A fresh ApplicationLayout reads what the window saved, and a second window must
                // show the box folded again.
                Assert.False(new ApplicationLayout().GetValue(true, folded, "Visible"));
                WithShownForm(null, (form, project) => Assert.False(Field<ExtendedGroupBox>(form, folded).IsVisible));
            }
            finally
            {
                // Runs even after a failed assertion, unfolding the box and saving that so later
                // windows start unfolded.
                ApplicationLayout layout = new ApplicationLayout();
                layout.SetValue(true, folded, "Visible");
                layout.Save();
            }
        }

        [Fact]
        public void DevicesRefreshRestartsTheRobotClientAndTheStatusFollowsAFreeDEncoder()
        {
            TcpListener robot = new TcpListener(IPAddress.Loopback, 0);
            robot.Start();
            int port;
            // Binding a UdpClient to port 0 and disposing it yields a loopback port that is then
            // free for the window's FreeD client.
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            try
            {
                WithShownForm(config =>
                {
                    URClient(robot)(config);
                    config.SetValue(true, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                    config.SetValue(port, "Devices", "CameraTracking", "FreeDClient0", "Port");
                }, (form, project) =>
                {
                    // The start-up refresh connects the robot client.
                    TcpClient first = RobotAfterStartUp(form, robot);
                    Click(form, "btnDevicesManagementRefresh");
                    // The refresh must first close the robot connection and then open a new one on
                    // the listener.
                    Assert.True(WaitFor(() => IsClosed(first)), "stop");
                    Assert.True(WaitFor(() => robot.Pending()), "start");
                    // The new connection and the first one are closed right away; only the
                    // reconnect is checked.
                    robot.AcceptTcpClient().Close();
                    first.Close();

                    // A FreeD client fed over loopback is listed as a zoom encoder; chosen, it goes
                    // green in the devices status.
                    ComboBox device = Field<ComboBox>(form, "cbZoomEncoderDevice");
                    // The zoom encoder entry is found by its text ending in " Zoom", which the
                    // test waits for while packets arrive.
                    Func<object> zoom = () => device.Items.Cast<object>().FirstOrDefault(t => t.ToString().EndsWith(" Zoom"));
                    using (UdpClient udp = new UdpClient())
                    {
                        byte[] packet = new FreeDD1Message(1, 0, 0, 0, 0, 0, 0, 32000, 0).Serialize();
                        // The packet is sent again on every poll, for up to 30 s, since datagrams
                        // sent before the client listens are lost.
                        Func<Func<bool>, bool> feed = done => WaitFor(() => udp.Send(packet, packet.Length, new IPEndPoint(IPAddress.Loopback, port)) > 0 && done(), 30);
                        Assert.True(feed(() => zoom() != null), "listed");
                        device.SelectedItem = zoom();
                        Click(form, "btnZoomEncoderDeviceUpdate");
                        // Images are compared by reference: the label must hold the very
                        // green8x8Bitmap object.
                        Assert.True(feed(() => Field<Label>(form, "lblDevicesStatusZoomEncoder").Image == Field<Bitmap>(form, "green8x8Bitmap")), "green");
                    }
                    Assert.Contains("Zoom tracking Device is active!", Console(form));
                });
            }
            finally
            {
                // Stopping the listener frees its port even when the test fails.
                robot.Stop();
            }
        }
        /// <summary>
        /// The robot client's connection, once the start-up refresh of the devices has ended.
        /// </summary>
        private static TcpClient RobotAfterStartUp(MainForm form, TcpListener robot)
        {
            Assert.True(WaitFor(() => robot.Pending()), "connect");
            TcpClient client = robot.AcceptTcpClient();
            // The refresh button turning blue700Color marks the end of the refresh, so no click
            // lands in the middle of it.
            Assert.True(WaitFor(() => Field<Button>(form, "btnDevicesManagementRefresh").BackColor == Field<Color>(form, "blue700Color")), "refreshed");
            return client;
        }

        [Fact]
        public void CloseAndRestartStopTheDevicesAndEndTheProgram()
        {
            TcpListener robot = new TcpListener(IPAddress.Loopback, 0);
            robot.Start();
            try
            {
                WithShownForm(URClient(robot), (form, project) =>
                {
                    TcpClient client = RobotAfterStartUp(form, robot);
                    // Clicked outside a message loop (one run here did not end): Close asks
                    // Application.Exit to end the program after stopping the devices.
                    Click(form, "btnStatusBarClose");
                    // The window is hidden and disabled at once, before the devices have stopped.
                    Assert.False(form.Visible || form.Enabled);
                    // The robot connection closing within 10 s shows the devices were stopped.
                    Assert.True(WaitFor(() => IsClosed(client), 10), "stop");
                });
                WithShownForm(URClient(robot), (form, project) =>
                {
                    // Under Mono, Application.Restart ends the loop and starts the entry assembly
                    // again; the test host has none, so Restart refuses and the window reports it.
                    TcpClient client = RobotAfterStartUp(form, robot);
                    Click(form, "btnApplicationRestart");
                    Assert.True(WaitFor(() => IsClosed(client), 10), "stop");
                    Assert.False(form.Visible || form.Enabled);
                    Assert.Contains("The method 'Restart' is not supported by this application type.", Console(form));
                });
            }
            finally
            {
                robot.Stop();
            }
        }

        [Fact]
        public void AutosaveWritesTheCalibrationIntoTheProjectsAutoSaveFolder()
        {
            WithShownForm(null, (form, project) =>
            {
                // The name given here is the stem of the autosaved file, which gets a timestamp
                // before the extension.
                Field<TextBox>(form, "txtCalibrationData").Text = "Stage.vcc";
                // The view thread saves on the pass after 3000 passes while no data is streamed.
                SetField(form, "autoSaveIterator", 3000);
                // NewProject left this folder empty, so after the save Single finds exactly the
                // new file.
                string folder = Path.Combine(projectData, project, "CalibrationData", "AutoSave");
                Assert.True(WaitFor(() => Console(form).Contains("Virtual Camera Calibration file saved!"), 10));
                // Stage, then six date and time groups (the first of four digits, the rest of two)
                // and .vcc.
                Assert.Matches(@"^Stage-\d{4}-\d{2}-\d{2}-\d{2}-\d{2}-\d{2}\.vcc$", Path.GetFileName(Directory.GetFiles(folder).Single()));
            });
        }

        [Fact]
        public void LicenseWindowCopiesTheDeviceIdAndPastesTheKey()
        {
            // Clipboard calls need an STA thread, so this window is run through OnStaThread as
            // well.
            OnStaThread(() =>
            {
                using (LicenseForm form = new LicenseForm())
                {
                    form.Show();
                    Click(form, "btnDeviceIdCopy");
                    Assert.Equal(ApplicationLicense.Instance.DeviceId, Clipboard.GetText());
                    // Text the test puts on the clipboard must reach the key box unchanged when
                    // Paste is clicked.
                    Clipboard.SetText("0123-4567-89ab-cdef");
                    Click(form, "btnLicenseKeyPaste");
                    Assert.Equal("0123-4567-89ab-cdef", Field<TextBox>(form, "txtLicenseKey").Text);
                }
            });
        }
    }
}

