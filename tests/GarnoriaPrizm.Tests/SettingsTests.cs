using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Garnoria.Data.Filtering;
using Garnoria.Forms.PrizmApplication;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// Settings saved by the Update buttons. My Documents is the tests' own HOME (test.runsettings).
    /// </summary>
    public class SettingsTests
    {
        static T Member<T>(MainForm form, string name) => (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        // A click through the button's own event, as the window wires it.
        static void Click(MainForm form, string button) => typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Member<Button>(form, button), new object[] { EventArgs.Empty });

        [Fact]
        public void ValuesUpdatedInTheWindowAreBackWhenItIsCreatedAgain()
        {
            // The project folder, as ProjectForm creates it before it opens the window.
            string project = "Settings" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Garnoria", "ProjectData", project));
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
                Assert.Equal(7, ((AverageNumericFilter)Member<DataFilterSet<float>>(form, "zoomEncoderNumericFilterSet")[4]).Amount);
                Assert.Equal("9101", Member<TextBox>(form, "txtFreeDClientTrackingDevicePort").Text);
                Assert.Equal(9101, Member<int>(form, "FreeDClientPort0"));
            }
        }
    }
}
