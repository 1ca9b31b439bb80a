/*
 * Drives the start of the program through the license window, the project window and exit, using
 * private fields and event handlers reached by reflection. Field reads a field of the form's
 * runtime type, and Click invokes a handler by name with a null sender and empty event args. The
 * tests share the real ProjectData folder under the tests' My Documents, and one of them deletes
 * and rebuilds it. Test parallelism is switched off for the whole assembly, since a refused
 * license closes every open form. The project test checks both the grid rows and the folders on
 * disk after each copy, rename, delete, create and open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garnoria.Forms.PrizmApplication;
using Xunit;

// A ProjectForm refused by the license ends the program: Application.Exit closes every open form, so no
// other form may be open in a test running beside it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// The start of the program: license window, project window and exit, through the forms' own
    /// controls and (private) handlers. My Documents is the tests' own HOME (test.runsettings).
    /// </summary>
    public class ShellTests
    {
        /// <summary>
        /// GetType makes this work for LicenseForm, ProjectForm and MainForm alike; private fields
        /// declared only on a base class are not found this way.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Click(object form, string handler)
        {
            // The handler receives a null sender, so it must not use its sender argument.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void LicenseWindowOpensWithTitleAndDeviceId()
        {
            using (LicenseForm form = new LicenseForm())
            {
                // The demo suffix shows that no valid license is active in the test environment.
                Assert.StartsWith("Garnoria Prizm ", form.Text);
                Assert.EndsWith(" (demo mode)", form.Text);
                Assert.Equal(ApplicationLicense.Instance.DeviceId, Field<TextBox>(form, "txtDeviceId").Text);
                // The status bar repeats the window title after five spaces.
                Assert.Equal("     " + form.Text, Field<Label>(form, "lblStatusBar").Text);
            }
        }

        [Fact]
        public void ActivateRefusesEmptyAndMadeUpKeys()
        {
            using (LicenseForm form = new LicenseForm())
            {
                // The form is shown so that Visible can become true and the assertion below has
                // something to check.
                form.Show();
                // The empty key and a made-up key in the dashed format must each leave the window
                // open and usable.
                foreach (string key in new[] { "", "0123-4567-89ab-cdef" })
                {
                    Field<TextBox>(form, "txtLicenseKey").Text = key;
                    Field<Button>(form, "btnLicenseKeyActivate").PerformClick();
                    Assert.True(form.Visible && form.Enabled);
                    // Same compares references, so the status bar must hold the form's own red
                    // bitmap, not an equal copy.
                    Assert.Same(Field<Bitmap>(form, "red8x8Bitmap"), Field<Label>(form, "lblStatusBar").Image);
                }
                // A refused key must not open the project window.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is ProjectForm);
            }
        }

        [Fact]
        public void ProjectWindowCreatesCopiesRenamesDeletesAndOpensProjects()
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData");
            if (Directory.Exists(data))
            {
                // Projects left by other tests are removed so that the grid holds only Alpha and
                // Beta.
                Directory.Delete(data, true);
            }
            Directory.CreateDirectory(Path.Combine(data, "Alpha", "CalibrationData"));
            File.WriteAllText(Path.Combine(data, "Alpha", "Garnoria Prizm.app.config"), "{}");
            Directory.CreateDirectory(Path.Combine(data, "Beta"));
            // Alpha's access time is set a day back, and the expected order Beta, Alpha shows the
            // list puts the most recently accessed project first.
            Directory.SetLastAccessTime(Path.Combine(data, "Alpha"), DateTime.Now.AddDays(-1));

            // Without a valid license the window disables itself and asks the program to end; its
            // project list is still built, and the test drives it through the handlers.
            ProjectForm form = new ProjectForm();
            // Without a valid license the constructor leaves the window disabled, yet its handlers
            // still work when called directly.
            Assert.False(form.Enabled);
            DataGridView grid = Field<DataGridView>(form, "dgvProjectData");
            Func<string[]> names = () => grid.Rows.Cast<DataGridViewRow>().Select(t => (string)t.Cells[0].Value).ToArray();
            // First throws when no row has the name, so selecting a missing project fails the test
            // right here.
            Action<string> select = name => { grid.ClearSelection(); grid.Rows.Cast<DataGridViewRow>().First(t => (string)t.Cells[0].Value == name).Selected = true; };
            Assert.Equal(new[] { "Beta", "Alpha" }, names());

            select("Alpha");
            Click(form, "btnProjectValueCopy_Click");
            select("Alpha");
            Click(form, "btnProjectValueCopy_Click");
            // A second copy of the same project is named "- Copy (2)"; the names are sorted
            // because rows are ordered by access time.
            Assert.Equal(new[] { "Alpha", "Alpha - Copy", "Alpha - Copy (2)", "Beta" }, names().OrderBy(t => t));
            // The copy includes the files inside the project folder, not just the folder.
            Assert.True(File.Exists(Path.Combine(data, "Alpha - Copy (2)", "Garnoria Prizm.app.config")));

            select("Alpha - Copy");
            Field<TextBox>(form, "txtProjectValueFileName").Text = "delta";
            Click(form, "btnProjectValueRename_Click");
            // The typed name "delta" is stored as "Delta", so the renamed row is selected under
            // the capitalised name and then deleted.
            select("Delta");
            Click(form, "btnProjectDataDelete_Click");
            Assert.Equal(new[] { "Alpha", "Alpha - Copy (2)", "Beta" }, names().OrderBy(t => t));

            // The settings template lies beside the program; the test host runs from elsewhere.
            typeof(ProjectForm).GetField("applicationPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, Path.GetDirectoryName(typeof(ProjectForm).Assembly.Location));
            Field<TextBox>(form, "txtProjectFileName").Text = "gamma";
            Click(form, "btnProjectCreate_Click");
            foreach (string path in new[] { "CalibrationData/AutoSave", "DataTransform", "LaserRangefinder", "Recordings" })
            {
                // The nested AutoSave path also proves that CalibrationData was created.
                Assert.True(Directory.Exists(Path.Combine(data, "Gamma", path)), path);
            }
            Assert.True(File.Exists(Path.Combine(data, "Gamma", "Garnoria Prizm.app.config")));

            select("Beta");
            Click(form, "btnProjectDataOpen_Click");
            MainForm[] mainForms = Application.OpenForms.OfType<MainForm>().ToArray();
            // Create already opened Gamma's window and Open then opened Beta's, so the open main
            // forms are expected in that order.
            Assert.Equal(new[] { "Gamma", "Beta" }, mainForms.Select(t => Field<string>(t, "projectName")));
            Assert.All(mainForms, t => Assert.True(t.Visible));
            foreach (MainForm mainForm in mainForms)
            {
                // The main windows are disposed so that they do not stay in Application.OpenForms
                // for later tests.
                mainForm.Dispose();
            }
        }

        [Fact]
        public void CloseButtonEndsTheProgram()
        {
            LicenseForm form = new LicenseForm();
            Timer click = new Timer { Interval = 100 };
            // The timer stops itself first so the close button is clicked only once, after the
            // message loop has started.
            click.Tick += (sender, e) => { click.Stop(); Field<Button>(form, "btnStatusBarClose").PerformClick(); };
            click.Start();
            // Ends the loop if the button does not.
            bool isGuardEnded = false;
            Timer guard = new Timer { Interval = 10000 };
            // After 10 seconds the guard ends the loop so the test cannot hang, and its flag
            // records that the close button did not end it.
            guard.Tick += (sender, e) => { guard.Stop(); isGuardEnded = true; Application.ExitThread(); };
            guard.Start();
            Application.Run(form);
            guard.Stop();
            // A false flag means the close button ended the message loop before the guard fired.
            Assert.False(isGuardEnded);
        }
    }
}
