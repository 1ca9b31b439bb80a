/*
 * Handles the environment-adjustment tab. It edits the position and rotation stored for the
 * selected row of the space-reposition calibration data, and it provides the keyboard shortcuts
 * that drive those edits. The six value boxes are parsed and the rotation is turned into a
 * quaternion. Both values are written into cameraCalibration.CalibrationData at the selected grid
 * row's index, and then the grid, the target-points view and the tab button are refreshed. The key
 * handlers do no calculation of their own: they step a box's text or forward to a button handler.
 * btnEnvironmentAdjustmentTab_Refresh keeps the tab button's Tag in step with whether any
 * reposition entries exist.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows.Forms;
using System.Numerics;
using Garnoria.Utilities;

#endregion

namespace Garnoria.Forms.PrizmApplication
{
    partial class MainForm
    {
        #region PrizmApplication - EnvironmentAdjustment,

        #region Element event handlers

        /// <summary>
        /// Commits the six value boxes to the selected reposition entry. The key handlers below
        /// call it directly with a null sender after every arrow-key step or Enter, so typing is
        /// applied without pressing the button.
        /// </summary>
        private void btnEnvironmentAdjustmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selected row there is no index to write to, so the click does nothing at
                // all, not even logging.
                if (dgvEnvironmentAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // A box that fails to parse counts as 0. For example, an empty X box with Y
                    // "2" and Z "3" stores the position (0, 2, 3).
                    if (!txtEnvironmentAdjustmentCalibrationValuePositionX.Text.TryParseFloat(out var positionX)) positionX = 0f;
                    if (!txtEnvironmentAdjustmentCalibrationValuePositionY.Text.TryParseFloat(out var positionY)) positionY = 0f;
                    if (!txtEnvironmentAdjustmentCalibrationValuePositionZ.Text.TryParseFloat(out var positionZ)) positionZ = 0f;

                    if (!txtEnvironmentAdjustmentCalibrationValueRotationX.Text.TryParseFloat(out var rotationX)) rotationX = 0f;
                    if (!txtEnvironmentAdjustmentCalibrationValueRotationY.Text.TryParseFloat(out var rotationY)) rotationY = 0f;
                    if (!txtEnvironmentAdjustmentCalibrationValueRotationZ.Text.TryParseFloat(out var rotationZ)) rotationZ = 0f;

                    var positionValue = new Vector3(positionX, positionY, positionZ);
                    // The typed angles are converted to a quaternion, which is the value actually
                    // stored, and then converted back to Euler angles for display.
                    var rotationValue = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);
                    var rotationValueEuler = QuaternionUtilities.EulerAngles(rotationValue);

                    // The parsed values are written back, so a box that held unparsable text now
                    // shows 0 in the standard float format.
                    txtEnvironmentAdjustmentCalibrationValuePositionX.Text = positionX.ToFloatString();
                    txtEnvironmentAdjustmentCalibrationValuePositionY.Text = positionY.ToFloatString();
                    txtEnvironmentAdjustmentCalibrationValuePositionZ.Text = positionZ.ToFloatString();

                    // The rotation boxes show the angles recovered from the stored quaternion
                    // rather than the typed ones, so the display always matches what was stored.
                    txtEnvironmentAdjustmentCalibrationValueRotationX.Text = rotationValueEuler.X.ToFloatString();
                    txtEnvironmentAdjustmentCalibrationValueRotationY.Text = rotationValueEuler.Y.ToFloatString();
                    txtEnvironmentAdjustmentCalibrationValueRotationZ.Text = rotationValueEuler.Z.ToFloatString();

                    // The selected grid row's index is used directly as the index into both
                    // reposition lists, so grid row i must correspond to entry i of each list.
                    cameraCalibration.CalibrationData.SpaceRepositionPosition[dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index] = positionValue;
                    cameraCalibration.CalibrationData.SpaceRepositionRotation[dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index] = rotationValue;

                    // The selected row is captured before Refresh rebuilds the grid from the
                    // position list, and it is selected again afterwards so the user stays on the
                    // row just edited.
                    int selectRowIndex = dgvEnvironmentAdjustmentCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    dgvEnvironmentAdjustmentCalibrationData.Refresh(cameraCalibration.CalibrationData.SpaceRepositionPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                    dgvEnvironmentAdjustmentCalibrationData.Rows[selectRowIndex].Selected = true;

                    // Re-runs the target-points selection handler with a null sender, as though
                    // its selection had changed, now that the reposition data is updated.
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                    // Lets the tab button reflect whether any reposition entries exist.
                    btnEnvironmentAdjustmentTab_Refresh();

                    txtCalibrationConsole_AppendText(string.Format("Space reposition Position: {0:F4}    {1:F4}    {2:F4}", positionValue.X, positionValue.Y, positionValue.Z),
                                                     string.Format("Space reposition Rotation: {0:F4}    {1:F4}    {2:F4}", rotationValueEuler.X, rotationValueEuler.Y, rotationValueEuler.Z));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Arrow keys step the focused position box by zoomFocusTickSpread and commit at once.
        /// Enter commits without changing the value.
        /// </summary>
        private void txtEnvironmentAdjustmentCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        TextBox textBox = ((TextBox)sender);
                        // Leaving Handled false does not stop the text box's own handling of the
                        // arrow key.
                        e.Handled = false;

                        // Unparsable text is treated as 0 before stepping, so Up on "abc" yields
                        // exactly zoomFocusTickSpread.
                        if (!textBox.Text.TryParseFloat(out var value)) value = 0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusTickSpread;
                        }
                        else
                        {
                            value -= zoomFocusTickSpread;
                        }

                        textBox.Text = value.ToFloatString();

                        // Commits all six boxes, not just this one, so unparsable text in any
                        // other box is stored as 0 as well.
                        btnEnvironmentAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnEnvironmentAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        // Suppressing the key press keeps the Enter key from reaching the text box
                        // as a character after the commit.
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
        /// Same behaviour as the position handler, but the step is zoomFocusProximateDelta. Because
        /// the commit redisplays the angles recovered from the quaternion, a stepped value can
        /// reappear in a different but equivalent form.
        /// </summary>
        private void txtEnvironmentAdjustmentCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        TextBox textBox = ((TextBox)sender);
                        e.Handled = false;

                        if (!textBox.Text.TryParseFloat(out var value)) value = 0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusProximateDelta;
                        }
                        else
                        {
                            value -= zoomFocusProximateDelta;
                        }

                        textBox.Text = value.ToFloatString();

                        btnEnvironmentAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnEnvironmentAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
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
        /// Enter in the environment-adjustment value boxes forwards to
        /// btnEnvironmentAdjustmentValueUpdate_Click and is consumed.
        /// </summary>
        private void txtEnvironmentAdjustmentValue_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        btnEnvironmentAdjustmentValueUpdate_Click(null, EventArgs.Empty);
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
        /// Delete in the calibration grid forwards to the data-delete button handler and is
        /// consumed, so the grid does not also act on the key.
        /// </summary>
        private void dgvEnvironmentAdjustmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnEnvironmentAdjustmentCalibrationDataDelete_Click(null, EventArgs.Empty);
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

        /// <summary>
        /// Sets the tab button's Tag from the reposition data: null when the position list is empty
        /// and true otherwise.
        /// </summary>
        private void btnEnvironmentAdjustmentTab_Refresh()
        {
            try
            {
                if (cameraCalibration.CalibrationData.SpaceRepositionPosition.Count == 0)
                {
                    btnEnvironmentAdjustmentTab.Tag = null;
                }
                else
                {
                    btnEnvironmentAdjustmentTab.Tag = true;
                }
                //Repaint buttons
                btnEnvironmentAdjustmentTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion
    }
}
