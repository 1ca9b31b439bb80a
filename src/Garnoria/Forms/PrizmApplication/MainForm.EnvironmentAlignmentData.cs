/*
 * Manages a WinForms tab where camera tracking positions are paired with a space alignment offset.
 * The data lives in two parallel sample lists: SpaceAlignmentPosition holds Vector3 offsets and
 * SpaceAlignmentRotation holds Quaternion rotations, both keyed by the same tracking X, Y, Z and
 * kept index for index with the rows of dgvEnvironmentAlignmentCalibrationData. Each edit (add
 * from tracking, duplicate, edit, delete, clear) changes both lists at the same index, calls
 * Update on both, rebuilds the grid from the position list and reruns
 * btnEnvironmentAlignmentTab_Refresh, which flags samples lying within 1.0 of another and sets the
 * tab's status Tag. Key handlers route Return, Delete and the arrow keys to these handlers, and
 * the last two methods do the same add-and-refresh work for the space adjustment lists, using
 * Interpolate instead of Extrapolate. Every method reports exceptions to the calibration console
 * instead of letting them escape.
 */
using Garnoria.Data;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.StypeClient;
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
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Adds a sample at the camera's current tracking position, seeding its value from the
        /// samples already collected so the user starts from a predicted offset rather than from
        /// zero.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationDataExtrapolate_Click(Object sender, EventArgs e)
        {
            try
            {
                // The tracking position is read once, so the prediction, the stored keys and the
                // console log all use the same coordinates even if tracking moves meanwhile.
                Vector3 trackingPosition = cameraTrackingPositionObject.Value;

                Vector3 alignmentPosition;
                Quaternion alignmentRotation;

                // Only the position list is checked; the rotation list is assumed to have the same
                // count because every handler here adds and removes in pairs. Extrapolate runs
                // before the new sample is added, so the prediction comes only from earlier
                // samples.
                if (cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count > 0)
                {
                    alignmentPosition = cameraCalibration.CalibrationData.SpaceAlignmentPosition.Extrapolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
                    alignmentRotation = cameraCalibration.CalibrationData.SpaceAlignmentRotation.Extrapolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
                }
                else
                {
                    // With no samples there is nothing to extrapolate from, so the first sample
                    // starts as a neutral alignment: zero offset and the identity rotation.
                    alignmentPosition = Vector3.Zero;
                    alignmentRotation = Quaternion.Identity;
                }

                // Both entries get identical X, Y, Z keys and are appended at the same index,
                // which keeps grid row i pointing at entry i of both lists.
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Add(new TriaxialData<Vector3>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, alignmentPosition));
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList.Add(new TriaxialData<Quaternion>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, alignmentRotation));

                // Update is called on both data objects after each change to their lists, the same
                // pattern used by every edit handler in this file.
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();

                // The grid is rebuilt from the position list only, one row per sample showing its
                // tracking coordinates to four decimals, so the row index equals the list index.
                DataGridViewUtilities.Refresh(dgvEnvironmentAlignmentCalibrationData, cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(
                    t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                // Calls the target-point grid's selection handler directly with no sender, so that
                // handler runs after the alignment data has changed.
                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                // The rotation is logged as Euler angles because the quaternion's raw components
                // are hard to read on the console.
                Vector3 alignmentEuler = QuaternionUtilities.EulerAngles(alignmentRotation);

                // Recomputes the near-duplicate flags and the tab status after the list grew.
                btnEnvironmentAlignmentTab_Refresh();

                txtCalibrationConsole_AppendText(String.Format("Space alignment Position: {0:F4}    {1:F4}    {2:F4}", alignmentPosition.X, alignmentPosition.Y, alignmentPosition.Z),
                    String.Format("Space alignment Rotation: {0:F4}    {1:F4}    {2:F4}", alignmentEuler.X, alignmentEuler.Y, alignmentEuler.Z),
                    String.Format("Space alignment Tracking position: {0:F4}    {1:F4}    {2:F4}", trackingPosition.X, trackingPosition.Y, trackingPosition.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Removes the selected sample from both lists, using the grid row index as the list index.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationDataDelete_Click(Object sender, EventArgs e)
        {
            try
            {
                // With nothing selected the handler does nothing, which also makes the Delete key
                // harmless on an empty grid.
                if (dgvEnvironmentAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The same row index is removed from both lists so the position and rotation
                    // entries stay paired; removing from only one would shift every later rotation
                    // onto the wrong sample.
                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.RemoveAt(dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList.RemoveAt(dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index);

                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();

                    DataGridViewUtilities.Refresh(dgvEnvironmentAlignmentCalibrationData, cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(
                        t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                    // Select and Focus return keyboard focus to the grid after the rebuild, so a
                    // further Delete key press keeps removing rows.
                    dgvEnvironmentAlignmentCalibrationData.Select();
                    dgvEnvironmentAlignmentCalibrationData.Focus();

                    btnEnvironmentAlignmentTab_Refresh();

                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Empties both sample lists, and then the grid; the tab refresh afterwards sees a count of
        /// zero and clears the tab's Tag.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationDataClear_Click(Object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Clear();
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList.Clear();

                cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();

                DataGridViewUtilities.Refresh(dgvEnvironmentAlignmentCalibrationData, cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(
                    t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                dgvEnvironmentAlignmentCalibrationData.Select();
                dgvEnvironmentAlignmentCalibrationData.Focus();

                btnEnvironmentAlignmentTab_Refresh();

                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Fills the nine edit boxes from the selected sample, or blanks them all when no row is
        /// selected, so the boxes always match the grid's selection.
        /// </summary>
        private void dgvEnvironmentAlignmentCalibrationData_SelectionChanged(Object sender, EventArgs e)
        {
            try
            {
                if (dgvEnvironmentAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The stored tracking coordinates are cast to Single so they can be formatted
                    // like the other float values in the edit boxes.
                    Single spacePositionX = (Single)cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].X;
                    Single spacePositionY = (Single)cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Y;
                    Single spacePositionZ = (Single)cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Z;

                    Vector3 alignmentPosition = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    // The stored quaternion is shown as Euler angles, which is the form
                    // btnEnvironmentAlignmentCalibrationValueUpdate_Click parses back through
                    // QuaternionUtilities.Euler.
                    Vector3 alignmentRotation = QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Value);

                    txtEnvironmentAlignmentCalibrationValuePositionX.Text = alignmentPosition.X.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValuePositionY.Text = alignmentPosition.Y.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValuePositionZ.Text = alignmentPosition.Z.ToFloatString();

                    txtEnvironmentAlignmentCalibrationValueRotationX.Text = alignmentRotation.X.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueRotationY.Text = alignmentRotation.Y.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueRotationZ.Text = alignmentRotation.Z.ToFloatString();

                    txtEnvironmentAlignmentCalibrationValueSpacePositionX.Text = spacePositionX.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueSpacePositionY.Text = spacePositionY.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueSpacePositionZ.Text = spacePositionZ.ToFloatString();
                }
                else
                {
                    txtEnvironmentAlignmentCalibrationValuePositionX.Text = String.Empty;
                    txtEnvironmentAlignmentCalibrationValuePositionY.Text = String.Empty;
                    txtEnvironmentAlignmentCalibrationValuePositionZ.Text = String.Empty;

                    txtEnvironmentAlignmentCalibrationValueRotationX.Text = String.Empty;
                    txtEnvironmentAlignmentCalibrationValueRotationY.Text = String.Empty;
                    txtEnvironmentAlignmentCalibrationValueRotationZ.Text = String.Empty;

                    txtEnvironmentAlignmentCalibrationValueSpacePositionX.Text = String.Empty;
                    txtEnvironmentAlignmentCalibrationValueSpacePositionY.Text = String.Empty;
                    txtEnvironmentAlignmentCalibrationValueSpacePositionZ.Text = String.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Duplicates the selected sample, keeping its tracking coordinates and both values, and
        /// appends the copy at the end of both lists.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationValueCopy_Click(Object sender, EventArgs e)
        {

            try
            {
                if (dgvEnvironmentAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    Single spacePositionX = (Single)cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].X;
                    Single spacePositionY = (Single)cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Y;
                    Single spacePositionZ = (Single)cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Z;

                    Vector3 alignmentPosition = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Value;
                    Quaternion alignmentRotation = cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index].Value;

                    // The copy has the same X, Y, Z as its source, so their distance is 0 and the
                    // tab refresh below flags both rows red and sets the tab Tag to false until
                    // one of them is edited or deleted.
                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Add(new TriaxialData<Vector3>(spacePositionX, spacePositionY, spacePositionZ, alignmentPosition));
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList.Add(new TriaxialData<Quaternion>(spacePositionX, spacePositionY, spacePositionZ, alignmentRotation));

                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();

                    DataGridViewUtilities.Refresh(dgvEnvironmentAlignmentCalibrationData, cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(
                        t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                    Vector3 alignmentEuler = QuaternionUtilities.EulerAngles(alignmentRotation);

                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                    btnEnvironmentAlignmentTab_Refresh();

                    txtCalibrationConsole_AppendText(String.Format("Space alignment Position: {0:F4}    {1:F4}    {2:F4}", alignmentPosition.X, alignmentPosition.Y, alignmentPosition.Z),
                        String.Format("Space alignment Rotation: {0:F4}    {1:F4}    {2:F4}", alignmentEuler.X, alignmentEuler.Y, alignmentEuler.Z),
                        String.Format("Space alignment Tracking position: {0:F4}    {1:F4}    {2:F4}", spacePositionX, spacePositionY, spacePositionZ));

                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Writes the nine edit boxes back into the selected sample, replacing both its key
        /// coordinates and its values.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationValueUpdate_Click(Object sender, EventArgs e)
        {
            try
            {
                if (dgvEnvironmentAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // Any box that fails to parse, including an empty one, is taken as 0.0, so an
                    // update never aborts on bad text.
                    if (!txtEnvironmentAlignmentCalibrationValuePositionX.Text.TryParseFloat(out Single positionX)) positionX = 0.0f;
                    if (!txtEnvironmentAlignmentCalibrationValuePositionY.Text.TryParseFloat(out Single positionY)) positionY = 0.0f;
                    if (!txtEnvironmentAlignmentCalibrationValuePositionZ.Text.TryParseFloat(out Single positionZ)) positionZ = 0.0f;

                    if (!txtEnvironmentAlignmentCalibrationValueRotationX.Text.TryParseFloat(out Single rotationX)) rotationX = 0.0f;
                    if (!txtEnvironmentAlignmentCalibrationValueRotationY.Text.TryParseFloat(out Single rotationY)) rotationY = 0.0f;
                    if (!txtEnvironmentAlignmentCalibrationValueRotationZ.Text.TryParseFloat(out Single rotationZ)) rotationZ = 0.0f;

                    if (!txtEnvironmentAlignmentCalibrationValueSpacePositionX.Text.TryParseFloat(out Single spacePositionX)) spacePositionX = 0.0f;
                    if (!txtEnvironmentAlignmentCalibrationValueSpacePositionY.Text.TryParseFloat(out Single spacePositionY)) spacePositionY = 0.0f;
                    if (!txtEnvironmentAlignmentCalibrationValueSpacePositionZ.Text.TryParseFloat(out Single spacePositionZ)) spacePositionZ = 0.0f;

                    Vector3 alignmentPosition = new Vector3(positionX, positionY, positionZ);
                    // Rotation is entered as Euler angles, turned into a quaternion for storage
                    // and turned back into Euler angles for display, so the boxes show the angles
                    // the stored quaternion actually represents.
                    Quaternion alignmentRotation = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);
                    Vector3 alignmentEuler = QuaternionUtilities.EulerAngles(alignmentRotation);

                    // The parsed values are written back to the boxes so the user sees what was
                    // stored; for example "abc" in a box becomes 0 after the update.
                    txtEnvironmentAlignmentCalibrationValuePositionX.Text = positionX.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValuePositionY.Text = positionY.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValuePositionZ.Text = positionZ.ToFloatString();

                    txtEnvironmentAlignmentCalibrationValueRotationX.Text = alignmentEuler.X.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueRotationY.Text = alignmentEuler.Y.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueRotationZ.Text = alignmentEuler.Z.ToFloatString();

                    txtEnvironmentAlignmentCalibrationValueSpacePositionX.Text = spacePositionX.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueSpacePositionY.Text = spacePositionY.ToFloatString();
                    txtEnvironmentAlignmentCalibrationValueSpacePositionZ.Text = spacePositionZ.ToFloatString();

                    // Both entries at the selected index are replaced with new objects carrying
                    // the edited keys, so the two lists keep identical coordinates at that index.
                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index] = new TriaxialData<Vector3>(spacePositionX, spacePositionY, spacePositionZ, alignmentPosition);
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList[dgvEnvironmentAlignmentCalibrationData.SelectedRows[0].Index] = new TriaxialData<Quaternion>(spacePositionX, spacePositionY, spacePositionZ, alignmentRotation);

                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();

                    // The selected row index is captured before the grid is rebuilt, so the
                    // selection can be set again on the same row afterwards; the Count check above
                    // ensures a row is selected here.
                    Int32 selectedIndex = dgvEnvironmentAlignmentCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);

                    DataGridViewUtilities.Refresh(dgvEnvironmentAlignmentCalibrationData, cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(
                        t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                    // Reselecting the row lets the grid's SelectionChanged handler refill the edit
                    // boxes from the stored sample.
                    dgvEnvironmentAlignmentCalibrationData.Rows[selectedIndex].Selected = true;

                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                    btnEnvironmentAlignmentTab_Refresh();

                    txtCalibrationConsole_AppendText(String.Format("Space alignment Position: {0:F4}    {1:F4}    {2:F4}", alignmentPosition.X, alignmentPosition.Y, alignmentPosition.Z),
                        String.Format("Space alignment Rotation: {0:F4}    {1:F4}    {2:F4}", alignmentEuler.X, alignmentEuler.Y, alignmentEuler.Z),
                        String.Format("Space alignment Tracking position: {0:F4}    {1:F4}    {2:F4}", spacePositionX, spacePositionY, spacePositionZ));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Pressing Return in the RGB colour box applies it as if its Update button were clicked.
        /// </summary>
        private void txtEnvironmentAlignmentRGBColorManual_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentAlignmentRGBColorUpdate_Click(null, EventArgs.Empty);

                        // Handled together with SuppressKeyPress stops the Return from being
                        // passed on as a key press to the text box.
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
        /// Pressing Return in the HSV spread box applies it through its Update button handler.
        /// </summary>
        private void txtEnvironmentAlignmentHSVSpreadManual_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentAlignmentHSVSpreadUpdate_Click(null, EventArgs.Empty);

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
        /// Pressing Return in a search area box applies it through its Update button handler.
        /// </summary>
        private void txtEnvironmentAlignmentSearchArea_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentAlignmentSearchAreaUpdate_Click(null, EventArgs.Empty);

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
        /// Up and Down step a position box by zoomFocusTickSpread and store the result at once;
        /// Return just stores the boxes.
        /// </summary>
        private void txtEnvironmentAlignmentCalibrationValuePosition_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox textBox = (TextBox)sender;

                        // Handled is left false, so the arrow key still goes on to the text box's
                        // default handling after the value is stepped.
                        e.Handled = false;

                        // Unparseable text counts as 0, so a step starts from zero; for example
                        // "1.5" with a step s becomes 1.5 + s on Up and 1.5 - s on Down.
                        if (!textBox.Text.TryParseFloat(out Single value)) value = 0.0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusTickSpread;
                        }
                        else
                        {
                            value -= zoomFocusTickSpread;
                        }

                        textBox.Text = value.ToFloatString();
                        // Stepping writes through the update handler straight away, which also
                        // rewrites every box from its parsed value.
                        btnEnvironmentAlignmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentAlignmentCalibrationValueUpdate_Click(null, EventArgs.Empty);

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
        /// Works like the position key handler, but steps the Euler angle boxes by
        /// zoomFocusProximateDelta instead.
        /// </summary>
        private void txtEnvironmentAlignmentCalibrationValueRotation_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox textBox = (TextBox)sender;

                        e.Handled = false;

                        if (!textBox.Text.TryParseFloat(out Single value)) value = 0.0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusProximateDelta;
                        }
                        else
                        {
                            value -= zoomFocusProximateDelta;
                        }

                        textBox.Text = value.ToFloatString();
                        btnEnvironmentAlignmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentAlignmentCalibrationValueUpdate_Click(null, EventArgs.Empty);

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
        /// The Delete key on the grid removes the selected sample, the same as the Delete button.
        /// </summary>
        private void dgvEnvironmentAlignmentCalibrationData_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnEnvironmentAlignmentCalibrationDataDelete_Click(null, System.EventArgs.Empty);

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
        /// Flags samples whose tracking position lies within 1.0 of another sample and sets the tab
        /// button's Tag to null when there are no samples, true when no sample is flagged and false
        /// otherwise.
        /// </summary>
        private void btnEnvironmentAlignmentTab_Refresh()
        {
            try
            {
                // Counts flagged rows, which decides the tab status below.
                Int32 invalidRowCounter = 0;

                for (Int32 i = 0; i < cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count; i++)
                {
                    Double dX = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[i].X;
                    Double dY = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[i].Y;
                    Double dZ = cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList[i].Z;

                    // For each sample, counts the samples whose summed absolute X, Y and Z
                    // differences from it are below 1.0; the sample itself always counts with
                    // distance 0, so more than one means another sample is near. For example (0,
                    // 0, 0) and (0.4, 0.3, 0.2) are 0.9 apart and both are flagged, while (0, 0,
                    // 0) and (0.5, 0.5, 0.5) are 1.5 apart and neither is. The check compares
                    // every pair, so its cost grows with the square of the sample count.
                    if (cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count(t => (Math.Abs(t.X - dX) + Math.Abs(t.Y - dY) + Math.Abs(t.Z - dZ)) < 1.0) > 1)
                    {
                        // Grid row i is addressed by list index i, which relies on the grid having
                        // just been rebuilt from this same list.
                        dgvEnvironmentAlignmentCalibrationData.Rows[i].Tag = true;

                        DataGridViewUtilities.SetForeColor(dgvEnvironmentAlignmentCalibrationData.Rows[i], red700Color, red300Color);

                        invalidRowCounter++;
                    }
                }

                // The empty case is tested first, so the tab shows no status at all instead of a
                // valid one when there are no samples.
                if (cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count == 0)
                {
                    btnEnvironmentAlignmentTab.Tag = null;
                }
                else if (invalidRowCounter == 0)
                {
                    btnEnvironmentAlignmentTab.Tag = true;
                }
                else
                {
                    btnEnvironmentAlignmentTab.Tag = false;
                }

                // Both controls are invalidated so they are repainted with the new row colours and
                // Tag state.
                dgvEnvironmentAlignmentCalibrationData.Invalidate();
                btnEnvironmentAlignmentTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Applies the combo box's selected interpolation mode to both space adjustment data
        /// objects, then updates them and rebuilds the adjustment grid.
        /// </summary>
        private void btnEnvironmentReadjustmentInterpolationUpdate_Click(Object sender, EventArgs e)
        {
            try
            {
                // The combo box index is cast straight to TriaxialDataInterpolationMode, so the
                // order of the combo items must match the order of the enum values.
                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.InterpolationMode = (TriaxialDataInterpolationMode)cbEnvironmentReadjustmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.InterpolationMode = (TriaxialDataInterpolationMode)cbEnvironmentReadjustmentInterpolationMode.SelectedIndex;

                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();

                DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(
                    t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                txtCalibrationConsole_AppendText(String.Format("Space adjustment Interpolation mode: {0:F4}", cbEnvironmentReadjustmentInterpolationMode.SelectedItem));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Works like the alignment extrapolate handler but for the adjustment lists: it adds a
        /// sample at the current tracking position, seeded by interpolating the samples already
        /// present, or zero and identity when there are none.
        /// </summary>
        private void btnEnvironmentReadjustmentCalibrationDataInterpolate_Click(Object sender, EventArgs e)
        {
            try
            {
                Vector3 trackingPosition = cameraTrackingPositionObject.Value;

                Vector3 adjustmentPosition;
                Quaternion adjustmentRotation;

                if (cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count > 0)
                {
                    // Interpolate runs before the new sample is added, so the seed value comes
                    // only from the earlier adjustment samples.
                    adjustmentPosition = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
                    adjustmentRotation = cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
                }
                else
                {
                    adjustmentPosition = Vector3.Zero;
                    adjustmentRotation = Quaternion.Identity;
                }

                // Both adjustment entries are appended with identical tracking keys, which keeps
                // the adjustment grid rows and the two lists aligned by index.
                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Add(new TriaxialData<Vector3>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, adjustmentPosition));
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.DataList.Add(new TriaxialData<Quaternion>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, adjustmentRotation));

                cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Update();

                DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(
                    t => String.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                Vector3 adjustmentEuler = QuaternionUtilities.EulerAngles(adjustmentRotation);

                // The readjustment tab's own refresh is called here, not the alignment tab's,
                // since only the adjustment lists changed.
                btnEnvironmentReadjustmentTab_Refresh();

                txtCalibrationConsole_AppendText(String.Format("Space adjustment Position: {0:F4}    {1:F4}    {2:F4}", adjustmentPosition.X, adjustmentPosition.Y, adjustmentPosition.Z),
                    String.Format("Space adjustment Rotation: {0:F4}    {1:F4}    {2:F4}", adjustmentEuler.X, adjustmentEuler.Y, adjustmentEuler.Z),
                    String.Format("Space adjustment Tracking position: {0:F4}    {1:F4}    {2:F4}", trackingPosition.X, trackingPosition.Y, trackingPosition.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
    }
}
