/*
 * Edits a table of camera alignment calibration samples. Each sample is three entries at the same
 * index in three parallel lists: a position vector, a rotation quaternion and an HFOV float, each
 * keyed by a zoom value X and a focus value Y. Every edit (delete, clear, copy, update, sort) acts
 * on all three lists at that index, calls Update on each list, rebuilds the grid from the HFOV
 * list, redraws the zoom/focus scatter graph and recomputes the tab status that flags samples
 * lying too close together. A grid row is tied to its entries only by its index, so the three
 * lists must keep equal length and order. Key handlers on the value text boxes route Return and
 * arrow keys into the update handlers, and every handler catches exceptions and writes them to the
 * calibration console.
 */
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.UWP;
using Garnoria.Net.JSON;
using Garnoria.Utilities;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Removes the selected sample from all three lists, then recomputes the tab status,
        /// rebuilds the grid and redraws the graph. It is also reached from the grid's Delete key
        /// handler with a null sender. With no row selected it does nothing.
        /// </summary>
        private void btnCameraAlignmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The grid is not rebuilt until after the three removals, so
                    // SelectedRows[0].Index returns the same index for each call and removes the
                    // matching entry from every list.
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.RemoveAt(dgvCameraAlignmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList.RemoveAt(dgvCameraAlignmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.RemoveAt(dgvCameraAlignmentCalibrationData.SelectedRows[0].Index);
                    // Update is called on each list after its contents change so that whatever the
                    // list derives from its data follows the new contents. Every edit in this file
                    // does the same.
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                    btnCameraAlignmentTab_Refresh();
                    // Each grid row is rebuilt from the HFOV list as zoom, focus and HFOV at four
                    // decimals, separated by four spaces. The position and rotation lists are not
                    // shown in the grid, so they are reached only through the shared row index.
                    DataGridViewUtilities.Refresh(dgvCameraAlignmentCalibrationData, cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                    // Moves keyboard focus back to the grid after a button click, so a following
                    // Delete key press reaches the grid's key handler.
                    dgvCameraAlignmentCalibrationData.Select();
                    dgvCameraAlignmentCalibrationData.Focus();
                    dgvCameraAlignmentCalibrationData_Graph();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Empties all three lists. The tab status then becomes null because the list count is
        /// zero, the grid becomes empty, and the graph shows only the reference points.
        /// </summary>
        private void btnCameraAlignmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                // The lists are cleared unconditionally, so this works with or without a selected
                // row.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Clear();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList.Clear();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Clear();
                cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                btnCameraAlignmentTab_Refresh();
                DataGridViewUtilities.Refresh(dgvCameraAlignmentCalibrationData, cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraAlignmentCalibrationData.Select();
                dgvCameraAlignmentCalibrationData.Focus();
                dgvCameraAlignmentCalibrationData_Graph();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Fills the value text boxes from the selected sample, or blanks them when nothing is
        /// selected. These boxes are the input that the update handler later parses back.
        /// </summary>
        private void dgvCameraAlignmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // Zoom and focus are taken from the position list only. The rotation and HFOV
                    // entries at the same index are assumed to carry the same X and Y, which every
                    // edit in this file preserves.
                    float zoomValue = (float)cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].X;
                    float focusValue = (float)cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Y;
                    Vector3 positionValue = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    // The stored quaternion is converted to Euler angles for display, and the
                    // update handler converts the edited angles back with
                    // QuaternionUtilities.Euler.
                    Vector3 rotationValue = QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Value);
                    float hfovValue = cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    txtCameraAlignmentCalibrationValueZoom.Text = SingleUtilities.ToFloatString(zoomValue);
                    txtCameraAlignmentCalibrationValueFocus.Text = SingleUtilities.ToFloatString(focusValue);
                    txtCameraAlignmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(positionValue.X);
                    txtCameraAlignmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(positionValue.Y);
                    txtCameraAlignmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(positionValue.Z);
                    txtCameraAlignmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(rotationValue.X);
                    txtCameraAlignmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(rotationValue.Y);
                    txtCameraAlignmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(rotationValue.Z);
                    txtCameraAlignmentCalibrationValueHFOV.Text = SingleUtilities.ToFloatString(hfovValue);
                }
                else
                {
                    // With no selection all nine boxes are cleared. An update attempt is then
                    // blocked by its own selection check.
                    txtCameraAlignmentCalibrationValueZoom.Text = string.Empty;
                    txtCameraAlignmentCalibrationValueFocus.Text = string.Empty;
                    txtCameraAlignmentCalibrationValuePositionX.Text = string.Empty;
                    txtCameraAlignmentCalibrationValuePositionY.Text = string.Empty;
                    txtCameraAlignmentCalibrationValuePositionZ.Text = string.Empty;
                    txtCameraAlignmentCalibrationValueRotationX.Text = string.Empty;
                    txtCameraAlignmentCalibrationValueRotationY.Text = string.Empty;
                    txtCameraAlignmentCalibrationValueRotationZ.Text = string.Empty;
                    txtCameraAlignmentCalibrationValueHFOV.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Sorts all three lists by focus, then by zoom, using the same key. Entries sharing an
        /// index therefore stay together, as long as each list applies the same order to equal
        /// keys.
        /// </summary>
        private void dgvCameraAlignmentCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Because all three lists have the same X/Y keys at every index, sorting each by Y
                // then X gives one shared order. The grid is then rebuilt so row indices match the
                // new order.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.OrderByYThenByX();
                cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                DataGridViewUtilities.Refresh(dgvCameraAlignmentCalibrationData, cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraAlignmentCalibrationData_Graph();
                btnCameraAlignmentTab_Refresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Duplicates the selected sample by appending a new entry to the end of each list. Zoom
        /// and focus are passed through zoomFocusRound, while position, rotation and HFOV are
        /// copied as they are.
        /// </summary>
        private void btnCameraAlignmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    float zoomValue = (float)cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].X;
                    float focusValue = (float)cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Y;
                    // The copy is rounded, but the original entry keeps its unrounded zoom and
                    // focus. The two can therefore differ slightly, and the tab refresh may flag
                    // them as lying too close together.
                    zoomValue = zoomFocusRound(zoomValue);
                    focusValue = zoomFocusRound(focusValue);
                    Vector3 positionValue = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    Quaternion rotationValue = cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    float hfovValue = cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    // All three appends use the same zoomValue and focusValue, so the new entries
                    // share one X/Y key and land at the same last index.
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Add(new BiaxialData<Vector3>(zoomValue, focusValue, positionValue));
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList.Add(new BiaxialData<Quaternion>(zoomValue, focusValue, rotationValue));
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Add(new BiaxialData<float>(zoomValue, focusValue, hfovValue));
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                    DataGridViewUtilities.Refresh(dgvCameraAlignmentCalibrationData, cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                    dgvCameraAlignmentCalibrationData_Graph();
                    // The rotation is logged as Euler angles, to match how the text boxes show it.
                    Vector3 rotationValueEulerAngles = QuaternionUtilities.EulerAngles(rotationValue);
                    btnCameraAlignmentTab_Refresh();
                    txtCalibrationConsole_AppendText(string.Format("Camera alignment HFOV: {0:F4}", hfovValue), string.Format("Camera alignment Position: {0:F4}    {1:F4}    {2:F4}", positionValue.X, positionValue.Y, positionValue.Z), string.Format("Camera alignment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationValueEulerAngles.X, rotationValueEulerAngles.Y, rotationValueEulerAngles.Z));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Writes the text box values back into the selected sample. It parses every box, replacing
        /// an unparseable entry with 0, clamps and rounds the values, rewrites the boxes with what
        /// will actually be stored, replaces the entries at the selected index in all three lists
        /// and refreshes the grid while keeping the selection. A null sender skips the graph
        /// redraw, which the arrow-key nudges rely on.
        /// </summary>
        private void btnCameraAlignmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCameraAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // Each failed parse falls back to 0 instead of aborting, so an empty or
                    // garbled box writes 0 for that component.
                    float zoomValue;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValueZoom.Text, out zoomValue))
                    {
                        zoomValue = 0.0f;
                    }
                    float focusValue;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValueFocus.Text, out focusValue))
                    {
                        focusValue = 0.0f;
                    }
                    float positionX;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValuePositionX.Text, out positionX))
                    {
                        positionX = 0.0f;
                    }
                    float positionY;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValuePositionY.Text, out positionY))
                    {
                        positionY = 0.0f;
                    }
                    float positionZ;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValuePositionZ.Text, out positionZ))
                    {
                        positionZ = 0.0f;
                    }
                    float rotationX;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValueRotationX.Text, out rotationX))
                    {
                        rotationX = 0.0f;
                    }
                    float rotationY;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValueRotationY.Text, out rotationY))
                    {
                        rotationY = 0.0f;
                    }
                    float rotationZ;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValueRotationZ.Text, out rotationZ))
                    {
                        rotationZ = 0.0f;
                    }
                    float hfovValue;
                    if (!StringUtilities.TryParseFloat(txtCameraAlignmentCalibrationValueHFOV.Text, out hfovValue))
                    {
                        hfovValue = 0.0f;
                    }
                    // The rotation is rebuilt from the three edited Euler angles and then turned
                    // back into angles, so the boxes show the angles of the quaternion that is
                    // actually stored.
                    Vector3 positionValue = new Vector3(positionX, positionY, positionZ);
                    Quaternion rotationValue = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);
                    Vector3 rotationValueEulerAngles = QuaternionUtilities.EulerAngles(rotationValue);
                    // Zoom and focus are clamped to 0..1, the same range the graph axes span. For
                    // example, a zoom of 1.3 becomes 1.0 and a focus of -0.2 becomes 0.0, and both
                    // are then rounded by zoomFocusRound. HFOV is only clamped to -360..360, and
                    // position is not clamped at all.
                    zoomValue = Math.Min(Math.Max(zoomValue, 0.0f), 1.0f);
                    focusValue = Math.Min(Math.Max(focusValue, 0.0f), 1.0f);
                    hfovValue = Math.Min(Math.Max(hfovValue, -360.0f), 360.0f);
                    zoomValue = zoomFocusRound(zoomValue);
                    focusValue = zoomFocusRound(focusValue);
                    // The boxes are rewritten after clamping and rounding, so the user sees the
                    // values actually stored and not what was typed.
                    txtCameraAlignmentCalibrationValueZoom.Text = SingleUtilities.ToFloatString(zoomValue);
                    txtCameraAlignmentCalibrationValueFocus.Text = SingleUtilities.ToFloatString(focusValue);
                    txtCameraAlignmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(positionX);
                    txtCameraAlignmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(positionY);
                    txtCameraAlignmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(positionZ);
                    txtCameraAlignmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(rotationValueEulerAngles.X);
                    txtCameraAlignmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(rotationValueEulerAngles.Y);
                    txtCameraAlignmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(rotationValueEulerAngles.Z);
                    txtCameraAlignmentCalibrationValueHFOV.Text = SingleUtilities.ToFloatString(hfovValue);
                    // The entry at the selected index is replaced, not re-sorted. An edited zoom
                    // or focus keeps its row position until the grid is double-clicked.
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index] =
                        new BiaxialData<Vector3>(zoomValue, focusValue, positionValue);
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index] =
                        new BiaxialData<Quaternion>(zoomValue, focusValue, rotationValue);
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[dgvCameraAlignmentCalibrationData.SelectedRows[0].Index] =
                        new BiaxialData<float>(zoomValue, focusValue, hfovValue);
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                    // The selected row index is read before the grid is rebuilt and is then
                    // selected again. Without this the refresh would lose the selection, and the
                    // next arrow-key nudge or update would have no row to act on.
                    int indexFirstSelectedRow = dgvCameraAlignmentCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    DataGridViewUtilities.Refresh(dgvCameraAlignmentCalibrationData, cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                    dgvCameraAlignmentCalibrationData.Rows[indexFirstSelectedRow].Selected = true;
                    // A null sender comes from the arrow-key handlers. It skips the graph redraw
                    // during rapid nudges, while Return passes the button and redraws.
                    if (sender != null)
                    {
                        dgvCameraAlignmentCalibrationData_Graph();
                    }
                    btnCameraAlignmentTab_Refresh();
                    txtCalibrationConsole_AppendText(string.Format("Camera alignment HFOV: {0:F4}", hfovValue), string.Format("Camera alignment Position: {0:F4}    {1:F4}    {2:F4}", positionValue.X, positionValue.Y, positionValue.Z), string.Format("Camera alignment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationValueEulerAngles.X, rotationValueEulerAngles.Y, rotationValueEulerAngles.Z));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Handles key presses in the position value boxes. Up or Down adds or subtracts
        /// zoomFocusTickSpread to the number in the focused box and applies it immediately. Return
        /// applies the boxes and redraws the graph.
        /// </summary>
        private void txtCameraAlignmentCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    // An unparseable box counts as 0 before the step is applied. For example, with
                    // an empty box and a step of s, Up writes s.
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox textBox = (TextBox)sender;
                        // The arrow key is left unhandled, so the TextBox still gets it after the
                        // value has changed.
                        e.Handled = false;
                        float value;
                        if (!StringUtilities.TryParseFloat(textBox.Text, out value))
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
                        textBox.Text = SingleUtilities.ToFloatString(value);
                        // Passes a null sender, so the update writes the new value but does not
                        // redraw the graph.
                        btnCameraAlignmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }
                    // The Return path passes the update button as sender so the graph is redrawn.
                    // It also marks the key handled and suppresses it, so the TextBox does not
                    // process the key itself.
                    if (e.KeyCode == Keys.Return)
                    {
                        btnCameraAlignmentCalibrationValueUpdate_Click(btnCameraAlignmentCalibrationValueUpdate, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Works the same way as the position key handler, except that Up and Down step by
        /// zoomFocusProximateDelta. This is the same value the tab refresh uses as its closeness
        /// threshold.
        /// </summary>
        private void txtCameraAlignmentCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox textBox = (TextBox)sender;
                        e.Handled = false;
                        float value;
                        if (!StringUtilities.TryParseFloat(textBox.Text, out value))
                        {
                            value = 0.0f;
                        }
                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusProximateDelta;
                        }
                        else
                        {
                            value -= zoomFocusProximateDelta;
                        }
                        textBox.Text = SingleUtilities.ToFloatString(value);
                        btnCameraAlignmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnCameraAlignmentCalibrationValueUpdate_Click(btnCameraAlignmentCalibrationValueUpdate, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Return in the RGB colour box applies it through btnCameraAlignmentRGBColorUpdate_Click
        /// with a null sender, and the key is marked handled and suppressed.
        /// </summary>
        private void txtCameraAlignmentRGBColorManual_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnCameraAlignmentRGBColorUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Return in the HSV spread box applies it through btnCameraAlignmentHSVSpreadUpdate_Click
        /// with a null sender, and the key is suppressed.
        /// </summary>
        private void txtCameraAlignmentHSVSpreadManual_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnCameraAlignmentHSVSpreadUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Return in the search area box applies it through
        /// btnCameraAlignmentSearchAreaUpdate_Click with a null sender, and the key is suppressed.
        /// </summary>
        private void txtCameraAlignmentSearchArea_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnCameraAlignmentSearchAreaUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// The Delete key on the grid is routed to the same removal as the delete button, so all
        /// three lists lose the entry at the selected index together.
        /// </summary>
        private void dgvCameraAlignmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The key is marked handled and suppressed after the removal has run through this
                // form's own handler.
                if (e.KeyCode == Keys.Delete)
                {
                    btnCameraAlignmentCalibrationDataDelete_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }

        /// <summary>
        /// Flags samples whose zoom/focus keys lie too close to another sample and sets the tab's
        /// status tag. The tag is null when there are no samples, true when no sample is flagged,
        /// and false when at least one is. Grid rows are addressed by list index, so the grid must
        /// have at least as many rows as the position list.
        /// </summary>
        private void btnCameraAlignmentTab_Refresh()
        {
            try
            {
                int count = 0;
                // Every sample is compared with the whole list, so the cost grows with the square
                // of the sample count.
                for (int i = 0; i < cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count; i++)
                {
                    double positionX = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[i].X;
                    double positionY = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList[i].Y;

                    // Closeness is the Manhattan distance in zoom/focus, compared strictly with
                    // zoomFocusProximateDelta. The sample always matches itself with distance 0,
                    // so a count above 1 means at least one other sample is near. For example,
                    // with a delta of 0.01, samples at (0.500, 0.500) and (0.504, 0.503) are 0.007
                    // apart, so both are flagged.
                    int countRange = cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count(t => Math.Abs(t.X - positionX) + Math.Abs(t.Y - positionY) < zoomFocusProximateDelta);

                    // Only flagged rows are written here. Rows that are not flagged are not reset,
                    // so their Tag and colours stay as the grid last set them.
                    if (countRange > 1)
                    {
                        dgvCameraAlignmentCalibrationData.Rows[i].Tag = true;
                        DataGridViewUtilities.SetForeColor(dgvCameraAlignmentCalibrationData.Rows[i], red700Color, red300Color);
                        count++;
                    }
                }
                // The empty case is checked first because a count of 0 would otherwise read as
                // fully valid.
                if (cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count == 0)
                {
                    btnCameraAlignmentTab.Tag = null;
                }
                else if (count == 0)
                {
                    btnCameraAlignmentTab.Tag = true;
                }
                else
                {
                    btnCameraAlignmentTab.Tag = false;
                }
                dgvCameraAlignmentCalibrationData.Invalidate();
                btnCameraAlignmentTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
        /// <summary>
        /// Draws the zoom/focus scatter plot into a new bitmap the size of the picture box. The
        /// plot area runs from x = 32 to width - 12 for zoom 0..1, and from y = height - 24 (value
        /// 0) up to y = 12 (value 1) for focus. Reference points are drawn in orange and the
        /// samples in green.
        /// </summary>
        private void dgvCameraAlignmentCalibrationData_Graph()
        {
            // The drawing runs through Invoke so the controls and the bitmap assignment are
            // touched on the form's UI thread.
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    int width = pbCameraAlignmentCalibrationData.Width;
                    int height = pbCameraAlignmentCalibrationData.Height;
                    // A new bitmap replaces the picture box image on each call, so the plot always
                    // matches the current size of the box.
                    Bitmap bitmap = new Bitmap(width, height);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                        graphics.SmoothingMode = SmoothingMode.HighSpeed;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                        graphics.CompositingQuality = CompositingQuality.HighSpeed;

                        graphics.Clear(grey800Color);
                        // Eleven vertical grid lines at zoom 0.0, 0.1 … 1.0. For example, with a
                        // width of 332 the plot is 288 pixels wide, so zoom 0.5 sits at x = 32 +
                        // 288 × 0.5 = 176.
                        for (int x = 0; x < 11; x++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, 32 + (width - 32 - 12) * x / 10.0f, height - 24, 32 + (width - 32 - 12) * x / 10.0f, 12);
                            graphics.DrawString(string.Format("{0:F1}", x / 10.0f), MSS675RFont, grey300Alpha128Brush, 32 + (width - 32 - 12) * x / 10.0f, height - 24 + 12, centerCenterAlignmentStringFormat);
                        }
                        // Three horizontal lines at focus 0.0, 0.5 and 1.0, measured upward from
                        // the bottom. For example, with a height of 236 the plot is 200 pixels
                        // tall, so focus 0.5 sits at y = 236 - 24 - 100 = 112.
                        for (int y = 0; y < 3; y++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, 32, height - 24 - (height - 24 - 12) * y / 2.0f, width - 12.0f, height - 24 - (height - 24 - 12) * y / 2.0f);
                            graphics.DrawString(string.Format("{0:F1}", y / 2.0f), MSS675RFont, grey300Alpha128Brush, 24, height - 24 - (height - 24 - 12) * y / 2.0f, rightCenterAlignmentStringFormat);
                        }
                        // Each axis is drawn twice, one pixel apart, which gives a two-pixel-wide
                        // frame on the left and bottom edges.
                        graphics.DrawLine(pbGrey300Pen1, 32, height - 24, 32, 12);
                        graphics.DrawLine(pbGrey300Pen1, 32, height - 24, width - 12, height - 24);
                        graphics.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, 31, 12);
                        graphics.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, width - 12, height - 24 + 1);
                        // Each point of cameraAlignmentCalibrationGraphPointArray is mapped with
                        // the same formulas as the grid lines, so its X and Y are treated as
                        // values in 0..1.
                        for (int t = 0; t < cameraAlignmentCalibrationGraphPointArray.Length; t++)
                        {
                            graphics.DrawEllipse(pbOrange600Pen4, 32 + (width - 32 - 12) * cameraAlignmentCalibrationGraphPointArray[t].X - 2.0f, height - 24 - (height - 24 - 12) * cameraAlignmentCalibrationGraphPointArray[t].Y - 2.0f, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * cameraAlignmentCalibrationGraphPointArray[t].X - 4.0f, height - 24 - (height - 24 - 12) * cameraAlignmentCalibrationGraphPointArray[t].Y - 4.0f, 8, 8);
                        }
                        // Samples are read from the HFOV list's keys and drawn as a filled dot
                        // inside an 8-pixel ring, both centred on the point by subtracting half
                        // their size.
                        for (int t = 0; t < cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Count; t++)
                        {
                            graphics.DrawEllipse(pbGreen600Pen4, 32 + (width - 32 - 12) * (float)cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[t].X - 2.0f, height - 24 - (height - 24 - 12) * (float)cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[t].Y - 2.0f, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * (float)cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[t].X - 4.0f, height - 24 - (height - 24 - 12) * (float)cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList[t].Y - 4.0f, 8, 8);
                        }
                    }
                    // The finished bitmap is assigned only after all drawing is complete, so a
                    // partly drawn plot is never shown.
                    pbCameraAlignmentCalibrationData.Image = bitmap;
                }
                catch (Exception ex)
                {
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                    return;
                }
            });
        }
        /// <summary>
        /// Applies the chosen usage mode to all three camera adjustment lists, then refreshes the
        /// adjustment grid and graph and logs the choice.
        /// </summary>
        private void btnCameraAdjustmentUsageUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The combo box index is cast directly to BiaxialDataUsageMode, so the order of
                // the combo items must match the numeric values of the enum.
                cameraCalibration.CalibrationData.CameraAdjustmentPosition.UsageMode = (BiaxialDataUsageMode)cbCameraAdjustmentUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.UsageMode = (BiaxialDataUsageMode)cbCameraAdjustmentUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.UsageMode = (BiaxialDataUsageMode)cbCameraAdjustmentUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Update();
                DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
                dgvCameraAdjustmentCalibrationData_Graph();
                // The selected item is passed as an object to the format string, so the log shows
                // the item's text.
                txtCalibrationConsole_AppendText(string.Format("Camera adjustment Usage mode: {0:F4}", cbCameraAdjustmentUsageMode.SelectedItem));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
                return;
            }
        }
    }
}
