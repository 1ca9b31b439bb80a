/*
 * Tests that drive a MainForm the way a user would. WithForm builds the form on an STA thread and
 * disposes it afterwards. The helpers reach its private fields and event handlers by name, type
 * into its text boxes and click its buttons with a null sender. Live feeds a tracker pose and a
 * zoom and focus value through the device providers, then runs data ticks until the form has taken
 * them up. ClickAnswering answers a file dialog before the click opens it. Each test then checks
 * the form's grids and text boxes and the CalibrationData behind them.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Forms.PrizmApplication;
using Garnoria.Utilities;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// A MainForm on its own STA thread, where the form is created, so its Invoke calls run
    /// inline; its private members are reached by reflection.
    /// </summary>
    public abstract class MainFormTests
    {
        /// <summary>
        /// Set by WithForm and usable only inside the action passed to it; the form is disposed
        /// when that action returns or throws.
        /// </summary>
        protected MainForm form;

        protected void WithForm(Action test)
        {
            FormTestHelpers.OnStaThread(() =>
            {
                using (form = new MainForm("CalibrationTest"))
                {
                    // Reading Handle makes the form create its window handle before the test
                    // starts; the value itself is not used.
                    IntPtr handle = form.Handle;
                    test();
                }
            });
        }

        protected static void WaitFor(Func<bool> condition)
        {
            FormTestHelpers.WaitFor(condition);
        }

        /// <summary>
        /// Members are found by their string name, so renaming a field or handler in MainForm
        /// breaks these tests when they run, not when they compile.
        /// </summary>
        protected T Field<T>(string name)
        {
            return FormTestHelpers.Field<T>(form, name);
        }

        protected void SetField(string name, object value)
        {
            FormTestHelpers.SetField(form, name, value);
        }

        protected object Call(string name, params object[] args)
        {
            return FormTestHelpers.Call(form, name, args);
        }

        /// <summary>
        /// Handlers get a null sender and EventArgs.Empty, so any handler that reads its sender
        /// cannot be driven this way.
        /// </summary>
        protected void Click(string handler)
        {
            Call(handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Only the Text property changes and no key is pressed. A handler that reads the box sees
        /// the new text only when a later Click runs it.
        /// </summary>
        protected void Type(string textBox, string text)
        {
            Field<TextBox>(textBox).Text = text;
        }

        /// <summary>
        /// Read again on every access, so it reflects whichever CalibrationData the
        /// cameraCalibration field holds at that moment, including one loaded by Open.
        /// </summary>
        protected CalibrationData Data
        {
            get { return Field<CameraCalibration>("cameraCalibration").CalibrationData; }
        }
    }

    /// <summary>
    /// The Calibration section's table, file and layout jobs, with the live zoom, focus and pose
    /// fed through the device providers.
    /// </summary>
    public class CalibrationJobsTests : MainFormTests
    {
        /// <summary>
        /// Formats with the invariant culture, so the typed text does not depend on the test
        /// machine's culture.
        /// </summary>
        private static string Text(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Throws if the box does not hold an invariant-culture number, which fails the test.
        /// </summary>
        private float Number(string textBox)
        {
            return float.Parse(Field<TextBox>(textBox).Text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Feeds the tracker pose and the zoom and focus through the device (the empty device gives
        /// both) and runs the data ticks that a reference sync runs until they are passed on.
        /// </summary>
        private void Live(Vector3 position, Quaternion rotation, float zoomFocus = 0.5f)
        {
            Field<IDataProvider<PositionObject>>("cameraTrackingPositionProvider").DataObject.Value = position;
            Field<IDataProvider<RotationObject>>("cameraTrackingRotationProvider").DataObject.Value = rotation;
            // Only the zoom provider is set. The loop below reads the focus object, which gets the
            // same value from the device.
            Field<IDataProvider<NumericObject>>("zoomEncoderNumericProvider").DataObject.Value = zoomFocus;
            // Stops after at most 100 ticks, or sooner once the position is within 1e-4 and the
            // focus within 1e-6 of what was fed in. The rotation is not checked. If the values
            // never arrive, the method returns quietly and the test's later asserts fail.
            for (int i = 0; i < 100 && (Vector3.Distance(Field<PositionObject>("cameraTrackingPositionObject").Value, position) > 1e-4f
                || Math.Abs(Field<NumericObject>("focusEncoderNumericObject").Value - zoomFocus) > 1e-6f); i++)
            {
                // Runs one tick of the form's data update directly on the test thread, instead of
                // waiting for the form's own data thread.
                form.DataThreadDelegate_Update();
            }
        }

        /// <summary>
        /// Clicks a button that opens a file dialog and answers the dialog with the file.
        /// </summary>
        private void ClickAnswering(string handler, string fileName, int filterIndex = 1)
        {
            // Started before the click because the dialog is modal: Click returns only after the
            // dialog has closed. filterIndex picks the dialog's file-type filter, counted from 1.
            Task<bool> answer = FormTestHelpers.AnswerFileDialog(fileName, filterIndex);
            Click(handler);
            // Result blocks until the answering task has finished; false means no dialog was seen
            // and answered.
            Assert.True(answer.Result, "The file dialog was not answered");
        }

        [Fact]
        public void CalibrationFile_SaveAsVccAndUlens_Reset_OpenRestoresGridsAndFileInfo()
        {
            WithForm(() =>
            {
                // The dialogs open in the project's calibration folder, which a created project has.
                Directory.CreateDirectory(Field<string>("projectCalibrationDataPath"));
                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);
                // Each Update click stores the text boxes typed just before it; typing without the
                // click would store nothing.
                Type("txtFileInfoFilePropertiesDescription", "Studio A");
                Click("btnFileInfoFilePropertiesUpdate_Click");
                Type("txtFileInfoCameraPropertiesManufacturer", "CamMaker");
                Type("txtFileInfoCameraPropertiesModel", "C1");
                Type("txtFileInfoCameraPropertiesSerialNumber", "S1");
                Click("btnFileInfoCameraPropertiesUpdate_Click");
                Type("txtFileInfoLensPropertiesManufacturer", "LensMaker");
                Type("txtFileInfoLensPropertiesModel", "L1");
                Type("txtFileInfoLensPropertiesSerialNumber", "S2");
                Click("btnFileInfoLensPropertiesUpdate_Click");
                Type("txtTargetPointsTargetPositionX", "1.5");
                Click("btnTargetPointsTargetUpdate_Click");
                // Zero pose with zoom and focus at the default 0.5, so the interpolate click below
                // adds one adjustment row keyed at 0.5 and 0.5.
                Live(Vector3.Zero, Quaternion.Identity);
                Click("btnCameraAdjustmentCalibrationDataInterpolate_Click");

                ClickAnswering("btnCalibrationDataSaveAs_Click", Path.Combine(folder, "a.vcc"));
                // The same data is saved a second time with filter 2, which writes the .ulens form
                // that contains "LensFile".
                ClickAnswering("btnCalibrationDataSaveAs_Click", Path.Combine(folder, "a.ulens"), 2);
                Assert.True(File.Exists(Path.Combine(folder, "a.vcc")));
                Assert.Contains("LensFile", File.ReadAllText(Path.Combine(folder, "a.ulens")));

                // Reset empties the grids and the file info boxes, so the values checked after
                // Open can only have come from the file.
                Click("btnCalibrationDataReset_Click");
                Assert.Empty(Field<DataGridView>("dgvTargetPointsData").Rows);
                Assert.Empty(Field<DataGridView>("dgvCameraAdjustmentCalibrationData").Rows);
                Assert.Equal(string.Empty, Field<TextBox>("txtFileInfoLensPropertiesModel").Text);

                ClickAnswering("btnCalibrationDataOpen_Click", Path.Combine(folder, "a.vcc"));
                Assert.Single(Field<DataGridView>("dgvTargetPointsData").Rows);
                Assert.Single(Field<DataGridView>("dgvCameraAdjustmentCalibrationData").Rows);
                Assert.Equal(1.5f, Data.TrackingPosition[0].X);
                Assert.Equal("Studio A", Field<TextBox>("txtFileInfoFilePropertiesDescription").Text);
                // Joins the six file-info boxes in the order Camera then Lens, each as
                // Manufacturer, Model, SerialNumber, which matches the expected string.
                Assert.Equal("CamMaker C1 S1 LensMaker L1 S2", string.Join(" ", new[] { "Camera", "Lens" }.SelectMany(
                    part => new[] { "Manufacturer", "Model", "SerialNumber" }.Select(name => Field<TextBox>("txtFileInfo" + part + "Properties" + name).Text))));

                // A file that is not a calibration leaves the opened one in place.
                File.WriteAllText(Path.Combine(folder, "b.vcc"), "{");
                // "{" is not a calibration file, so the data and the grid must still show the 1.5
                // point loaded from a.vcc.
                ClickAnswering("btnCalibrationDataOpen_Click", Path.Combine(folder, "b.vcc"));
                Assert.Equal(1.5f, Data.TrackingPosition[0].X);
                Assert.Single(Field<DataGridView>("dgvTargetPointsData").Rows);
                // Removes the project folder the form uses, with everything under it.
                Directory.Delete(Field<string>("projectPath"), true);
            });
        }

        [Fact]
        public void CalibrationFile_ChosenInTheProjectFolder_IsStoredByName()
        {
            WithForm(() =>
            {
                // The file name is typed in the dialog, which opens in the project's calibration folder.
                Directory.CreateDirectory(Field<string>("projectCalibrationDataPath"));
                // Only a bare file name is given, with no folder, so the file goes to the folder
                // the dialog opens in.
                string name = Guid.NewGuid() + ".vcc";
                // Reads the stored name through the application configuration, with an empty
                // string passed as the default.
                Func<string> stored = () => Field<ApplicationConfiguration>("appConfig").GetValue(string.Empty, "Calibration", "CalibrationData", "File", "FileName");
                ClickAnswering("btnCalibrationDataSaveAs_Click", name);
                Assert.Equal(name, stored());
                Click("btnCalibrationDataReset_Click");
                // Opening after Reset must put back the same bare name, both in the configuration
                // and in the txtCalibrationData box.
                ClickAnswering("btnCalibrationDataOpen_Click", name);
                Assert.Equal(name, stored());
                Assert.Equal(name, Field<TextBox>("txtCalibrationData").Text);
                Directory.Delete(Field<string>("projectPath"), true);
            });
        }

        [Fact]
        public void TargetPoints_AddTypedArrayTrackerTool_DeleteClear()
        {
            WithForm(() =>
            {
                // Tracker at (1, 2, 3), turned 90 degrees about Y. These values feed the tracker
                // and tool buttons below.
                Live(new Vector3(1, 2, 3), QuaternionUtilities.Euler(0, 90, 0));

                Type("txtTargetPointsTargetPositionX", "0.5");
                // "x" is not a number, and the assert below expects Y to come out as 0.
                Type("txtTargetPointsTargetPositionY", "x");
                Click("btnTargetPointsTargetUpdate_Click");
                Assert.Equal(new Vector3(0.5f, 0, 0), Data.TrackingPosition[0]);

                // Start 0, end 3, count 3 on X gives the inner points 1 and 2.
                Type("txtTargetPointsTargetEndPositionX", "3");
                Type("txtTargetPointsTargetCountPositionX", "3");
                Type("txtTargetPointsTargetCountPositionY", "2");
                Type("txtTargetPointsTargetCountPositionZ", "2");
                Click("btnTargetPointsTargetArrayPositionUpdate_Click");
                // One typed point plus the two points the array added gives 3.
                Assert.Equal(3, Data.TrackingPosition.Count);

                Click("btnTargetPointsCameraTrackingUpdate_Click");
                // The tracker button adds the live position as the next row, at index 3.
                Assert.Equal(new Vector3(1, 2, 3), Data.TrackingPosition[3]);

                // The tool points along the tracker's Z (turned to +X): 2 units away.
                Type("txtTargetPointsCameraTrackingToolDistance", "2");
                Click("btnTargetPointsCameraTrackingToolUpdate_Click");
                // Worked: (1, 2, 3) plus 2 along +X gives (3, 2, 3).
                Assert.True(Vector3.Distance(new Vector3(3, 2, 3), Data.TrackingPosition[4]) < 1e-4f);

                DataGridView dgv = Field<DataGridView>("dgvTargetPointsData");
                Assert.Equal(5, dgv.Rows.Count);
                // The focus layout point list has one entry for each target point.
                Assert.Equal(5, Field<ComboBox>("cbFocusPositionLayoutPoint").Items.Count);
                dgv.ClearSelection();
                dgv.Rows[0].Selected = true;
                Click("btnTargetPointsDataDelete_Click");
                // Row 0 held (0.5, 0, 0). After deleting it, the array's first inner point (1, 0,
                // 0) moves to index 0.
                Assert.Equal(new Vector3(1, 0, 0), Data.TrackingPosition[0]);
                Click("btnTargetPointsDataClear_Click");
                Assert.Empty(Data.TrackingPosition);
                Assert.Empty(dgv.Rows);
            });
        }

        /// <summary>
        /// The tables keyed by the live zoom and focus (or position): interpolate and extrapolate
        /// add rows there, a typed value updates the selected row, copy, delete, clear.
        /// </summary>
        [Theory]
        [InlineData("CameraPosition", "HFOV")]
        [InlineData("CameraAlignment", "HFOV")]
        [InlineData("CameraAdjustment", "HFOV")]
        [InlineData("FocusPosition", "Position")]
        [InlineData("FocusAdjustment", "PositionZ")]
        [InlineData("EnvironmentAlignment", "PositionX")]
        [InlineData("EnvironmentReadjustment", "PositionX")]
        public void Table_InterpolateExtrapolateUpdateCopyDeleteClear(string tab, string value)
        {
            WithForm(() =>
            {
                // Zoom and focus take the default 0.5. The Environment tabs are keyed by position
                // instead, and X here is 1.
                Live(new Vector3(1, 2, 3), Quaternion.Identity);
                DataGridView dgv = Field<DataGridView>("dgv" + tab + "CalibrationData");
                string textBox = "txt" + tab + "CalibrationValue" + value;
                // Cleared first, so the row counts below start from zero.
                Click("btn" + tab + "CalibrationDataClear_Click");

                Click("btn" + tab + "CalibrationDataInterpolate_Click");
                Click("btn" + tab + "CalibrationDataExtrapolate_Click");
                Assert.Equal(2, dgv.Rows.Count);

                dgv.ClearSelection();
                dgv.Rows[1].Selected = true;
                // The handler is called directly, so the value boxes are filled from the newly
                // selected row.
                Call("dgv" + tab + "CalibrationData_SelectionChanged", null, EventArgs.Empty);
                if (tab.StartsWith("Environment"))
                {
                    Assert.Equal(1f, Number("txt" + tab + "CalibrationValueSpacePositionX"));
                }
                else
                {
                    Assert.Equal(0.5f, Number("txt" + tab + "CalibrationValueZoom"));
                    Assert.Equal(0.5f, Number("txt" + tab + "CalibrationValueFocus"));
                }
                Type(textBox, "0.75");
                Click("btn" + tab + "CalibrationValueUpdate_Click");
                // Update writes 0.75 into row 1, and Copy then adds a third row holding that
                // value.
                Click("btn" + tab + "CalibrationValueCopy_Click");
                Assert.Equal(3, dgv.Rows.Count);

                dgv.ClearSelection();
                dgv.Rows[2].Selected = true;
                // The box is emptied before the selection is made, so the 0.75 read back can only
                // come from the copied row.
                Type(textBox, string.Empty);
                Call("dgv" + tab + "CalibrationData_SelectionChanged", null, EventArgs.Empty);
                Assert.Equal(0.75f, Number(textBox));

                // The interpolation mode is kept in the data: a refresh shows it again.
                ComboBox mode = Field<ComboBox>("cb" + tab + "InterpolationMode");
                int index = (mode.SelectedIndex + 1) % mode.Items.Count;
                mode.SelectedIndex = index;
                Click("btn" + tab + "InterpolationUpdate_Click");
                mode.SelectedIndex = (index + 1) % mode.Items.Count;
                Call("pnlCalibration_Refresh");
                Assert.Equal(index, mode.SelectedIndex);

                // Deletes the row that is still selected, the copy in row 2, which leaves 2.
                Click("btn" + tab + "CalibrationDataDelete_Click");
                Assert.Equal(2, dgv.Rows.Count);
                Click("btn" + tab + "CalibrationDataClear_Click");
                Assert.Empty(dgv.Rows);
            });
        }

        [Fact]
        public void EnvironmentInterpolation_EveryListedModeGivesTheStreamTheRowsRotation()
        {
            WithForm(() =>
            {
                Live(new Vector3(1, 2, 3), Quaternion.Identity);
                foreach (string tab in new[] { "EnvironmentAlignment", "EnvironmentReadjustment" })
                {
                    Click("btn" + tab + "CalibrationDataClear_Click");
                    Click("btn" + tab + "CalibrationDataInterpolate_Click");
                    ComboBox mode = Field<ComboBox>("cb" + tab + "InterpolationMode");
                    for (int i = 0; i < mode.Items.Count; i++)
                    {
                        mode.SelectedIndex = i;
                        Click("btn" + tab + "InterpolationUpdate_Click");
                        // Calls the environment stream update with the live position (1, 2, 3),
                        // which is also where the single interpolated row sits.
                        Call("dataStreamEnvironment_Update", Data, new Vector3(1, 2, 3));
                        // The dot product is not taken as an absolute value, so a rotation equal
                        // to minus the identity quaternion would fail this check.
                        Assert.True(Quaternion.Dot(Quaternion.Identity, Field<Quaternion>("dataStreamEnvironmentRotation")) > 0.9999f, tab + " " + mode.SelectedItem);
                    }
                }
            });
        }

        private void AddTargetPoint(Vector3 point)
        {
            Type("txtTargetPointsTargetPositionX", Text(point.X));
            Type("txtTargetPointsTargetPositionY", Text(point.Y));
            Type("txtTargetPointsTargetPositionZ", Text(point.Z));
            Click("btnTargetPointsTargetUpdate_Click");
        }

        /// <summary>
        /// Clears any other selection first, so the handler sees exactly one selected row.
        /// </summary>
        private void Select(string grid, int row)
        {
            DataGridView dgv = Field<DataGridView>(grid);
            dgv.ClearSelection();
            dgv.Rows[row].Selected = true;
            Call(grid + "_SelectionChanged", null, EventArgs.Empty);
        }

        [Fact]
        public void Environment_PositionFromThreePoints_AdjustmentTypedCopyUpdateDeleteClear()
        {
            WithForm(() =>
            {
                // Zero point (1, 0, 1), forward point (2, 0, 1), right point (1, 0, 0); the combo
                // indices below pick them in that order.
                AddTargetPoint(new Vector3(1, 0, 1));
                AddTargetPoint(new Vector3(2, 0, 1));
                AddTargetPoint(new Vector3(1, 0, 0));
                Field<ComboBox>("cbEnvironmentPositionLayoutZeroPoint").SelectedIndex = 0;
                Field<ComboBox>("cbEnvironmentPositionLayoutForwardPoint").SelectedIndex = 1;
                Field<ComboBox>("cbEnvironmentPositionLayoutRightPoint").SelectedIndex = 2;
                Click("btnEnvironmentPositionCalibrationAdd_Click");

                // The space looks along the zero-to-forward line, with its X towards the right point.
                Assert.Equal(new Vector3(1, 0, 1), Data.SpacePositionPosition.Single());
                // Zero to forward is +X, so the space's Z maps to +X. Zero to right is -Z, so the
                // space's X maps to -Z.
                Assert.True(Vector3.Distance(Vector3.UnitX, QuaternionUtilities.Rotate(Vector3.UnitZ, Data.SpacePositionRotation[0])) < 1e-4f);
                Assert.True(Vector3.Distance(-Vector3.UnitZ, QuaternionUtilities.Rotate(Vector3.UnitX, Data.SpacePositionRotation[0])) < 1e-4f);
                Select("dgvEnvironmentPositionCalibrationData", 0);
                Type("txtEnvironmentPositionCalibrationValuePositionY", "2");
                // Only Y is changed, from 0 to 2. X and Z keep the values from the zero point.
                Click("btnEnvironmentPositionCalibrationValueUpdate_Click");
                Assert.Equal(new Vector3(1, 2, 1), Data.SpacePositionPosition[0]);
                Click("btnEnvironmentPositionCalibrationDataDelete_Click");
                Assert.Empty(Field<DataGridView>("dgvEnvironmentPositionCalibrationData").Rows);

                Type("txtEnvironmentAdjustmentValuePositionX", "0.5");
                Type("txtEnvironmentAdjustmentValueRotationY", "90");
                // Adds an adjustment row from the typed values, with X 0.5 and a turn of 90
                // degrees about Y.
                Click("btnEnvironmentAdjustmentValueUpdate_Click");
                Select("dgvEnvironmentAdjustmentCalibrationData", 0);
                // The angle read back is compared to 3 decimal places, not exactly.
                Assert.Equal(90f, Number("txtEnvironmentAdjustmentCalibrationValueRotationY"), 3);
                Click("btnEnvironmentAdjustmentCalibrationValueCopy_Click");
                Select("dgvEnvironmentAdjustmentCalibrationData", 1);
                Type("txtEnvironmentAdjustmentCalibrationValuePositionX", "3");
                Click("btnEnvironmentAdjustmentCalibrationValueUpdate_Click");
                // The copied row is row 1, edited to X 3, while row 0 keeps 0.5.
                Assert.Equal(new[] { 0.5f, 3f }, Data.SpaceRepositionPosition.Select(p => p.X));
                Click("btnEnvironmentAdjustmentCalibrationDataDelete_Click");
                // After the delete, the rotation list has one entry, as the position list does.
                Assert.Single(Data.SpaceRepositionRotation);
                Click("btnEnvironmentAdjustmentCalibrationDataClear_Click");
                Assert.Empty(Field<DataGridView>("dgvEnvironmentAdjustmentCalibrationData").Rows);
            });
        }

        [Fact]
        public void TrackingTool_FourMeasurementsOfOnePointGiveTheToolRotation()
        {
            WithForm(() =>
            {
                // The tool is turned 10 degrees about Y on the tracker; from four poses it points
                // at the same target point.
                Quaternion tool = QuaternionUtilities.Euler(0, 10, 0);
                Vector3 target = new Vector3(0, 1, 5);
                AddTargetPoint(target);
                for (int i = 0; i < 4; i++)
                {
                    // Four different tracker rotations. Each pose uses a different distance, from
                    // 2 to 5, along the turned tool's Z.
                    Quaternion rotation = QuaternionUtilities.Euler(5 * i, 20 * i - 30, 0);
                    // The position is chosen so that the tracker position plus the tool's Z axis,
                    // turned by rotation * tool and scaled by the distance, lands on the target.
                    Live(target - QuaternionUtilities.Rotate(Vector3.UnitZ * (2 + i), rotation * tool), rotation);
                    Field<ComboBox>("cbTrackingToolLayoutMeasurement").SelectedIndex = i;
                    Click("btnTrackingToolLayoutAdd_Click");
                }
                Click("btnTrackingToolCalibrationAdd_Click");

                Assert.Equal(10f, Number("txtCameraTrackingToolOffsetRotationY"), 2);
                // The absolute value of the dot product accepts either sign of the same rotation.
                Assert.True(Math.Abs(Quaternion.Dot(tool, Field<Quaternion>("cameraTrackingToolOffsetRotation"))) > 0.99999f);
            });
        }

        [Fact]
        public void TrackingOffset_FourQuarterTurnsAboutThePivotGiveTheOffset_ADistanceNotANumberChangesNothing()
        {
            WithForm(() =>
            {
                // The tracker sits at (0.1, 0, 0.2) from the camera's pivot and turns about it.
                Vector3 offset = new Vector3(0.1f, 0, 0.2f), pivot = new Vector3(1, 1.5f, 2);
                for (int i = 0; i < 4; i++)
                {
                    Quaternion rotation = QuaternionUtilities.Euler(0, 90 * i, 0);
                    // Tracker rotations of 0, 90, 180 and 270 degrees about Y. In every pose,
                    // position plus the turned offset is the same pivot.
                    Live(pivot - QuaternionUtilities.Rotate(offset, rotation), rotation);
                    Field<ComboBox>("cbTrackingOffsetLayoutMeasurement").SelectedIndex = i;
                    Click("btnTrackingOffsetLayoutAdd_Click");
                }
                Click("btnTrackingOffsetCalibrationAdd_Click");
                Assert.True(Vector3.Distance(offset, Field<Vector3>("cameraTrackingOffsetPosition")) < 1e-4f);
                Assert.Equal(0.2f, Number("txtCameraTrackingOffsetPositionZ"), 4);

                // The pan/tilt calibration needs every distance; text that is not a number stops it.
                Quaternion toolRotation = Field<Quaternion>("cameraTrackingToolOffsetRotation");
                foreach (string axis in new[] { "X", "Y" })
                {
                    Type("txtTrackingOffsetPTZCalibration" + axis + "OffsetA", "0.1");
                    Type("txtTrackingOffsetPTZCalibration" + axis + "OffsetC", "0.1");
                    Type("txtTrackingOffsetPTZCalibration" + axis + "DistanceA", "2");
                    Type("txtTrackingOffsetPTZCalibration" + axis + "DistanceB", "1");
                    Type("txtTrackingOffsetPTZCalibration" + axis + "DistanceC", "2");
                }
                // Every other distance and offset is a valid number, so only this text can stop
                // the calibration.
                Type("txtTrackingOffsetPTZCalibrationXDistanceB", "one");
                Click("btnTrackingOffsetPTZCalibrationAdd_Click");
                Assert.Equal(toolRotation, Field<Quaternion>("cameraTrackingToolOffsetRotation"));
            });
        }

        [Fact]
        public void LiveView_ShowsTheRowsAtTheLiveZoomAndFocusGreen()
        {
            WithForm(() =>
            {
                form.Show();
                Click("btnCalibrationTab_Click");
                Click("btnCameraAdjustmentTab_Click");
                Live(Vector3.Zero, Quaternion.Identity, 0.2f);
                Click("btnCameraAdjustmentCalibrationDataInterpolate_Click");
                // Two rows, at zoom and focus 0.2 and 0.8. The live value stays at 0.8, so row 1
                // is the one expected in green.
                Live(Vector3.Zero, Quaternion.Identity, 0.8f);
                Click("btnCameraAdjustmentCalibrationDataInterpolate_Click");

                DataGridViewRowCollection rows = Field<DataGridView>("dgvCameraAdjustmentCalibrationData").Rows;
                // The colour is not set during the click, so the test waits for it instead of
                // reading it at once.
                WaitFor(() => rows[1].DefaultCellStyle.ForeColor == Field<Color>("green700Color"));
                Assert.Equal(Field<Color>("green700Color"), rows[1].DefaultCellStyle.ForeColor);
                Assert.NotEqual(Field<Color>("green700Color"), rows[0].DefaultCellStyle.ForeColor);
            });
        }

        [Fact]
        public void FocusPosition_AddsTheDistanceFromTheCalibratedCameraToTheChosenPoint_UsageMode()
        {
            WithForm(() =>
            {
                // The camera sits 1 along the tracker's Z at this zoom and focus.
                Quaternion rotation = QuaternionUtilities.Euler(0, 90, 0);
                // Zoom and focus stay at 0.5. The camera-position row edited below sits at that
                // key, with Z 1.
                Live(Vector3.Zero, rotation);
                Click("btnCameraPositionCalibrationDataInterpolate_Click");
                Select("dgvCameraPositionCalibrationData", 0);
                Type("txtCameraPositionCalibrationValuePositionZ", "1");
                Click("btnCameraPositionCalibrationValueUpdate_Click");
                AddTargetPoint(new Vector3(3, 0, 0));
                AddTargetPoint(new Vector3(0, 0, 3));
                // Index 1 picks the second point, (0, 0, 3).
                Field<ComboBox>("cbFocusPositionLayoutPoint").SelectedIndex = 1;
                Click("btnFocusPositionCalibrationDataClear_Click");
                Click("btnFocusPositionCalibrationAdd_Click");

                BiaxialData<float> row = Data.FocusDistance.DataList.Single();
                Assert.Equal(new[] { 0.5, 0.5 }, new[] { row.X, row.Y });
                // Expected distance: the camera sits at the tracker's Z turned by the rotation,
                // measured to (0, 0, 3), compared to 4 decimal places.
                Assert.Equal(Vector3.Distance(new Vector3(0, 0, 3), QuaternionUtilities.Rotate(Vector3.UnitZ, rotation)), row.Value, 4);

                Field<ComboBox>("cbFocusPositionUsageMode").SelectedIndex = (int)BiaxialDataUsageMode.X;
                Click("btnFocusPositionUsageUpdate_Click");
                Assert.Equal(BiaxialDataUsageMode.X, Data.FocusDistance.UsageMode);
            });
        }

        /// <summary>
        /// The camera sits at an offset and turn on the tracker. At layout positions 1 and 2 the
        /// near and the distant point line up in the frame's centre, at 3 and 4 on the crosshair
        /// near the frame's side; the calibration gives back the offset, turn and HFOV (camera
        /// position, and camera reposition's single row); delete.
        /// </summary>
        [Theory]
        [InlineData("CameraPosition", "Camera")]
        [InlineData("InitialPosition", "CameraReposition")]
        public void CameraPosition_LayoutPointsAtTheLivePoseGiveTheCameraOffsetAndHFOV(string tab, string data)
        {
            WithForm(() =>
            {
                Vector3 offset = new Vector3(0.1f, 0.2f, 0.05f), camera = new Vector3(0, 1, 0);
                Quaternion turn = QuaternionUtilities.Euler(0, 5, 0);
                // With a 60-degree HFOV, half the frame width has a tangent of tan 30. Scaling it
                // by 1 - 2 * frameCrosshairOffset gives the crosshair near the frame's side.
                float side = (float)Math.Tan(30 * Math.PI / 180) * (1 - 2 * Field<float>("frameCrosshairOffset"));
                AddTargetPoint(camera + 2 * Vector3.UnitZ);
                AddTargetPoint(camera + 6 * Vector3.UnitZ);
                Field<ComboBox>("cb" + tab + "LayoutNearestPoint").SelectedIndex = 0;
                Field<ComboBox>("cb" + tab + "LayoutDistantPoint").SelectedIndex = 1;
                // Camera rotations: identity for layout positions 0 and 1, and for 2 and 3 a turn
                // that brings the ray (side, 0, 1) onto the view axis.
                Quaternion[] cameraRotations = { Quaternion.Identity, QuaternionUtilities.FromToRotation(new Vector3(side, 0, 1), Vector3.UnitZ) };
                for (int i = 0; i < 4; i++)
                {
                    // The camera's rotation, rotation * turn, equals the chosen camera rotation,
                    // so the unknown turn is built into the tracker's pose.
                    Quaternion rotation = cameraRotations[i / 2] * Quaternion.Inverse(turn);
                    // Places the tracker so that the camera, at the tracker position plus the
                    // turned offset, always stays at (0, 1, 0).
                    Live(camera - QuaternionUtilities.Rotate(offset, rotation), rotation);
                    Field<ComboBox>("cb" + tab + "LayoutPosition").SelectedIndex = i;
                    Click("btn" + tab + "LayoutAdd_Click");
                }
                Click("btn" + tab + "CalibrationAdd_Click");

                // Reads a property such as CameraPosition, or CameraRepositionHFOV, from the data
                // by reflection and returns the Value of the first entry in its DataList.
                Func<string, object> value = name => ((dynamic)typeof(CalibrationData).GetProperty(data + name).GetValue(Data)).DataList[0].Value;
                Assert.Single(Field<DataGridView>("dgv" + tab + "CalibrationData").Rows);
                Assert.True(Vector3.Distance(offset, (Vector3)value("Position")) < 1e-3f);
                Assert.True(Math.Abs(Quaternion.Dot(turn, (Quaternion)value("Rotation"))) > 0.9999f);
                // The HFOV recovered from the crosshair positions is compared to 60 degrees to 1
                // decimal place.
                Assert.Equal(60f, (float)value("HFOV"), 1);
                Select("dgv" + tab + "CalibrationData", 0);
                Click("btn" + tab + "CalibrationDataDelete_Click");
                Assert.Empty(Field<DataGridView>("dgv" + tab + "CalibrationData").Rows);
            });
        }
    }
}
