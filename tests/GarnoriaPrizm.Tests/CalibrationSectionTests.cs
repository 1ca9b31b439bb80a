/*
 * Drives the main window's calibration jobs inside WithForm: each test seeds Data or private
 * fields, types into named text boxes, invokes named handlers and then checks Data's tables and
 * the form's fields. The alignment tests use shared helpers in this order: Camera stores a
 * calibrated camera at the live zoom and focus, the marker points go into Data, SearchSettings
 * sets a red-marker search, and Frame draws what a camera at a chosen pose would see and runs sync
 * and capture on it. AssertPose then compares what the Add handler stored with that chosen pose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Forms.PrizmApplication;
using Garnoria.Utilities;
using Xunit;

namespace GarnoriaPrizm.Tests
{
    /// <summary>
    /// Calibration section jobs, through MainForm's own controls and (private) handlers.
    /// </summary>
    public class CalibrationSectionTests : MainFormTests
    {
        [Fact]
        public void SpacePoints_AddBySpaceAndTargetValue_ShowTargetValue_Delete()
        {
            WithForm(() =>
            {
                // Space origin at (1, 2, 3), turned 90 degrees about Y.
                Data.SpacePositionPosition.Add(new Vector3(1, 2, 3));
                // With this origin, the space point (1, 0, 0) lies at Rotate(UnitX, Euler(0, 90,
                // 0)) + (1, 2, 3) in tracking coordinates, which is the target built below.
                Data.SpacePositionRotation.Add(QuaternionUtilities.Euler(0, 90, 0));

                Type("txtSpacePointsSpacePositionX", "1");
                Type("txtSpacePointsSpacePositionY", "0");
                Type("txtSpacePointsSpacePositionZ", "0");
                Click("btnSpacePointsSpaceUpdate_Click");

                Vector3 target = QuaternionUtilities.Rotate(Vector3.UnitX, QuaternionUtilities.Euler(0, 90, 0)) + new Vector3(1, 2, 3);
                // The invariant culture is used both when writing and when parsing, so the decimal
                // point does not depend on the machine's locale.
                Type("txtSpacePointsTargetPositionX", target.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Type("txtSpacePointsTargetPositionY", target.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Type("txtSpacePointsTargetPositionZ", target.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Click("btnSpacePointsTargetUpdate_Click");

                DataGridView dgv = Field<DataGridView>("dgvSpacePointsData");
                Assert.Equal(2, Data.SpacePosition.Count);
                Assert.Equal(2, dgv.Rows.Count);
                // The target update maps the tracking coordinates back through the origin's shift
                // and turn, so both stored space points are (1, 0, 0) to within 1e-4.
                Assert.True(Vector3.Distance(Data.SpacePosition[0], Data.SpacePosition[1]) < 1e-4f);

                // The selected point's tracking coordinates are the inverse of the space mapping.
                dgv.ClearSelection();
                dgv.Rows[0].Selected = true;
                // The value boxes are read only after the selection handler has run, and they are
                // compared with the target to 3 decimals.
                Click("dgvSpacePointsData_SelectionChanged");
                Assert.Equal(target.X, float.Parse(Field<TextBox>("txtSpacePointsValueTargetPositionX").Text, System.Globalization.CultureInfo.InvariantCulture), 3);
                Assert.Equal(target.Z, float.Parse(Field<TextBox>("txtSpacePointsValueTargetPositionZ").Text, System.Globalization.CultureInfo.InvariantCulture), 3);

                // Delete acts on the selected row and leaves one point; the tab button's Tag must
                // be true afterwards.
                Click("btnSpacePointsDataDelete_Click");
                Assert.Single(Data.SpacePosition);
                Assert.Equal(true, Field<Button>("btnSpacePointsTab").Tag);
            });
        }

        [Fact]
        public void LensAdjustment_InterpolateUpdateCopy_AndUpdateWithoutSelectionChangesNothing()
        {
            WithForm(() =>
            {
                DataGridView dgv = Field<DataGridView>("dgvLensAdjustmentCalibrationData");

                // Interpolate on an empty table yields a single row with K1 = 0.
                Click("btnLensAdjustmentCalibrationDataInterpolate_Click");
                Assert.Single(Data.LensAdjustmentDistortion.DataList);
                Assert.Equal(0f, Data.LensAdjustmentDistortion.DataList[0].Value.K1);

                dgv.ClearSelection();
                Type("txtLensAdjustmentCalibrationValueK1", "0.2");
                // No row is selected, so the typed 0.2 must not reach the table.
                Click("btnLensAdjustmentCalibrationValueUpdate_Click");
                Assert.Equal(0f, Data.LensAdjustmentDistortion.DataList[0].Value.K1);

                dgv.Rows[0].Selected = true;
                Click("dgvLensAdjustmentCalibrationData_SelectionChanged");
                // K1 is typed after the selection handler runs, so the box holds 0.2 when Update
                // reads it, whatever the handler wrote there.
                Type("txtLensAdjustmentCalibrationValueK1", "0.2");
                Click("btnLensAdjustmentCalibrationValueUpdate_Click");
                Assert.Equal(0.2f, Data.LensAdjustmentDistortion.DataList[0].Value.K1, 4);

                // Copy appends a second row that carries the selected row's K1 of 0.2.
                Click("btnLensAdjustmentCalibrationValueCopy_Click");
                Assert.Equal(2, dgv.Rows.Count);
                Assert.Equal(0.2f, Data.LensAdjustmentDistortion.DataList[1].Value.K1, 4);
            });
        }

        [Fact]
        public void LensDistortion_CaptureAddAndDelete()
        {
            WithForm(() =>
            {
                SetField("videoCaptureBitmap", new Bitmap(64, 36));

                // Each capture add appends the current videoCaptureBitmap to distortionBitmapList
                // and adds a grid row; delete then removes only the selected second entry.
                Click("btnLensDistortionCaptureAdd_Click");
                Click("btnLensDistortionCaptureAdd_Click");
                Assert.Equal(2, Field<List<Bitmap>>("distortionBitmapList").Count);

                DataGridView dgv = Field<DataGridView>("dgvLensDistortionCaptureData");
                Assert.Equal(2, dgv.Rows.Count);
                dgv.Rows[1].Selected = true;
                Click("btnLensDistortionCaptureDataDelete_Click");
                Assert.Single(Field<List<Bitmap>>("distortionBitmapList"));
            });
        }

        [X64Fact]
        public void LensDistortion_CalibrateFromCapturedChessboardPhotos_AddsTheResult()
        {
            WithForm(() =>
            {
                // BoardPhoto is private and static, so it is reached by reflection; it takes two
                // tilt angles, and five different pairs give five views of the board.
                MethodInfo boardPhoto = typeof(LensCalibrationTests).GetMethod("BoardPhoto", BindingFlags.NonPublic | BindingFlags.Static);
                foreach (double[] angles in new[] { new[] { 0.5, 0 }, new[] { -0.5, 0.1 }, new[] { 0.1, 0.5 }, new[] { 0, -0.5 }, new[] { 0.35, 0.35 } })
                {
                    SetField("videoCaptureBitmap", boardPhoto.Invoke(null, new object[] { angles[0], angles[1] }));
                    Click("btnLensDistortionCaptureAdd_Click");
                }
                Type("txtLensDistortionCalibrationWidth", "9");
                Type("txtLensDistortionCalibrationHeight", "7");
                Field<ComboBox>("cbLensDistortionCalibrationMode").SelectedIndex = 0;

                // The start-up device refresh greys the button (busy) for a while; the calibration
                // runs on a worker thread and hands its result back through Invoke.
                WaitFor(() => Field<Button>("btnLensDistortionCalibrationAdd").BackColor != Field<Color>("grey600Color"));
                Click("btnLensDistortionCalibrationAdd_Click");
                // The result arrives from the worker, so the test waits for a row before it checks
                // that there is exactly one, with Fx between 1.22 and 1.28.
                WaitFor(() => Data.LensDistortion.DataList.Count > 0);

                Assert.Single(Data.LensDistortion.DataList);
                Assert.InRange(Data.LensDistortion.DataList[0].Value.Fx, 1.22f, 1.28f);
                Assert.Single(Field<DataGridView>("dgvLensDistortionCalibrationData").Rows);
            });
        }

        [Fact]
        public void CalibrationChart_DrawsTheInterpolationOfItsTable()
        {
            WithForm(() =>
            {
                Data.FocusDistance.DataList.Clear();
                // The two rows sit at zoom 0 and 1 (focus 0) with values 1 and 3; Update follows
                // the direct additions before the chart reads the table.
                Data.FocusDistance.DataList.Add(new BiaxialData<float>(0, 0, 1));
                Data.FocusDistance.DataList.Add(new BiaxialData<float>(1, 0, 3));
                Data.FocusDistance.Update();

                Click("btnFocusPositionInterpolationChart_Click");

                // One curve along zoom at the rows' focus, through the table's interpolation.
                List<float>[] y = Field<List<float>[]>("yCalibrationChartInterpolateListArray");
                Assert.Single(y);
                Assert.Equal(101, y[0].Count);
                // Sample 50 of the 101 is the middle one, and it must equal the table's
                // interpolation at zoom 0.5 and focus 0; the x data list holds the rows' zooms, 0
                // and 1.
                Assert.Equal(Data.FocusDistance.Interpolate(0.5f, 0f), y[0][50]);
                Assert.Equal(new List<float> { 0f, 1f }, Field<List<float>[]>("xCalibrationChartDataListArray")[0]);
                Assert.NotNull(Field<PictureBox>("pbMainForm22").Image);
            });
        }

        [Fact]
        public void FrameCapture_FindsTheMarkersNearTheProjectedTrackingPoints_AndTheCameraAlignment()
        {
            WithForm(() =>
            {
                // Tracking points ahead of the stream camera (HFOV 90) project to x 0.4 and 0.6.
                Data.TrackingPosition.Add(new Vector3(-0.2f, 0, 1));
                Data.TrackingPosition.Add(new Vector3(0.2f, 0, 1));
                // At HFOV 90 the focal length is 0.5 / tan 45° = 0.5 frame widths, so x = 0.5 +
                // 0.5 × (±0.2 / 1) gives 0.4 and 0.6, and y stays at 0.5.
                SetField("dataStreamCameraHFOV", 90f);
                SetField("lensAlignmentSearchColor", Color.FromArgb(255, 0, 0));
                SetField("lensAlignmentSpreadColorHue", 10f);
                SetField("lensAlignmentSpreadColorSaturation", 0.2f);
                SetField("lensAlignmentSpreadColorValue", 0.2f);
                SetField("lensAlignmentSearchAreaFrameWidth", 0.1f);
                SetField("lensAlignmentSearchAreaSquareWidth", 0.1f);

                // The markers are seen 3 pixels to the right of where the stream puts them.
                Bitmap bitmap = new Bitmap(200, 100);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Black);
                    // The square centres are at x 83 and 123 of 200 (0.415 and 0.615), against
                    // pixels 80 and 120 for the projections; both sit at y 50 of 100, which is
                    // 0.5.
                    graphics.FillRectangle(Brushes.Red, 78, 45, 10, 10);
                    graphics.FillRectangle(Brushes.Red, 118, 45, 10, 10);
                }
                SetField("videoCaptureBitmap", bitmap);

                Call("videoInput_FrameCapture");

                List<PointF> streamPointList = Field<List<PointF>>("lensAlignmentStreamTargetPointList");
                List<PointF> bitmapPointList = Field<List<PointF>>("lensAlignmentBitmapPointList");
                Assert.Equal(0.4f, streamPointList[0].X, 3);
                Assert.Equal(0.5f, streamPointList[0].Y, 3);
                Assert.Equal(0.415f, bitmapPointList[0].X, 3);
                Assert.Equal(0.5f, bitmapPointList[0].Y, 3);
                Assert.Equal(2, Field<int>("lensAlignmentBitmapPointListCount"));

                // With two markers the alignment turns the found directions onto the stream's (the
                // spread is the same) and keeps the position.
                Quaternion rotation = Field<Quaternion>("cameraAlignmentRotation");
                // The x values 0.415 and 0.615 give x/z of (0.415 − 0.5) / 0.5 = −0.17 and 0.23.
                // The sum of the two unit directions is their bisector, which the rotation must
                // turn onto +Z, the bisector of the stream's ±0.2 directions.
                Vector3 seen = Vector3.Normalize(new Vector3(-0.17f, 0, 1)) + Vector3.Normalize(new Vector3(0.23f, 0, 1));
                Assert.True(Vector3.Distance(Vector3.Normalize(QuaternionUtilities.Rotate(seen, rotation)), Vector3.UnitZ) < 1e-3f);
                Assert.Equal(Vector3.Zero, Field<Vector3>("cameraAlignmentPosition"));
                // The found rays span atan 0.23 + atan 0.17 ≈ 0.3945 rad and the stream's span 2
                // atan 0.2 ≈ 0.3948 rad, so the HFOV correction is 0 to one decimal.
                Assert.Equal(0f, Field<float>("cameraAlignmentHFOV"), 1);
            });
        }

        /// <summary>
        /// The alignment tab's search settings, typed and updated: red markers, a search square of
        /// 0.15 frame widths.
        /// </summary>
        private void SearchSettings(string tab)
        {
            // The project folder is created first; each alignment test deletes it again when it
            // finishes.
            Directory.CreateDirectory(Field<string>("projectPath"));
            Type("txt" + tab + "RGBColorManualR", "255");
            Type("txt" + tab + "RGBColorManualG", "0");
            Type("txt" + tab + "RGBColorManualB", "0");
            Click("btn" + tab + "RGBColorUpdate_Click");
            Type("txt" + tab + "HSVSpreadManualH", "10");
            Type("txt" + tab + "HSVSpreadManualS", "0.2");
            Type("txt" + tab + "HSVSpreadManualV", "0.2");
            Click("btn" + tab + "HSVSpreadUpdate_Click");
            Type("txt" + tab + "SearchAreaFrameWidth", "0.1");
            Type("txt" + tab + "SearchAreaWidth", "0.15");
            Click("btn" + tab + "SearchAreaUpdate_Click");
        }

        /// <summary>
        /// The calibrated camera at the tracker (origin, looking along +Z) has an HFOV of 30 at the
        /// live zoom and focus.
        /// </summary>
        private void Camera()
        {
            // Rows stored at the encoders' current values put the calibrated camera exactly at the
            // zoom and focus the Add handlers use, and the test checks the new row's X against the
            // zoom encoder.
            double zoom = Field<NumericObject>("zoomEncoderNumericObject").Value;
            double focus = Field<NumericObject>("focusEncoderNumericObject").Value;
            Data.CameraPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, Vector3.Zero));
            Data.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, Quaternion.Identity));
            Data.CameraHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, 30f));
            Data.CameraPosition.Update();
            Data.CameraRotation.Update();
            Data.CameraHFOV.Update();
        }

        /// <summary>
        /// A 640x360 frame that a camera at this pose and HFOV takes of red markers at the points;
        /// then a sync pulse and the frame's analysis, as the video input runs them.
        /// </summary>
        private void Frame(Vector3 position, Quaternion rotation, float hfov, IEnumerable<Vector3> pointList)
        {
            Bitmap bitmap = new Bitmap(640, 360);
            // The focal length is in frame widths: 0.5 / tan 15° ≈ 1.866 for HFOV 30, and about
            // 1.803 for HFOV 31.
            float focal = (float)(0.5 / Math.Tan(hfov * Math.PI / 360.0));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                graphics.Clear(Color.Black);
                foreach (Vector3 point in pointList)
                {
                    // Subtracting the camera position and applying the inverse rotation brings
                    // each point into camera space.
                    Vector3 p = QuaternionUtilities.Rotate(point - position, Quaternion.Inverse(rotation));
                    // x scales by the focal length in widths. y scales by the same length in
                    // heights (× 640/360) and flips, because image rows grow downward. The −4
                    // centres the 8-pixel dot. For example, (0.3, −0.15, 1.5) at the stored camera
                    // lands near (0.5 + 1.866 × 0.2) × 640 ≈ 559 and (0.5 + 3.317 × 0.1) × 360 ≈
                    // 299.
                    graphics.FillEllipse(Brushes.Red, (0.5f + focal * p.X / p.Z) * 640 - 4, (0.5f - focal * 640 / 360 * p.Y / p.Z) * 360 - 4, 8, 8);
                }
            }
            SetField("videoCaptureBitmap", bitmap);
            Call("videoInput_ReferenceSync");
            Call("videoInput_FrameCapture");
        }

        /// <summary>
        /// Eight points at depths from 1.5 to 6, spread to all four sides of the view axis; the
        /// same set serves as tracking points in one test and as space points in the other.
        /// </summary>
        private static readonly Vector3[] layoutPointArray =
        {
            new Vector3(-0.8f, 0.45f, 4f), new Vector3(0.9f, 0.5f, 5f), new Vector3(-0.9f, -0.5f, 5f), new Vector3(0.3f, -0.15f, 1.5f),
            new Vector3(0.05f, 0.6f, 6f), new Vector3(-0.35f, 0.05f, 2f), new Vector3(0.5f, 0.05f, 3f), new Vector3(-0.05f, -0.4f, 4f)
        };

        private static void AssertPose(Vector3 position, Quaternion rotation, Vector3 storedPosition, Quaternion storedRotation)
        {
            Assert.True(Vector3.Distance(position, storedPosition) < 0.005f);
            // |dot| > cos(0.05° / 2) keeps the angle between the two rotations under 0.05 degrees,
            // and the absolute value treats q and −q as the same rotation; positions must agree
            // within 0.005.
            Assert.True(Math.Abs(Quaternion.Dot(rotation, storedRotation)) > Math.Cos(0.05 * Math.PI / 360.0));
        }

        [Fact]
        public void CameraAlignment_AddStoresTheOffsetTheFrameShows_AndASecondAddTheWholeAlignment()
        {
            WithForm(() =>
            {
                Camera();
                Data.TrackingPosition.AddRange(layoutPointArray);
                SearchSettings("CameraAlignment");

                // The camera really stands 2 cm right, 1 cm down, 3 cm ahead, turned a little,
                // with an HFOV of 31.
                Vector3 position = new Vector3(0.02f, -0.01f, 0.03f);
                Quaternion rotation = QuaternionUtilities.Euler(0.3, 0.5, 0.2);
                Frame(position, rotation, 31f, layoutPointArray);
                Click("btnCameraAlignmentCalibrationAdd_Click");

                BiaxialData<Quaternion> row = Data.CameraAlignmentRotation.DataList.Single();
                Assert.Equal(Field<NumericObject>("zoomEncoderNumericObject").Value, row.X, 3);
                AssertPose(position, rotation, Data.CameraAlignmentPosition.DataList[0].Value, row.Value);
                // The calibrated HFOV is 30 and the true one is 31, so the stored row must be 1.
                Assert.Equal(1f, Data.CameraAlignmentHFOV.DataList[0].Value, 1);

                // A further half degree of yaw: the stream already has the first row.
                Quaternion turn = rotation * QuaternionUtilities.Euler(0, -0.5, 0);
                Frame(position, turn, 31f, layoutPointArray);
                Click("btnCameraAlignmentCalibrationAdd_Click");

                // The second row must equal the whole true pose, not only the extra half degree.
                AssertPose(position, turn, Data.CameraAlignmentPosition.DataList[1].Value, Data.CameraAlignmentRotation.DataList[1].Value);
                Assert.Equal(1f, Data.CameraAlignmentHFOV.DataList[1].Value, 1);
                // Removes the project folder that SearchSettings created.
                Directory.Delete(Field<string>("projectPath"), true);
            });
        }

        [Fact]
        public void EnvironmentAlignment_AddStoresTheShiftAndTurnTheFrameShows_AndASecondAddTheWholeAlignment()
        {
            WithForm(() =>
            {
                Camera();
                Data.SpacePosition.AddRange(layoutPointArray);
                SearchSettings("EnvironmentAlignment");

                // The space really stands 5 cm to the right and turned 1 degree about Y.
                Vector3 position = new Vector3(0.05f, 0f, 0f);
                Quaternion rotation = QuaternionUtilities.Euler(0, 1, 0);
                // The camera stands exactly where the calibration puts it; only the markers move,
                // drawn where the shifted and turned space puts each point, position + Rotate(t,
                // rotation), and the Add handler must recover that shift and turn.
                Frame(Vector3.Zero, Quaternion.Identity, 30f, layoutPointArray.Select(t => position + QuaternionUtilities.Rotate(t, rotation)));
                Click("btnEnvironmentAlignmentCalibrationAdd_Click");

                Assert.Single(Data.SpaceAlignmentRotation.DataList);
                AssertPose(position, rotation, Data.SpaceAlignmentPosition.DataList[0].Value, Data.SpaceAlignmentRotation.DataList[0].Value);

                // A further half degree of pitch: the stream already has the first row.
                Quaternion turn = rotation * QuaternionUtilities.Euler(0.5, 0, 0);
                Frame(Vector3.Zero, Quaternion.Identity, 30f, layoutPointArray.Select(t => position + QuaternionUtilities.Rotate(t, turn)));
                Click("btnEnvironmentAlignmentCalibrationAdd_Click");

                AssertPose(position, turn, Data.SpaceAlignmentPosition.DataList[1].Value, Data.SpaceAlignmentRotation.DataList[1].Value);
                Directory.Delete(Field<string>("projectPath"), true);
            });
        }
    }
}
