/*
 * Manages the calibration's list of space points and the grid lines drawn between points. Points
 * come in as single typed values, as grids spaced evenly between two typed corners, or from
 * semicolon-separated CSV imports. Each entry is either already in space coordinates or in
 * tracking coordinates mapped through dgvTargetPointsData_GetSpacePositionValue. Every change is
 * made under spacePointListLockObject and then followed by dgvSpacePointsData_Update, which
 * rebuilds the connected lines, the grid rows and the tab flag. Selecting a row shows the point in
 * both coordinate systems by inverting the mapping.
 */
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Target Points

        /// <summary>
        /// Tag null with no tracking points, true otherwise, as the environment position tab does.
        /// </summary>
        private void btnTargetPointsTab_Refresh()
        {
            try
            {
                if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                {
                    btnTargetPointsTab.Tag = null;
                }
                else
                {
                    btnTargetPointsTab.Tag = true;
                }

                // Invalidate repaints the tab button so the new Tag is shown.
                btnTargetPointsTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Rebuilds the lines of the tracking point grid that the live view draws.
        /// </summary>
        private void dgvTargetPointsData_SetTargetConnectedPointList()
        {
            List<List<Vector3>> connectedPointList;

            // Lines are computed under the point list lock and published under a second lock by
            // swapping the reference, so readers of targetConnectedPointList only wait for that
            // assignment.
            lock (targetPointListLockObject)
            {
                connectedPointList = pointList_GetConnectedPointList(cameraCalibration.CalibrationData.TrackingPosition);
            }

            lock (targetConnectedPointListLockObject)
            {
                targetConnectedPointList = connectedPointList;
            }
        }

        /// <summary>
        /// Points that share two coordinates lie on one grid line; each line with two or more
        /// points is returned sorted along its free axis.
        /// </summary>
        private static List<List<Vector3>> pointList_GetConnectedPointList(List<Vector3> pointList)
        {
            List<List<Vector3>> connectedPointList = new List<List<Vector3>>();

            // Grouping uses exact float equality. For (0,0,0), (1,0,0), (2,0,0) and (0,1,0),
            // grouping on Y and Z gives one line of three points sorted by X, and grouping on X
            // and Z gives the line (0,0,0) to (0,1,0). A point can sit on up to three lines, and a
            // lone point yields none.
            connectedPointList.AddRange(pointList.GroupBy(t => new Vector2(t.Y, t.Z)).Where(t => t.Count() > 1).Select(t => t.OrderBy(p => p.X).ToList()));
            connectedPointList.AddRange(pointList.GroupBy(t => new Vector2(t.X, t.Z)).Where(t => t.Count() > 1).Select(t => t.OrderBy(p => p.Y).ToList()));
            connectedPointList.AddRange(pointList.GroupBy(t => new Vector2(t.X, t.Y)).Where(t => t.Count() > 1).Select(t => t.OrderBy(p => p.Z).ToList()));

            return connectedPointList;
        }

        #endregion

        #region Space Points

        /// <summary>
        /// Adds one typed point that is already in space coordinates.
        /// </summary>
        private void btnSpacePointsSpaceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                Vector3 sPos = txtSpacePoints_GetPositionValue(txtSpacePointsSpacePositionX, txtSpacePointsSpacePositionY, txtSpacePointsSpacePositionZ);

                lock (spacePointListLockObject)
                {
                    // Only the list change is inside the lock; the grid refresh and the log line
                    // run after it.
                    cameraCalibration.CalibrationData.SpacePosition.Add(sPos);
                }

                dgvSpacePointsData_Update();

                txtCalibrationConsole_AppendText(string.Format("Space point: {0:F4}    {1:F4}    {2:F4}", sPos.X, sPos.Y, sPos.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The typed value is in tracking coordinates and is mapped into space coordinates
        /// before it is stored.
        /// </summary>
        private void btnSpacePointsTargetUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                Vector3 sPos = dgvTargetPointsData_GetSpacePositionValue(txtSpacePoints_GetPositionValue(txtSpacePointsTargetPositionX, txtSpacePointsTargetPositionY, txtSpacePointsTargetPositionZ));

                lock (spacePointListLockObject)
                {
                    cameraCalibration.CalibrationData.SpacePosition.Add(sPos);
                }

                dgvSpacePointsData_Update();

                txtCalibrationConsole_AppendText(string.Format("Space point: {0:F4}    {1:F4}    {2:F4}", sPos.X, sPos.Y, sPos.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnSpacePointsSpaceArrayPositionUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Start and end are typed in space coordinates. Points are appended in the order
                // of the x, y and z loops.
                List<Vector3> sPosList = txtSpacePoints_GetArrayPositionList(
                    txtSpacePointsSpaceStartPositionX, txtSpacePointsSpaceStartPositionY, txtSpacePointsSpaceStartPositionZ,
                    txtSpacePointsSpaceEndPositionX, txtSpacePointsSpaceEndPositionY, txtSpacePointsSpaceEndPositionZ,
                    txtSpacePointsSpaceCountPositionX, txtSpacePointsSpaceCountPositionY, txtSpacePointsSpaceCountPositionZ);

                lock (spacePointListLockObject)
                {
                    cameraCalibration.CalibrationData.SpacePosition.AddRange(sPosList);
                }

                dgvSpacePointsData_Update();

                txtCalibrationConsole_AppendText(string.Format("Space points added count: {0}", sPosList.Count));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnSpacePointsTargetArrayPositionUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid is built in tracking coordinates and each point is mapped before the
                // lock is taken.
                List<Vector3> sPosList = txtSpacePoints_GetArrayPositionList(
                    txtSpacePointsTargetStartPositionX, txtSpacePointsTargetStartPositionY, txtSpacePointsTargetStartPositionZ,
                    txtSpacePointsTargetEndPositionX, txtSpacePointsTargetEndPositionY, txtSpacePointsTargetEndPositionZ,
                    txtSpacePointsTargetCountPositionX, txtSpacePointsTargetCountPositionY, txtSpacePointsTargetCountPositionZ)
                    .Select(t => dgvTargetPointsData_GetSpacePositionValue(t)).ToList();

                lock (spacePointListLockObject)
                {
                    cameraCalibration.CalibrationData.SpacePosition.AddRange(sPosList);
                }

                dgvSpacePointsData_Update();

                txtCalibrationConsole_AppendText(string.Format("Space points added count: {0}", sPosList.Count));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnSpacePointsSpaceImport_Click(object sender, EventArgs e)
        {
            try
            {
                // false accepts rows with three or more fields and ignores any past the third.
                List<Vector3> sPosList = txtSpacePoints_ImportPositionList(false);

                // null means the dialog was cancelled, so nothing is added or logged.
                if (sPosList != null)
                {
                    lock (spacePointListLockObject)
                    {
                        cameraCalibration.CalibrationData.SpacePosition.AddRange(sPosList);
                    }

                    dgvSpacePointsData_Update();

                    txtCalibrationConsole_AppendText(string.Format("Space points imported count: {0}", sPosList.Count));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Rows are tracking coordinates, mapped into space coordinates before they are stored;
        /// as in the target points' space import, exactly three fields are required.
        /// </summary>
        private void btnSpacePointsTargetImport_Click(object sender, EventArgs e)
        {
            try
            {
                List<Vector3> tPosList = txtSpacePoints_ImportPositionList(true);

                if (tPosList != null)
                {
                    lock (spacePointListLockObject)
                    {
                        // AddRange enumerates the Select here, so the mapping of each row runs
                        // while the lock is held.
                        cameraCalibration.CalibrationData.SpacePosition.AddRange(tPosList.Select(t => dgvTargetPointsData_GetSpacePositionValue(t)));
                    }

                    dgvSpacePointsData_Update();

                    txtCalibrationConsole_AppendText(string.Format("Space points imported count: {0}", tPosList.Count));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnSpacePointsDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvSpacePointsData.SelectedRows.Count > 0)
                {
                    lock (spacePointListLockObject)
                    {
                        // The row index serves as the list index, which holds because
                        // dgvSpacePointsData_Update fills the rows from the list in order. Only
                        // the first selected row is removed.
                        cameraCalibration.CalibrationData.SpacePosition.RemoveAt(dgvSpacePointsData.SelectedRows[0].Index);
                    }

                    dgvSpacePointsData_Update();

                    // Gives keyboard focus back to the grid after its rows were rebuilt.
                    dgvSpacePointsData.Select();
                    dgvSpacePointsData.Focus();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnSpacePointsDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                lock (spacePointListLockObject)
                {
                    cameraCalibration.CalibrationData.SpacePosition.Clear();
                }

                dgvSpacePointsData_Update();

                dgvSpacePointsData.Select();
                dgvSpacePointsData.Focus();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void dgvSpacePointsData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvSpacePointsData.SelectedRows.Count > 0)
                {
                    // Shows the stored space value and its tracking equivalent, both formatted by
                    // SingleUtilities.ToFloatString.
                    Vector3 sPos = cameraCalibration.CalibrationData.SpacePosition[dgvSpacePointsData.SelectedRows[0].Index];
                    Vector3 tPos = dgvSpacePointsData_GetTargetPositionValue(sPos);

                    txtSpacePointsValueSpacePositionX.Text = SingleUtilities.ToFloatString(sPos.X);
                    txtSpacePointsValueSpacePositionY.Text = SingleUtilities.ToFloatString(sPos.Y);
                    txtSpacePointsValueSpacePositionZ.Text = SingleUtilities.ToFloatString(sPos.Z);

                    txtSpacePointsValueTargetPositionX.Text = SingleUtilities.ToFloatString(tPos.X);
                    txtSpacePointsValueTargetPositionY.Text = SingleUtilities.ToFloatString(tPos.Y);
                    txtSpacePointsValueTargetPositionZ.Text = SingleUtilities.ToFloatString(tPos.Z);
                }
                else
                {
                    txtSpacePointsValueSpacePositionX.Text = string.Empty;
                    txtSpacePointsValueSpacePositionY.Text = string.Empty;
                    txtSpacePointsValueSpacePositionZ.Text = string.Empty;

                    txtSpacePointsValueTargetPositionX.Text = string.Empty;
                    txtSpacePointsValueTargetPositionY.Text = string.Empty;
                    txtSpacePointsValueTargetPositionZ.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Same flag rule as the target points tab, applied to the space point list.
        /// </summary>
        private void btnSpacePointsTab_Refresh()
        {
            try
            {
                if (cameraCalibration.CalibrationData.SpacePosition.Count == 0)
                {
                    btnSpacePointsTab.Tag = null;
                }
                else
                {
                    btnSpacePointsTab.Tag = true;
                }

                btnSpacePointsTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void dgvSpacePointsData_SetSpaceConnectedPointList()
        {
            List<List<Vector3>> connectedPointList;

            // Same two-lock pattern as the target lines, publishing into spaceConnectedPointList.
            lock (spacePointListLockObject)
            {
                connectedPointList = pointList_GetConnectedPointList(cameraCalibration.CalibrationData.SpacePosition);
            }

            lock (spaceConnectedPointListLockObject)
            {
                spaceConnectedPointList = connectedPointList;
            }
        }

        /// <summary>
        /// The connected point list, the grid and the tab state, rebuilt after every change to
        /// the space point list.
        /// </summary>
        private void dgvSpacePointsData_Update()
        {
            // Lines are rebuilt first, then the rows from the full list, then the tab flag.
            dgvSpacePointsData_SetSpaceConnectedPointList();

            DataGridViewUtilities.Refresh(dgvSpacePointsData, cameraCalibration.CalibrationData.SpacePosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

            btnSpacePointsTab_Refresh();
        }

        /// <summary>
        /// Inverse of dgvTargetPointsData_GetSpacePositionValue. That mapping is a rotation
        /// followed by an offset, so its offset is the image of zero and the images of the unit
        /// axes, less that offset, are the rows of the inverse rotation.
        /// </summary>
        private Vector3 dgvSpacePointsData_GetTargetPositionValue(Vector3 spacePoint)
        {
            // For a mapping that only adds (10, 0, 0), sPos0 is (10, 0, 0) and the axis images are
            // the unit axes, so space (12, 3, 4) maps back to (2, 3, 4). Taking dot products with
            // the axis images applies the transpose of the rotation, which for a rotation is its
            // inverse.
            Vector3 sPos0 = dgvTargetPointsData_GetSpacePositionValue(Vector3.Zero);
            Vector3 sPosX = dgvTargetPointsData_GetSpacePositionValue(Vector3.UnitX) - sPos0;
            Vector3 sPosY = dgvTargetPointsData_GetSpacePositionValue(Vector3.UnitY) - sPos0;
            Vector3 sPosZ = dgvTargetPointsData_GetSpacePositionValue(Vector3.UnitZ) - sPos0;

            Vector3 tPos = new Vector3(Vector3.Dot(sPosX, spacePoint - sPos0), Vector3.Dot(sPosY, spacePoint - sPos0), Vector3.Dot(sPosZ, spacePoint - sPos0));

            // A NaN result returns the origin.
            if (Vector3Utilities.IsNaN(tPos))
            {
                tPos = Vector3.Zero;
            }

            return tPos;
        }

        /// <summary>
        /// Reads, rounds to 6 decimals and writes back one typed position. Unparsable text counts
        /// as 0.
        /// </summary>
        private Vector3 txtSpacePoints_GetPositionValue(TextBox txtPositionX, TextBox txtPositionY, TextBox txtPositionZ)
        {
            TextBox[] txtPositionArray = new TextBox[] { txtPositionX, txtPositionY, txtPositionZ };
            float[] position = new float[3];

            // Each box is rounded to 6 decimals and its text is replaced with that value, so the
            // box shows exactly what gets stored.
            for (int i = 0; i < 3; i++)
            {
                if (!StringUtilities.TryParseFloat(txtPositionArray[i].Text, out position[i]))
                {
                    position[i] = 0.0f;
                }

                position[i] = SingleUtilities.Round(position[i], 6);
                txtPositionArray[i].Text = SingleUtilities.ToFloatString(position[i]);
            }

            return new Vector3(position[0], position[1], position[2]);
        }

        /// <summary>
        /// The grid strictly between the start and end positions, as the target points' array
        /// handlers build it: counts clamped to 0..100, indices 1..max(count, 2)-1 on each axis.
        /// </summary>
        private List<Vector3> txtSpacePoints_GetArrayPositionList(TextBox txtStartX, TextBox txtStartY, TextBox txtStartZ, TextBox txtEndX, TextBox txtEndY, TextBox txtEndZ, TextBox txtCountX, TextBox txtCountY, TextBox txtCountZ)
        {
            Vector3 sPos = txtSpacePoints_GetPositionValue(txtStartX, txtStartY, txtStartZ);
            Vector3 ePos = txtSpacePoints_GetPositionValue(txtEndX, txtEndY, txtEndZ);

            TextBox[] txtCountArray = new TextBox[] { txtCountX, txtCountY, txtCountZ };
            int[] pCount = new int[3];

            for (int i = 0; i < 3; i++)
            {
                // Unparsable counts become 0, and counts outside 0 to 100 are clamped and written
                // back into the box.
                if (!int.TryParse(txtCountArray[i].Text, out pCount[i]))
                {
                    pCount[i] = 0;
                }

                pCount[i] = Math.Min(Math.Max(pCount[i], 0), 100);
                txtCountArray[i].Text = pCount[i].ToString();
            }

            List<Vector3> positionList = new List<Vector3>();

            // Loops run from 1 to max(count, 2) - 1 and divide by max(count, 1). Start 0, end 8
            // and count 4 give 2, 4 and 6. A count of 2 gives the midpoint, and 0 or 1 gives the
            // end value. The total is the product of max(count, 2) - 1 over the three axes, so
            // counts 4, 1 and 1 give 3 points.
            for (int x = 1; x < Math.Max(pCount[0], 2); x++)
            {
                for (int y = 1; y < Math.Max(pCount[1], 2); y++)
                {
                    for (int z = 1; z < Math.Max(pCount[2], 2); z++)
                    {
                        positionList.Add(new Vector3(
                            sPos.X + (((ePos.X - sPos.X) * x) / Math.Max(pCount[0], 1)),
                            sPos.Y + (((ePos.Y - sPos.Y) * y) / Math.Max(pCount[1], 1)),
                            sPos.Z + (((ePos.Z - sPos.Z) * z) / Math.Max(pCount[2], 1))));
                    }
                }
            }

            return positionList;
        }

        /// <summary>
        /// Reads a "x;y;z" per line (CRLF) file as the target points' imports do; null when the
        /// dialog is cancelled.
        /// </summary>
        private List<Vector3> txtSpacePoints_ImportPositionList(bool exactFieldCount)
        {
            // Cancel or an empty file name returns null, which lets callers tell a cancel apart
            // from a file with no usable rows; such a file returns an empty list.
            FileDialogSTA<OpenFileDialog> ofd = new FileDialogSTA<OpenFileDialog>(new OpenFileDialog());
            ofd.FileDialog.Filter = "Comma-Separated Values|*.csv";
            ofd.FileDialog.DefaultExt = "csv";

            if (ofd.ShowDialog() != DialogResult.OK || ofd.FileDialog.FileName == string.Empty)
            {
                return null;
            }

            List<Vector3> positionList = new List<Vector3>();

            // Lines are split only on CRLF and fields only on ';'.
            foreach (string[] s in File.ReadAllText(ofd.FileDialog.FileName).Split(new string[] { "\r\n" }, StringSplitOptions.None).Select(t => t.Split(';')))
            {
                // true needs exactly three fields; false needs at least three. A row that fails
                // the count, blank lines included, is skipped without notice.
                if (exactFieldCount ? s.Length == 3 : s.Length >= 3)
                {
                    float[] position = new float[3];

                    for (int i = 0; i < 3; i++)
                    {
                        // An unparsable field stores 0; the row itself is not skipped.
                        if (!StringUtilities.TryParseFloat(s[i], out position[i]))
                        {
                            position[i] = 0.0f;
                        }

                        position[i] = SingleUtilities.Round(position[i], 6);
                    }

                    positionList.Add(new Vector3(position[0], position[1], position[2]));
                }
            }

            return positionList;
        }

        #endregion
    }
}
