/*
 * Draws custom borders and sets hover and press colours for flat buttons, and runs the background
 * work of the calibration form. DataThreadDelegate runs once: it refreshes devices, waits, then
 * refreshes the calibration panel on the UI thread. DataThreadDelegate_Update turns raw tracking
 * and encoder values into the published position, rotation, zoom and focus objects, with axis
 * remapping, scaling, filtering, NaN guards, offsets and the camera-space transform.
 * ViewThreadDelegate loops forever on its own thread: it updates the view, auto-saves the
 * calibration, and marshals onto the UI thread to colour the calibration rows that lie near the
 * current zoom and focus, or near the current position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.URClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Net.JSON;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region General Button Paint & Events

        /// <summary>
        /// Tab buttons, whose names end in "Tab", get a two-pixel accent stripe. Its colour comes
        /// from Tag and BackColor, and it runs along the top edge for centred text or the left edge
        /// otherwise. Other buttons are painted over only when their back colour is grey700Color,
        /// and then they get a two-pixel grey300 frame.
        /// </summary>
        private void button_Paint(object sender, PaintEventArgs e)
        {
            var btn = sender as Button;

            // Every line drawn below is horizontal or vertical, so the fastest quality settings
            // are used instead of antialiasing.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;

            // Only the name suffix selects the tab style. Every other button falls through to the
            // frame logic after this block.
            if (btn.Name.EndsWith("Tab"))
            {
                // Centred text marks a horizontal tab, so the accent covers rows 0 and 1 across
                // the full width. Any other alignment puts it in columns 0 and 1 over the full
                // height.
                if (btn.TextAlign == ContentAlignment.MiddleCenter)
                {
                    // In the horizontal case any non-null Tag, of any type, gives the green
                    // accent. Otherwise a grey700 background gives blue and any other background
                    // gives grey.
                    if (btn.Tag != null)
                    {
                        e.Graphics.DrawLine(btnGreen600Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                        e.Graphics.DrawLine(btnGreen600Pen1, new Point(0, 1), new Point(btn.Width - 1, 1));
                    }
                    else if (btn.BackColor == grey700Color)
                    {
                        e.Graphics.DrawLine(btnBlue700Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                        e.Graphics.DrawLine(btnBlue700Pen1, new Point(0, 1), new Point(btn.Width - 1, 1));
                    }
                    else
                    {
                        e.Graphics.DrawLine(btnGrey700Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                        e.Graphics.DrawLine(btnGrey700Pen1, new Point(0, 1), new Point(btn.Width - 1, 1));
                    }
                }
                else
                {
                    // In the vertical case only a boolean Tag counts: true draws green, false
                    // draws red. A null Tag, or one of another type, falls back to the
                    // background-colour rule below.
                    if (btn.Tag != null && btn.Tag is bool)
                    {
                        if ((bool)btn.Tag)
                        {
                            e.Graphics.DrawLine(btnGreen600Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                            e.Graphics.DrawLine(btnGreen600Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                            // Returning here is the same as reaching the shared return at the end
                            // of the tab block. Either way, tab buttons never get the frame.
                            return;
                        }
                        e.Graphics.DrawLine(btnRed600Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                        e.Graphics.DrawLine(btnRed600Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                    }
                    else
                    {
                        if (btn.BackColor == grey700Color)
                        {
                            e.Graphics.DrawLine(btnBlue700Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                            e.Graphics.DrawLine(btnBlue700Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                        }
                        else
                        {
                            e.Graphics.DrawLine(btnGrey700Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                            e.Graphics.DrawLine(btnGrey700Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                        }
                    }
                }
                return;
            }

            // Non-tab buttons with any back colour other than grey700Color keep their default
            // drawing untouched.
            if (btn.BackColor != grey700Color)
            {
                return;
            }

            // The button's own flat border is set to zero width so that only the painted frame
            // shows. The setting stays on the button even if its back colour changes later.
            btn.FlatAppearance.BorderSize = 0;

            // Outer rectangle through the corner pixels. For a 100x30 button these are (0,0),
            // (99,0), (99,29) and (0,29), because Width-1 and Height-1 are the last drawable
            // coordinates.
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(btn.Width - 1, 0), new Point(btn.Width - 1, btn.Height - 1));
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(btn.Width - 1, btn.Height - 1), new Point(0, btn.Height - 1));
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(0, btn.Height - 1), new Point(0, 0));

            // Inner rectangle inset by one pixel, here (1,1) to (98,28), which makes the frame two
            // pixels thick.
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(1, 1), new Point(btn.Width - 2, 1));
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(btn.Width - 2, 1), new Point(btn.Width - 2, btn.Height - 2));
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(btn.Width - 2, btn.Height - 2), new Point(1, btn.Height - 2));
            e.Graphics.DrawLine(btnGrey300Pen1, new Point(1, btn.Height - 2), new Point(1, 1));
        }

        /// <summary>
        /// Sets the hover and press colours from the new back colour. Grey600 uses itself for both,
        /// so it shows no feedback. Blue700 presses to blue500 and hovers to blue600, and red700
        /// presses to red500 and hovers to red600.
        /// </summary>
        private void button_BackColorChanged(object sender, EventArgs e)
        {
            var btn = sender as Button;

            if (btn.BackColor == grey600Color)
            {
                btn.FlatAppearance.MouseDownBackColor = grey600Color;
                btn.FlatAppearance.MouseOverBackColor = grey600Color;
                return;
            }

            if (btn.BackColor == blue700Color)
            {
                btn.FlatAppearance.MouseDownBackColor = blue500Color;
                btn.FlatAppearance.MouseOverBackColor = blue600Color;
                return;
            }

            // Any other colour returns without changes, so the button keeps whatever hover and
            // press colours it had before.
            if (btn.BackColor != red700Color)
            {
                return;
            }

            btn.FlatAppearance.MouseDownBackColor = red500Color;
            btn.FlatAppearance.MouseOverBackColor = red600Color;
        }
        #endregion

        #region Data Thread
        /// <summary>
        /// Runs once. It calls the device refresh handler directly on the current thread, with a
        /// null sender, then sleeps for dataThreadStartTimeout milliseconds, then runs the
        /// calibration panel refresh on the UI thread.
        /// </summary>
        public void DataThreadDelegate()
        {
            btnDevicesManagementRefresh_Click(null, EventArgs.Empty);
            Thread.Sleep(dataThreadStartTimeout);
            // Invoke blocks this thread until the UI thread has run the delegate. A failed panel
            // refresh is written to the calibration console instead of escaping the UI callback.
            Invoke(new MethodInvoker(() =>
            {
                try
                {
                    pnlCalibration_Refresh();
                }
                catch (Exception ex)
                {
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                }
            }));
        }

        /// <summary>
        /// Produces the published camera pose and lens values from the providers in a fixed order:
        /// axis remap and scale, optional smoothing, NaN reset, mount offset, then the camera-space
        /// transform. Reordering these steps changes the result, because the offset and space
        /// rotations do not commute with the remapping.
        /// </summary>
        public void DataThreadDelegate_Update()
        {
            // Always get the lastest fresh values
            var pos = cameraTrackingPositionProvider.DataObject.Value;
            var rot = cameraTrackingRotationProvider.DataObject.Value;
            // Converted to Euler angles so that each rotation axis can be remapped and scaled on
            // its own, as the position axes are.
            var rotation = QuaternionUtilities.EulerAngles(rot);

            // Each output axis takes the value the axis helper returns for that axis's mode and
            // multiplies it by that axis's scale. For example, a helper result of 250 with a scale
            // of 0.01 gives 2.5.
            pos = new Vector3(cbDataTransformAxesPosition_GetAxisValue(pos, cameraTrackingAxesPositionXMode) * cameraTrackingScalePositionX,
                              cbDataTransformAxesPosition_GetAxisValue(pos, cameraTrackingAxesPositionYMode) * cameraTrackingScalePositionY,
                              cbDataTransformAxesPosition_GetAxisValue(pos, cameraTrackingAxesPositionZMode) * cameraTrackingScalePositionZ);

            rotation = new Vector3(cbDataTransformAxesRotation_GetAxisValue(rotation, cameraTrackingAxesRotationXMode) * cameraTrackingScaleRotationX,
                                   cbDataTransformAxesRotation_GetAxisValue(rotation, cameraTrackingAxesRotationYMode) * cameraTrackingScaleRotationY,
                                   cbDataTransformAxesRotation_GetAxisValue(rotation, cameraTrackingAxesRotationZMode) * cameraTrackingScaleRotationZ);

            // Converted back to a quaternion so that the filter and the offsets below work on a
            // rotation rather than on separate angles.
            rot = QuaternionUtilities.Euler(rotation);

            // Only product types F and D smooth the pose. For every other type the remapped pose
            // passes through unfiltered, although zoom and focus below are filtered for all types.
            if (appProductType == ApplicationProductType.F || appProductType == ApplicationProductType.D)
            {
                // Smooth the camera tracking
                pos = Vector3Utilities.Round(cameraTrackingPositionFilterSet.Apply(pos), 6);
                // The rotation is filtered but not rounded, unlike the position, which is rounded
                // to six decimals.
                rot = cameraTrackingRotationFilterSet.Apply(rot);
            }
            // Angles are taken again after filtering so the NaN check covers the smoothed result.
            // For unfiltered types this is a plain round trip.
            rotation = QuaternionUtilities.EulerAngles(rot);

            // If the utility reports NaN, the whole vector is reset to zero rather than only the
            // bad component.
            if (Vector3Utilities.IsNaN(pos))
            {
                pos = Vector3.Zero;
            }

            if (Vector3Utilities.IsNaN(rotation))
            {
                rotation = Vector3.Zero;
            }

            // The quaternion is rebuilt from the checked angles, so a NaN rotation becomes
            // identity from here on.
            rot = QuaternionUtilities.Euler(rotation);

            // Apply offset
            pos += QuaternionUtilities.Rotate(cameraTrackingOffsetPosition, rot);
            // The position offset was rotated by the tracked rotation before this line.
            // Multiplying the rotation offset on the right applies it in the camera's local frame.
            // Moving this line above the position step would rotate the offset by the
            // already-offset rotation.
            rot *= cameraTrackingOffsetRotation;

            // Apply camera space level (animation)
            pos = QuaternionUtilities.Rotate(pos + Vector3.Negate(cameraSpaceOffsetPosition), Quaternion.Inverse(cameraSpaceOffsetRotation));
            // The position has the space origin subtracted and is then rotated by the inverse
            // space rotation. The rotation is left-multiplied by the same inverse, so both end up
            // in the space frame. With a space offset of (0,1,0) and identity rotation, a tracked
            // (2,1,0) becomes (2,0,0).
            rot = Quaternion.Inverse(cameraSpaceOffsetRotation) * rot;

            // IsActive is copied from the providers, so a value zeroed by the NaN guard still
            // reports the provider's activity.
            cameraTrackingPositionObject.Value = pos;
            cameraTrackingPositionObject.IsActive = cameraTrackingPositionProvider.DataObject.IsActive;

            cameraTrackingRotationObject.Value = rot;
            cameraTrackingRotationObject.IsActive = cameraTrackingRotationProvider.DataObject.IsActive;

            // Zoom is filtered and rounded to six decimals, and a NaN result becomes 0. Focus
            // below follows the same rule with its own filter set.
            var zoom = zoomEncoderNumericProvider.DataObject.Value;
            zoom = SingleUtilities.Round(zoomEncoderNumericFilterSet.Apply(zoom), 6);
            if (SingleUtilities.IsNaN(zoom))
            {
                zoom = 0;
            }

            zoomEncoderNumericObject.Value = zoom;
            zoomEncoderNumericObject.IsActive = zoomEncoderNumericProvider.DataObject.IsActive;

            var focus = focusEncoderNumericProvider.DataObject.Value;
            focus = SingleUtilities.Round(focusEncoderNumericFilterSet.Apply(focus), 6);
            if (SingleUtilities.IsNaN(focus))
            {
                focus = 0;
            }

            focusEncoderNumericObject.Value = focus;
            focusEncoderNumericObject.IsActive = focusEncoderNumericProvider.DataObject.IsActive;
        }

        /// <summary>
        /// Never returns. After viewThreadStartTimeout it fires the capture-card state handler once
        /// and logs that initialization is complete. Each pass then sleeps for viewThreadTimeout
        /// and does work only while the form is enabled. Any exception in a pass is logged and the
        /// loop carries on.
        /// </summary>
        public void ViewThreadDelegate()
        {
            Thread.Sleep(viewThreadStartTimeout);
            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
            txtCalibrationConsole_AppendText(blue500Color, new string[] { "Initialization complete" });

            while (true)
            {
                try
                {
                    Thread.Sleep(viewThreadTimeout);
                    if (this.Enabled)
                    {
                        ViewThreadDelegate_Update();

                        // While a data stream is active, the view update still runs, but auto-save
                        // and row highlighting are skipped. autoSaveIterator is not advanced, so
                        // the count resumes where it stopped.
                        if (isDataStreamActive)
                        {
                            continue;
                        }

                        // After a save the counter resets to 0 and is immediately incremented to
                        // 1, so the next save comes when it exceeds autoSaveIterationCount. With a
                        // count of 10, that is one save every 11 enabled, non-streaming passes.
                        if (autoSaveIterator > autoSaveIterationCount)
                        {
                            try
                            {
                                string data = cameraCalibration.Serialize();
                                // The base name is the last segment of the calibration path text,
                                // split on both separator kinds. An empty text gives an empty
                                // name.
                                string name = txtCalibrationData.Text.Split('\\', '/').Last();
                                // An empty name gives "AutoSave-<timestamp>.vcc". Otherwise the
                                // timestamp goes before ".vcc", so "Studio.vcc" becomes
                                // "Studio-<timestamp>.vcc". A name without ".vcc" is used
                                // unchanged.
                                string fileName = (name == string.Empty ? string.Format("AutoSave-{0}.vcc", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss")) : name.Replace(".vcc", string.Format("-{0}.vcc", DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"))));
                                if (!Directory.Exists(string.Format(@"{0}", projectCalibrationDataPath)))
                                {
                                    Directory.CreateDirectory(string.Format(@"{0}", projectCalibrationDataPath));
                                }
                                if (!Directory.Exists(string.Format(@"{0}", projectCalibrationDataAutoSavePath)))
                                {
                                    Directory.CreateDirectory(string.Format(@"{0}", projectCalibrationDataAutoSavePath));
                                }

                                // The console message on the next line is built from projectName
                                // and fixed folder names, not from this path.
                                File.WriteAllText(string.Format(@"{0}\{1}", projectCalibrationDataAutoSavePath, fileName), data);
                                txtCalibrationConsole_AppendText(green500Color, new string[] { string.Format("Virtual Camera Calibration file saved!", new object[0]), string.Format("[{0}\\CalibrationData\\AutoSave\\{1}]", projectName, fileName) });
                            }
                            catch (Exception ex)
                            {
                                txtCalibrationConsole_AppendExceptionMessage(ex);
                            }
                            // The counter is reset outside the try block, so a failed save also
                            // waits a full interval before the next attempt.
                            autoSaveIterator = 0;
                        }
                        autoSaveIterator++;

                        // Grid rows can only be changed on the UI thread. The loop waits for this
                        // to finish before it sleeps again.
                        Invoke(new MethodInvoker(() =>
                        {
                            // Only the first visible panel in this else-if chain is coloured on a
                            // pass.
                            if (pnlCalibration.Visible)
                            {
                                // The published values are read once per pass, so every row is
                                // compared against the same snapshot.
                                float zoom = zoomEncoderNumericObject.Value;
                                float focus = focusEncoderNumericObject.Value;
                                Vector3 position = cameraTrackingPositionObject.Value;

                                if (pnlLensDistortion.Visible)
                                {
                                    // Each entry holds zoom in X and focus in Y, and grid row i is
                                    // matched to entry i. Closeness is |zoom-z|+|focus-f| against
                                    // zoomFocusProximateDelta. For example, zoom 0.50 and focus
                                    // 0.30 against an entry of (0.52, 0.29) gives 0.03. A near
                                    // entry is green even when the row has a Tag; otherwise a
                                    // tagged row is red and an untagged row is white.
                                    for (int i = 0; i < cameraCalibration.CalibrationData.LensDistortion.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.LensDistortion.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.LensDistortion.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensDistortionCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvLensDistortionCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensDistortionCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensDistortionCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlLensAlignment.Visible)
                                {
                                    // Same zoom-and-focus rule as the lens distortion rows,
                                    // applied to the lens alignment entries and grid.
                                    for (int i = 0; i < cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensAlignmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvLensAlignmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensAlignmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensAlignmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlLensAdjustment.Visible)
                                {
                                    for (int i = 0; i < cameraCalibration.CalibrationData.LensAdjustmentDistortion.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.LensAdjustmentDistortion.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.LensAdjustmentDistortion.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensAdjustmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvLensAdjustmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensAdjustmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvLensAdjustmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlCameraPosition.Visible)
                                {
                                    for (int i = 0; i < cameraCalibration.CalibrationData.CameraPosition.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.CameraPosition.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.CameraPosition.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraPositionCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvCameraPositionCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraPositionCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraPositionCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlCameraReposition.Visible)
                                {
                                    // The loop bound is 1 when the list has any entries and 0
                                    // otherwise, so only the first entry and row 0 of the
                                    // initial-position grid are checked.
                                    for (int i = 0; i < (cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Count > 0 ? 1 : 0); i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvInitialPositionCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvInitialPositionCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvInitialPositionCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvInitialPositionCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlCameraAlignment.Visible)
                                {
                                    // Camera alignment, camera adjustment, focus and focus
                                    // adjustment panels below all repeat the same proximity
                                    // colouring on their own lists and grids.
                                    for (int i = 0; i < cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraAlignmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvCameraAlignmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraAlignmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraAlignmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlCameraAdjustment.Visible)
                                {
                                    for (int i = 0; i < cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraAdjustmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvCameraAdjustmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraAdjustmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvCameraAdjustmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlFocusPosition.Visible)
                                {
                                    for (int i = 0; i < cameraCalibration.CalibrationData.FocusDistance.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.FocusDistance.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.FocusDistance.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvFocusPositionCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvFocusPositionCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvFocusPositionCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvFocusPositionCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlFocusAdjustment.Visible)
                                {
                                    for (int i = 0; i < cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count; i++)
                                    {
                                        double z = cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].X;
                                        double f = cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].Y;

                                        if (Math.Abs(zoom - z) + Math.Abs(focus - f) < zoomFocusProximateDelta)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvFocusAdjustmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvFocusAdjustmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvFocusAdjustmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvFocusAdjustmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlEnvironmentAlignment.Visible)
                                {
                                    // The environment panels compare the tracked position instead
                                    // of zoom and focus, using |dx|+|dy|+|dz| with a fixed
                                    // threshold of 1. For example, a position of (0.2, 0, 0.5)
                                    // against an entry of (0, 0, 0) gives 0.7, which is green.
                                    for (int i = 0; i < cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count; i++)
                                    {
                                        double x = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[i].X;
                                        double y = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[i].Y;
                                        double z = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[i].Z;

                                        if (Math.Abs(position.X - x) + Math.Abs(position.Y - y) + Math.Abs(position.Z - z) < 1)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvEnvironmentAlignmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvEnvironmentAlignmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvEnvironmentAlignmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvEnvironmentAlignmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                                else if (pnlEnvironmentReadjustment.Visible)
                                {
                                    // Same position rule and threshold as environment alignment,
                                    // applied to the space adjustment entries and readjustment
                                    // grid.
                                    for (int i = 0; i < cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count; i++)
                                    {
                                        double x = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[i].X;
                                        double y = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[i].Y;
                                        double z = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[i].Z;

                                        if (Math.Abs(position.X - x) + Math.Abs(position.Y - y) + Math.Abs(position.Z - z) < 1)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvEnvironmentReadjustmentCalibrationData.Rows[i], green700Color, green300Color);
                                        }
                                        else if (dgvEnvironmentReadjustmentCalibrationData.Rows[i].Tag != null)
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvEnvironmentReadjustmentCalibrationData.Rows[i], red700Color, red300Color);
                                        }
                                        else
                                        {
                                            DataGridViewUtilities.SetForeColor(dgvEnvironmentReadjustmentCalibrationData.Rows[i], Color.White, Color.White);
                                        }
                                    }
                                }
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from saving, view updates or the UI callback are logged, and the
                    // loop goes on to its next sleep.
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                }
            }
        }
        #endregion
    }
}
