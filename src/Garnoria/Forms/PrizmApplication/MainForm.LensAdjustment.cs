/*
 * Handlers for the lens alignment and lens adjustment tabs pass their own table (a
 * BiaxialDataInterpolation of Distortion from cameraCalibration.CalibrationData), grid, value
 * boxes, console name and graph and tab-refresh callbacks to shared lensTable_ helpers. Each
 * helper that changes the table calls table.Update, rebuilds the grid from DataList, then redraws
 * the graph and refreshes the tab. That order matters: the grid rebuild gives one row per DataList
 * entry in list order, so the selected row index doubles as the list index, and
 * lensTable_TabRefresh marks dgv.Rows by that same index.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Lens alignment (the rest of its table jobs) and lens adjustment, with the table steps the
    /// two share with the lens distortion tab written once for a BiaxialDataInterpolation of
    /// Distortion.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Lens Alignment

        /// <summary>
        /// Fills the eleven lens alignment value boxes from the selected row, or blanks them when
        /// nothing is selected.
        /// </summary>
        private void dgvLensAlignmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            lensTable_SelectionChanged(cameraCalibration.CalibrationData.LensAlignmentDistortion, dgvLensAlignmentCalibrationData, txtLensAlignmentCalibrationValueArray);
        }

        /// <summary>
        /// A double-click on the grid sorts the rows by focus, then by zoom, and redraws the grid,
        /// graph and tab marking.
        /// </summary>
        private void dgvLensAlignmentCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            lensTable_Sort(cameraCalibration.CalibrationData.LensAlignmentDistortion, dgvLensAlignmentCalibrationData, dgvLensAlignmentCalibrationData_Graph, btnLensAlignmentTab_Refresh);
        }

        /// <summary>
        /// Appends a copy of the selected row with its zoom and focus rounded. Until one of the two
        /// is edited, lensTable_TabRefresh marks both rows as duplicates.
        /// </summary>
        private void btnLensAlignmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            lensTable_ValueCopy(cameraCalibration.CalibrationData.LensAlignmentDistortion, dgvLensAlignmentCalibrationData, "Lens alignment", dgvLensAlignmentCalibrationData_Graph, btnLensAlignmentTab_Refresh);
        }

        /// <summary>
        /// The sender is passed through because a null sender, sent by the arrow keys, skips the
        /// graph redraw.
        /// </summary>
        private void btnLensAlignmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            lensTable_ValueUpdate(sender, cameraCalibration.CalibrationData.LensAlignmentDistortion, dgvLensAlignmentCalibrationData, txtLensAlignmentCalibrationValueArray, "Lens alignment", dgvLensAlignmentCalibrationData_Graph, btnLensAlignmentTab_Refresh);
        }

        /// <summary>
        /// Up and Down step the focused box and apply it; Enter applies it, using the Update button
        /// as sender.
        /// </summary>
        private void txtLensAlignmentCalibrationValue_KeyDown(object sender, KeyEventArgs e)
        {
            lensTable_ValueKeyDown(sender, e, btnLensAlignmentCalibrationValueUpdate, btnLensAlignmentCalibrationValueUpdate_Click);
        }

        /// <summary>
        /// The Delete key on the grid goes to the lens alignment delete handler with a null sender.
        /// </summary>
        private void dgvLensAlignmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            lensTable_DataKeyDown(e, btnLensAlignmentCalibrationDataDelete_Click);
        }

        /// <summary>
        /// Opens the calibration chart for this table, using the table's current usage mode.
        /// </summary>
        private void btnLensAlignmentUsageChart_Click(object sender, EventArgs e)
        {
            btnCalibrationCharts_Show(10, cameraCalibration.CalibrationData.LensAlignmentDistortion.UsageMode);
        }

        /// <summary>
        /// Recolours duplicate zoom/focus rows and sets the tab button's Tag from the lens
        /// alignment table.
        /// </summary>
        private void btnLensAlignmentTab_Refresh()
        {
            lensTable_TabRefresh(cameraCalibration.CalibrationData.LensAlignmentDistortion, dgvLensAlignmentCalibrationData, btnLensAlignmentTab);
        }

        /// <summary>
        /// Plots each row's X (zoom) and Y (focus) as a green point over the lens alignment preset
        /// points, which are drawn in orange.
        /// </summary>
        private void dgvLensAlignmentCalibrationData_Graph()
        {
            dgvCalibrationData_Graph(pbLensAlignmentCalibrationData, lensAlignmentCalibrationGraphPointArray, cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select(t => new PointF((float)t.X, (float)t.Y)).ToArray());
        }

        /// <summary>
        /// A new array is built on each get. Its order must match the value order in
        /// lensTable_SelectionChanged and the indices that lensTable_ValueUpdate reads (0 zoom, 1
        /// focus, 2–6 K1..P2, 7–8 Cx Cy, 9–10 Fx Fy).
        /// </summary>
        private TextBox[] txtLensAlignmentCalibrationValueArray
        {
            get
            {
                return new TextBox[] { txtLensAlignmentCalibrationValueZoom, txtLensAlignmentCalibrationValueFocus, txtLensAlignmentCalibrationValueK1, txtLensAlignmentCalibrationValueK2, txtLensAlignmentCalibrationValueK3, txtLensAlignmentCalibrationValueP1, txtLensAlignmentCalibrationValueP2, txtLensAlignmentCalibrationValueCx, txtLensAlignmentCalibrationValueCy, txtLensAlignmentCalibrationValueFx, txtLensAlignmentCalibrationValueFy };
            }
        }

        #endregion

        #region Lens Adjustment

        /// <summary>
        /// Adds a row at the current rounded zoom and focus, interpolated from the existing lens
        /// adjustment rows.
        /// </summary>
        private void btnLensAdjustmentCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            lensTable_Add(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, false, "Lens adjustment", dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Same as Interpolate, but the new row's values are extrapolated from the existing rows.
        /// </summary>
        private void btnLensAdjustmentCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            lensTable_Add(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, true, "Lens adjustment", dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Removes only the selected lens adjustment row. With no selection, nothing changes.
        /// </summary>
        private void btnLensAdjustmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            lensTable_Delete(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, false, dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Removes every lens adjustment row; the tab Tag then becomes null.
        /// </summary>
        private void btnLensAdjustmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            lensTable_Delete(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, true, dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Shows the selected lens adjustment row in its value boxes.
        /// </summary>
        private void dgvLensAdjustmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            lensTable_SelectionChanged(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, txtLensAdjustmentCalibrationValueArray);
        }

        /// <summary>
        /// Sorts the lens adjustment rows by focus, then by zoom.
        /// </summary>
        private void dgvLensAdjustmentCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            lensTable_Sort(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Appends a rounded copy of the selected lens adjustment row.
        /// </summary>
        private void btnLensAdjustmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            lensTable_ValueCopy(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, "Lens adjustment", dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Writes the value boxes back into the selected lens adjustment row.
        /// </summary>
        private void btnLensAdjustmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            lensTable_ValueUpdate(sender, cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, txtLensAdjustmentCalibrationValueArray, "Lens adjustment", dgvLensAdjustmentCalibrationData_Graph, btnLensAdjustmentTab_Refresh);
        }

        /// <summary>
        /// Arrow and Enter keys in a lens adjustment value box.
        /// </summary>
        private void txtLensAdjustmentCalibrationValue_KeyDown(object sender, KeyEventArgs e)
        {
            lensTable_ValueKeyDown(sender, e, btnLensAdjustmentCalibrationValueUpdate, btnLensAdjustmentCalibrationValueUpdate_Click);
        }

        /// <summary>
        /// The Delete key removes the selected lens adjustment row.
        /// </summary>
        private void dgvLensAdjustmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            lensTable_DataKeyDown(e, btnLensAdjustmentCalibrationDataDelete_Click);
        }

        private void btnLensAdjustmentUsageUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The combo box index is cast straight to the enum, so the combo items must follow
                // the enum's order.
                cameraCalibration.CalibrationData.LensAdjustmentDistortion.UsageMode = (BiaxialDataUsageMode)cbLensAdjustmentUsageMode.SelectedIndex;
                // Update is called after the mode change, as after every other table edit in this
                // file. Only the graph is redrawn, because the rows themselves do not change.
                cameraCalibration.CalibrationData.LensAdjustmentDistortion.Update();

                dgvLensAdjustmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText($"Lens adjustment Usage mode: {cbLensAdjustmentUsageMode.SelectedItem}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        private void btnLensAdjustmentInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Same index-to-enum cast as the usage mode, here for the interpolation mode.
                cameraCalibration.CalibrationData.LensAdjustmentDistortion.InterpolationMode = (BiaxialDataInterpolationMode)cbLensAdjustmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.LensAdjustmentDistortion.Update();

                dgvLensAdjustmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText($"Lens adjustment Interpolation mode: {cbLensAdjustmentInterpolationMode.SelectedItem}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        private void btnLensAdjustmentInterpolationChart_Click(object sender, EventArgs e)
        {
            // The interpolation chart is always shown with the XY usage mode, whatever mode the
            // table currently uses.
            btnCalibrationCharts_Show(18, BiaxialDataUsageMode.XY);
        }

        private void btnLensAdjustmentUsageChart_Click(object sender, EventArgs e)
        {
            // The usage chart shows the table's current usage mode.
            btnCalibrationCharts_Show(18, cameraCalibration.CalibrationData.LensAdjustmentDistortion.UsageMode);
        }

        private void btnLensAdjustmentTab_Refresh()
        {
            // Duplicate marking and tab state for the lens adjustment table.
            lensTable_TabRefresh(cameraCalibration.CalibrationData.LensAdjustmentDistortion, dgvLensAdjustmentCalibrationData, btnLensAdjustmentTab);
        }

        private void dgvLensAdjustmentCalibrationData_Graph()
        {
            // Rows as green points over the lens adjustment preset points.
            dgvCalibrationData_Graph(pbLensAdjustmentCalibrationData, lensAdjustmentCalibrationGraphPointArray, cameraCalibration.CalibrationData.LensAdjustmentDistortion.DataList.Select(t => new PointF((float)t.X, (float)t.Y)).ToArray());
        }

        private TextBox[] txtLensAdjustmentCalibrationValueArray
        {
            get
            {
                // Same box order as the lens alignment array, which the shared helpers rely on.
                return new TextBox[] { txtLensAdjustmentCalibrationValueZoom, txtLensAdjustmentCalibrationValueFocus, txtLensAdjustmentCalibrationValueK1, txtLensAdjustmentCalibrationValueK2, txtLensAdjustmentCalibrationValueK3, txtLensAdjustmentCalibrationValueP1, txtLensAdjustmentCalibrationValueP2, txtLensAdjustmentCalibrationValueCx, txtLensAdjustmentCalibrationValueCy, txtLensAdjustmentCalibrationValueFx, txtLensAdjustmentCalibrationValueFy };
            }
        }

        #endregion

        #region Lens Table

        /// <summary>
        /// Each grid row shows only zoom, focus and K1 to four decimals. The other coefficients
        /// appear only in the value boxes.
        /// </summary>
        private void lensTable_Refresh(BiaxialDataInterpolation<Distortion> table, DataGridView dgv)
        {
            DataGridViewUtilities.Refresh(dgv, table.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
        }

        private void lensTable_AppendText(string name, Distortion lens)
        {
            // Writes four console lines, each prefixed with the table name: K1..K3, P1 P2, Cx Cy,
            // then Fx Fy.
            txtCalibrationConsole_AppendText(
                string.Format("{0} K1 K2 K3: {1:F4}    {2:F4}    {3:F4}", name, lens.K1, lens.K2, lens.K3),
                string.Format("{0} P1 P2: {1:F4}    {2:F4}", name, lens.P1, lens.P2),
                string.Format("{0} Cx Cy: {1:F4}    {2:F4}", name, lens.Cx, lens.Cy),
                string.Format("{0} Fx Fy: {1:F4}    {2:F4}", name, lens.Fx, lens.Fy));
        }

        /// <summary>
        /// A row at the current rounded zoom/focus, interpolated or extrapolated from the rows
        /// there are, Distortion.Empty for an empty table.
        /// </summary>
        private void lensTable_Add(BiaxialDataInterpolation<Distortion> table, DataGridView dgv, bool extrapolate, string name, Action graph, Action tabRefresh)
        {
            try
            {
                // Both encoder values are rounded with zoomFocusRound, so added rows land on the
                // same rounded values as copied and edited rows.
                float zoom = zoomFocusRound(zoomEncoderNumericObject.Value);
                float focus = zoomFocusRound(focusEncoderNumericObject.Value);

                // With no rows there is nothing to interpolate from, so the first row starts from
                // Distortion.Empty.
                Distortion lens = table.DataList.Count > 0 ? (extrapolate ? table.Extrapolate(zoom, focus) : table.Interpolate(zoom, focus)) : Distortion.Empty;

                // The row is appended at the end, not inserted in order; a double-click on the
                // grid sorts the rows.
                table.DataList.Add(new BiaxialData<Distortion>(zoom, focus, lens));
                table.Update();
                // The grid must be rebuilt before tabRefresh, which indexes dgv.Rows by list
                // position.
                lensTable_Refresh(table, dgv);

                graph();
                tabRefresh();
                // Logs the values the new row was given.
                lensTable_AppendText(name, lens);
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Removes the selected row (nothing without a selection), or every row.
        /// </summary>
        private void lensTable_Delete(BiaxialDataInterpolation<Distortion> table, DataGridView dgv, bool clear, Action graph, Action tabRefresh)
        {
            try
            {
                if (clear)
                {
                    table.DataList.Clear();
                }
                else if (dgv.SelectedRows.Count > 0)
                {
                    // The grid row index is used as the list index. This holds because
                    // lensTable_Refresh builds the rows in DataList order.
                    table.DataList.RemoveAt(dgv.SelectedRows[0].Index);
                }
                else
                {
                    // With no selection, the method returns before Update and every redraw.
                    return;
                }

                table.Update();
                lensTable_Refresh(table, dgv);
                // Selects and focuses the grid again so a further Delete key press reaches it.
                dgv.Select();
                dgv.Focus();

                graph();
                tabRefresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void lensTable_Sort(BiaxialDataInterpolation<Distortion> table, DataGridView dgv, Action graph, Action tabRefresh)
        {
            try
            {
                // Rows are ordered by Y (focus), then by X (zoom). Update follows because the list
                // order changed.
                table.OrderByYThenByX();
                table.Update();
                lensTable_Refresh(table, dgv);

                graph();
                tabRefresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Value boxes in the order Zoom, Focus, K1, K2, K3, P1, P2, Cx, Cy, Fx, Fy; blanked
        /// without a selection.
        /// </summary>
        private void lensTable_SelectionChanged(BiaxialDataInterpolation<Distortion> table, DataGridView dgv, TextBox[] txtValueArray)
        {
            try
            {
                if (dgv.SelectedRows.Count > 0)
                {
                    // The selected row's index maps straight onto DataList.
                    BiaxialData<Distortion> data = table.DataList[dgv.SelectedRows[0].Index];
                    float[] valueArray = new float[] { (float)data.X, (float)data.Y, data.Value.K1, data.Value.K2, data.Value.K3, data.Value.P1, data.Value.P2, data.Value.Cx, data.Value.Cy, data.Value.Fx, data.Value.Fy };

                    for (int i = 0; i < txtValueArray.Length; i++)
                    {
                        // The boxes are filled in the order of valueArray, which must line up with
                        // txtValueArray.
                        txtValueArray[i].Text = SingleUtilities.ToFloatString(valueArray[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < txtValueArray.Length; i++)
                    {
                        txtValueArray[i].Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void lensTable_ValueCopy(BiaxialDataInterpolation<Distortion> table, DataGridView dgv, string name, Action graph, Action tabRefresh)
        {
            try
            {
                if (dgv.SelectedRows.Count > 0)
                {
                    BiaxialData<Distortion> data = table.DataList[dgv.SelectedRows[0].Index];

                    // Zoom and focus are rounded again. The copy takes the same zoom and focus, so
                    // it counts as a duplicate.
                    table.DataList.Add(new BiaxialData<Distortion>(zoomFocusRound((float)data.X), zoomFocusRound((float)data.Y), data.Value));
                    table.Update();
                    lensTable_Refresh(table, dgv);

                    graph();
                    tabRefresh();
                    lensTable_AppendText(name, data.Value);
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// As the lens distortion value update: unparsable boxes count as 0, zoom and focus are
        /// clamped to 0..1, the selected row is replaced and stays selected; a null sender (arrow
        /// keys) skips the graph.
        /// </summary>
        private void lensTable_ValueUpdate(object sender, BiaxialDataInterpolation<Distortion> table, DataGridView dgv, TextBox[] txtValueArray, string name, Action graph, Action tabRefresh)
        {
            try
            {
                if (dgv.SelectedRows.Count > 0)
                {
                    float[] valueArray = new float[txtValueArray.Length];

                    for (int i = 0; i < txtValueArray.Length; i++)
                    {
                        // A box that does not parse counts as 0 rather than aborting the update.
                        if (!StringUtilities.TryParseFloat(txtValueArray[i].Text, out valueArray[i]))
                        {
                            // For example, an empty K3 box stores K3 = 0.
                            valueArray[i] = 0.0f;
                        }
                    }

                    // Zoom and focus are clamped to 0..1 and then rounded. For example, "1.3"
                    // becomes 1 and "-0.2" becomes 0.
                    valueArray[0] = zoomFocusRound(Math.Min(Math.Max(valueArray[0], 0.0f), 1.0f));
                    valueArray[1] = zoomFocusRound(Math.Min(Math.Max(valueArray[1], 0.0f), 1.0f));

                    // The boxes are rewritten so they show the clamped, rounded values actually
                    // stored.
                    for (int i = 0; i < txtValueArray.Length; i++)
                    {
                        txtValueArray[i].Text = SingleUtilities.ToFloatString(valueArray[i]);
                    }

                    // The boxes are passed in index order 9, 10, 7, 8, 2, 3, 4, 5, 6, that is Fx,
                    // Fy, Cx, Cy, K1, K2, K3, P1, P2.
                    Distortion lens = new Distortion(valueArray[9], valueArray[10], valueArray[7], valueArray[8], valueArray[2], valueArray[3], valueArray[4], valueArray[5], valueArray[6]);

                    // The index is kept because the row is selected again by it after the grid is
                    // rebuilt.
                    int rowIndex = dgv.SelectedRows[0].Index;
                    // The old row is replaced in place, so the list keeps its length and order.
                    table.DataList[rowIndex] = new BiaxialData<Distortion>(valueArray[0], valueArray[1], lens);
                    table.Update();
                    lensTable_Refresh(table, dgv);
                    // Selecting the rebuilt row at the same index keeps it selected.
                    dgv.Rows[rowIndex].Selected = true;

                    // A null sender comes from the arrow-key stepping in lensTable_ValueKeyDown,
                    // so each step skips the graph redraw.
                    if (sender != null)
                    {
                        graph();
                    }
                    // The tab is still refreshed, because the edit can create or remove a
                    // duplicate.
                    tabRefresh();
                    lensTable_AppendText(name, lens);
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// As txtLensDistortionCalibrationValuePosition_KeyDown: Up/Down step the value by
        /// zoomFocusTickSpread and apply it without redrawing the graph, Enter applies it.
        /// </summary>
        private void lensTable_ValueKeyDown(object sender, KeyEventArgs e, Button btnUpdate, EventHandler update)
        {
            try
            {
                // Keys from any sender other than a TextBox are ignored.
                if (sender is TextBox)
                {
                    TextBox txtBox = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        // Unparsable text steps from 0. For example, an empty box plus Up gives
                        // zoomFocusTickSpread.
                        if (!StringUtilities.TryParseFloat(txtBox.Text, out float value))
                        {
                            value = 0.0f;
                        }
                        // No clamping happens here; lensTable_ValueUpdate clamps zoom and focus to
                        // 0..1, while the coefficients stay unclamped.
                        value += e.KeyCode == Keys.Up ? zoomFocusTickSpread : -zoomFocusTickSpread;
                        txtBox.Text = SingleUtilities.ToFloatString(value);
                        // The new value is applied at once with a null sender.
                        update(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Enter)
                    {
                        // Enter passes the button as sender, so the graph is redrawn.
                        update(btnUpdate, EventArgs.Empty);
                        e.Handled = true;
                        // SuppressKeyPress keeps the Enter from also reaching the TextBox as a
                        // keystroke.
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
        /// The Delete key removes the selected row.
        /// </summary>
        private void lensTable_DataKeyDown(KeyEventArgs e, EventHandler delete)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // The delete handler is called with a null sender; lensTable_Delete then removes
                // the selected row.
                delete(null, EventArgs.Empty);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Duplicate zoom/focus rows (|dx| + |dy| &lt; 0.01) in red; Tag null with no rows, true
        /// when all are unique, false otherwise, as the lens distortion tab does.
        /// </summary>
        private void lensTable_TabRefresh(BiaxialDataInterpolation<Distortion> table, DataGridView dgv, Button btnTab)
        {
            try
            {
                // Counts the rows that have at least one close neighbour.
                int duplicateCalibrationDataCount = 0;

                for (int i = 0; i < table.DataList.Count; i++)
                {
                    double x = table.DataList[i].X;
                    double y = table.DataList[i].Y;

                    // The count includes the row itself, so more than 1 means another row lies
                    // within zoomFocusProximateDelta in zoom plus focus distance. For example,
                    // rows (0.5, 0.5) and (0.5, 0.505) give 0.005 and are both marked.
                    if (table.DataList.Count(t => Math.Abs(t.X - x) + Math.Abs(t.Y - y) < zoomFocusProximateDelta) > 1)
                    {
                        // A marked row gets Tag true and a red fore colour.
                        dgv.Rows[i].Tag = true;
                        DataGridViewUtilities.SetForeColor(dgv.Rows[i], red700Color, red300Color);
                        duplicateCalibrationDataCount++;
                    }
                }

                // An empty table gives a null Tag, no duplicates gives true, and any duplicate
                // gives false.
                if (table.DataList.Count == 0)
                {
                    btnTab.Tag = null;
                }
                else if (duplicateCalibrationDataCount == 0)
                {
                    btnTab.Tag = true;
                }
                else
                {
                    btnTab.Tag = false;
                }

                // Both controls are invalidated so the new row colours and tab state are painted.
                dgv.Invalidate();
                btnTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The zoom/focus graph of a calibration table, drawn as dgvLensDistortionCalibrationData_Graph
        /// draws it: preset points in orange, table rows in green.
        /// </summary>
        private void dgvCalibrationData_Graph(PictureBox pb, PointF[] graphPointArray, PointF[] dataPointArray)
        {
            // Invoke runs the drawing on the UI thread and waits for it to finish, so the helpers
            // can call it from any thread.
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    int w = pb.Width;
                    int h = pb.Height;
                    // Plot area size once the indents are removed on both axes.
                    float gw = w - calibrationGraphLeftIndent - calibrationGraphRightIndent;
                    float gh = h - calibrationGraphBottomIndent - calibrationGraphTopIndent;
                    Bitmap bitmap = new Bitmap(w, h);

                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(grey800Color);

                        // Eleven vertical lines mark the X axis at 0.0 to 1.0 in tenths.
                        for (int i = 0; i < 11; i++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, calibrationGraphLeftIndent + gw * i / 10f, h - calibrationGraphBottomIndent, calibrationGraphLeftIndent + gw * i / 10f, calibrationGraphTopIndent);
                            graphics.DrawString(string.Format("{0:F1}", i / 10f), MSS675RFont, grey300Alpha128Brush, calibrationGraphLeftIndent + gw * i / 10f, h - calibrationGraphBottomIndent + 12, centerCenterAlignmentStringFormat);
                        }
                        // Three horizontal lines mark the Y axis at 0, 0.5 and 1.
                        for (int i = 0; i < 3; i++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, calibrationGraphLeftIndent, h - calibrationGraphBottomIndent - gh * i / 2f, w - calibrationGraphRightIndent, h - calibrationGraphBottomIndent - gh * i / 2f);
                            graphics.DrawString(string.Format("{0:F1}", i / 2f), MSS675RFont, grey300Alpha128Brush, calibrationGraphLeftIndent - 8, h - calibrationGraphBottomIndent - gh * i / 2f, rightCenterAlignmentStringFormat);
                        }

                        graphics.DrawLine(pbGrey300Pen1, calibrationGraphLeftIndent, h - calibrationGraphBottomIndent, calibrationGraphLeftIndent, calibrationGraphTopIndent);
                        graphics.DrawLine(pbGrey300Pen1, calibrationGraphLeftIndent, h - calibrationGraphBottomIndent, w - calibrationGraphRightIndent, h - calibrationGraphBottomIndent);

                        // Preset points are drawn first and rows after them, so rows appear on
                        // top. Each point gets a coloured inner ring and a grey outer ring.
                        foreach (var pointPen in graphPointArray.Select(t => new { t, pen = pbOrange600Pen4 }).Concat(dataPointArray.Select(t => new { t, pen = pbGreen600Pen4 })))
                        {
                            // Values from 0 to 1 map across the plot area. For example, with gw
                            // 200, X 0.5 lands 100 pixels right of the left indent.
                            float x = calibrationGraphLeftIndent + gw * pointPen.t.X;
                            // Y is flipped, because screen y grows downward; Y 0 lands on the
                            // bottom axis line.
                            float y = h - calibrationGraphBottomIndent - gh * pointPen.t.Y;

                            graphics.DrawEllipse(pointPen.pen, x - 2, y - 2, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, x - 4, y - 4, 8, 8);
                        }
                    }

                    // The new bitmap replaces the picture box image.
                    pb.Image = bitmap;
                }
                catch (Exception ex)
                {
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                }
            }));
        }

        #endregion
    }
}
