/*
 * Edits the environment adjustment entries, which are stored as two parallel lists:
 * SpaceRepositionPosition and SpaceRepositionRotation. Index i of each list together forms one
 * entry, and grid row i shows that entry's position. The add and copy handlers append to both
 * lists, delete removes the same index from both, and clear empties both. After each change the
 * grid is rebuilt from the position list, and the target points selection handler and the tab
 * refresh are run again. The selection handler copies the selected entry into the read-out boxes,
 * and every handler catches its own exceptions and writes them to the calibration console.
 */
using Garnoria.Utilities;
using System;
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
        #region TabEnvironmentAdjustment

        #region btnAdd

        /// <summary>
        /// 環境補正キャリブレーションデータ追加ボタンのイベント (btnEnvironmentAdjustmentValueUpdate)
        /// </summary>
        private void btnEnvironmentAdjustmentValueUpdate_Click(object sender, EventArgs e)
        {
            // Reads the six input boxes, appends one position and one rotation to the end of both
            // lists, and echoes the result to the boxes and the console. A selected row is not
            // needed.
            try
            {
                // A box that does not parse falls back to 0 instead of stopping the add. For
                // example, "abc" in the X box adds an entry with x = 0, and the box is then
                // rewritten to show 0.
                if (!StringUtilities.TryParseFloat(txtEnvironmentAdjustmentValuePositionX.Text, out float x))
                {
                    x = 0;
                }

                if (!StringUtilities.TryParseFloat(txtEnvironmentAdjustmentValuePositionY.Text, out float y))
                {
                    y = 0;
                }

                if (!StringUtilities.TryParseFloat(txtEnvironmentAdjustmentValuePositionZ.Text, out float z))
                {
                    z = 0;
                }

                if (!StringUtilities.TryParseFloat(txtEnvironmentAdjustmentValueRotationX.Text, out float rx))
                {
                    rx = 0;
                }

                if (!StringUtilities.TryParseFloat(txtEnvironmentAdjustmentValueRotationY.Text, out float ry))
                {
                    ry = 0;
                }

                if (!StringUtilities.TryParseFloat(txtEnvironmentAdjustmentValueRotationZ.Text, out float rz))
                {
                    rz = 0;
                }

                Vector3 position = new Vector3(x, y, z);
                // The typed angles become a quaternion, which is what the rotation list stores.
                // Euler angles are used only for display.
                Quaternion rotation = QuaternionUtilities.Euler(rx, ry, rz);

                // The angles are recovered from the quaternion that is stored. The boxes and the
                // console therefore show the stored rotation, not the raw typed angles.
                Vector3 e0 = QuaternionUtilities.EulerAngles(rotation);

                // Writing the parsed values back gives the boxes the shared float formatting,
                // including the 0 put in for unparsable text.
                txtEnvironmentAdjustmentValuePositionX.Text = SingleUtilities.ToFloatString(x);
                txtEnvironmentAdjustmentValuePositionY.Text = SingleUtilities.ToFloatString(y);
                txtEnvironmentAdjustmentValuePositionZ.Text = SingleUtilities.ToFloatString(z);

                txtEnvironmentAdjustmentValueRotationX.Text = SingleUtilities.ToFloatString(e0.X);
                txtEnvironmentAdjustmentValueRotationY.Text = SingleUtilities.ToFloatString(e0.Y);
                txtEnvironmentAdjustmentValueRotationZ.Text = SingleUtilities.ToFloatString(e0.Z);


                // Each list must receive exactly one item here so that their counts and indices
                // stay equal. Every other handler indexes both lists with the same grid row index.
                cameraCalibration.CalibrationData.SpaceRepositionPosition.Add(position);
                cameraCalibration.CalibrationData.SpaceRepositionRotation.Add(rotation);

                // The grid is rebuilt from the position list only, one row per entry, with each
                // coordinate to four decimals. Row order therefore matches list order, which the
                // delete, copy and selection handlers rely on.
                DataGridViewUtilities.Refresh(dgvEnvironmentAdjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceRepositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());
                // Runs the target points grid selection handler directly, with a null sender,
                // after the data has changed.
                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                btnEnvironmentAdjustmentTab_Refresh();

                txtCalibrationConsole_AppendText(
                    string.Format($"Space reposition Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}"),
                    string.Format($"Space reposition Rotation: {e0.X:F4}    {e0.Y:F4}    {e0.Z:F4}")
                    );
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region btnDelete

        /// <summary>
        /// 環境補正キャリブレーションデータ削除ボタンのイベント (btnEnvironmentAdjustmentCalibrationDataDelete)
        /// </summary>
        private void btnEnvironmentAdjustmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selected row, nothing is removed and nothing is refreshed.
                if (dgvEnvironmentAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The row index is read from the grid before the grid is rebuilt, so both
                    // removals use the same index. Rebuilding between the two removals could
                    // change which row is selected.
                    cameraCalibration.CalibrationData.SpaceRepositionPosition.RemoveAt(dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.SpaceRepositionRotation.RemoveAt(dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index);

                    // The grid is rebuilt only after both lists have shrunk, so its rows match the
                    // shortened lists again.
                    DataGridViewUtilities.Refresh(dgvEnvironmentAdjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceRepositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());

                    // Returns selection and focus to the grid after the button click, so rows can
                    // still be picked from the keyboard.
                    dgvEnvironmentAdjustmentCalibrationData.Select();
                    dgvEnvironmentAdjustmentCalibrationData.Focus();

                    btnEnvironmentAdjustmentTab_Refresh();
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region btnClear

        /// <summary>
        /// 環境補正キャリブレーションデータ全削除ボタンのイベント (btnEnvironmentAdjustmentCalibrationDataClear)
        /// </summary>
        private void btnEnvironmentAdjustmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                // Empties both lists together even when no row is selected, leaving the grid with
                // no rows.
                cameraCalibration.CalibrationData.SpaceRepositionPosition.Clear();
                cameraCalibration.CalibrationData.SpaceRepositionRotation.Clear();
                DataGridViewUtilities.Refresh(dgvEnvironmentAdjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceRepositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());

                dgvEnvironmentAdjustmentCalibrationData.Select();
                dgvEnvironmentAdjustmentCalibrationData.Focus();

                btnEnvironmentAdjustmentTab_Refresh();
                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion

        #region dgvEnvironmentAdjustmentCalibrationData

        /// <summary>
        /// 環境補正キャリブレーションデータＤＧＶの選択変更時のイベント (dgvEnvironmentAdjustmentCalibrationData_SelectionChanged)
        /// </summary>
        private void dgvEnvironmentAdjustmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // When no row is selected, including after clear or after deleting the last entry,
                // the read-out boxes are blanked.
                if (dgvEnvironmentAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The position is shown as stored. The rotation is converted from its
                    // quaternion to Euler angles for the boxes.
                    Vector3 pos = cameraCalibration.CalibrationData.SpaceRepositionPosition[dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index];
                    Vector3 rot = QuaternionUtilities.EulerAngles(cameraCalibration.CalibrationData.SpaceRepositionRotation[dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index]);

                    txtEnvironmentAdjustmentCalibrationValuePositionX.Text = SingleUtilities.ToFloatString(pos.X);
                    txtEnvironmentAdjustmentCalibrationValuePositionY.Text = SingleUtilities.ToFloatString(pos.Y);
                    txtEnvironmentAdjustmentCalibrationValuePositionZ.Text = SingleUtilities.ToFloatString(pos.Z);

                    txtEnvironmentAdjustmentCalibrationValueRotationX.Text = SingleUtilities.ToFloatString(rot.X);
                    txtEnvironmentAdjustmentCalibrationValueRotationY.Text = SingleUtilities.ToFloatString(rot.Y);
                    txtEnvironmentAdjustmentCalibrationValueRotationZ.Text = SingleUtilities.ToFloatString(rot.Z);
                }
                else
                {
                    txtEnvironmentAdjustmentCalibrationValuePositionX.Text = string.Empty;
                    txtEnvironmentAdjustmentCalibrationValuePositionY.Text = string.Empty;
                    txtEnvironmentAdjustmentCalibrationValuePositionZ.Text = string.Empty;

                    txtEnvironmentAdjustmentCalibrationValueRotationX.Text = string.Empty;
                    txtEnvironmentAdjustmentCalibrationValueRotationY.Text = string.Empty;
                    txtEnvironmentAdjustmentCalibrationValueRotationZ.Text = string.Empty;
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
        #endregion
        
        #region btnCopy

        /// <summary>
        /// 環境補正選択行データコピーボタンのイベント (btnEnvironmentAdjustmentCalibrationValueCopy)
        /// </summary>
        private void btnEnvironmentAdjustmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // Appends a duplicate of the selected entry to the end of both lists and leaves
                // the original in place, so the lists then hold the same pose twice.
                if (dgvEnvironmentAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    Vector3 position = cameraCalibration.CalibrationData.SpaceRepositionPosition[dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index];
                    Quaternion rotation = cameraCalibration.CalibrationData.SpaceRepositionRotation[dgvEnvironmentAdjustmentCalibrationData.SelectedRows[0].Index];

                    cameraCalibration.CalibrationData.SpaceRepositionPosition.Add(position);
                    cameraCalibration.CalibrationData.SpaceRepositionRotation.Add(rotation);

                    DataGridViewUtilities.Refresh(dgvEnvironmentAdjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceRepositionPosition.Select(t => string.Format($"{t.X:F4}    {t.Y:F4}    {t.Z:F4}")).ToArray());

                    // The quaternion is copied exactly as stored; these Euler angles are computed
                    // only for the console line.
                    Vector3 e0 = QuaternionUtilities.EulerAngles(rotation);

                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                    btnEnvironmentAdjustmentTab_Refresh();

                    txtCalibrationConsole_AppendText(
                        string.Format($"Space reposition Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}"),
                        string.Format($"Space reposition Rotation: {e0.X:F4}    {e0.Y:F4}    {e0.Z:F4}")
                        );
                }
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
