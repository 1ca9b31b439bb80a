/*
 * Handles the camera-position calibration tab of the main form. It keeps three parallel data sets
 * (position, rotation and horizontal field of view), each holding entries keyed by a zoom and
 * focus pair. Handlers add, derive, copy, delete, clear and sort entries, and they always change
 * all three sets together so that the same list index refers to the same calibration point in
 * each. After every change, each handler calls Update on all three sets, rebuilds the grid from
 * the HFOV list and redraws the graph. The grid row index is then used to index all three lists.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Security.AccessControl;
using Garnoria.Data;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication {
    #region(Root)
    #region(CameraPositionTab)
    public partial class MainForm : Form {
        #region(cbCameraPositionInterpolationMode)
        #region(btnCameraPositionInterpolationUpdate_Click)
        /// <summary>
        /// Applies the chosen interpolation mode to all three data sets. The combo box index is
        /// cast straight to the enum, so the order of the combo items must match the order of the
        /// enum values.
        /// </summary>
        private void btnCameraPositionInterpolationUpdate_Click(object sender, EventArgs e) {
            try {
                cameraCalibration.CalibrationData.CameraPosition.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraPositionInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraRotation.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraPositionInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraHFOV.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraPositionInterpolationMode.SelectedIndex;

                // Every handler in this file calls Update on the three sets after it changes their
                // settings or lists, and before it rebuilds the grid or graph.
                cameraCalibration.CalibrationData.CameraPosition.Update();
                cameraCalibration.CalibrationData.CameraRotation.Update();
                cameraCalibration.CalibrationData.CameraHFOV.Update();
                // Grid rows come only from the HFOV list, as zoom, focus and HFOV with four
                // decimals each, separated by four spaces. Row i in the grid is list entry i, and
                // the delete, selection and copy handlers rely on that.
                DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraPositionCalibrationData_Graph();
                txtCalibrationConsole_AppendText(new string[] { string.Format("Camera position Interpolation mode: {0:F4}", cbCameraPositionInterpolationMode.SelectedItem) });
            } catch (Exception exception) {
                // Any failure is written to the calibration console instead of propagating out of
                // the event handler.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #endregion
        #region(btnCameraPositionCalibrationAdd_Click)
        /// <summary>
        /// Builds one calibration point from the captured tracker samples. Slots 0 and 1 are shared
        /// by every estimate. Slots 2–3, 4–5, 6–7 and 8–9 form four optional pairs, and each pair
        /// yields its own rotation, position and HFOV. Each estimate is folded into a running
        /// average with weight 1/(count+1). For example, position X values 10, 16 and 19 give 10
        /// (weight 1 replaces the zero start), then 13 (weight 1/2), then 13+(19−13)/3 = 15, which
        /// is their mean. Rotation is averaged incrementally with Slerp in the same way.
        /// </summary>
        private void btnCameraPositionCalibrationAdd_Click(object sender, EventArgs e) {
            try {
                // count is both the number of estimates averaged so far and the source of the next
                // blend weight.
                int count = 0;
                Quaternion rotation = Quaternion.Identity;
                Vector3 position = Vector3.Zero;
                float hfov = 0;
                Quaternion rotation0 = Quaternion.Identity;
                Vector3 position0 = Vector3.Zero;
                float hfov0 = 0;
                // A slot counts as captured if its rotation differs from identity or its position
                // differs from zero. A slot that holds exactly identity and zero is treated as
                // empty, and its pair is skipped.
                if ((cameraPositionTrackerRotationList[2] != Quaternion.Identity) || (cameraPositionTrackerPositionList[2] != Vector3.Zero)) {
                    if ((cameraPositionTrackerRotationList[3] != Quaternion.Identity) || (cameraPositionTrackerPositionList[3] != Vector3.Zero)) {
                        // Uses target points and tracker samples 0, 1, 2 and 3, and returns this
                        // pair's rotation, position and HFOV through out parameters.
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(cameraPositionTargetPointList[0], cameraPositionTargetPointList[1], cameraPositionTargetPointList[2], cameraPositionTargetPointList[3], cameraPositionTrackerPositionList[0], cameraPositionTrackerPositionList[1], cameraPositionTrackerPositionList[2], cameraPositionTrackerPositionList[3], cameraPositionTrackerRotationList[0], cameraPositionTrackerRotationList[1], cameraPositionTrackerRotationList[2], cameraPositionTrackerRotationList[3], out rotation0, out position0, out hfov0);
                        // The returned position is rotated by the returned rotation before it is
                        // averaged. Each of the four pairs does the same.
                        position0 = QuaternionUtilities.Rotate(position0, rotation0);
                        // On the first estimate count is 0, so the weight is 1 and the identity,
                        // zero and zero starting values are fully replaced.
                        rotation = Quaternion.Slerp(rotation, rotation0, 1f / (count + 1));
                        position = Vector3.Lerp(position, position0, 1f / (count + 1));
                        hfov = SingleUtilities.Lerp(hfov, hfov0, 1f / (count + 1));
                        count++;
                    }
                }

                Quaternion rotation1 = Quaternion.Identity;
                Vector3 position1 = Vector3.Zero;
                float hfov1 = 0;
                // Second pair: same reference slots 0 and 1, with slots 4 and 5.
                if ((cameraPositionTrackerRotationList[4] != Quaternion.Identity) || (cameraPositionTrackerPositionList[4] != Vector3.Zero)) {
                    if ((cameraPositionTrackerRotationList[5] != Quaternion.Identity) || (cameraPositionTrackerPositionList[5] != Vector3.Zero)) {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(cameraPositionTargetPointList[0], cameraPositionTargetPointList[1], cameraPositionTargetPointList[4], cameraPositionTargetPointList[5], cameraPositionTrackerPositionList[0], cameraPositionTrackerPositionList[1], cameraPositionTrackerPositionList[4], cameraPositionTrackerPositionList[5], cameraPositionTrackerRotationList[0], cameraPositionTrackerRotationList[1], cameraPositionTrackerRotationList[4], cameraPositionTrackerRotationList[5], out rotation1, out position1, out hfov1);
                        position1 = QuaternionUtilities.Rotate(position1, rotation1);
                        // The position has already been rotated with the unadjusted rotation. Only
                        // after that is this pair's rotation multiplied by a 180° Euler turn on
                        // the third axis, before it is averaged.
                        rotation1 *= QuaternionUtilities.Euler(0f, 0f, 180f);
                        rotation = Quaternion.Slerp(rotation, rotation1, 1f / (count + 1));
                        position = Vector3.Lerp(position, position1, 1f / (count + 1));
                        hfov = SingleUtilities.Lerp(hfov, hfov1, 1f / (count + 1));
                        count++;
                    }
                }

                Quaternion rotation2 = Quaternion.Identity;
                Vector3 position2 = Vector3.Zero;
                float hfov2 = 0;
                // Third pair: slots 6 and 7. Its rotation gets a 270° turn, and its HFOV is
                // rescaled by the sensor aspect ratio.
                if ((cameraPositionTrackerRotationList[6] != Quaternion.Identity) || (cameraPositionTrackerPositionList[6] != Vector3.Zero)) {
                    if ((cameraPositionTrackerRotationList[7] != Quaternion.Identity) || (cameraPositionTrackerPositionList[7] != Vector3.Zero)) {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(cameraPositionTargetPointList[0], cameraPositionTargetPointList[1], cameraPositionTargetPointList[6], cameraPositionTargetPointList[7], cameraPositionTrackerPositionList[0], cameraPositionTrackerPositionList[1], cameraPositionTrackerPositionList[6], cameraPositionTrackerPositionList[7], cameraPositionTrackerRotationList[0], cameraPositionTrackerRotationList[1], cameraPositionTrackerRotationList[6], cameraPositionTrackerRotationList[7], out rotation2, out position2, out hfov2);
                        position2 = QuaternionUtilities.Rotate(position2, rotation2);
                        // As with the second pair, the position was rotated before this 270°
                        // offset is applied to the rotation.
                        rotation2 *= QuaternionUtilities.Euler(0f, 0f, 270f);
                        float ratio;
                        // A non-positive sensor height falls back to ratio 1, which avoids a
                        // division by zero. With ratio 1 the next formula returns the angle
                        // unchanged.
                        if (sensorPixelHeight > 0) {
                            ratio = (float)sensorPixelWidth / (float)sensorPixelHeight;
                        }
                        else {
                            ratio = 1;
                        }
                        // Treats the returned angle as spanning the sensor height and widens it to
                        // the width: 2·atan(tan(h/2)·width/height), converting degrees to radians
                        // and back. Example: h = 40° at 16:9 gives tan 20° = 0.3640, times 1.7778
                        // = 0.6471, atan ≈ 32.91°, so the result is about 65.8°.
                        hfov2 = (float)(2 * Math.Atan(Math.Tan(0.5f * hfov2 * ((float)Math.PI / 180.0f)) * ratio) * (180.0f / (float)Math.PI));
                        rotation = Quaternion.Slerp(rotation, rotation2, 1f / (count + 1));
                        position = Vector3.Lerp(position, position2, 1f / (count + 1));
                        hfov = SingleUtilities.Lerp(hfov, hfov2, 1f / (count + 1));
                        count++;
                    }
                }

                Quaternion rotation3 = Quaternion.Identity;
                Vector3 position3 = Vector3.Zero;
                float hfov3 = 0;
                // Fourth pair: slots 8 and 9, with a 90° rotation offset and the same aspect-ratio
                // rescaling of HFOV as the third pair.
                if ((cameraPositionTrackerRotationList[8] != Quaternion.Identity) || (cameraPositionTrackerPositionList[8] != Vector3.Zero)) {
                    if ((cameraPositionTrackerRotationList[9] != Quaternion.Identity) || (cameraPositionTrackerPositionList[9] != Vector3.Zero)) {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(cameraPositionTargetPointList[0], cameraPositionTargetPointList[1], cameraPositionTargetPointList[8], cameraPositionTargetPointList[9], cameraPositionTrackerPositionList[0], cameraPositionTrackerPositionList[1], cameraPositionTrackerPositionList[8], cameraPositionTrackerPositionList[9], cameraPositionTrackerRotationList[0], cameraPositionTrackerRotationList[1], cameraPositionTrackerRotationList[8], cameraPositionTrackerRotationList[9], out rotation3, out position3, out hfov3);
                        position3 = QuaternionUtilities.Rotate(position3, rotation3);
                        rotation3 *= QuaternionUtilities.Euler(0f, 0f, 90f);
                        float ratio;
                        if (sensorPixelHeight > 0) {
                            ratio = (float)sensorPixelWidth / (float)sensorPixelHeight;
                        }
                        else {
                            ratio = 1;
                        }
                        // Same width-from-height conversion as the third pair, using the same
                        // sensor ratio.
                        hfov3 = (float)(2 * Math.Atan(Math.Tan(0.5f * hfov3 * ((float)Math.PI / 180.0f)) * ratio) * (180.0f / (float)Math.PI));
                        rotation = Quaternion.Slerp(rotation, rotation3, 1f / (count + 1));
                        position = Vector3.Lerp(position, position3, 1f / (count + 1));
                        hfov = SingleUtilities.Lerp(hfov, hfov3, 1f / (count + 1));
                        count++;
                    }
                }

                // If no pair was captured, nothing is added and nothing is written to the console.
                if (count > 0) {
                    // The new point is keyed by the current zoom and focus encoder readings.
                    float zoom = zoomEncoderNumericObject.Value;
                    float focus = focusEncoderNumericObject.Value;

                    // zoomFocusRound is applied to zoom and focus before they become keys. Every
                    // handler here that adds an entry does this, so keys are produced the same
                    // way.
                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    // One entry is appended to each list with identical keys, which keeps the
                    // three lists aligned by index.
                    cameraCalibration.CalibrationData.CameraPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                    cameraCalibration.CalibrationData.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                    cameraCalibration.CalibrationData.CameraHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, hfov));

                    cameraCalibration.CalibrationData.CameraPosition.Update();
                    cameraCalibration.CalibrationData.CameraRotation.Update();
                    cameraCalibration.CalibrationData.CameraHFOV.Update();
                    DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                    dgvCameraPositionCalibrationData_Graph();

                    // Euler angles are computed only for the console message. The stored rotation
                    // stays a quaternion.
                    Vector3 eulerAngles = QuaternionUtilities.EulerAngles(rotation);

                    btnCameraPositionTab_Refresh();

                    txtCalibrationConsole_AppendText(new string[] { string.Format("Camera position HFOV: {0:F4}", hfov), string.Format("Camera position Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), string.Format("Camera position Rotation: {0:F4}    {1:F4}    {2:F4}", eulerAngles.X, eulerAngles.Y, eulerAngles.Z) });
                }
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(btnCameraPositionUsageUpdate_Click)
        /// <summary>
        /// Applies the chosen usage mode to all three data sets. As with the interpolation mode,
        /// the combo index is cast directly to the enum.
        /// </summary>
        private void btnCameraPositionUsageUpdate_Click(object sender, EventArgs e) {
            try {
                cameraCalibration.CalibrationData.CameraPosition.UsageMode = (BiaxialDataUsageMode)cbCameraPositionUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraRotation.UsageMode = (BiaxialDataUsageMode)cbCameraPositionUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraHFOV.UsageMode = (BiaxialDataUsageMode)cbCameraPositionUsageMode.SelectedIndex;

                cameraCalibration.CalibrationData.CameraPosition.Update();
                cameraCalibration.CalibrationData.CameraRotation.Update();
                cameraCalibration.CalibrationData.CameraHFOV.Update();
                DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraPositionCalibrationData_Graph();
                txtCalibrationConsole_AppendText(new string[] { string.Format("Camera position Usage mode: {0:F4}", cbCameraPositionUsageMode.SelectedItem) });
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(btnCameraPositionInterpolationChart_Click)
        /// <summary>
        /// Selects fixed positions 26 and 4 in the chart type and axes combo boxes. If those combos
        /// are reordered, this button shows a different chart. The chart update and the tab switch
        /// are then run by calling their click handlers directly with a null sender.
        /// </summary>
        private void btnCameraPositionInterpolationChart_Click(object sender, EventArgs e) {
            cbCalibrationChartsType.SelectedIndex = 26;
            cbCalibrationChartsAxes.SelectedIndex = 4;
            btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            btnCalibrationChartsTab_Click(null, EventArgs.Empty);
        }
        #endregion
        #region(btnCameraPositionCalibrationDataInterpolate_Click)
        /// <summary>
        /// Adds an entry at the current rounded zoom and focus. Its values are interpolated from
        /// the existing data for each set.
        /// </summary>
        private void btnCameraPositionCalibrationDataInterpolate_Click(object sender, EventArgs e) {
            try {
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;

                zoom = zoomFocusRound(zoom);
                focus = zoomFocusRound(focus);

                Vector3 position;
                Quaternion rotation;
                // Only the position list's count decides whether position and rotation are
                // interpolated, so the rotation list is expected to hold as many entries.
                if (cameraCalibration.CalibrationData.CameraPosition.DataList.Count > 0) {
                    position = cameraCalibration.CalibrationData.CameraPosition.Interpolate(zoom, focus);
                    rotation = cameraCalibration.CalibrationData.CameraRotation.Interpolate(zoom, focus);
                }
                else {
                    position = Vector3.Zero;
                    rotation = Quaternion.Identity;
                }
                float hfov;
                // HFOV is checked against its own list. An empty list gives 0, which is still
                // stored.
                if (cameraCalibration.CalibrationData.CameraHFOV.DataList.Count > 0) {
                    hfov = cameraCalibration.CalibrationData.CameraHFOV.Interpolate(zoom, focus);
                }
                else {
                    hfov = 0;
                }

                cameraCalibration.CalibrationData.CameraPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                cameraCalibration.CalibrationData.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                cameraCalibration.CalibrationData.CameraHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, hfov));

                cameraCalibration.CalibrationData.CameraPosition.Update();
                cameraCalibration.CalibrationData.CameraRotation.Update();
                cameraCalibration.CalibrationData.CameraHFOV.Update();
                DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraPositionCalibrationData_Graph();

                Vector3 eulerAngles = QuaternionUtilities.EulerAngles(rotation);

                btnCameraPositionTab_Refresh();

                txtCalibrationConsole_AppendText(new string[] { string.Format("Camera position HFOV: {0:F4}", hfov), string.Format("Camera position Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), string.Format("Camera position Rotation: {0:F4}    {1:F4}    {2:F4}", eulerAngles.X, eulerAngles.Y, eulerAngles.Z) });
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(btnCameraPositionCalibrationDataExtrapolate_Click)
        /// <summary>
        /// Same as the interpolate handler, except values come from Extrapolate on each set at the
        /// current rounded zoom and focus.
        /// </summary>
        private void btnCameraPositionCalibrationDataExtrapolate_Click(object sender, EventArgs e) {
            try {
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;

                zoom = zoomFocusRound(zoom);
                focus = zoomFocusRound(focus);

                Vector3 position;
                Quaternion rotation;
                // As in the interpolate handler, the position list's count also decides the
                // rotation case.
                if (cameraCalibration.CalibrationData.CameraPosition.DataList.Count > 0) {
                    position = cameraCalibration.CalibrationData.CameraPosition.Extrapolate(zoom, focus);
                    rotation = cameraCalibration.CalibrationData.CameraRotation.Extrapolate(zoom, focus);
                }
                else {
                    position = Vector3.Zero;
                    rotation = Quaternion.Identity;
                }
                float hfov;
                // An empty HFOV list leads to 0 being stored for this entry.
                if (cameraCalibration.CalibrationData.CameraHFOV.DataList.Count > 0) {
                    hfov = cameraCalibration.CalibrationData.CameraHFOV.Extrapolate(zoom, focus);
                }
                else {
                    hfov = 0;
                }
                cameraCalibration.CalibrationData.CameraPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                cameraCalibration.CalibrationData.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                cameraCalibration.CalibrationData.CameraHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, hfov));

                cameraCalibration.CalibrationData.CameraPosition.Update();
                cameraCalibration.CalibrationData.CameraRotation.Update();
                cameraCalibration.CalibrationData.CameraHFOV.Update();
                DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraPositionCalibrationData_Graph();

                Vector3 eulerAngles = QuaternionUtilities.EulerAngles(rotation);

                btnCameraPositionTab_Refresh();

                txtCalibrationConsole_AppendText(new string[] { string.Format("Camera position HFOV: {0:F4}", hfov), string.Format("Camera position Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), string.Format("Camera position Rotation: {0:F4}    {1:F4}    {2:F4}", eulerAngles.X, eulerAngles.Y, eulerAngles.Z) });
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(btnCameraPositionCalibrationDataDelete_Click)
        /// <summary>
        /// Removes the entry at the first selected row's index from all three lists. This relies on
        /// the grid order matching the list order. Only one entry is removed even if several rows
        /// are selected.
        /// </summary>
        private void btnCameraPositionCalibrationDataDelete_Click(object sender, EventArgs e) {
            try {
                if (dgvCameraPositionCalibrationData.SelectedRows.Count > 0) {
                    // The same selected row index is read again for each removal, so all three
                    // lists lose the entry at the same position.
                    cameraCalibration.CalibrationData.CameraPosition.DataList.RemoveAt(dgvCameraPositionCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.CameraRotation.DataList.RemoveAt(dgvCameraPositionCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.CameraHFOV.DataList.RemoveAt(dgvCameraPositionCalibrationData.SelectedRows[0].Index);

                    cameraCalibration.CalibrationData.CameraPosition.Update();
                    cameraCalibration.CalibrationData.CameraRotation.Update();
                    cameraCalibration.CalibrationData.CameraHFOV.Update();
                    btnCameraPositionTab_Refresh();
                    DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                    // Selecting and focusing the grid after the rebuild returns keyboard focus to
                    // the data grid.
                    dgvCameraPositionCalibrationData.Select();
                    dgvCameraPositionCalibrationData.Focus();
                    dgvCameraPositionCalibrationData_Graph();
                }
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(btnCameraPositionCalibrationDataClear_Click)
        /// <summary>
        /// Empties all three lists together. Afterwards the grid, the graph and the tab are
        /// refreshed from the empty data.
        /// </summary>
        private void btnCameraPositionCalibrationDataClear_Click(object sender, EventArgs e) {
            try {
                cameraCalibration.CalibrationData.CameraPosition.DataList.Clear();
                cameraCalibration.CalibrationData.CameraRotation.DataList.Clear();
                cameraCalibration.CalibrationData.CameraHFOV.DataList.Clear();

                cameraCalibration.CalibrationData.CameraPosition.Update();
                cameraCalibration.CalibrationData.CameraRotation.Update();
                cameraCalibration.CalibrationData.CameraHFOV.Update();
                btnCameraPositionTab_Refresh();
                DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraPositionCalibrationData.Select();
                dgvCameraPositionCalibrationData.Focus();
                dgvCameraPositionCalibrationData_Graph();
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(dgvCameraPositionCalibrationData_SelectionChanged)
        /// <summary>
        /// Shows the selected entry in the value text boxes, reading the entry at the row's index
        /// from each list. X is shown as zoom and Y as focus. With no selection, every field is
        /// cleared.
        /// </summary>
        private void dgvCameraPositionCalibrationData_SelectionChanged(object sender, EventArgs e) {
            try {
                if (dgvCameraPositionCalibrationData.SelectedRows.Count > 0) {
                    // X and Y are cast to float before display, and the keys are read from the
                    // position list.
                    float zoom = (float)cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Y;
                    Vector3 position = cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Value;
                    // The rotation is shown as Euler angles from QuaternionUtilities.EulerAngles
                    // rather than as quaternion components.
                    Vector3 eulerAngles = QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.CameraRotation.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Value);
                    float hfov = cameraCalibration.CalibrationData.CameraHFOV.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Value;

                    txtCameraPositionCalibrationValueZoom.Text = SingleUtilities.ToFloatString(zoom);
                    txtCameraPositionCalibrationValueFocus.Text = SingleUtilities.ToFloatString(focus);
                    txtCameraPositionCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(position.X);
                    txtCameraPositionCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(position.Y);
                    txtCameraPositionCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(position.Z);
                    txtCameraPositionCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(eulerAngles.X);
                    txtCameraPositionCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(eulerAngles.Y);
                    txtCameraPositionCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(eulerAngles.Z);
                    txtCameraPositionCalibrationValueHFOV.Text = SingleUtilities.ToFloatString(hfov);
                }
                else {
                    txtCameraPositionCalibrationValueZoom.Text = string.Empty;
                    txtCameraPositionCalibrationValueFocus.Text = string.Empty;
                    txtCameraPositionCalibrationValuePositionX.Text = string.Empty;
                    txtCameraPositionCalibrationValuePositionY.Text = string.Empty;
                    txtCameraPositionCalibrationValuePositionZ.Text = string.Empty;
                    txtCameraPositionCalibrationValueRotationX.Text = string.Empty;
                    txtCameraPositionCalibrationValueRotationY.Text = string.Empty;
                    txtCameraPositionCalibrationValueRotationZ.Text = string.Empty;
                    txtCameraPositionCalibrationValueHFOV.Text = string.Empty;
                }
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(dgvCameraPositionCalibrationData_DoubleClick)
        /// <summary>
        /// Double-click sorts each set by Y then by X (focus, then zoom). The grid is rebuilt
        /// afterwards so its row indexes match the reordered lists.
        /// </summary>
        private void dgvCameraPositionCalibrationData_DoubleClick(object sender, EventArgs e) {
            try {
                cameraCalibration.CalibrationData.CameraPosition.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraRotation.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraHFOV.OrderByYThenByX();

                cameraCalibration.CalibrationData.CameraPosition.Update();
                cameraCalibration.CalibrationData.CameraRotation.Update();
                cameraCalibration.CalibrationData.CameraHFOV.Update();
                DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraPositionCalibrationData_Graph();
                btnCameraPositionTab_Refresh();
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region(btnCameraPositionCalibrationValueCopy_Click)
        /// <summary>
        /// Duplicates the selected entry at the end of each list, with its zoom and focus passed
        /// through zoomFocusRound again. The copy appears as the last grid row until the data is
        /// sorted.
        /// </summary>
        private void btnCameraPositionCalibrationValueCopy_Click(object sender, EventArgs e) {
            try {
                if (dgvCameraPositionCalibrationData.SelectedRows.Count > 0) {
                    // The keys are taken from the position list, and the rotation and HFOV values
                    // are read from the other lists at the same index.
                    float zoom = (float)cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Y;

                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    Vector3 position = cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Value;
                    Quaternion rotation = cameraCalibration.CalibrationData.CameraRotation.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Value;
                    float hfov = cameraCalibration.CalibrationData.CameraHFOV.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index].Value;

                    // Appending to all three lists keeps them aligned, just as the add handler
                    // does.
                    cameraCalibration.CalibrationData.CameraPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                    cameraCalibration.CalibrationData.CameraRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                    cameraCalibration.CalibrationData.CameraHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, hfov));

                    cameraCalibration.CalibrationData.CameraPosition.Update();
                    cameraCalibration.CalibrationData.CameraRotation.Update();
                    cameraCalibration.CalibrationData.CameraHFOV.Update();
                    DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}" + "    " + "{1:F4}" + "    " + "{2:F4}", t.X, t.Y, t.Value)).ToArray());
                    dgvCameraPositionCalibrationData_Graph();

                    Vector3 eulerAngles = QuaternionUtilities.EulerAngles(rotation);

                    btnCameraPositionTab_Refresh();

                    txtCalibrationConsole_AppendText(new string[] { string.Format("Camera position HFOV: {0:F4}", hfov), string.Format("Camera position Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), string.Format("Camera position Rotation: {0:F4}    {1:F4}    {2:F4}", eulerAngles.X, eulerAngles.Y, eulerAngles.Z) });
                }
            } catch (Exception exception) {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
    }
    #endregion
    #endregion
}
