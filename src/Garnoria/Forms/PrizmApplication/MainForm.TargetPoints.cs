/*
 * Event handlers on the main form that build the list of tracking target points in
 * cameraCalibration.CalibrationData.TrackingPosition, from a generated grid, two
 * semicolon-separated file formats or the live camera tracking pose, and that delete, clear and
 * inspect those points. Each handler that changes the list holds targetPointListLockObject only
 * around the change. It then rebuilds the connected-point list, rewrites the grid rows from the
 * list, refreshes the layout point combo boxes and the tab button, and logs to the calibration
 * console. Exceptions are written to that console and not rethrown. Two helpers map a target point
 * back through the stored space transforms, and the selection handler shows the result.
 */
#pragma warning disable IDE1006

using System;
using System.Numerics;
using System.Windows.Forms;
using System.Linq;

using Garnoria.Data;
using Garnoria.Utilities;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices;
using System.IO;
using Garnoria.Data.Filtering;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Prizm

        #region Event

        /// <summary>
        /// Builds a grid of points between the start and end positions typed for each axis. Every
        /// generated coordinate goes through dgvSpacePointsData_GetTargetPositionValue, and that
        /// method's result is what gets stored, so the start, end and counts are given in that
        /// method's input coordinates.
        /// </summary>
        private void btnTargetPointsSpaceArrayPositionUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Text that does not parse becomes 0 instead of stopping the handler, and the same
                // fallback is used for every field below.
                if (!StringUtilities.TryParseFloat(txtTargetPointsSpaceStartPositionX.Text, out float sPosX))
                {
                    sPosX = 0.0f;
                }

                if (!StringUtilities.TryParseFloat(txtTargetPointsSpaceStartPositionY.Text, out float sPosY))
                {
                    sPosY = 0.0f;
                }

                if (!StringUtilities.TryParseFloat(txtTargetPointsSpaceStartPositionZ.Text, out float sPosZ))
                {
                    sPosZ = 0.0f;
                }

                // Values are rounded with SingleUtilities.Round(…, 6) and written back, so the
                // text boxes show exactly the numbers used for the grid.
                sPosX = SingleUtilities.Round(sPosX, 6);
                sPosY = SingleUtilities.Round(sPosY, 6);
                sPosZ = SingleUtilities.Round(sPosZ, 6);

                txtTargetPointsSpaceStartPositionX.Text = SingleUtilities.ToFloatString(sPosX);
                txtTargetPointsSpaceStartPositionY.Text = SingleUtilities.ToFloatString(sPosY);
                txtTargetPointsSpaceStartPositionZ.Text = SingleUtilities.ToFloatString(sPosZ);

                if (!StringUtilities.TryParseFloat(txtTargetPointsSpaceEndPositionX.Text, out float ePosX))
                {
                    ePosX = 0.0f;
                }

                if (!StringUtilities.TryParseFloat(txtTargetPointsSpaceEndPositionY.Text, out float ePosY))
                {
                    ePosY = 0.0f;
                }

                if (!StringUtilities.TryParseFloat(txtTargetPointsSpaceEndPositionZ.Text, out float ePosZ))
                {
                    ePosZ = 0.0f;
                }

                ePosX = SingleUtilities.Round(ePosX, 6);
                ePosY = SingleUtilities.Round(ePosY, 6);
                ePosZ = SingleUtilities.Round(ePosZ, 6);

                txtTargetPointsSpaceEndPositionX.Text = SingleUtilities.ToFloatString(ePosX);
                txtTargetPointsSpaceEndPositionY.Text = SingleUtilities.ToFloatString(ePosY);
                txtTargetPointsSpaceEndPositionZ.Text = SingleUtilities.ToFloatString(ePosZ);

                // Counts are parsed as integers, so text such as "3.5" fails and falls back to 0.
                if (!int.TryParse(txtTargetPointsSpaceCountPositionX.Text, out int pCountX))
                {
                    pCountX = 0;
                }

                if (!int.TryParse(txtTargetPointsSpaceCountPositionY.Text, out int pCountY))
                {
                    pCountY = 0;
                }

                if (!int.TryParse(txtTargetPointsSpaceCountPositionZ.Text, out int pCountZ))
                {
                    pCountZ = 0;
                }

                // Counts are clamped to 0..100, so "250" becomes 100 and "-3" becomes 0, and the
                // clamped value is written back to the box.
                pCountX = Math.Min(Math.Max(pCountX, 0), 100);
                pCountY = Math.Min(Math.Max(pCountY, 0), 100);
                pCountZ = Math.Min(Math.Max(pCountZ, 0), 100);

                txtTargetPointsSpaceCountPositionX.Text = pCountX.ToString();
                txtTargetPointsSpaceCountPositionY.Text = pCountY.ToString();
                txtTargetPointsSpaceCountPositionZ.Text = pCountZ.ToString();

                Vector3 sPos = new Vector3(sPosX, sPosY, sPosZ);
                Vector3 ePos = new Vector3(ePosX, ePosY, ePosZ);
                // The counts are kept as float components, so the loop bounds and divisors below
                // mix int and float arithmetic.
                Vector3 pCount = new Vector3(pCountX, pCountY, pCountZ);

                // Counts the points actually added, which is reported to the console at the end.
                int pAdded = 0;

                // Each axis runs from 1 to max(count, 2) - 1, so it yields count - 1 values when
                // count is 2 or more and one value when count is 0 or 1, and the total is the
                // product of the three (at most 99 × 99 × 99). Index 0 is never used, so the start
                // position itself is never added.
                for (int x = 1; x < Math.Max(pCount.X, 2); x++)
                {
                    for (int y = 1; y < Math.Max(pCount.Y, 2); y++)
                    {
                        for (int z = 1; z < Math.Max(pCount.Z, 2); z++)
                        {

                            // Each coordinate is start + (end - start) * index / max(count, 1).
                            // For start 0, end 1 and count 4 the indices 1..3 give 0.25, 0.5 and
                            // 0.75. For count 0 or 1 the divisor is 1 and the single index 1 gives
                            // the end value, and for count 2 it gives the midpoint.
                            Vector3 tPos = dgvSpacePointsData_GetTargetPositionValue(new Vector3(
                                sPos.X + (((ePos.X - sPos.X) * (x)) / Math.Max(pCount.X, 1)),
                                sPos.Y + (((ePos.Y - sPos.Y) * (y)) / Math.Max(pCount.Y, 1)),
                                sPos.Z + (((ePos.Z - sPos.Z) * (z)) / Math.Max(pCount.Z, 1))));

                            // The lock is held only for each Add on the shared list; the grid
                            // refresh below reads the list outside it.
                            lock (targetPointListLockObject)
                            {
                                cameraCalibration.CalibrationData.TrackingPosition.Add(tPos);
                            }

                            pAdded++;
                        }
                    }
                }

                // The connected-point list is rebuilt from the changed list before the grid and
                // combo boxes are refreshed.
                dgvTargetPointsData_SetTargetConnectedPointList();

                // The grid is rebuilt with one row per list entry in list order, formatted to four
                // decimals with four spaces between axes, so row index i corresponds to list index
                // i, which the delete and selection handlers rely on.
                DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                // These combo boxes offer points from the list, so they are refreshed after every
                // change in its size or content.
                cbTrackingToolLayoutPoint_Refresh();
                cbCameraPositionLayoutNearestPoint_Refresh();
                cbCameraPositionLayoutDistantPoint_Refresh();
                cbInitialPositionLayoutNearestPoint_Refresh();
                cbInitialPositionLayoutDistantPoint_Refresh();
                cbEnvironmentPositionLayoutZeroPoint_Refresh();
                cbEnvironmentPositionLayoutForwardPoint_Refresh();
                cbEnvironmentPositionLayoutRightPoint_Refresh();
                cbFocusPositionLayoutPoint_Refresh();

                btnTargetPointsTab_Refresh();

                txtCalibrationConsole_AppendText(
                    string.Format("Tracking points added count: {0}", pAdded));
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown partway through the loop after some points
                // were added, is only reported here, so points already added stay in the list.
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Imports target points from a file whose lines are split only on CRLF and whose fields
        /// are separated by semicolons. The first three fields are stored directly as target
        /// positions with no coordinate conversion.
        /// </summary>
        private void btnTargetPointsTargetImport_Click(object sender, EventArgs e)
        {
            try
            {
                FileDialogSTA<OpenFileDialog> ofd = new FileDialogSTA<OpenFileDialog>(new OpenFileDialog());
                ofd.FileDialog.Filter = "Comma-Separated Values|*.csv";
                ofd.FileDialog.DefaultExt = "csv";

                // A cancelled dialog or an empty file name leaves the list and all controls
                // unchanged.
                if (ofd.ShowDialog() == DialogResult.OK
                    && ofd.FileDialog.FileName != string.Empty)
                {
                    // The whole file is read into memory, and a trailing CRLF produces an empty
                    // last element, which is skipped because it has one field.
                    string[] sr = File.ReadAllText(ofd.FileDialog.FileName).Split(new string[] { "\r\n" }, StringSplitOptions.None);

                    int pCount = 0;

                    for (int i = 0; i < sr.Length; i++)
                    {
                        string[] s = sr[i].Split(';');

                        // Lines with three or more fields are accepted and any extra fields are
                        // ignored. Unparseable fields become 0, so a line like "a;b;c" adds the
                        // point (0, 0, 0).
                        if (s.Length >= 3)
                        {
                            if (!StringUtilities.TryParseFloat(s[0], out float pPosX))
                            {
                                pPosX = 0.0f;
                            }

                            if (!StringUtilities.TryParseFloat(s[1], out float pPosY))
                            {
                                pPosY = 0.0f;
                            }

                            if (!StringUtilities.TryParseFloat(s[2], out float pPosZ))
                            {
                                pPosZ = 0.0f;
                            }

                            pPosX = SingleUtilities.Round(pPosX, 6);
                            pPosY = SingleUtilities.Round(pPosY, 6);
                            pPosZ = SingleUtilities.Round(pPosZ, 6);

                            // The parsed values are used as the target position unchanged, unlike
                            // the space import, which converts them.
                            Vector3 tPos = new Vector3(pPosX, pPosY, pPosZ);

                            lock (targetPointListLockObject)
                            {
                                cameraCalibration.CalibrationData.TrackingPosition.Add(tPos);
                            }

                            // Only lines that passed the field-count check are counted, and that
                            // count is what the console message reports.
                            pCount++;
                        }
                    }

                    dgvTargetPointsData_SetTargetConnectedPointList();

                    DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                    cbTrackingToolLayoutPoint_Refresh();
                    cbCameraPositionLayoutNearestPoint_Refresh();
                    cbCameraPositionLayoutDistantPoint_Refresh();
                    cbInitialPositionLayoutNearestPoint_Refresh();
                    cbInitialPositionLayoutDistantPoint_Refresh();
                    cbEnvironmentPositionLayoutZeroPoint_Refresh();
                    cbEnvironmentPositionLayoutForwardPoint_Refresh();
                    cbEnvironmentPositionLayoutRightPoint_Refresh();
                    cbFocusPositionLayoutPoint_Refresh();

                    btnTargetPointsTab_Refresh();

                    txtCalibrationConsole_AppendText(
                        string.Format("Tracking points imported count: {0}", pCount));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Imports points given in the input coordinates of
        /// dgvSpacePointsData_GetTargetPositionValue, reading the file the same way as the target
        /// import, but accepting only lines with exactly three fields.
        /// </summary>
        private void btnTargetPointsSpaceImport_Click(object sender, EventArgs e)
        {
            try
            {
                FileDialogSTA<OpenFileDialog> ofd = new FileDialogSTA<OpenFileDialog>(new OpenFileDialog());
                ofd.FileDialog.Filter = "Comma-Separated Values|*.csv";
                ofd.FileDialog.DefaultExt = "csv";

                if (ofd.ShowDialog() == DialogResult.OK
                    && ofd.FileDialog.FileName != string.Empty)
                {
                    string[] sr = File.ReadAllText(ofd.FileDialog.FileName).Split(new string[] { "\r\n" }, StringSplitOptions.None);

                    int pCount = 0;

                    for (int i = 0; i < sr.Length; i++)
                    {
                        string[] s = sr[i].Split(';');

                        // A line with four or more fields is skipped here, whereas the target
                        // import takes its first three fields.
                        if (s.Length == 3)
                        {
                            if (!StringUtilities.TryParseFloat(s[0], out float pPosX))
                            {
                                pPosX = 0.0f;
                            }

                            if (!StringUtilities.TryParseFloat(s[1], out float pPosY))
                            {
                                pPosY = 0.0f;
                            }

                            if (!StringUtilities.TryParseFloat(s[2], out float pPosZ))
                            {
                                pPosZ = 0.0f;
                            }

                            pPosX = SingleUtilities.Round(pPosX, 6);
                            pPosY = SingleUtilities.Round(pPosY, 6);
                            pPosZ = SingleUtilities.Round(pPosZ, 6);

                            // Each parsed point is converted by
                            // dgvSpacePointsData_GetTargetPositionValue before it is stored,
                            // matching the grid generator.
                            Vector3 tPos = dgvSpacePointsData_GetTargetPositionValue(new Vector3(pPosX, pPosY, pPosZ));

                            lock (targetPointListLockObject)
                            {
                                cameraCalibration.CalibrationData.TrackingPosition.Add(tPos);
                            }

                            pCount++;
                        }
                    }

                    dgvTargetPointsData_SetTargetConnectedPointList();

                    DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                    cbTrackingToolLayoutPoint_Refresh();
                    cbCameraPositionLayoutNearestPoint_Refresh();
                    cbCameraPositionLayoutDistantPoint_Refresh();
                    cbInitialPositionLayoutNearestPoint_Refresh();
                    cbInitialPositionLayoutDistantPoint_Refresh();
                    cbEnvironmentPositionLayoutZeroPoint_Refresh();
                    cbEnvironmentPositionLayoutForwardPoint_Refresh();
                    cbEnvironmentPositionLayoutRightPoint_Refresh();
                    cbFocusPositionLayoutPoint_Refresh();

                    btnTargetPointsTab_Refresh();

                    txtCalibrationConsole_AppendText(
                        string.Format("Tracking points imported count: {0}", pCount));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Adds the current camera tracking position as a target point with no offset or
        /// conversion. The value is read once, so the stored point and the logged point are the
        /// same.
        /// </summary>
        private void btnTargetPointsCameraTrackingUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                Vector3 tPos = cameraTrackingPositionObject.Value;

                lock (targetPointListLockObject)
                {
                    cameraCalibration.CalibrationData.TrackingPosition.Add(tPos);
                }

                dgvTargetPointsData_SetTargetConnectedPointList();

                DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                cbTrackingToolLayoutPoint_Refresh();
                cbCameraPositionLayoutNearestPoint_Refresh();
                cbCameraPositionLayoutDistantPoint_Refresh();
                cbInitialPositionLayoutNearestPoint_Refresh();
                cbInitialPositionLayoutDistantPoint_Refresh();
                cbEnvironmentPositionLayoutZeroPoint_Refresh();
                cbEnvironmentPositionLayoutForwardPoint_Refresh();
                cbEnvironmentPositionLayoutRightPoint_Refresh();
                cbFocusPositionLayoutPoint_Refresh();

                btnTargetPointsTab_Refresh();

                txtCalibrationConsole_AppendText(
                    string.Format("Tracking point: {0:F4}    {1:F4}    {2:F4}", tPos.X, tPos.Y, tPos.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Adds the point that lies a typed distance along the tracking tool's axis. The point is
        /// the camera tracking position plus the tool offset rotated by the tracking rotation, plus
        /// local +Z scaled by the distance and rotated by the tracking rotation multiplied by the
        /// tool offset rotation.
        /// </summary>
        private void btnTargetPointsCameraTrackingToolUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtTargetPointsCameraTrackingToolDistance.Text, out float tDst))
                {
                    tDst = 0.0f;
                }

                // The distance is rounded and written back like the other inputs, and unparseable
                // text gives 0, which places the point at the tool offset itself.
                tDst = SingleUtilities.Round(tDst, 6);

                txtTargetPointsCameraTrackingToolDistance.Text = SingleUtilities.ToFloatString(tDst);

                // For example, with identity rotations, an offset of (0, 0.1, 0) and a distance of
                // 0.5, the point is the tracking position plus (0, 0.1, 0.5). Both rotated terms
                // read cameraTrackingRotationObject.Value, which is read twice here.
                Vector3 tPos = cameraTrackingPositionObject.Value
                                + QuaternionUtilities.Rotate(cameraTrackingToolOffsetPosition, cameraTrackingRotationObject.Value)
                                + QuaternionUtilities.Rotate(Vector3.UnitZ * tDst, cameraTrackingRotationObject.Value * cameraTrackingToolOffsetRotation);

                lock (targetPointListLockObject)
                {
                    cameraCalibration.CalibrationData.TrackingPosition.Add(tPos);
                }

                dgvTargetPointsData_SetTargetConnectedPointList();

                DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                cbTrackingToolLayoutPoint_Refresh();
                cbCameraPositionLayoutNearestPoint_Refresh();
                cbCameraPositionLayoutDistantPoint_Refresh();
                cbInitialPositionLayoutNearestPoint_Refresh();
                cbInitialPositionLayoutDistantPoint_Refresh();
                cbEnvironmentPositionLayoutZeroPoint_Refresh();
                cbEnvironmentPositionLayoutForwardPoint_Refresh();
                cbEnvironmentPositionLayoutRightPoint_Refresh();
                cbFocusPositionLayoutPoint_Refresh();

                btnTargetPointsTab_Refresh();

                dgvTargetPointsData_GetSpacePositionValue(tPos);

                txtCalibrationConsole_AppendText(
                    string.Format("Tracking point: {0:F4}    {1:F4}    {2:F4}", tPos.X, tPos.Y, tPos.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Removes only the first selected row's entry, using the row index as the list index, so
        /// with several rows selected only one is removed. Nothing happens when no row is selected.
        /// </summary>
        private void btnTargetPointsDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvTargetPointsData.SelectedRows.Count > 0)
                {
                    lock (targetPointListLockObject)
                    {
                        // The index stays valid only while the grid rows match the list in count
                        // and order, which every handler keeps by refreshing the grid after each
                        // change.
                        cameraCalibration.CalibrationData.TrackingPosition.RemoveAt(dgvTargetPointsData.SelectedRows[0].Index);
                    }

                    dgvTargetPointsData_SetTargetConnectedPointList();

                    DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                    // After the rows are rebuilt, the grid is selected and focused again so it
                    // keeps keyboard focus after the button click.
                    dgvTargetPointsData.Select();
                    dgvTargetPointsData.Focus();

                    cbTrackingToolLayoutPoint_Refresh();
                    cbCameraPositionLayoutNearestPoint_Refresh();
                    cbCameraPositionLayoutDistantPoint_Refresh();
                    cbInitialPositionLayoutNearestPoint_Refresh();
                    cbInitialPositionLayoutDistantPoint_Refresh();
                    cbEnvironmentPositionLayoutZeroPoint_Refresh();
                    cbEnvironmentPositionLayoutForwardPoint_Refresh();
                    cbEnvironmentPositionLayoutRightPoint_Refresh();
                    cbFocusPositionLayoutPoint_Refresh();

                    btnTargetPointsTab_Refresh();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Empties the whole list under the lock, then runs the same refresh sequence, so the grid
        /// and combo boxes show no points.
        /// </summary>
        private void btnTargetPointsDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                lock (targetPointListLockObject)
                {
                    cameraCalibration.CalibrationData.TrackingPosition.Clear();
                }

                dgvTargetPointsData_SetTargetConnectedPointList();

                DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

                dgvTargetPointsData.Select();
                dgvTargetPointsData.Focus();

                cbTrackingToolLayoutPoint_Refresh();
                cbCameraPositionLayoutNearestPoint_Refresh();
                cbCameraPositionLayoutDistantPoint_Refresh();
                cbInitialPositionLayoutNearestPoint_Refresh();
                cbInitialPositionLayoutDistantPoint_Refresh();
                cbEnvironmentPositionLayoutZeroPoint_Refresh();
                cbEnvironmentPositionLayoutForwardPoint_Refresh();
                cbEnvironmentPositionLayoutRightPoint_Refresh();
                cbFocusPositionLayoutPoint_Refresh();

                btnTargetPointsTab_Refresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Shows the first selected point in two forms: as stored, and mapped back through the
        /// space transforms. With no selection, both sets of boxes are emptied.
        /// </summary>
        private void dgvTargetPointsData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvTargetPointsData.SelectedRows.Count > 0)
                {
                    // The row index is used directly as the list index, relying on the grid being
                    // rebuilt from the list after every change.
                    Vector3 tPos = cameraCalibration.CalibrationData.TrackingPosition[dgvTargetPointsData.SelectedRows[0].Index];
                    // The space value depends on the live camera tracking position as well as the
                    // stored point, so it reflects the tracking state at the moment of selection.
                    Vector3 sPos = dgvTargetPointsData_GetSpacePositionValue(tPos);

                    txtTargetPointsValueTargetPositionX.Text = SingleUtilities.ToFloatString(tPos.X);
                    txtTargetPointsValueTargetPositionY.Text = SingleUtilities.ToFloatString(tPos.Y);
                    txtTargetPointsValueTargetPositionZ.Text = SingleUtilities.ToFloatString(tPos.Z);
                    
                    txtTargetPointsValueSpacePositionX.Text = SingleUtilities.ToFloatString(sPos.X);
                    txtTargetPointsValueSpacePositionY.Text = SingleUtilities.ToFloatString(sPos.Y);
                    txtTargetPointsValueSpacePositionZ.Text = SingleUtilities.ToFloatString(sPos.Z);
                }
                else
                {
                    txtTargetPointsValueTargetPositionX.Text = string.Empty;
                    txtTargetPointsValueTargetPositionY.Text = string.Empty;
                    txtTargetPointsValueTargetPositionZ.Text = string.Empty;
                    
                    txtTargetPointsValueSpacePositionX.Text = string.Empty;
                    txtTargetPointsValueSpacePositionY.Text = string.Empty;
                    txtTargetPointsValueSpacePositionZ.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion

        #region Control

        /// <summary>
        /// Maps a target point back to space coordinates by undoing four transform stages in order:
        /// the space position, the chained repositions, the interpolated alignment and the
        /// interpolated adjustment. A stage with no data acts as identity.
        /// </summary>
        private Vector3 dgvTargetPointsData_GetSpacePositionValue(Vector3 targetPoint)
        {
            // The alignment and adjustment grids are sampled at this current camera tracking
            // position, not at targetPoint.
            Vector3 tPos = cameraTrackingPositionObject.Value;

            Vector3 sPosPos;
            Quaternion sPosRot;

            // Only the first entry is used, and the rotation list is indexed with the same index,
            // so it must have at least as many entries as the position list.
            if (cameraCalibration.CalibrationData.SpacePositionPosition.Count > 0)
            {
                sPosPos = cameraCalibration.CalibrationData.SpacePositionPosition[0];
                sPosRot = cameraCalibration.CalibrationData.SpacePositionRotation[0];
            }
            else
            {
                sPosPos = Vector3.Zero;
                sPosRot = Quaternion.Identity;
            }

            Vector3 srPosPos;
            Quaternion srPosRot;

            // The reposition entries are folded from last to first, with rot = R[i] * rot and pos
            // = Rotate(pos, R[i]) + P[i]. With two entries this gives rot = R0 * R1 and pos =
            // Rotate(P1, R0) + P0.
            if (cameraCalibration.CalibrationData.SpaceRepositionPosition.Count > 0)
            {
                srPosPos = Vector3.Zero;
                srPosRot = Quaternion.Identity;

                // The rotation list is indexed with the position list's count, so the two lists
                // must be the same length.
                for (int i = cameraCalibration.CalibrationData.SpaceRepositionPosition.Count - 1; i >= 0; i--)
                {
                    srPosRot = cameraCalibration.CalibrationData.SpaceRepositionRotation[i] * srPosRot;
                    srPosPos = QuaternionUtilities.Rotate(srPosPos, cameraCalibration.CalibrationData.SpaceRepositionRotation[i]) + cameraCalibration.CalibrationData.SpaceRepositionPosition[i];
                }
            }
            else
            {
                srPosPos = Vector3.Zero;
                srPosRot = Quaternion.Identity;
            }

            Vector3 saPosPos;
            Quaternion saPosRot;

            // Only the position grid's DataList is checked, so the rotation grid is interpolated
            // on the assumption that it holds data whenever the position grid does.
            if (cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count > 0)
            {
                saPosPos = cameraCalibration.CalibrationData.SpaceAlignmentPosition.Interpolate(tPos.X, tPos.Y, tPos.Z);
                saPosRot = cameraCalibration.CalibrationData.SpaceAlignmentRotation.Interpolate(tPos.X, tPos.Y, tPos.Z);
            }
            else
            {
                saPosPos = Vector3.Zero;
                saPosRot = Quaternion.Identity;
            }

            Vector3 saaPosPos;
            Quaternion saaPosRot;

            if (cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Count > 0)
            {
                saaPosPos = cameraCalibration.CalibrationData.SpaceAdjustmentPosition.Interpolate(tPos.X, tPos.Y, tPos.Z);
                saaPosRot = cameraCalibration.CalibrationData.SpaceAdjustmentRotation.Interpolate(tPos.X, tPos.Y, tPos.Z);
            }
            else
            {
                saaPosPos = Vector3.Zero;
                saaPosRot = Quaternion.Identity;
            }

            // Each stage is undone as Rotate(p - P, Inverse(R)). For example, with an identity
            // rotation, P = (1, 0, 0) and target (3, 2, 0), the result is (2, 2, 0). The outermost
            // stage is removed first.
            Vector3 sPos3 = QuaternionUtilities.Rotate(Vector3.Negate(sPosPos) + targetPoint, Quaternion.Inverse(sPosRot));
            Vector3 sPos2 = QuaternionUtilities.Rotate(Vector3.Negate(srPosPos) + sPos3, Quaternion.Inverse(srPosRot));

            // The alignment and adjustment are removed after the position and reposition stages,
            // which is the reverse of the order these four stages are listed in above.
            Vector3 sPos1 = QuaternionUtilities.Rotate(Vector3.Negate(saPosPos) + sPos2, Quaternion.Inverse(saPosRot));
            Vector3 sPos = QuaternionUtilities.Rotate(Vector3.Negate(saaPosPos) + sPos1, Quaternion.Inverse(saaPosRot));

            // If any component is NaN, for example from interpolation or quaternion inversion,
            // zero is returned instead, so callers never show or use NaN.
            if (Vector3Utilities.IsNaN(sPos))
            {
                sPos = Vector3.Zero;
            }

            return sPos;
        }

        /// <summary>
        /// Undoes only the space position and reposition stages, in the same way as
        /// dgvTargetPointsData_GetSpacePositionValue, without the interpolated alignment and
        /// adjustment. Because of that, the result does not depend on the current camera tracking
        /// position.
        /// </summary>
        private Vector3 dgvTargetPointsData_GetCalibrationPositionValue(Vector3 targetPoint)
        {
            Vector3 sPosPos;
            Quaternion sPosRot;

            if (cameraCalibration.CalibrationData.SpacePositionPosition.Count > 0)
            {
                sPosPos = cameraCalibration.CalibrationData.SpacePositionPosition[0];
                sPosRot = cameraCalibration.CalibrationData.SpacePositionRotation[0];
            }
            else
            {
                sPosPos = Vector3.Zero;
                sPosRot = Quaternion.Identity;
            }

            Vector3 srPosPos;
            Quaternion srPosRot;

            // This uses the same last-to-first fold as above, so with two entries the combined
            // rotation is R0 * R1 and the combined offset is Rotate(P1, R0) + P0.
            if (cameraCalibration.CalibrationData.SpaceRepositionPosition.Count > 0)
            {
                srPosPos = Vector3.Zero;
                srPosRot = Quaternion.Identity;

                for (int i = cameraCalibration.CalibrationData.SpaceRepositionPosition.Count - 1; i >= 0; i--)
                {
                    srPosRot = cameraCalibration.CalibrationData.SpaceRepositionRotation[i] * srPosRot;
                    srPosPos = QuaternionUtilities.Rotate(srPosPos, cameraCalibration.CalibrationData.SpaceRepositionRotation[i]) + cameraCalibration.CalibrationData.SpaceRepositionPosition[i];
                }
            }
            else
            {
                srPosPos = Vector3.Zero;
                srPosRot = Quaternion.Identity;
            }

            Vector3 sPos3 = QuaternionUtilities.Rotate(Vector3.Negate(sPosPos) + targetPoint, Quaternion.Inverse(sPosRot));
            Vector3 sPos2 = QuaternionUtilities.Rotate(Vector3.Negate(srPosPos) + sPos3, Quaternion.Inverse(srPosRot));

            // A NaN result is replaced by zero, as in the fuller mapping above.
            if (Vector3Utilities.IsNaN(sPos2))
            {
                sPos2 = Vector3.Zero;
            }

            return sPos2;
        }

        #endregion

        #endregion
    }
}
