/*
 * Builds and edits the environment position entry, which this code keeps to at most one position
 * and rotation in SpacePositionPosition and SpacePositionRotation. The add handler derives that
 * entry from three tracking points picked in combo boxes: a zero point, a point ahead along +Z and
 * a point to the right along +X. The three refresh methods fill those combo boxes from
 * TrackingPosition. The update handler replaces the entry with values typed into six boxes, and
 * the key handlers step or apply those values or delete the selected row. After every change the
 * grid is rebuilt from the position list, the tab button's Tag is set by whether an entry exists,
 * and errors go to the calibration console.
 */
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Main Form.
    /// </summary>
    public partial class MainForm : Form
    {
        #region TabEnvironmentPosition

        #region btnAdd

        /// <summary>
        /// 環境位置補正キャリブレーションデータ追加ボタンのイベント (btnEnvironmentPositionCalibrationAdd)
        /// </summary>
        private void btnEnvironmentPositionCalibrationAdd_Click(object sender, EventArgs e)
        {
            // Computes the position and rotation from the three chosen tracking points and
            // replaces any existing entry with them.
            try
            {
                // With no tracking points, the combo boxes hold only the "-" placeholder and
                // nothing is computed or stored. When points exist, combo item i is
                // TrackingPosition[i]. A SelectedIndex of -1 throws on indexing and is reported to
                // the console.
                if (cameraCalibration.CalibrationData.TrackingPosition.Count > 0)
                {
                    // Zero
                    Vector3 zero = cameraCalibration.CalibrationData.TrackingPosition[cbEnvironmentPositionLayoutZeroPoint.SelectedIndex];
                    // Forward (Z)
                    Vector3 zaxis = cameraCalibration.CalibrationData.TrackingPosition[cbEnvironmentPositionLayoutForwardPoint.SelectedIndex];
                    // Right (X)
                    Vector3 xaxis = cameraCalibration.CalibrationData.TrackingPosition[cbEnvironmentPositionLayoutRightPoint.SelectedIndex];

                    // Directions are measured from the zero point, so only the relative layout of
                    // the three points affects the rotation. The zero point itself becomes the
                    // stored position.
                    Vector3 forward = zaxis - zero;
                    // q01 turns +Z onto the forward direction. This fixes the forward axis but
                    // leaves the roll about it undetermined.
                    Quaternion q01 = QuaternionUtilities.FromToRotation(Vector3.UnitZ, forward);
                    
                    Vector3 right = xaxis - zero;
                    // q02 is the rotation from forward to right. A rotation quaternion's vector
                    // part lies along its rotation axis, so axis points along that axis, with
                    // length equal to the sine of half the angle.
                    Quaternion q02 = QuaternionUtilities.FromToRotation(forward, right);
                    Vector3 axis = new Vector3(q02.X, q02.Y, q02.Z);
                    // qy is where +Y ends up after q01 alone, before any roll has been chosen.
                    Vector3 qy = QuaternionUtilities.Rotate(Vector3.UnitY, q01);
                    // Two candidate rolls about Z are built, equal in size and opposite in
                    // direction, using the angle between axis and qy. The factor is pi/180, so
                    // Angle is treated here as returning degrees; for example, 90 becomes about
                    // 1.5708 radians.
                    Quaternion q03 = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, QuaternionUtilities.Angle(axis, qy) * 0.017453292f);
                    Quaternion q04 = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, -QuaternionUtilities.Angle(axis, qy) * 0.017453292f);
                    // Each candidate roll is combined with q01, and +Y is rotated by the result so
                    // it can be compared against axis.
                    Vector3 qy03 = QuaternionUtilities.Rotate(Vector3.UnitY, q01 * q03);
                    Vector3 qy04 = QuaternionUtilities.Rotate(Vector3.UnitY, q01 * q04);
                    // Keeps the roll whose rotated +Y ends at the smaller angle to axis and
                    // combines it with q01. On a tie, q03 is used.
                    Quaternion q = q01 * (QuaternionUtilities.Angle(axis, qy04) < QuaternionUtilities.Angle(axis, qy03) ? q04 : q03);
                    
                    // The stored position is the zero point, or the origin if
                    // Vector3Utilities.IsNaN reports the zero point as NaN.
                    Vector3 position = zero;
                    if (Vector3Utilities.IsNaN(position))
                    {
                        position = Vector3.Zero;
                    }

                    // 単一のデータのみ
                    cameraCalibration.CalibrationData.SpacePositionPosition.Clear();
                    // Together with the clear on the line above, this empties both lists before
                    // adding. The tab therefore holds a single entry, and repeated adds replace it
                    // instead of accumulating.
                    cameraCalibration.CalibrationData.SpacePositionRotation.Clear();
                    cameraCalibration.CalibrationData.SpacePositionPosition.Add(position);
                    cameraCalibration.CalibrationData.SpacePositionRotation.Add(q);

                    // The rebuilt grid shows only the position, to four decimals, so it has one
                    // row at most.
                    DataGridViewUtilities.Refresh(dgvEnvironmentPositionCalibrationData, cameraCalibration.CalibrationData.SpacePositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                    // These Euler angles are used only for the console line.
                    Vector3 e0 = QuaternionUtilities.EulerAngles(q);
                    
                    // Runs after the lists are updated so that the tab button's Tag reflects the
                    // new entry.
                    btnEnvironmentPositionTab_Refresh();
                    
                    txtCalibrationConsole_AppendText(
                        string.Format($"Space position Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}"),
                        string.Format($"Space position Rotation: {e0.X:F4}    {e0.Y:F4}    {e0.Z:F4}")
                        );
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region btnDelete

        /// <summary>
        /// 環境位置補正キャリブレーションデータ削除ボタンのイベント (btnEnvironmentPositionCalibrationDataDelete)
        /// </summary>
        private void btnEnvironmentPositionCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a selection, nothing happens.
                if (dgvEnvironmentPositionCalibrationData.SelectedRows.Count > 0)
                {
                    // Both lists lose the same index, read before the grid is rebuilt. With the
                    // single entry, this leaves both lists empty, and the tab refresh then sets
                    // Tag to null.
                    cameraCalibration.CalibrationData.SpacePositionPosition.RemoveAt(dgvEnvironmentPositionCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.SpacePositionRotation.RemoveAt(dgvEnvironmentPositionCalibrationData.SelectedRows[0].Index);

                    DataGridViewUtilities.Refresh(dgvEnvironmentPositionCalibrationData, cameraCalibration.CalibrationData.SpacePositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());

                    // Returns selection and focus to the grid, so the Delete key handler below can
                    // be used again right away.
                    dgvEnvironmentPositionCalibrationData.Select();
                    dgvEnvironmentPositionCalibrationData.Focus();

                    btnEnvironmentPositionTab_Refresh();
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region dgvEnvironmentPositionCalibrationData

        /// <summary>
        /// 環境位置補正キャリブレーションデータＤＧＶの選択変更時のイベント (dgvEnvironmentPositionCalibrationData)
        /// </summary>
        private void dgvEnvironmentPositionCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // When no row is selected, for example after the entry is deleted, the read-out
                // boxes are blanked.
                if (dgvEnvironmentPositionCalibrationData.SelectedRows.Count > 0)
                {
                    Vector3 pos = cameraCalibration.CalibrationData.SpacePositionPosition[dgvEnvironmentPositionCalibrationData.SelectedRows[0].Index];
                    // The rotation is stored as a quaternion and shown as Euler angles.
                    Vector3 rot = QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.SpacePositionRotation[dgvEnvironmentPositionCalibrationData.SelectedRows[0].Index]);

                    txtEnvironmentPositionCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(pos.X);
                    txtEnvironmentPositionCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(pos.Y);
                    txtEnvironmentPositionCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(pos.Z);

                    txtEnvironmentPositionCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(rot.X);
                    txtEnvironmentPositionCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(rot.Y);
                    txtEnvironmentPositionCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(rot.Z);
                }
                else
                {
                    txtEnvironmentPositionCalibrationValuePositionX.Text = string.Empty;
                    txtEnvironmentPositionCalibrationValuePositionY.Text = string.Empty;
                    txtEnvironmentPositionCalibrationValuePositionZ.Text = string.Empty;

                    txtEnvironmentPositionCalibrationValueRotationX.Text = string.Empty;
                    txtEnvironmentPositionCalibrationValueRotationY.Text = string.Empty;
                    txtEnvironmentPositionCalibrationValueRotationZ.Text = string.Empty;
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region btnUpdate

        /// <summary>
        /// 環境位置補正キャリブレーションデータの値修正ボタンのイベント (btnEnvironmentPositionCalibrationValueUpdate)
        /// </summary>
        private void btnEnvironmentPositionCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            // Replaces the entry with the six typed values. The arrow and Enter key handlers also
            // call this method, so they work the same way.
            try
            {
                // Without a selected row, the typed values stay in the boxes and nothing is
                // stored.
                if (dgvEnvironmentPositionCalibrationData.SelectedRows.Count > 0)
                {
                    // Each box that does not parse falls back to 0. For example, an empty Y box
                    // stores y = 0 and is rewritten to show 0.
                    if (!StringUtilities.TryParseFloat(txtEnvironmentPositionCalibrationValuePositionX.Text, out float x))
                    {
                        x = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtEnvironmentPositionCalibrationValuePositionY.Text, out float y))
                    {
                        y = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtEnvironmentPositionCalibrationValuePositionZ.Text, out float z))
                    {
                        z = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtEnvironmentPositionCalibrationValueRotationX.Text, out float rx))
                    {
                        rx = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtEnvironmentPositionCalibrationValueRotationY.Text, out float ry))
                    {
                        ry = 0;
                    }

                    if (!StringUtilities.TryParseFloat(txtEnvironmentPositionCalibrationValueRotationZ.Text, out float rz))
                    {
                        rz = 0;
                    }

                    Vector3 position = new Vector3(x, y, z);
                    Quaternion rotation = QuaternionUtilities.Euler(rx, ry, rz);

                    // The angles are read back from the stored quaternion, so the boxes show the
                    // rotation that was actually kept.
                    Vector3 e0 = QuaternionUtilities.EulerAngles(rotation);

                    txtEnvironmentPositionCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(x);
                    txtEnvironmentPositionCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(y);
                    txtEnvironmentPositionCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(z);

                    txtEnvironmentPositionCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(e0.X);
                    txtEnvironmentPositionCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(e0.Y);
                    txtEnvironmentPositionCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(e0.Z);

                    // 単一のデータのみ
                    cameraCalibration.CalibrationData.SpacePositionPosition.Clear();
                    // Together with the clear on the line above, both lists are emptied and then
                    // given the new values. The edit therefore replaces the existing entry
                    // whichever row was selected.
                    cameraCalibration.CalibrationData.SpacePositionRotation.Clear();
                    cameraCalibration.CalibrationData.SpacePositionPosition.Add(position);
                    cameraCalibration.CalibrationData.SpacePositionRotation.Add(rotation);

                    // The selected row index is captured before Refresh rebuilds the rows, then
                    // applied again afterwards. This keeps a row selected for the next edit or key
                    // step.
                    int idx = dgvEnvironmentPositionCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    {
                        DataGridViewUtilities.Refresh(dgvEnvironmentPositionCalibrationData, cameraCalibration.CalibrationData.SpacePositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());
                    }
                    dgvEnvironmentPositionCalibrationData.Rows[idx].Selected = true;

                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                    
                    // Runs after the replacement so that the tab button's Tag matches the list.
                    btnEnvironmentPositionTab_Refresh();
                    
                    txtCalibrationConsole_AppendText(
                        string.Format($"Space position Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}"),
                        string.Format($"Space position Rotation: {e0.X:F4}    {e0.Y:F4}    {e0.Z:F4}")
                        );
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region cb0

        /// <summary>
        /// 環境位置ゼロ点コンボボックス更新
        /// </summary>
        private void cbEnvironmentPositionLayoutZeroPoint_Refresh()
        {
            try
            {
                // count is captured by the Select lambda and advances as ToArray enumerates it,
                // numbering items from 1. For example, the first point at (1, 0, 2.5) is listed as
                // "01    1.0000    0.0000    2.5000".
                int count = 1;
                cbEnvironmentPositionLayoutZeroPoint.Items.Clear();
                // The placeholder is added only when there are no points. When points exist, item
                // i corresponds to TrackingPosition[i], which the add handler relies on when
                // indexing.
                if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                {
                    cbEnvironmentPositionLayoutZeroPoint.Items.Add("-");
                }
                cbEnvironmentPositionLayoutZeroPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format($"{count++:D2}    {t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());
                // Every refresh selects the first item again, so an earlier choice is lost and the
                // combo starts at point 01 or the placeholder.
                cbEnvironmentPositionLayoutZeroPoint.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region cb1

        /// <summary>
        /// 環境位置Ｚ軸前方コンボボックス更新
        /// </summary>
        private void cbEnvironmentPositionLayoutForwardPoint_Refresh()
        {
            try
            {
                // Filled the same way as the zero point list, so the item index equals the
                // tracking point index.
                int count = 1;
                cbEnvironmentPositionLayoutForwardPoint.Items.Clear();
                if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                {
                    cbEnvironmentPositionLayoutForwardPoint.Items.Add("-");
                }
                cbEnvironmentPositionLayoutForwardPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format($"{count++:D2}    {t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());
                // As with the zero point list, the first item is selected again on each refresh.
                cbEnvironmentPositionLayoutForwardPoint.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region cb2

        /// <summary>
        /// 環境位置Ｘ軸右方コンボボックス更新
        /// </summary>
        private void cbEnvironmentPositionLayoutRightPoint_Refresh()
        {
            try
            {
                // Filled the same way as the other two lists, so all three combo boxes share the
                // same indices.
                int count = 1;
                cbEnvironmentPositionLayoutRightPoint.Items.Clear();
                if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                {
                    cbEnvironmentPositionLayoutRightPoint.Items.Add("-");
                }
                cbEnvironmentPositionLayoutRightPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format($"{count++:D2}    {t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());
                // Resetting to item 0 means all three combo boxes point at the same tracking point
                // until they are changed.
                cbEnvironmentPositionLayoutRightPoint.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region txtValue

        /// <summary>
        /// 環境位置補正キャリブレーションテキスト位置データのキーのイベント
        /// </summary>
        private void txtEnvironmentPositionCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down step the focused position box by zoomFocusTickSpread and apply the whole
            // entry at once. Enter applies the boxes as they are.
            try
            {
                if (sender is TextBox txt)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        // Leaving Handled false lets the arrow key also go through its normal
                        // processing.
                        e.Handled = false;

                        // Text that does not parse starts from 0, so Up on an empty box gives 0
                        // plus one step.
                        if (!StringUtilities.TryParseFloat(txt.Text, out float value))
                        {
                            value = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            value += zoomFocusTickSpread;
                        }
                        else
                        {
                            value -= zoomFocusTickSpread;
                        }

                        // The new text must be written before the update handler runs, because
                        // that handler reads its values from the boxes.
                        txt.Text = value.ToFloatString();
                        btnEnvironmentPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    // Enter applies all six boxes. SuppressKeyPress stops the keystroke from also
                    // reaching the text box as a key press.
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region txtValue

        /// <summary>
        /// 環境位置補正キャリブレーションテキスト回転データのキーダウンのイベント
        /// </summary>
        private void txtEnvironmentPositionCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
        {
            // Works the same as the position key handler, but the step is zoomFocusProximateDelta
            // and the target is the rotation boxes.
            try
            {
                if (sender is TextBox txt)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        if (!StringUtilities.TryParseFloat(txt.Text, out float value))
                        {
                            value = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            // Up adds one step to the angle; the update handler then turns the
                            // angles into a quaternion and back.
                            value += zoomFocusProximateDelta;
                        }
                        else
                        {
                            value -= zoomFocusProximateDelta;
                        }

                        // Written before applying, because the update handler reads its values
                        // from the boxes.
                        txt.Text = value.ToFloatString();
                        btnEnvironmentPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    // Enter applies all six boxes and suppresses the key press, the same as in the
                    // position handler.
                    if (e.KeyCode == Keys.Return)
                    {
                        btnEnvironmentPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region dgvEnvironmentPositionCalibrationData

        /// <summary>
        /// 環境位置補正キャリブレーション位置キャリブレーションデータＤＧＶのキーのイベント (btnEnvironmentPositionCalibrationDataDelete)
        /// </summary>
        private void dgvEnvironmentPositionCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // 環境位置キャリブレーションデータＤＧＶでDeleteキー
                if (e.KeyCode == Keys.Delete)
                {
                    // Runs the delete handler for the selected row. Marking the key handled and
                    // suppressed stops the grid from acting on the Delete key itself, which keeps
                    // the rows and lists in step.
                    btnEnvironmentPositionCalibrationDataDelete_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion
    
        #region btnTab_Refresh

        /// <summary>
        /// 環境位置補正キャリブレーションタブボタン更新 (btnEnvironmentPositionTab)
        /// </summary>
        private void btnEnvironmentPositionTab_Refresh()
        {
            try
            {
                // Tag is null when there is no entry and true otherwise. Invalidate repaints the
                // button so that any drawing which reads Tag shows the change.
                if (cameraCalibration.CalibrationData.SpacePositionPosition.Count == 0)
                {
                    btnEnvironmentPositionTab.Tag = null;
                }
                else
                {
                    btnEnvironmentPositionTab.Tag = true;
                }

                btnEnvironmentPositionTab.Invalidate();
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #endregion
    }
}
