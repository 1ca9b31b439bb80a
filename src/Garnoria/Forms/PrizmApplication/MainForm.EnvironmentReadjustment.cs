/*
 * Event handlers on the main form that edit the environment readjustment calibration samples, plus
 * the file-info and tracking-tool-layout tabs. The samples are stored as two lists,
 * SpaceAdjustmentPosition.DataList and SpaceAdjustmentRotation.DataList. Each handler here changes
 * both lists together, so entry i in each list holds the position offset and the rotation for the
 * same tracking position. After every change the handler calls Update on both lists, rebuilds the
 * grid from the position list so grid row i matches list index i, and calls
 * btnEnvironmentReadjustmentTab_Refresh to flag tracking positions that are too close together.
 * Every handler catches its own exceptions and writes them to the calibration console instead of
 * letting them escape.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using Garnoria.Utilities;
namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region EnvironmentReadjustmentCalibrationData Event Handlers
        /// <summary>
        /// Appends a new sample at the tracker's current position. Its offset and rotation are
        /// predicted from the samples already stored, so a new point starts from the current
        /// model's estimate rather than from zero. When there are no samples yet, it starts from a
        /// zero offset and the identity rotation. The new sample is then written to the console.
        /// </summary>
        private void btnEnvironmentReadjustmentCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            try
            {
                // Reads the tracker value once, so the prediction, both stored entries and the
                // console line all use the same position even if the tracker moves during the
                // handler.
                Vector3 cameraTrackingPositionObject_value = cameraTrackingPositionObject.Value;
                Vector3 EnvironmentReadjustment_position;
                Quaternion EnvironmentReadjustment_rotation;
                // Only the position list is checked. The rotation list is taken to have the same
                // count because every handler in this file adds to, removes from and clears both
                // lists together.
                if (cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count > 0)
                {
                    EnvironmentReadjustment_position = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Extrapolate(cameraTrackingPositionObject_value.X, cameraTrackingPositionObject_value.Y, cameraTrackingPositionObject_value.Z);
                    EnvironmentReadjustment_rotation = cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Extrapolate(cameraTrackingPositionObject_value.X, cameraTrackingPositionObject_value.Y, cameraTrackingPositionObject_value.Z);
                }
                else
                {
                    EnvironmentReadjustment_position = Vector3.Zero;
                    EnvironmentReadjustment_rotation = Quaternion.Identity;
                }
                // Both entries get identical tracking coordinates and are appended in the same
                // step, which keeps the two lists index-aligned; the grid and the selection
                // handlers rely on this.
                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Add(new TriaxialData<Vector3>(cameraTrackingPositionObject_value.X, cameraTrackingPositionObject_value.Y, cameraTrackingPositionObject_value.Z, EnvironmentReadjustment_position));
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList.Add(new TriaxialData<Quaternion>(cameraTrackingPositionObject_value.X, cameraTrackingPositionObject_value.Y, cameraTrackingPositionObject_value.Z, EnvironmentReadjustment_rotation));
                // Every handler here calls Update on both lists after changing their DataList and
                // before any later Extrapolate, so the next prediction is made against the current
                // contents.
                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();
                // The grid shows only the tracking X, Y and Z from the position list, each to four
                // decimals separated by four spaces. Because rows are built in list order, a grid
                // row's Index can be used directly as a list index.
                DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                // The Euler angles are used only for the console text; the stored rotation stays a
                // quaternion.
                Vector3 EnvironmentReadjustment_rotation_Euler = QuaternionUtilities.EulerAngles(EnvironmentReadjustment_rotation);
                // Runs after the grid is rebuilt, because the duplicate check colours rows by
                // index and needs the new row to exist.
                btnEnvironmentReadjustmentTab_Refresh();
                txtCalibrationConsole_AppendText(
                    string.Format("Space adjustment Position: {0:F4}    {1:F4}    {2:F4}", EnvironmentReadjustment_position.X, EnvironmentReadjustment_position.Y, EnvironmentReadjustment_position.Z),
                    string.Format("Space adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", EnvironmentReadjustment_rotation_Euler.X, EnvironmentReadjustment_rotation_Euler.Y, EnvironmentReadjustment_rotation_Euler.Z),
                    string.Format("Space adjustment Tracking position: {0:F4}    {1:F4}    {2:F4}", cameraTrackingPositionObject_value.X, cameraTrackingPositionObject_value.Y, cameraTrackingPositionObject_value.Z)
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Removes the selected sample from both lists. With no selected row it does nothing. It is
        /// also reached through the Delete key on the grid.
        /// </summary>
        private void btnEnvironmentReadjustmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvEnvironmentReadjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The grid is not refreshed between the two RemoveAt calls, so
                    // SelectedRows[0].Index gives the same index for both lists and they stay
                    // aligned.
                    cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.RemoveAt(dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList.RemoveAt(dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();
                    DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                    // Returns selection and keyboard focus to the grid, where
                    // dgvEnvironmentReadjustmentCalibrationData_KeyDown sends Delete back to this
                    // handler. Repeated Delete presses therefore keep removing rows.
                    dgvEnvironmentReadjustmentCalibrationData.Select();
                    dgvEnvironmentReadjustmentCalibrationData.Focus();
                    btnEnvironmentReadjustmentTab_Refresh();
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Empties both sample lists and the grid. The tab refresh then finds zero entries and sets
        /// the tab button's Tag to null.
        /// </summary>
        private void btnEnvironmentReadjustmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Clear();
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList.Clear();
                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();
                DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                dgvEnvironmentReadjustmentCalibrationData.Select();
                dgvEnvironmentReadjustmentCalibrationData.Focus();
                btnEnvironmentReadjustmentTab_Refresh();
                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Fills the nine edit boxes from the selected sample: the position offset, the rotation
        /// shown as Euler angles, and the tracking position it is keyed to. When nothing is
        /// selected, all nine boxes are blanked.
        /// </summary>
        private void dgvEnvironmentReadjustmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvEnvironmentReadjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The tracking coordinates are read as double (the duplicate check compares
                    // them as double) and narrowed to float for display.
                    float trackingPositionX = (float)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].X;
                    float trackingPositionY = (float)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Y;
                    float trackingPositionZ = (float)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Z;
                    System.Numerics.Vector3 EnvironmentReadjustment_position = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Value;
                    // The rotation is shown as Euler angles. The update handler turns the edited
                    // angles back into a quaternion with QuaternionUtilities.Euler, so the boxes
                    // and the stored quaternion round-trip through these two helpers.
                    System.Numerics.Vector3 EnvironmentReadjustment_rotation_Euler = Garnoria.Utilities.QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Value);
                    txtEnvironmentReadjustmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_position.X);
                    txtEnvironmentReadjustmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_position.Y);
                    txtEnvironmentReadjustmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_position.Z);
                    txtEnvironmentReadjustmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_rotation_Euler.X);
                    txtEnvironmentReadjustmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_rotation_Euler.Y);
                    txtEnvironmentReadjustmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_rotation_Euler.Z);
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionX.Text = SingleUtilities.ToFloatString(trackingPositionX);
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionY.Text = SingleUtilities.ToFloatString(trackingPositionY);
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionZ.Text = SingleUtilities.ToFloatString(trackingPositionZ);
                }
                else
                {
                    txtEnvironmentReadjustmentCalibrationValuePositionX.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValuePositionY.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValuePositionZ.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValueRotationX.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValueRotationY.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValueRotationZ.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionX.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionY.Text = string.Empty;
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionZ.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Duplicates the selected sample and appends it at the end with the same tracking
        /// position, offset and rotation. With no selection it does nothing.
        /// </summary>
        private void btnEnvironmentReadjustmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvEnvironmentReadjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    float trackingPositionX = (float)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].X;
                    float trackingPositionY = (float)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Y;
                    float trackingPositionZ = (float)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Z;
                    System.Numerics.Vector3 EnvironmentReadjustment_position = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Value;
                    System.Numerics.Quaternion EnvironmentReadjustment_rotation = cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index].Value;
                    // The copy shares its tracking position with the original, so the sum of their
                    // coordinate differences is 0, below the 1.0 limit in the tab refresh. Both
                    // rows are marked red and the tab's Tag becomes false until one of them is
                    // edited or deleted.
                    cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Add(new TriaxialData<System.Numerics.Vector3>(trackingPositionX, trackingPositionY, trackingPositionZ, EnvironmentReadjustment_position));
                    cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList.Add(new TriaxialData<System.Numerics.Quaternion>(trackingPositionX, trackingPositionY, trackingPositionZ, EnvironmentReadjustment_rotation));
                    cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();
                    DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                    Vector3 EnvironmentReadjustment_rotation_Euler = QuaternionUtilities.EulerAngles(EnvironmentReadjustment_rotation);
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                    btnEnvironmentReadjustmentTab_Refresh();
                    txtCalibrationConsole_AppendText(
                        string.Format("Space adjustment Position: {0:F4}    {1:F4}    {2:F4}", EnvironmentReadjustment_position.X, EnvironmentReadjustment_position.Y, EnvironmentReadjustment_position.Z),
                        string.Format("Space adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", EnvironmentReadjustment_rotation_Euler.X, EnvironmentReadjustment_rotation_Euler.Y, EnvironmentReadjustment_rotation_Euler.Z),
                        string.Format("Space adjustment Tracking position: {0:F4}    {1:F4}    {2:F4}", trackingPositionX, trackingPositionY, trackingPositionZ)
                    );
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Replaces the selected sample with the values typed into the nine boxes, then writes the
        /// parsed values back into the boxes so they show what was actually stored. It is also
        /// called by the arrow-key and Return handlers of the position and rotation boxes.
        /// </summary>
        private void btnEnvironmentReadjustmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvEnvironmentReadjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // Text that does not parse counts as 0. For example, "abc" in the X box stores
                    // 0 and the box is then rewritten with the formatted 0.
                    float mEnvironmentReadjustmentCalibrationValuePositionX; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValuePositionX.Text, out mEnvironmentReadjustmentCalibrationValuePositionX)) { mEnvironmentReadjustmentCalibrationValuePositionX = 0f; }
                    float mEnvironmentReadjustmentCalibrationValuePositionY; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValuePositionY.Text, out mEnvironmentReadjustmentCalibrationValuePositionY)) { mEnvironmentReadjustmentCalibrationValuePositionY = 0f; }
                    float mEnvironmentReadjustmentCalibrationValuePositionZ; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValuePositionZ.Text, out mEnvironmentReadjustmentCalibrationValuePositionZ)) { mEnvironmentReadjustmentCalibrationValuePositionZ = 0f; }
                    float mEnvironmentReadjustmentCalibrationValueRotationX; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValueRotationX.Text, out mEnvironmentReadjustmentCalibrationValueRotationX)) { mEnvironmentReadjustmentCalibrationValueRotationX = 0f; }
                    float mEnvironmentReadjustmentCalibrationValueRotationY; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValueRotationY.Text, out mEnvironmentReadjustmentCalibrationValueRotationY)) { mEnvironmentReadjustmentCalibrationValueRotationY = 0f; }
                    float mEnvironmentReadjustmentCalibrationValueRotationZ; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValueRotationZ.Text, out mEnvironmentReadjustmentCalibrationValueRotationZ)) { mEnvironmentReadjustmentCalibrationValueRotationZ = 0f; }
                    float mEnvironmentReadjustmentCalibrationValueSpacePositionX; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValueSpacePositionX.Text, out mEnvironmentReadjustmentCalibrationValueSpacePositionX)) { mEnvironmentReadjustmentCalibrationValueSpacePositionX = 0f; }
                    float mEnvironmentReadjustmentCalibrationValueSpacePositionY; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValueSpacePositionY.Text, out mEnvironmentReadjustmentCalibrationValueSpacePositionY)) { mEnvironmentReadjustmentCalibrationValueSpacePositionY = 0f; }
                    float mEnvironmentReadjustmentCalibrationValueSpacePositionZ; if (!StringUtilities.TryParseFloat(txtEnvironmentReadjustmentCalibrationValueSpacePositionZ.Text, out mEnvironmentReadjustmentCalibrationValueSpacePositionZ)) { mEnvironmentReadjustmentCalibrationValueSpacePositionZ = 0f; }
                    System.Numerics.Vector3 EnvironmentReadjustment_position = new System.Numerics.Vector3(mEnvironmentReadjustmentCalibrationValuePositionX, mEnvironmentReadjustmentCalibrationValuePositionY, mEnvironmentReadjustmentCalibrationValuePositionZ);
                    // Typed angles become a quaternion for storage and are then converted back.
                    // The rotation boxes therefore show the angles as read back from the
                    // quaternion rather than as typed.
                    System.Numerics.Quaternion EnvironmentReadjustment_rotation = QuaternionUtilities.Euler(mEnvironmentReadjustmentCalibrationValueRotationX, mEnvironmentReadjustmentCalibrationValueRotationY, mEnvironmentReadjustmentCalibrationValueRotationZ);
                    System.Numerics.Vector3 EnvironmentReadjustment_rotation_Euler = QuaternionUtilities.EulerAngles(EnvironmentReadjustment_rotation);
                    System.Numerics.Vector3 trackingPosition = new System.Numerics.Vector3(mEnvironmentReadjustmentCalibrationValueSpacePositionX, mEnvironmentReadjustmentCalibrationValueSpacePositionY, mEnvironmentReadjustmentCalibrationValueSpacePositionZ);
                    txtEnvironmentReadjustmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(mEnvironmentReadjustmentCalibrationValuePositionX);
                    txtEnvironmentReadjustmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(mEnvironmentReadjustmentCalibrationValuePositionY);
                    txtEnvironmentReadjustmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(mEnvironmentReadjustmentCalibrationValuePositionZ);
                    txtEnvironmentReadjustmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_rotation_Euler.X);
                    txtEnvironmentReadjustmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_rotation_Euler.Y);
                    txtEnvironmentReadjustmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(EnvironmentReadjustment_rotation_Euler.Z);
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionX.Text = SingleUtilities.ToFloatString(mEnvironmentReadjustmentCalibrationValueSpacePositionX);
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionY.Text = SingleUtilities.ToFloatString(mEnvironmentReadjustmentCalibrationValueSpacePositionY);
                    txtEnvironmentReadjustmentCalibrationValueSpacePositionZ.Text = SingleUtilities.ToFloatString(mEnvironmentReadjustmentCalibrationValueSpacePositionZ);
                    // The entry is replaced in place at the same index in both lists rather than
                    // removed and re-added, so the count and the alignment between the lists and
                    // the grid rows do not change.
                    cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index] = new TriaxialData<System.Numerics.Vector3>(mEnvironmentReadjustmentCalibrationValueSpacePositionX, mEnvironmentReadjustmentCalibrationValueSpacePositionY, mEnvironmentReadjustmentCalibrationValueSpacePositionZ, EnvironmentReadjustment_position);
                    cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList[dgvEnvironmentReadjustmentCalibrationData.SelectedRows[0].Index] = new TriaxialData<System.Numerics.Quaternion>(mEnvironmentReadjustmentCalibrationValueSpacePositionX, mEnvironmentReadjustmentCalibrationValueSpacePositionY, mEnvironmentReadjustmentCalibrationValueSpacePositionZ, EnvironmentReadjustment_rotation);
                    cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();
                    // Remembers the selected row before Refresh rebuilds the rows, and selects it
                    // again afterwards so the edited sample stays selected. The earlier
                    // SelectedRows check ensures a row is selected here.
                    var selectedIndex = dgvEnvironmentReadjustmentCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                    dgvEnvironmentReadjustmentCalibrationData.Rows[selectedIndex].Selected = true;
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                    btnEnvironmentReadjustmentTab_Refresh();
                    txtCalibrationConsole_AppendText(
                        string.Format("Space adjustment Position: {0:F4}    {1:F4}    {2:F4}", EnvironmentReadjustment_position.X, EnvironmentReadjustment_position.Y, EnvironmentReadjustment_position.Z),
                        string.Format("Space adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", EnvironmentReadjustment_rotation_Euler.X, EnvironmentReadjustment_rotation_Euler.Y, EnvironmentReadjustment_rotation_Euler.Z),
                        string.Format("Space adjustment Tracking position: {0:F4}    {1:F4}    {2:F4}", trackingPosition.X, trackingPosition.Y, trackingPosition.Z)
                    );
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Up and Down step the focused position box by zoomFocusTickSpread and apply the change at
        /// once. For example, with a step of s, "1.5" plus Up becomes 1.5 + s; text that does not
        /// parse starts from 0. Return applies the boxes unchanged.
        /// </summary>
        private void txtEnvironmentReadjustmentCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox currentTextBox = (TextBox)sender;
                        // Handled is left false, so the arrow key still goes on to the text box's
                        // own processing after the value is changed.
                        e.Handled = false;
                        float currentFloat;
                        if (!StringUtilities.TryParseFloat(currentTextBox.Text, out currentFloat)) { currentFloat = 0f; }
                        if (e.KeyCode == Keys.Up) { currentFloat += zoomFocusTickSpread; }
                        else { currentFloat -= zoomFocusTickSpread; }
                        currentTextBox.Text = SingleUtilities.ToFloatString(currentFloat);
                        // Each arrow press rewrites the selected sample, updates both lists and
                        // logs to the console, the same as pressing the update button.
                        btnEnvironmentReadjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentReadjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        // Suppressing the key press stops the Return from reaching the text box as
                        // a character after the update has been applied.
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
        /// Same stepping and Return behaviour as the position boxes, but the step is
        /// zoomFocusProximateDelta. The stepped value passes through the quaternion round trip in
        /// the update handler before it is shown again.
        /// </summary>
        private void txtEnvironmentReadjustmentCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox currentTextBox = (TextBox)sender;
                        e.Handled = false;
                        float currentFloat;
                        if (!StringUtilities.TryParseFloat(currentTextBox.Text, out currentFloat)) { currentFloat = 0f; }
                        if (e.KeyCode == Keys.Up) { currentFloat += zoomFocusProximateDelta; }
                        else { currentFloat -= zoomFocusProximateDelta; }
                        currentTextBox.Text = SingleUtilities.ToFloatString(currentFloat);
                        btnEnvironmentReadjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentReadjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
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
        /// Delete on the grid removes the selected sample through the delete handler. The key is
        /// marked handled and suppressed so the grid does no further processing of it.
        /// </summary>
        private void dgvEnvironmentReadjustmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnEnvironmentReadjustmentCalibrationDataDelete_Click(null, EventArgs.Empty);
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
        /// Marks samples whose tracking positions lie too close together and sets the tab button's
        /// state. For each entry it counts the entries whose summed absolute X, Y and Z differences
        /// from it are below 1.0. That count includes the entry itself, so a count above 1 means at
        /// least one neighbour. For example, (0,0,0) and (0.3,0.3,0.3) differ by 0.9 and are both
        /// flagged, while (0,0,0) and (0.4,0.4,0.4) differ by 1.2 and are not. Every entry is
        /// compared with every other, so the cost grows with the square of the count.
        /// </summary>
        private void btnEnvironmentReadjustmentTab_Refresh()
        {
            try
            {
                int repeatedPointError = 0;
                for (int i = 0; i < cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count; i++)
                {
                    double EnvironmentReadjustment_trackingPositionCompareX = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[i].X;
                    double EnvironmentReadjustment_trackingPositionCompareY = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[i].Y;
                    double EnvironmentReadjustment_trackingPositionCompareZ = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList[i].Z;
                    if (cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count(t => (Math.Abs(t.X - EnvironmentReadjustment_trackingPositionCompareX) + Math.Abs(t.Y - EnvironmentReadjustment_trackingPositionCompareY) + Math.Abs(t.Z - EnvironmentReadjustment_trackingPositionCompareZ)) < 1.0) > 1)
                    {
                        // Grid row i is coloured for list entry i, which relies on the grid having
                        // just been rebuilt from the position list.
                        dgvEnvironmentReadjustmentCalibrationData.Rows[i].Tag = true;
                        DataGridViewUtilities.SetForeColor(dgvEnvironmentReadjustmentCalibrationData.Rows[i], red700Color, red300Color);
                        repeatedPointError++;
                    }
                }
                // The tab button's Tag has three states: null when there are no samples, true when
                // no sample is flagged, and false when at least one is.
                if (cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count == 0)
                {
                    btnEnvironmentReadjustmentTab.Tag = null;
                }
                else if (repeatedPointError == 0)
                {
                    btnEnvironmentReadjustmentTab.Tag = true;
                }
                else
                {
                    btnEnvironmentReadjustmentTab.Tag = false;
                }
                // Both controls are invalidated so they repaint with the new Tag values and row
                // colours.
                dgvEnvironmentReadjustmentCalibrationData.Invalidate();
                btnEnvironmentReadjustmentTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        #endregion
        #region FileInfoTab Event Handlers
        /// <summary>
        /// Only the description is stored on the calibration. The version and creation-time boxes
        /// are echoed to the console as they read, without being saved.
        /// </summary>
        private void btnFileInfoFilePropertiesUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.Description = txtFileInfoFilePropertiesDescription.Text;
                txtCalibrationConsole_AppendText(string.Format("Calibration info File info: ({0} {1}) {2}", txtFileInfoFilePropertiesFileVersion.Text, txtFileInfoFilePropertiesCreateDateTime.Text, txtFileInfoFilePropertiesDescription.Text));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Copies the three camera text boxes into the calibration's manufacturer, model and serial
        /// number and echoes them to the console.
        /// </summary>
        private void btnFileInfoCameraPropertiesUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CameraManufacturer = txtFileInfoCameraPropertiesManufacturer.Text;
                cameraCalibration.CameraModel = txtFileInfoCameraPropertiesModel.Text;
                cameraCalibration.CameraSerialNumber = txtFileInfoCameraPropertiesSerialNumber.Text;
                txtCalibrationConsole_AppendText(string.Format("Calibration info Camera properties: {0} {1} {2}", txtFileInfoCameraPropertiesManufacturer.Text, txtFileInfoCameraPropertiesModel.Text, txtFileInfoCameraPropertiesSerialNumber.Text));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Copies the three lens text boxes into the calibration's manufacturer, model and serial
        /// number and echoes them to the console.
        /// </summary>
        private void btnFileInfoLensPropertiesUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.LensManufacturer = txtFileInfoLensPropertiesManufacturer.Text;
                cameraCalibration.LensModel = txtFileInfoLensPropertiesModel.Text;
                cameraCalibration.LensSerialNumber = txtFileInfoLensPropertiesSerialNumber.Text;
                txtCalibrationConsole_AppendText(string.Format("Calibration info Lens properties: {0} {1} {2}", txtFileInfoLensPropertiesManufacturer.Text, txtFileInfoLensPropertiesModel.Text, txtFileInfoLensPropertiesSerialNumber.Text));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Return in any file-property box applies the description, the same as clicking its update
        /// button. The key press is suppressed so no character reaches the box.
        /// </summary>
        private void txtFileInfoFileProperties_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox && e.KeyCode == Keys.Return)
                {
                    btnFileInfoFilePropertiesUpdate_Click(null, EventArgs.Empty);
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
        /// Return in any camera-property box applies all three camera fields at once.
        /// </summary>
        private void txtFileInfoCameraProperties_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox && e.KeyCode == Keys.Return)
                {
                    btnFileInfoCameraPropertiesUpdate_Click(null, EventArgs.Empty);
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
        /// Return in any lens-property box applies all three lens fields at once.
        /// </summary>
        private void txtFileInfoLensProperties_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox && e.KeyCode == Keys.Return)
                {
                    btnFileInfoLensPropertiesUpdate_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        #endregion
        #region TrackingToolLayoutTab Event Handlers
        /// <summary>
        /// Records one measurement for the tracking tool layout in the slot chosen by the
        /// measurement combo box. It stores the target point picked by the point combo box and the
        /// tracker's current position and rotation. Nothing is stored while the calibration has no
        /// tracking positions. If either combo box has no selection, the index of -1 throws and the
        /// error goes to the console.
        /// </summary>
        private void btnTrackingToolLayoutAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (cameraCalibration.CalibrationData.TrackingPosition.Count > 0)
                {
                    // The three slot lists are written at the same index, so one slot holds a
                    // matching target point, tracker position and tracker rotation.
                    trackingToolTargetPointList[cbTrackingToolLayoutMeasurement.SelectedIndex] = cameraCalibration.CalibrationData.TrackingPosition[cbTrackingToolLayoutPoint.SelectedIndex];
                    trackingToolTrackerPositionList[cbTrackingToolLayoutMeasurement.SelectedIndex] = cameraTrackingPositionObject.Value;
                    trackingToolTrackerRotationList[cbTrackingToolLayoutMeasurement.SelectedIndex] = cameraTrackingRotationObject.Value;
                    // The grid has one row per slot, showing that slot's stored rotation as Euler
                    // angles. EulerAngles is evaluated once for each component, and each call
                    // gives the same result.
                    DataGridViewUtilities.Refresh(dgvTrackingToolLayoutData, trackingToolTrackerRotationList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", QuaternionUtilities.EulerAngles(t).X, QuaternionUtilities.EulerAngles(t).Y, QuaternionUtilities.EulerAngles(t).Z)).ToArray());
                    // Selects the row of the slot just written. This relies on the rotation list
                    // having a row for every index the measurement combo box can select.
                    dgvTrackingToolLayoutData.Rows[cbTrackingToolLayoutMeasurement.SelectedIndex].Selected = true;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        #endregion

    }
}
