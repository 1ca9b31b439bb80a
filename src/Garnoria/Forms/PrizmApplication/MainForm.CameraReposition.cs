/*
 * Handles the initial-position (camera reposition) step of calibration on the main form. The add
 * handler merges up to four slot pairings into one averaged pose and HFOV. It stores the result as
 * the single entry of three index-aligned lists (position, rotation, HFOV), each keyed by zoom and
 * focus. The grid, edit boxes, key handlers and delete handler all work on those same lists by row
 * index. After each change the lists are updated, the grid and graph are rebuilt, and
 * btnCameraRepositionTab_Refresh re-checks the entry and sets the tab's Tag. Exceptions are caught
 * in every handler and written to the calibration console.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region "INITIAL POSITION"

        /// <summary>
        /// Builds one reposition entry from the captured tracker slots. Slots 0 and 1 are the base
        /// of every pairing, matched in turn with 2–3, 4–5, 6–7 and 8–9. Each complete pairing is
        /// solved by dgvCameraPositionCalibrationData_GetCalibrationDataValue and then folded into
        /// a running blend. The blend weight 1/(n+1) is 1, 1/2, 1/3, 1/4 for the first to fourth
        /// accepted pairing. That gives each pairing an equal share of the position and HFOV means,
        /// and the rotation is blended with the same weights through Slerp.
        /// </summary>
        private void btnInitialPositionCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // n counts accepted pairings; it sets the next blend weight and decides at the end
                // whether anything is stored.
                int n = 0;
                Quaternion rotation = Quaternion.Identity;
                Vector3 position = Vector3.Zero;
                float hfov = 0.0f;

                Quaternion pairRotation = Quaternion.Identity;
                Vector3 pairPosition = Vector3.Zero;
                float pairHfov = 0.0f;

                // A slot counts as filled when its rotation is not identity or its position is not
                // zero, and both slots of a pairing must be filled. A slot holding exactly
                // identity and zero is treated as empty and skips the whole pairing.
                if ((initialPositionTrackerRotationList[2] != Quaternion.Identity) || (initialPositionTrackerPositionList[2] != Vector3.Zero))
                    if ((initialPositionTrackerRotationList[3] != Quaternion.Identity) || (initialPositionTrackerPositionList[3] != Vector3.Zero))
                    {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(
                            initialPositionTargetPointList[0], initialPositionTargetPointList[1],
                            initialPositionTargetPointList[2], initialPositionTargetPointList[3],
                            initialPositionTrackerPositionList[0], initialPositionTrackerPositionList[1],
                            initialPositionTrackerPositionList[2], initialPositionTrackerPositionList[3],
                            initialPositionTrackerRotationList[0], initialPositionTrackerRotationList[1],
                            initialPositionTrackerRotationList[2], initialPositionTrackerRotationList[3],
                            out pairRotation, out pairPosition, out pairHfov);

                        // The solved position is turned by the pairing's own rotation before
                        // blending; every pairing does this before any extra turn is applied to
                        // the rotation.
                        pairPosition = QuaternionUtilities.Rotate(pairPosition, pairRotation);

                        // For the first accepted pairing n is 0, so the weight is 1 and the
                        // starting identity, zero and 0.0 values are simply replaced.
                        rotation = Quaternion.Slerp(rotation, pairRotation, 1.0f / (n + 1));
                        position = Vector3.Lerp(position, pairPosition, 1.0f / (n + 1));
                        hfov = SingleUtilities.Lerp(hfov, pairHfov, 1.0f / (n + 1));
                        n++;
                    }

                if ((initialPositionTrackerRotationList[4] != Quaternion.Identity) || (initialPositionTrackerPositionList[4] != Vector3.Zero))
                    if ((initialPositionTrackerRotationList[5] != Quaternion.Identity) || (initialPositionTrackerPositionList[5] != Vector3.Zero))
                    {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(
                            initialPositionTargetPointList[0], initialPositionTargetPointList[1],
                            initialPositionTargetPointList[4], initialPositionTargetPointList[5],
                            initialPositionTrackerPositionList[0], initialPositionTrackerPositionList[1],
                            initialPositionTrackerPositionList[4], initialPositionTrackerPositionList[5],
                            initialPositionTrackerRotationList[0], initialPositionTrackerRotationList[1],
                            initialPositionTrackerRotationList[4], initialPositionTrackerRotationList[5],
                            out pairRotation, out pairPosition, out pairHfov);

                        pairPosition = QuaternionUtilities.Rotate(pairPosition, pairRotation);

                        // The pairings after the first each post-multiply a fixed turn about z
                        // before blending: 180 here, 270 for slots 6–7 and 90 for slots 8–9. The
                        // first pairing adds none.
                        pairRotation = pairRotation * QuaternionUtilities.Euler(0.0f, 0.0f, 180.0f);

                        rotation = Quaternion.Slerp(rotation, pairRotation, 1.0f / (n + 1));
                        position = Vector3.Lerp(position, pairPosition, 1.0f / (n + 1));
                        hfov = SingleUtilities.Lerp(hfov, pairHfov, 1.0f / (n + 1));
                        n++;
                    }

                if ((initialPositionTrackerRotationList[6] != Quaternion.Identity) || (initialPositionTrackerPositionList[6] != Vector3.Zero))
                    if ((initialPositionTrackerRotationList[7] != Quaternion.Identity) || (initialPositionTrackerPositionList[7] != Vector3.Zero))
                    {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(
                            initialPositionTargetPointList[0], initialPositionTargetPointList[1],
                            initialPositionTargetPointList[6], initialPositionTargetPointList[7],
                            initialPositionTrackerPositionList[0], initialPositionTrackerPositionList[1],
                            initialPositionTrackerPositionList[6], initialPositionTrackerPositionList[7],
                            initialPositionTrackerRotationList[0], initialPositionTrackerRotationList[1],
                            initialPositionTrackerRotationList[6], initialPositionTrackerRotationList[7],
                            out pairRotation, out pairPosition, out pairHfov);

                        pairPosition = QuaternionUtilities.Rotate(pairPosition, pairRotation);

                        pairRotation = pairRotation * QuaternionUtilities.Euler(0.0f, 0.0f, 270.0f);

                        // The sensor width/height ratio falls back to 1 when the height is not
                        // positive, which avoids a division by zero and leaves the HFOV unchanged.
                        float sensorAspectRatio;
                        if (this.sensorPixelHeight > 0)
                            sensorAspectRatio = (float)sensorPixelWidth / (float)sensorPixelHeight;
                        else sensorAspectRatio = 1.0f;
                        // Rescales the solved angle as 2·atan(tan(h/2)·aspect), converting degrees
                        // to radians and back with the two constants. Example: h = 60 with a
                        // 1920×1080 sensor gives tan(30°) = 0.5774, ×1.7778 = 1.0264, atan =
                        // 45.74°, doubled to about 91.5. Only the 270 and 90 degree pairings apply
                        // this rescale.
                        pairHfov = (float)(2.0 * Math.Atan(Math.Tan(0.5f * pairHfov * 0.017453292f) * sensorAspectRatio) * 57.29578f);

                        rotation = Quaternion.Slerp(rotation, pairRotation, 1.0f / (n + 1));
                        position = Vector3.Lerp(position, pairPosition, 1.0f / (n + 1));
                        hfov = SingleUtilities.Lerp(hfov, pairHfov, 1.0f / (n + 1));
                        n++;
                    }

                if ((initialPositionTrackerRotationList[8] != Quaternion.Identity) || (initialPositionTrackerPositionList[8] != Vector3.Zero))
                    if ((initialPositionTrackerRotationList[9] != Quaternion.Identity) || (initialPositionTrackerPositionList[9] != Vector3.Zero))
                    {
                        dgvCameraPositionCalibrationData_GetCalibrationDataValue(
                            initialPositionTargetPointList[0], initialPositionTargetPointList[1],
                            initialPositionTargetPointList[8], initialPositionTargetPointList[9],
                            initialPositionTrackerPositionList[0], initialPositionTrackerPositionList[1],
                            initialPositionTrackerPositionList[8], initialPositionTrackerPositionList[9],
                            initialPositionTrackerRotationList[0], initialPositionTrackerRotationList[1],
                            initialPositionTrackerRotationList[8], initialPositionTrackerRotationList[9],
                            out pairRotation, out pairPosition, out pairHfov);

                        pairPosition = QuaternionUtilities.Rotate(pairPosition, pairRotation);

                        pairRotation = pairRotation * QuaternionUtilities.Euler(0.0f, 0.0f, 90.0f);

                        // Same aspect fallback as the 270 degree pairing: a non-positive height
                        // leaves the ratio at 1.
                        float sensorAspectRatio;
                        if (this.sensorPixelHeight > 0)
                            sensorAspectRatio = (float)sensorPixelWidth / (float)sensorPixelHeight;
                        else sensorAspectRatio = 1.0f;
                        pairHfov = (float)(2.0 * Math.Atan(Math.Tan(0.5f * pairHfov * 0.017453292f) * sensorAspectRatio) * 57.29578f);

                        rotation = Quaternion.Slerp(rotation, pairRotation, 1.0f / (n + 1));
                        position = Vector3.Lerp(position, pairPosition, 1.0f / (n + 1));
                        hfov = SingleUtilities.Lerp(hfov, pairHfov, 1.0f / (n + 1));
                        n++;
                    }

                // If no pairing was complete, nothing is stored and the existing entry, grid and
                // console stay as they were.
                if (n > 0)
                {
                    // The current zoom and focus encoder readings, after zoomFocusRound, become
                    // the key of the stored entry.
                    float zoom = this.zoomEncoderNumericObject.Value;
                    float focus = this.focusEncoderNumericObject.Value;

                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    // All three lists are cleared and refilled together, so they always hold
                    // exactly one entry at the same index. The previous entry is replaced, not
                    // added to.
                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Clear();
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.DataList.Clear();
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Clear();

                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, hfov));

                    // Each list's Update runs after its DataList changes, the same order every
                    // handler here follows.
                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.Update();
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.Update();
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.Update();

                    // Grid rows are rebuilt from the HFOV list as zoom, focus and HFOV to four
                    // decimals. Row order therefore matches list order, which the delete and
                    // selection handlers rely on.
                    DataGridViewUtilities.Refresh(this.dgvInitialPositionCalibrationData, this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                    dgvInitialPositionCalibrationData_Graph();

                    // The Euler angles are used only for the console message below.
                    Vector3 eulerAngles = QuaternionUtilities.EulerAngles(rotation);
                    btnCameraRepositionTab_Refresh();
                    
                    txtCalibrationConsole_AppendText(string.Format("Camera reposition HFOV: {0:F4}", hfov),
                        string.Format("Camera reposition Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z),
                        string.Format("Camera reposition Rotation: {0:F4}    {1:F4}    {2:F4}", eulerAngles.X, eulerAngles.Y, eulerAngles.Z));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Removes the selected row's entry from all three lists at the same index, keeping them
        /// aligned. This relies on grid rows matching list order. The index is read from the grid
        /// before the grid is rebuilt.
        /// </summary>
        private void btnInitialPositionCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvInitialPositionCalibrationData.SelectedRows.Count > 0)
                {
                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.RemoveAt(dgvInitialPositionCalibrationData.SelectedRows[0].Index);
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.DataList.RemoveAt(dgvInitialPositionCalibrationData.SelectedRows[0].Index);
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.RemoveAt(dgvInitialPositionCalibrationData.SelectedRows[0].Index);

                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.Update();
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.Update();
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.Update();

                    // The entry check runs before the grid rebuild here, but after it in the add
                    // handler.
                    btnCameraRepositionTab_Refresh();

                    DataGridViewUtilities.Refresh(this.dgvInitialPositionCalibrationData, this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                    // Gives the grid selection and keyboard focus back after the rebuild, so
                    // Delete can be pressed again.
                    dgvInitialPositionCalibrationData.Select(); dgvInitialPositionCalibrationData.Focus();

                    dgvInitialPositionCalibrationData_Graph();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Copies the selected entry into the edit boxes. Zoom and focus are read from the position
        /// list's keys, rotation is shown as Euler angles, and all boxes are blanked when no row is
        /// selected.
        /// </summary>
        private void dgvInitialPositionCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvInitialPositionCalibrationData.SelectedRows.Count > 0)
                {
                    float zoom = (float)this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[dgvInitialPositionCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[dgvInitialPositionCalibrationData.SelectedRows[0].Index].Y;

                    Vector3 position = this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[dgvInitialPositionCalibrationData.SelectedRows[0].Index].Value;

                    Vector3 eulerAngles = QuaternionUtilities.EulerAngles(this.cameraCalibration.CalibrationData.CameraRepositionRotation.DataList[dgvInitialPositionCalibrationData.SelectedRows[0].Index].Value);

                    float hfov = this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList[dgvInitialPositionCalibrationData.SelectedRows[0].Index].Value;

                    txtInitialPositionCalibrationValueZoom.Text = zoom.ToFloatString();
                    txtInitialPositionCalibrationValueFocus.Text = focus.ToFloatString();

                    txtInitialPositionCalibrationValuePositionX.Text = position.X.ToFloatString();
                    txtInitialPositionCalibrationValuePositionY.Text = position.Y.ToFloatString();
                    txtInitialPositionCalibrationValuePositionZ.Text = position.Z.ToFloatString();

                    txtInitialPositionCalibrationValueRotationX.Text = eulerAngles.X.ToFloatString();
                    txtInitialPositionCalibrationValueRotationY.Text = eulerAngles.Y.ToFloatString();
                    txtInitialPositionCalibrationValueRotationZ.Text = eulerAngles.Z.ToFloatString();

                    txtInitialPositionCalibrationValueHFOV.Text = hfov.ToFloatString();
                }
                else
                {
                    txtInitialPositionCalibrationValueZoom.Text = string.Empty;
                    txtInitialPositionCalibrationValueFocus.Text = string.Empty;

                    txtInitialPositionCalibrationValuePositionX.Text = string.Empty;
                    txtInitialPositionCalibrationValuePositionY.Text = string.Empty;
                    txtInitialPositionCalibrationValuePositionZ.Text = string.Empty;

                    txtInitialPositionCalibrationValueRotationX.Text = string.Empty;
                    txtInitialPositionCalibrationValueRotationY.Text = string.Empty;
                    txtInitialPositionCalibrationValueRotationZ.Text = string.Empty;

                    txtInitialPositionCalibrationValueHFOV.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Applies the edit boxes to the stored entry. Any box that does not parse counts as 0.
        /// Zoom and focus are clamped to 0..1, HFOV to 0..360, and position is left unclamped. The
        /// boxes are rewritten with the cleaned values, and the three lists are replaced by one
        /// entry built from them. Callers passing a null sender (the arrow-key paths) skip the
        /// graph redraw. The Return key and the button pass a sender and redraw it.
        /// </summary>
        private void btnInitialPositionCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvInitialPositionCalibrationData.SelectedRows.Count > 0)
                {
                    float zoom; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValueZoom.Text, out zoom)) zoom = 0.0f;
                    float focus; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValueFocus.Text, out focus)) focus = 0.0f;
                    float positionX; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValuePositionX.Text, out positionX)) positionX = 0.0f;
                    float positionY; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValuePositionY.Text, out positionY)) positionY = 0.0f;
                    float positionZ; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValuePositionZ.Text, out positionZ)) positionZ = 0.0f;
                    float rotationX; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValueRotationX.Text, out rotationX)) rotationX = 0.0f;
                    float rotationY; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValueRotationY.Text, out rotationY)) rotationY = 0.0f;
                    float rotationZ; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValueRotationZ.Text, out rotationZ)) rotationZ = 0.0f;
                    float hfov; if (!StringUtilities.TryParseFloat(this.txtInitialPositionCalibrationValueHFOV.Text, out hfov)) hfov = 0.0f;

                    Vector3 position = new Vector3(positionX, positionY, positionZ);
                    // Rotation is converted to a quaternion and back, so the boxes show the angles
                    // as QuaternionUtilities.EulerAngles reports them rather than as typed.
                    Quaternion rotation = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);
                    Vector3 eulerAngles = QuaternionUtilities.EulerAngles(rotation);

                    // Clamp example: zoom 1.3 becomes 1, focus -0.2 becomes 0 and HFOV 400 becomes
                    // 360; rounding runs after clamping.
                    zoom = Math.Min(Math.Max(zoom, 0.0f), 1.0f);
                    focus = Math.Min(Math.Max(focus, 0.0f), 1.0f);
                    hfov = Math.Min(Math.Max(hfov, 0.0f), 360.0f);

                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    txtInitialPositionCalibrationValueZoom.Text = zoom.ToFloatString();
                    txtInitialPositionCalibrationValueFocus.Text = focus.ToFloatString();

                    txtInitialPositionCalibrationValuePositionX.Text = positionX.ToFloatString();
                    txtInitialPositionCalibrationValuePositionY.Text = positionY.ToFloatString();
                    txtInitialPositionCalibrationValuePositionZ.Text = positionZ.ToFloatString();

                    txtInitialPositionCalibrationValueRotationX.Text = eulerAngles.X.ToFloatString();
                    txtInitialPositionCalibrationValueRotationY.Text = eulerAngles.Y.ToFloatString();
                    txtInitialPositionCalibrationValueRotationZ.Text = eulerAngles.Z.ToFloatString();

                    txtInitialPositionCalibrationValueHFOV.Text = hfov.ToFloatString();

                    // As in the add handler, the three lists end with exactly one entry each,
                    // keyed by the edited zoom and focus.
                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Clear();
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.DataList.Clear();
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Clear();

                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, hfov));

                    this.cameraCalibration.CalibrationData.CameraRepositionPosition.Update();
                    this.cameraCalibration.CalibrationData.CameraRepositionRotation.Update();
                    this.cameraCalibration.CalibrationData.CameraRepositionHFOV.Update();

                    // The selected row index is saved before the grid rebuild clears the
                    // selection, then reapplied to the rebuilt rows.
                    int selectedRowIndex = dgvInitialPositionCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);

                    DataGridViewUtilities.Refresh(this.dgvInitialPositionCalibrationData, this.cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                    dgvInitialPositionCalibrationData.Rows[selectedRowIndex].Selected = true;

                    if (sender != null) dgvInitialPositionCalibrationData_Graph();

                    // Re-runs the entry check so the row colour and tab state follow the edited
                    // zoom and focus.
                    btnCameraRepositionTab_Refresh();

                    txtCalibrationConsole_AppendText(string.Format("Camera reposition HFOV: {0:F4}", hfov),
                        string.Format("Camera reposition Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z),
                        string.Format("Camera reposition Rotation: {0:F4}    {1:F4}    {2:F4}", eulerAngles.X, eulerAngles.Y, eulerAngles.Z));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Fills the nearest-point list with the tracking positions, numbered 01, 02, … from the
        /// counter captured by the lambda and advanced once per item. A lone "-" is added when
        /// there are none, so selecting index 0 stays valid.
        /// </summary>
        private void cbInitialPositionLayoutNearestPoint_Refresh()
        {
            try
            {
                int index = 1;

                this.cbInitialPositionLayoutNearestPoint.Items.Clear();
                if (this.cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                    this.cbInitialPositionLayoutNearestPoint.Items.Add("-");

                // ToArray runs the lambda once per position in order, which is what gives the
                // sequential numbers.
                this.cbInitialPositionLayoutNearestPoint.Items.AddRange(this.cameraCalibration.CalibrationData.TrackingPosition.Select(
                    t => string.Format("{0}    {1:F4}    {2:F4}    {3:F4}", (index++).ToString("D2"), t.X, t.Y, t.Z)).ToArray());
                this.cbInitialPositionLayoutNearestPoint.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Same fill as the nearest-point list, applied to the distant-point list from the same
        /// tracking positions.
        /// </summary>
        private void cbInitialPositionLayoutDistantPoint_Refresh()
        {
            try
            {
                int index = 1;

                this.cbInitialPositionLayoutDistantPoint.Items.Clear();
                if (this.cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                    this.cbInitialPositionLayoutDistantPoint.Items.Add("-");

                this.cbInitialPositionLayoutDistantPoint.Items.AddRange(this.cameraCalibration.CalibrationData.TrackingPosition.Select(
                    t => string.Format("{0}    {1:F4}    {2:F4}    {3:F4}", (index++).ToString("D2"), t.X, t.Y, t.Z)).ToArray());
                this.cbInitialPositionLayoutDistantPoint.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Up and Down step the focused position box by zoomFocusTickSpread and apply it at once;
        /// text that does not parse counts as 0 before the step. The update runs with a null
        /// sender, so the graph is not redrawn on each step. Return applies the boxes with the
        /// button as sender, which redraws the graph, and suppresses the key so the box does not
        /// beep or take a newline.
        /// </summary>
        private void txtInitialPositionCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox tb = (TextBox)sender;

                    if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
                    {
                        // Up and Down are left unhandled, so the box's default key processing
                        // still runs after the value is stepped.
                        e.Handled = false;
                        float v;
                        if (!StringUtilities.TryParseFloat(tb.Text, out v)) v = 0.0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            v += zoomFocusTickSpread;
                        }
                        else
                        {
                            v -= zoomFocusTickSpread;
                        }
                        tb.Text = v.ToFloatString();
                        this.btnInitialPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        this.btnInitialPositionCalibrationValueUpdate_Click(this.btnInitialPositionCalibrationValueUpdate, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Same behaviour as the position key handler, but rotation boxes step by
        /// zoomFocusProximateDelta instead of zoomFocusTickSpread.
        /// </summary>
        private void txtInitialPositionCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox tb = (TextBox)sender;

                    if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
                    {
                        e.Handled = false;
                        float v;
                        if (!StringUtilities.TryParseFloat(tb.Text, out v)) v = 0.0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            v += zoomFocusProximateDelta;
                        }
                        else
                        {
                            v -= zoomFocusProximateDelta;
                        }
                        tb.Text = v.ToFloatString();
                        this.btnInitialPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        this.btnInitialPositionCalibrationValueUpdate_Click(this.btnInitialPositionCalibrationValueUpdate, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Delete in the grid runs the delete handler for the selected row, and the key is
        /// suppressed so it goes no further.
        /// </summary>
        private void dgvInitialPositionCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnInitialPositionCalibrationDataDelete_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Checks the stored reposition entry and sets the tab's state. Only the first entry is
        /// checked. It passes only when its zoom key is 0 or less and its focus key is 1 or more.
        /// Tab Tag is null with no data, true when the entry passes and false when it was flagged.
        /// </summary>
        private void btnCameraRepositionTab_Refresh()
        {
            try
            {
                int failed = 0;
                if (this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Count > 0)
                {
                    double x = this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].X;
                    double y = this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].Y;

                    // Example: zoom 0 and focus 1 passes; zoom 0.1 or focus 0.9 fails. A failing
                    // entry's row gets Tag true and the red colours, and the failure is counted.
                    if ((x > 0.0) || (y < 1.0))
                    {
                        this.dgvInitialPositionCalibrationData.Rows[0].Tag = true;
                        DataGridViewUtilities.SetForeColor(this.dgvInitialPositionCalibrationData.Rows[0], this.red700Color, this.red300Color);
                        failed++;
                    }
                }

                if (this.cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Count == 0)
                {
                    this.btnCameraRepositionTab.Tag = null;

                }
                else if (failed == 0)
                {
                    this.btnCameraRepositionTab.Tag = true;
                }
                else
                {
                    this.btnCameraRepositionTab.Tag = false;
                }

                // Both controls are invalidated so they repaint with the new row colour and tab
                // Tag.
                dgvInitialPositionCalibrationData.Invalidate();

                btnCameraRepositionTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        #endregion
    }
}
