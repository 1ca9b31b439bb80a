/*
 * Handles two parts of the calibration tab: the camera adjustment position panel and the focus
 * distance panel. The adjustment part flags close-together zoom/focus samples and draws a
 * zoom/focus scatter plot. The focus part keeps the FocusDistance table, where each entry pairs a
 * zoom and focus key with a distance. Entries come from a measured camera pose, from interpolation
 * or extrapolation, from copies or from manual edits. Every change follows the same order: change
 * DataList, call Update, rebuild the grid, redraw the graph and refresh the tab button. The grid's
 * row index must stay equal to the DataList index, because selection handlers use it directly.
 */
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.UWP;
using Garnoria.Devices.URClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using System.Timers;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {        
        #region Calibration / Calibration Tab / Camera Adjustment Position

        /// <summary>
        /// Marks each adjustment sample that has another sample close to it in zoom/focus space,
        /// then sets a three-state tab flag. The flag is null when there is no data, true when no
        /// sample is flagged and false otherwise. Grid rows are addressed by DataList index, so the
        /// grid must already hold one row per entry.
        /// </summary>
        private void btnCameraAdjustmentTab_Refresh()
        {
            try
            {
                int duplicatedDataCount = 0;

                for (int i = 0; i < cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count; i++)
                {
                    double x = cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[i].X;
                    double y = cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[i].Y;

                    // The count includes the point itself, so only a result above 1 means a
                    // neighbour. Closeness is the sum of the X and Y differences. For example,
                    // (0.50, 0.50) and (0.50, 0.505) differ by 0.005, so both are flagged whenever
                    // zoomFocusProximateDelta is above 0.005.
                    if (cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count(t =>
                     Math.Abs(t.X - x) +
                     Math.Abs(t.Y - y) < zoomFocusProximateDelta) > 1)
                    {
                        dgvCameraAdjustmentCalibrationData.Rows[i].Tag = true;

                        DataGridViewUtilities.SetForeColor(dgvCameraAdjustmentCalibrationData.Rows[i], red700Color, red300Color);

                        duplicatedDataCount++;
                    }
                }

                if (cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count == 0)
                {
                    btnCameraAdjustmentTab.Tag = null;
                }
                else if (duplicatedDataCount == 0)
                {
                    btnCameraAdjustmentTab.Tag = true;
                }
                else
                {
                    btnCameraAdjustmentTab.Tag = false;
                }
                
                dgvCameraAdjustmentCalibrationData.Invalidate();
                btnCameraAdjustmentTab.Invalidate();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Builds the plot on a fresh bitmap inside Invoke, so it can be called from any thread and
        /// still sets the PictureBox on the UI thread. The plot area leaves 32 px on the left, 12
        /// px on the right and top, and 24 px at the bottom for labels. Values from 0 to 1 are
        /// mapped across that area.
        /// </summary>
        private void dgvCameraAdjustmentCalibrationData_Graph()
        {
            this.Invoke(new MethodInvoker(
                () =>
                {
                    try
                    {
                        int width = pbCameraAdjustmentCalibrationData.Width;
                        int height = pbCameraAdjustmentCalibrationData.Height;

                        Bitmap bitmap = new Bitmap(width, height);

                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                            graphics.SmoothingMode = SmoothingMode.HighSpeed;
                            graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                            graphics.CompositingQuality = CompositingQuality.HighSpeed;

                            graphics.Clear(grey800Color);

                            // Draws eleven vertical grid lines labelled 0.0 to 1.0. With width 444
                            // the plot is 400 px wide, so line i sits at 32 + 40·i.
                            for (int i = 0; i < 11; i++)
                            {
                                graphics.DrawLine(pbGrey300Alpha192Pen1, 32 + ((float)(width - 32 - 12) * i) / 10, height - 24, 32 + ((float)(width - 32 - 12) * i) / 10, 12);
                                graphics.DrawString(string.Format("{0:F1}", (float)i / 10), MSS675RFont, grey300Alpha128Brush, 32 + ((float)(width - 32 - 12) * i) / 10, height - 24 + 12, centerCenterAlignmentStringFormat);
                            }

                            // Draws three horizontal grid lines, labelled 0.0, 0.5 and 1.0, from
                            // the bottom edge up to the top margin.
                            for (int i = 0; i < 3; i++)
                            {
                                graphics.DrawLine(pbGrey300Alpha192Pen1, 32, height - 24 - ((float)(height - 24 - 12) * i) / 2, width - 12, height - 24 - ((float)(height - 24 - 12) * i) / 2);
                                graphics.DrawString(string.Format("{0:F1}", (float)i / 2), MSS675RFont, grey300Alpha128Brush, 24, height - 24 - ((float)(height - 24 - 12) * i) / 2, rightCenterAlignmentStringFormat);
                            }

                            graphics.DrawLine(pbGrey300Pen1, 32, height - 24, 32, 12);
                            graphics.DrawLine(pbGrey300Pen1, 32, height - 24, width - 12, height - 24);
                            // Each axis is drawn a second time, shifted by one pixel, to make it
                            // two pixels thick.
                            graphics.DrawLine(pbGrey300Pen1, 32 - 1, height - 24 + 1, 32 - 1, 12);
                            graphics.DrawLine(pbGrey300Pen1, 32 - 1, height - 24 + 1, width - 12, height - 24 + 1);

                            // Each point is a small filled-looking ring drawn with a 4 px pen plus
                            // an 8 px outline. A value of X = 0.3 on a 400 px plot lands at 32 +
                            // 120 − 2 = 150 for the inner ellipse. Values outside 0..1 fall
                            // outside the plot frame.
                            for (int i = 0; i < cameraAdjustmentCalibrationGraphPointArray.Length; i++)
                            {
                                graphics.DrawEllipse(pbOrange600Pen4, 32 + ((float)(width - 32 - 12) * cameraAdjustmentCalibrationGraphPointArray[i].X) - 2, height - 24 - ((float)(height - 24 - 12) * cameraAdjustmentCalibrationGraphPointArray[i].Y) - 2, 4, 4);
                                graphics.DrawEllipse(pbGrey300Pen1, 32 + ((float)(width - 32 - 12) * cameraAdjustmentCalibrationGraphPointArray[i].X) - 4, height - 24 - ((float)(height - 24 - 12) * cameraAdjustmentCalibrationGraphPointArray[i].Y) - 4, 8, 8);
                            }
                            // The green markers come from the CameraAdjustmentHFOV list, read as
                            // X/Y pairs with the same 0..1 mapping as the orange points above.
                            for (int i = 0; i < cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Count; i++)
                            {
                                graphics.DrawEllipse(pbGreen600Pen4, 32 + ((float)(width - 32 - 12) * (float)cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[i].X) - 2, height - 24 - ((float)(height - 24 - 12) * (float)cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[i].Y) - 2, 4, 4);
                                graphics.DrawEllipse(pbGrey300Pen1, 32 + ((float)(width - 32 - 12) * (float)cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[i].X) - 4, height - 24 - ((float)(height - 24 - 12) * (float)cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[i].Y) - 4, 8, 8);
                            }
                        }

                        pbCameraAdjustmentCalibrationData.Image = bitmap;
                    }
                    catch (Exception exception)
                    {
                        txtCalibrationConsole_AppendExceptionMessage(exception);
                    }
                }));
        }
        #endregion

        #region Calibration / Calibration Tab / Focus Position

        /// <summary>
        /// Records the distance from a chosen layout point to the computed camera position at the
        /// current zoom and focus encoder values. Nothing happens when there are no tracking
        /// positions. The camera pose is built by chaining the tracked pose with the calibrated
        /// camera offset, an optional reposition, then the alignment and adjustment offsets.
        /// </summary>
        private void btnFocusPositionCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (cameraCalibration.CalibrationData.TrackingPosition.Count > 0)
                {
                    // The combo box lists TrackingPosition in order, so its SelectedIndex doubles
                    // as the list index. The "-" placeholder only appears when the list is empty,
                    // and the Count check above excludes that case.
                    Vector3 layoutPosition = cameraCalibration.CalibrationData.TrackingPosition[cbFocusPositionLayoutPoint.SelectedIndex];

                    float zoom = zoomEncoderNumericObject.Value;
                    float focus = focusEncoderNumericObject.Value;

                    Vector3 trackingPosition = cameraTrackingPositionObject.Value;
                    Quaternion trackingRotation = cameraTrackingRotationObject.Value;

                    Vector3 cameraPosition;
                    Quaternion cameraRotation;

                    // Each calibration stage falls back to zero offset and identity rotation when
                    // it has no data, so it then leaves the pose unchanged.
                    if (cameraCalibration.CalibrationData.CameraPosition.DataList.Count > 0)
                    {                        
                        cameraPosition = cameraCalibration.CalibrationData.CameraPosition.Interpolate(zoom, focus);
                        cameraRotation = cameraCalibration.CalibrationData.CameraRotation.Interpolate(zoom, focus);
                    }
                    else
                    {
                        cameraPosition = Vector3.Zero;
                        cameraRotation = Quaternion.Identity;
                    }

                    // The first reposition entry supplies a reference zoom/focus (its X/Y) and a
                    // target pose. The camera's offset relative to the reference pose is carried
                    // over onto the target pose. The rotation delta inverse(reference)·current is
                    // applied after the target rotation. The position difference is rotated by
                    // target·inverse(reference) and added to the target position.
                    if (cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Count > 0)
                    {
                        float referenceEncoderZoom = (float)cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].X;
                        float referenceEncoderFocus = (float)cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].Y;

                        Vector3 referenceCameraPosition = cameraCalibration.CalibrationData.CameraPosition.Interpolate(referenceEncoderZoom, referenceEncoderFocus);
                        Quaternion referenceCameraRotation = cameraCalibration.CalibrationData.CameraRotation.Interpolate(referenceEncoderZoom, referenceEncoderFocus);

                        Vector3 targetCameraPosition = cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].Value;
                        Quaternion targetCameraRotation = cameraCalibration.CalibrationData.CameraRepositionRotation.DataList[0].Value;

                        Quaternion cameraAngle = Quaternion.Inverse(referenceCameraRotation) * cameraRotation;

                        Vector3 calibrationPosition = cameraPosition - referenceCameraPosition;
                        cameraRotation = targetCameraRotation * cameraAngle;
                        cameraPosition = Garnoria.Utilities.QuaternionUtilities.Rotate(calibrationPosition, targetCameraRotation * Quaternion.Inverse(referenceCameraRotation)) + targetCameraPosition;
                    }

                    Vector3 cameraAlignmentPosition;
                    Quaternion cameraAlignmentRotation;

                    if (cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count > 0)
                    {
                        cameraAlignmentPosition = cameraCalibration.CalibrationData.CameraAlignmentPosition.Interpolate(zoom, focus);
                        cameraAlignmentRotation = cameraCalibration.CalibrationData.CameraAlignmentRotation.Interpolate(zoom, focus);
                    }
                    else
                    {
                        cameraAlignmentPosition = Vector3.Zero;
                        cameraAlignmentRotation = Quaternion.Identity;
                    }

                    Vector3 cameraAdjustmentPosition;
                    Quaternion cameraAdjustmentRotation;
                    
                    if (cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count > 0)
                    {
                        cameraAdjustmentPosition = cameraCalibration.CalibrationData.CameraAdjustmentPosition.Interpolate(zoom, focus);
                        cameraAdjustmentRotation = cameraCalibration.CalibrationData.CameraAdjustmentRotation.Interpolate(zoom, focus);
                    }
                    else
                    {
                        cameraAdjustmentPosition = Vector3.Zero;
                        cameraAdjustmentRotation = Quaternion.Identity;
                    }

                    Vector3 calculatedCameraPosition;
                    Quaternion calculatedCameraRotation;

                    // Each offset is rotated by the rotation accumulated so far, before that
                    // stage's own rotation is multiplied in. Reordering these lines would express
                    // the alignment or adjustment offset in the wrong frame.
                    calculatedCameraPosition = trackingPosition + Garnoria.Utilities.QuaternionUtilities.Rotate(cameraPosition, trackingRotation);
                    calculatedCameraRotation = trackingRotation * cameraRotation;
                    calculatedCameraPosition += Garnoria.Utilities.QuaternionUtilities.Rotate(cameraAlignmentPosition, calculatedCameraRotation);
                    calculatedCameraRotation *= cameraAlignmentRotation;
                    calculatedCameraPosition += Garnoria.Utilities.QuaternionUtilities.Rotate(cameraAdjustmentPosition, calculatedCameraRotation);
                    calculatedCameraRotation *= cameraAdjustmentRotation;

                    float distance = (layoutPosition - calculatedCameraPosition).Length();

                    // A NaN distance, for example from NaN tracking input, is stored as 0 so the
                    // table never holds NaN.
                    if (SingleUtilities.IsNaN(distance))
                    {
                        distance = 0.0f;
                    }

                    // Rounding happens only after the interpolations above, so the pose uses the
                    // raw encoder values while the stored key is rounded.
                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    cameraCalibration.CalibrationData.FocusDistance.DataList.Add(new BiaxialData<float>(zoom, focus, distance));
                    cameraCalibration.CalibrationData.FocusDistance.Update();
                    // The grid shows Y (focus) first, then X (zoom), then the value. Every refresh
                    // in this region uses the same format, so rows match DataList order.
                    DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                    dgvFocusPositionCalibrationData_Graph();

                    btnFocusPositionTab_Refresh();
                    
                    txtCalibrationConsole_AppendText(string.Format("Focus distance Distance: {0:F4}", distance));
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Casts the combo index straight to the enum, so the combo's item order must match the
        /// enum's value order. Update is called so the new mode takes effect before the grid and
        /// graph are rebuilt.
        /// </summary>
        private void btnFocusPositionUsageUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusDistance.UsageMode = (BiaxialDataUsageMode)cbFocusPositionUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.FocusDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusPositionCalibrationData_Graph();

                txtCalibrationConsole_AppendText(string.Format("Focus distance Usage mode: {0:F4}", cbFocusPositionUsageMode.SelectedItem));

            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Same pattern as the usage mode: the item order must match BiaxialDataInterpolationMode,
        /// and Update runs before redrawing.
        /// </summary>
        private void btnFocusPositionInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusDistance.InterpolationMode = (BiaxialDataInterpolationMode)cbFocusPositionInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.FocusDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusPositionCalibrationData_Graph();

                txtCalibrationConsole_AppendText(string.Format("Focus distance Interpolation mode: {0:F4}", cbFocusPositionInterpolationMode.SelectedItem));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Selects fixed entries in the chart type and axes combos, which depends on their item
        /// order. It then rebuilds the chart before switching to the charts tab.
        /// </summary>
        private void btnFocusPositionInterpolationChart_Click(object sender, EventArgs e)
        {
            cbCalibrationChartsType.SelectedIndex = 41;
            cbCalibrationChartsAxes.SelectedIndex = 4;
            btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            btnCalibrationChartsTab_Click(null, EventArgs.Empty);

        }
        /// <summary>
        /// Adds a table entry at the current rounded zoom/focus whose distance is interpolated from
        /// the existing entries. Unlike the measured add, rounding happens before the lookup. An
        /// empty table yields 0 instead of calling Interpolate.
        /// </summary>
        private void btnFocusPositionCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            try
            {
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;

                zoom = zoomFocusRound(zoom);
                focus = zoomFocusRound(focus);

                float distance;
                       
                if (cameraCalibration.CalibrationData.FocusDistance.DataList.Count > 0)
                {
                    distance = cameraCalibration.CalibrationData.FocusDistance.Interpolate(zoom, focus);
                }
                else
                {
                    distance = 0.0f;
                }

                cameraCalibration.CalibrationData.FocusDistance.DataList.Add(new BiaxialData<float>(zoom, focus, distance));
                cameraCalibration.CalibrationData.FocusDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusPositionCalibrationData_Graph();

                btnFocusPositionTab_Refresh();

                txtCalibrationConsole_AppendText(string.Format("Focus distance Distance: {0:F4}", distance));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Same as the interpolate button but uses Extrapolate for the value, again with 0 for an
        /// empty table.
        /// </summary>
        private void btnFocusPositionCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            try
            {
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;

                zoom = zoomFocusRound(zoom);
                focus = zoomFocusRound(focus);

                float distance;

                if (cameraCalibration.CalibrationData.FocusDistance.DataList.Count > 0)
                {
                    distance = cameraCalibration.CalibrationData.FocusDistance.Extrapolate(zoom, focus);
                }
                else
                {
                    distance = 0.0f;
                }

                cameraCalibration.CalibrationData.FocusDistance.DataList.Add(new BiaxialData<float>(zoom, focus, distance));
                cameraCalibration.CalibrationData.FocusDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusPositionCalibrationData_Graph();

                btnFocusPositionTab_Refresh();

                txtCalibrationConsole_AppendText( string.Format("Focus distance Distance: {0:F4}", distance));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Removes the entry at the first selected row's index, which relies on grid rows matching
        /// DataList order. Focus is returned to the grid so keyboard deletion can continue.
        /// </summary>
        private void btnFocusPositionCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusPositionCalibrationData.SelectedRows.Count > 0)
                {
                    // Update runs right after the removal so the tab refresh and graph below see
                    // the changed data.
                    cameraCalibration.CalibrationData.FocusDistance.DataList.RemoveAt(dgvFocusPositionCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.FocusDistance.Update();
                    btnFocusPositionTab_Refresh();
                    DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());

                    dgvFocusPositionCalibrationData.Select();
                    dgvFocusPositionCalibrationData.Focus();
                    dgvFocusPositionCalibrationData_Graph();
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Empties the table and runs the full refresh sequence, leaving an empty grid.
        /// </summary>
        private void btnFocusPositionCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusDistance.DataList.Clear();
                cameraCalibration.CalibrationData.FocusDistance.Update();
                btnFocusPositionTab_Refresh();
                DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());

                dgvFocusPositionCalibrationData.Select();
                dgvFocusPositionCalibrationData.Focus();
                dgvFocusPositionCalibrationData_Graph();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Mirrors the selected entry into the three edit boxes, or clears them when nothing is
        /// selected. The value box is what the Up/Down and Return keys later edit.
        /// </summary>
        private void dgvFocusPositionCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusPositionCalibrationData.SelectedRows.Count > 0)
                {
                    float zoom = (float)cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index].Y;
                    float distance = cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index].Value;

                    txtFocusPositionCalibrationValueZoom.Text = zoom.ToFloatString();
                    txtFocusPositionCalibrationValueFocus.Text = focus.ToFloatString();
                    txtFocusPositionCalibrationValuePosition.Text = distance.ToFloatString();
                }
                else
                {
                    txtFocusPositionCalibrationValueZoom.Text = string.Empty;
                    txtFocusPositionCalibrationValueFocus.Text = string.Empty;
                    txtFocusPositionCalibrationValuePosition.Text = string.Empty;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Sorts the table by zoom, then focus, and rebuilds the grid so its rows follow the new
        /// DataList order. Any selection index taken before the sort no longer points to the same
        /// entry.
        /// </summary>
        private void dgvFocusPositionCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusDistance.OrderByXThenByY();
                cameraCalibration.CalibrationData.FocusDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusPositionCalibrationData_Graph();
                btnFocusPositionTab_Refresh();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Appends a copy of the selected entry with its zoom and focus rounded. The copy goes at
        /// the end of the list, not next to the original.
        /// </summary>
        private void btnFocusPositionCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusPositionCalibrationData.SelectedRows.Count > 0)
                {
                    float zoom = (float)cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index].Y;

                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    float distance = cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index].Value;
                    
                    cameraCalibration.CalibrationData.FocusDistance.DataList.Add(new BiaxialData<float>(zoom, focus, distance));
                    cameraCalibration.CalibrationData.FocusDistance.Update();
                    DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                    dgvFocusPositionCalibrationData_Graph();

                    btnFocusPositionTab_Refresh();

                    txtCalibrationConsole_AppendText(string.Format("Focus distance Distance: {0:F4}", distance));
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Writes the three edit boxes back into the selected entry. Unparsable text becomes 0.
        /// Zoom and focus are clamped to 0..1 and rounded; for example, "1.3" becomes 1.0. The
        /// distance is kept as parsed with no clamping.
        /// </summary>
        private void btnFocusPositionCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusPositionCalibrationData.SelectedRows.Count > 0)
                {
                    if (!StringUtilities.TryParseFloat(txtFocusPositionCalibrationValueZoom.Text, out float zoom))
                    {
                        zoom = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtFocusPositionCalibrationValueFocus.Text, out float focus))
                    {
                        focus = 0.0f;
                    }

                    if (!StringUtilities.TryParseFloat(txtFocusPositionCalibrationValuePosition.Text, out float distance))
                    {
                        distance = 0.0f;
                    }

                    zoom = Math.Min(Math.Max(zoom, 0.0f), 1.0f);
                    focus = Math.Min(Math.Max(focus, 0.0f), 1.0f);
                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    // The normalized values are written back so the boxes show exactly what was
                    // stored.
                    txtFocusPositionCalibrationValueZoom.Text = zoom.ToFloatString();
                    txtFocusPositionCalibrationValueFocus.Text = focus.ToFloatString();
                    txtFocusPositionCalibrationValuePosition.Text = distance.ToFloatString();
                    cameraCalibration.CalibrationData.FocusDistance.DataList[dgvFocusPositionCalibrationData.SelectedRows[0].Index] = new BiaxialData<float>(zoom, focus, distance);
                    cameraCalibration.CalibrationData.FocusDistance.Update();

                    // The selected index is saved before the grid is rebuilt because Refresh
                    // replaces the rows. The row is then reselected so repeated key edits keep
                    // working on the same entry.
                    int selectedIndex = dgvFocusPositionCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    
                    DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());

                    dgvFocusPositionCalibrationData.Rows[selectedIndex].Selected = true;

                    // Key-driven Up/Down edits pass a null sender and skip the graph redraw.
                    // Return and the button pass a sender and redraw it.
                    if (sender != null)
                    {
                        dgvFocusPositionCalibrationData_Graph();
                    }

                    btnFocusPositionTab_Refresh();
                    txtCalibrationConsole_AppendText(string.Format("Focus distance Distance: {0:F4}", distance));
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Refills the layout point combo from TrackingPosition with labels numbered from 01. When
        /// the list is empty it shows a single "-" placeholder so that selecting index 0 stays
        /// valid.
        /// </summary>
        private void cbFocusPositionLayoutPoint_Refresh()
        {
            try
            {
                int index = 1;

                cbFocusPositionLayoutPoint.Items.Clear();

                if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                {
                    cbFocusPositionLayoutPoint.Items.Add("-");
                }

                // The index counter is captured by the lambda and advanced once per item as
                // ToArray walks the list in order, giving 01, 02, 03 and so on.
                cbFocusPositionLayoutPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0}    {1:F4}    {2:F4}    {3:F4}", (index++).ToString("D2"), t.X, t.Y, t.Z)).ToArray());

                cbFocusPositionLayoutPoint.SelectedIndex = 0;

            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Lets Up/Down step the focused text box value by zoomFocusTickSpread and apply it at
        /// once. Return applies the current text. The handler works on whichever TextBox raised it.
        /// For example, "0.5" with Up becomes 0.5 + zoomFocusTickSpread, and the update then clamps
        /// zoom and focus to 0..1.
        /// </summary>
        private void txtFocusPositionCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if(sender is TextBox)
                {
                    TextBox txtBox = (TextBox)sender;

                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        if (!StringUtilities.TryParseFloat(txtBox.Text, out float value))
                        {
                            value = 0.0f;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusTickSpread;
                        }
                        else
                        {
                            value -= zoomFocusTickSpread;
                        }

                        txtBox.Text = value.ToFloatString();

                        // A null sender makes the update skip the graph redraw, which keeps
                        // repeated key steps cheap.
                        btnFocusPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (sender is TextBox && e.KeyCode == Keys.Return)
                    {
                        btnFocusPositionCalibrationValueUpdate_Click(btnFocusPositionCalibrationValueUpdate, EventArgs.Empty);

                        // SuppressKeyPress stops the Return key press from also reaching the text
                        // box as a character.
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Maps the Delete key to the delete button. Marking it handled stops the grid from
        /// processing the key itself.
        /// </summary>
        private void dgvFocusPositionCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnFocusPositionCalibrationDataDelete_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
    }
}
