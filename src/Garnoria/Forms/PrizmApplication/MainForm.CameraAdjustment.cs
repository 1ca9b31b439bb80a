/*
 * Drives the camera adjustment calibration tab, where samples keyed by a rounded zoom and focus
 * pair are added, edited, copied, deleted, cleared, sorted and displayed. Samples live in three
 * parallel lists on cameraCalibration.CalibrationData, one each for position, rotation and
 * horizontal field of view. Every handler changes all three at the same index, so grid row i
 * (built from the HFOV list) also names entry i of the other two. After a change, all three Update
 * calls run before the grid is rebuilt, the graph redrawn and the tab refreshed. Exceptions are
 * caught and written to the calibration console.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Numerics;

using Garnoria;
using Garnoria.Data;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Applies the mode chosen in the combo box to all three sample sets, then reruns Update on
        /// each so they use the new mode. The mode comes from casting SelectedIndex, so the combo
        /// items must be in the same order as the BiaxialDataInterpolationMode members; index 0
        /// becomes the member with value 0. With nothing selected, the index is -1, and the cast
        /// gives a value that no named member has.
        /// </summary>
        private void btnCameraAdjustmentInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.CameraAdjustmentPosition.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraAdjustmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraAdjustmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraAdjustmentInterpolationMode.SelectedIndex;

                cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                // The grid rows are rebuilt from the HFOV list only, one "zoom focus value" line
                // per sample with four decimals each, so row order always mirrors list order.
                DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                dgvCameraAdjustmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText(String.Format("Camera adjustment Interpolation mode: {0:F4}", cbCameraAdjustmentInterpolationMode.SelectedItem));
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Selects fixed entries in the chart type and axes combo boxes, then redraws the chart
        /// before switching to the charts tab, so the tab opens on the freshly drawn chart.
        /// </summary>
        private void btnCameraAdjustmentInterpolationChart_Click(object sender, EventArgs e)
        {
            cbCalibrationChartsType.SelectedIndex = 40;
            cbCalibrationChartsAxes.SelectedIndex = 4;
            this.btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            this.btnCalibrationChartsTab_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Adds a sample at the current encoder zoom and focus, with its values interpolated from
        /// the samples already stored, so a new point starts from the current surface rather than
        /// from zero.
        /// </summary>
        private void btnCameraAdjustmentCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            try
            {
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;

                // Rounding here means the stored key matches what the grid and later edits produce
                // through the same rounding.
                zoom = zoomFocusRound(zoom);
                focus = zoomFocusRound(focus);

                Vector3 position;
                Quaternion rotation;

                // The position count also guards the rotation call, which relies on the two lists
                // being the same length. When they are empty, the new sample is neutral: no offset
                // and no rotation.
                if (cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count > 0)
                {
                    position = cameraCalibration.CalibrationData.CameraAdjustmentPosition.Interpolate(zoom, focus);
                    rotation = cameraCalibration.CalibrationData.CameraAdjustmentRotation.Interpolate(zoom, focus);
                }
                else
                {
                    position = Vector3.Zero;
                    rotation = Quaternion.Identity;
                }

                float fovH;

                // HFOV is guarded by its own count and falls back to 0 when there are no samples
                // yet.
                if (cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Count > 0)
                {
                    fovH = cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Interpolate(zoom, focus);
                }
                else
                {
                    fovH = 0f;
                }

                // The sample is appended to the end of each list even if a sample with the same
                // zoom and focus already exists, so duplicates can appear until one is deleted.
                // Appending to all three keeps their indices aligned.
                cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, fovH));

                cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                dgvCameraAdjustmentCalibrationData_Graph();

                // The Euler conversion is used only to make the console message readable; the
                // quaternion itself is what is stored.
                Vector3 rotationEuler = QuaternionUtilities.EulerAngles(rotation);

                btnCameraAdjustmentTab_Refresh();

                txtCalibrationConsole_AppendText(String.Format("Camera adjustment HFOV: {0:F4}", fovH), String.Format("Camera adjustment Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), String.Format("Camera adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationEuler.X, rotationEuler.Y, rotationEuler.Z));
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Works like the interpolate handler, except that the new sample's values come from
        /// Extrapolate on each set. The same empty-list fallbacks apply: zero position, identity
        /// rotation and 0 HFOV.
        /// </summary>
        private void btnCameraAdjustmentCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            try
            {
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;

                zoom = zoomFocusRound(zoom);
                focus = zoomFocusRound(focus);

                Vector3 position;
                Quaternion rotation;

                if (cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count > 0)
                {
                    position = cameraCalibration.CalibrationData.CameraAdjustmentPosition.Extrapolate(zoom, focus);
                    rotation = cameraCalibration.CalibrationData.CameraAdjustmentRotation.Extrapolate(zoom, focus);
                }
                else
                {
                    position = Vector3.Zero;
                    rotation = Quaternion.Identity;
                }

                float fovH;
                // HFOV has its own emptiness check, separate from the position check that also
                // covers rotation.
                if (cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Count > 0)
                {
                    fovH = cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Extrapolate(zoom, focus);
                }
                else
                {
                    fovH = 0f;
                }

                cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, fovH));

                cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                dgvCameraAdjustmentCalibrationData_Graph();

                Vector3 rotationEuler = QuaternionUtilities.EulerAngles(rotation);

                btnCameraAdjustmentTab_Refresh();

                txtCalibrationConsole_AppendText(String.Format("Camera adjustment HFOV: {0:F4}", fovH), String.Format("Camera adjustment Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), String.Format("Camera adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationEuler.X, rotationEuler.Y, rotationEuler.Z));
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Removes the selected sample from all three lists at the grid row's index. The grid is
        /// not rebuilt until after the three RemoveAt calls, so SelectedRows[0].Index stays the
        /// same for each. For example, removing row 2 drops entry 2 from position, rotation and
        /// HFOV alike. With no row selected, nothing happens.
        /// </summary>
        private void btnCameraAdjustmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.RemoveAt(dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList.RemoveAt(dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.RemoveAt(dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index);

                    cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                    btnCameraAdjustmentTab_Refresh();

                    DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                    // Focus goes back to the grid so that pressing Delete again keeps removing
                    // rows, through the grid's KeyDown handler.
                    dgvCameraAdjustmentCalibrationData.Select();
                    dgvCameraAdjustmentCalibrationData.Focus();

                    dgvCameraAdjustmentCalibrationData_Graph();
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Empties all three sample sets together, so none is left holding samples that the others
        /// lack, then refreshes the views as after any edit.
        /// </summary>
        private void btnCameraAdjustmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Clear();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList.Clear();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Clear();

                cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                btnCameraAdjustmentTab_Refresh();

                DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                dgvCameraAdjustmentCalibrationData.Select();
                dgvCameraAdjustmentCalibrationData.Focus();

                dgvCameraAdjustmentCalibrationData_Graph();
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Copies the selected sample into the edit boxes, or blanks them when no row is selected.
        /// Rotation is stored as a quaternion but shown as Euler angles, and the update handler
        /// converts those angles back. Zoom and focus are read from the position list only, which
        /// assumes all three lists hold the same keys at each index.
        /// </summary>
        private void dgvCameraAdjustmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    float zoom = (float)cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Y;
                    Vector3 position = cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Value;
                    Vector3 rotation = QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Value);
                    float fovH = cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Value;

                    txtCameraAdjustmentCalibrationValueZoom.Text = SingleUtilities.ToFloatString(zoom);
                    txtCameraAdjustmentCalibrationValueFocus.Text = SingleUtilities.ToFloatString(focus);
                    txtCameraAdjustmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(position.X);
                    txtCameraAdjustmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(position.Y);
                    txtCameraAdjustmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(position.Z);
                    txtCameraAdjustmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(rotation.X);
                    txtCameraAdjustmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(rotation.Y);
                    txtCameraAdjustmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(rotation.Z);
                    txtCameraAdjustmentCalibrationValueHFOV.Text = SingleUtilities.ToFloatString(fovH);
                }
                else
                {
                    txtCameraAdjustmentCalibrationValueZoom.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValueFocus.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValuePositionX.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValuePositionY.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValuePositionZ.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValueRotationX.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValueRotationY.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValueRotationZ.Text = string.Empty;
                    txtCameraAdjustmentCalibrationValueHFOV.Text = string.Empty;
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Sorts all three sets by Y, then by X. Because samples are built with zoom as X and focus
        /// as Y, this orders them by focus first, then by zoom. For example, (0.5, 0.2), (0.1,
        /// 0.8), (0.3, 0.2) become (0.3, 0.2), (0.5, 0.2), (0.1, 0.8). Alignment survives only if
        /// each list orders samples with equal keys the same way.
        /// </summary>
        private void dgvCameraAdjustmentCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.CameraAdjustmentPosition.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.OrderByYThenByX();

                cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                dgvCameraAdjustmentCalibrationData_Graph();

                btnCameraAdjustmentTab_Refresh();
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Duplicates the selected sample and appends the copy to the end of each list, keyed by
        /// the re-rounded zoom and focus. The copy can then be edited while the original stays
        /// unchanged.
        /// </summary>
        private void btnCameraAdjustmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    float zoom = (float)cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].X;
                    float focus = (float)cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Y;

                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    Vector3 position = cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Value;
                    Quaternion rotation = cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Value;
                    float fovH = cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index].Value;

                    cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Add(new BiaxialData<Vector3>(zoom, focus, position));
                    cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList.Add(new BiaxialData<Quaternion>(zoom, focus, rotation));
                    cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Add(new BiaxialData<float>(zoom, focus, fovH));

                    cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                    DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                    dgvCameraAdjustmentCalibrationData_Graph();

                    Vector3 rotationEuler = QuaternionUtilities.EulerAngles(rotation);

                    btnCameraAdjustmentTab_Refresh();

                    txtCalibrationConsole_AppendText(String.Format("Camera adjustment HFOV: {0:F4}", fovH), String.Format("Camera adjustment Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), String.Format("Camera adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationEuler.X, rotationEuler.Y, rotationEuler.Z));
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Writes the edit boxes back into the selected sample of all three lists. Any box that
        /// fails to parse counts as 0.
        /// </summary>
        private void btnCameraAdjustmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValueZoom.Text, out var zoom))
                    {
                        zoom = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValueFocus.Text, out var focus))
                    {
                        focus = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValuePositionX.Text, out var positionX))
                    {
                        positionX = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValuePositionY.Text, out var positionY))
                    {
                        positionY = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValuePositionZ.Text, out var positionZ))
                    {
                        positionZ = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValueRotationX.Text, out var rotationX))
                    {
                        rotationX = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValueRotationY.Text, out var rotationY))
                    {
                        rotationY = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValueRotationZ.Text, out var rotationZ))
                    {
                        rotationZ = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtCameraAdjustmentCalibrationValueHFOV.Text, out var fovH))
                    {
                        fovH = 0;
                    }

                    var position = new Vector3(positionX, positionY, positionZ);
                    // The Euler angles are turned into a quaternion and back again. The boxes then
                    // show the angles that the stored quaternion really yields, which can differ
                    // from what was typed when several angle sets give the same rotation.
                    var rotation = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);

                    var rotationEuler = QuaternionUtilities.EulerAngles(rotation);

                    // Zoom and focus are clamped to 0 to 1 and HFOV to -360 to 360 before
                    // rounding. For example, a typed zoom of 1.3 becomes 1.0 and an HFOV of 400
                    // becomes 360. Position and rotation are not clamped.
                    zoom = Math.Min(Math.Max(zoom, 0.000f), 1.000f);
                    focus = Math.Min(Math.Max(focus, 0.000f), 1.000f);
                    fovH = Math.Min(Math.Max(fovH, -360f), 360f);

                    zoom = zoomFocusRound(zoom);
                    focus = zoomFocusRound(focus);

                    // The boxes are rewritten with the clamped and rounded values, so the user
                    // sees exactly what gets stored.
                    txtCameraAdjustmentCalibrationValueZoom.Text = SingleUtilities.ToFloatString(zoom);
                    txtCameraAdjustmentCalibrationValueFocus.Text = SingleUtilities.ToFloatString(focus);
                    txtCameraAdjustmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(positionX);
                    txtCameraAdjustmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(positionY);
                    txtCameraAdjustmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(positionZ);
                    txtCameraAdjustmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(rotationEuler.X);
                    txtCameraAdjustmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(rotationEuler.Y);
                    txtCameraAdjustmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(rotationEuler.Z);
                    txtCameraAdjustmentCalibrationValueHFOV.Text = SingleUtilities.ToFloatString(fovH);

                    // Each entry is replaced at the same index in all three lists, rather than
                    // appended, so the row keeps its place and the lists stay aligned.
                    cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index] = new BiaxialData<Vector3>(zoom, focus, position);
                    cameraCalibration.CalibrationData.CameraAdjustmentRotation.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index] = new BiaxialData<Quaternion>(zoom, focus, rotation);
                    cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList[dgvCameraAdjustmentCalibrationData.SelectedRows[0].Index] = new BiaxialData<float>(zoom, focus, fovH);

                    cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();

                    // The selected row is remembered before the grid is rebuilt, because Refresh
                    // replaces the rows and would lose the selection. Reselecting it afterwards
                    // keeps the user on the edited sample. That reselection can also fire
                    // SelectionChanged, which refills the boxes from the stored values.
                    var selectedRowIndex = dgvCameraAdjustmentCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);

                    DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

                    dgvCameraAdjustmentCalibrationData.Rows[selectedRowIndex].Selected = true;

                    // The graph is redrawn only when there is a sender. The arrow-key nudge
                    // handlers pass null, so repeated Up or Down presses skip the redraw, while
                    // the button and the Return key still redraw.
                    if (sender != null)
                    {
                        dgvCameraAdjustmentCalibrationData_Graph();
                    }

                    btnCameraAdjustmentTab_Refresh();

                    txtCalibrationConsole_AppendText(String.Format("Camera adjustment HFOV: {0:F4}", fovH), String.Format("Camera adjustment Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z), String.Format("Camera adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationEuler.X, rotationEuler.Y, rotationEuler.Z));
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// In the position boxes, Up and Down change the focused value by zoomFocusTickSpread and
        /// save it at once. For example, 1.5 with Up becomes 1.5 plus that step. Unparsable text
        /// counts as 0 before the step is applied.
        /// </summary>
        private void txtCameraAdjustmentCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox Sender = (TextBox)sender;
                        // Handled stays false, so the key still gets the text box's default
                        // processing after the value is changed.
                        e.Handled = false;

                        if (!StringUtilities.TryParseFloat(Sender.Text, out var data))
                        {
                            data = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            data += zoomFocusTickSpread;
                        }
                        else
                        {
                            data -= zoomFocusTickSpread;
                        }

                        Sender.Text = SingleUtilities.ToFloatString(data);

                        this.btnCameraAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }
                }

                // Return is checked outside the TextBox test, so it commits the edit whatever
                // control raised the event. Passing the button as sender makes the commit also
                // redraw the graph. SuppressKeyPress keeps the key from reaching the box as input.
                if (e.KeyCode == Keys.Return)
                {
                    this.btnCameraAdjustmentCalibrationValueUpdate_Click(this.btnCameraAdjustmentCalibrationValueUpdate, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Like the position handler, but each Up or Down press moves the angle by
        /// zoomFocusProximateDelta. Here, Return is honoured only when the sender is a TextBox.
        /// Every nudge goes through the Euler round-trip in the update handler, so the box can show
        /// a normalized angle afterwards.
        /// </summary>
        private void txtCameraAdjustmentCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is System.Windows.Forms.TextBox)
                {
                    if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
                    {
                        System.Windows.Forms.TextBox Sender = (System.Windows.Forms.TextBox)sender;
                        e.Handled = false;

                        if (!StringUtilities.TryParseFloat(Sender.Text, out var data))
                        {
                            data = 0;
                        }

                        if (e.KeyCode == System.Windows.Forms.Keys.Up)
                        {
                            data = data + zoomFocusProximateDelta;
                        }
                        else
                        {
                            data = data - zoomFocusProximateDelta;
                        }

                        Sender.Text = SingleUtilities.ToFloatString(data);

                        this.btnCameraAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == System.Windows.Forms.Keys.Return)
                    {
                        this.btnCameraAdjustmentCalibrationValueUpdate_Click(this.btnCameraAdjustmentCalibrationValueUpdate, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
        /// <summary>
        /// Makes the Delete key in the grid act like the delete button. Handling and suppressing
        /// the key stops the grid from also running its own delete-key behaviour on the same press.
        /// </summary>
        private void dgvCameraAdjustmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    this.btnCameraAdjustmentCalibrationDataDelete_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception excep)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(excep);
            }
        }
    }
}
