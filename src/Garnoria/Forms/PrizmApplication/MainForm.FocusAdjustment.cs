/*
 * Edits the focus adjustment calibration table, a list of points held in
 * cameraCalibration.CalibrationData.FocusAdjustmentDistance. Each handler changes the list or its
 * modes and then calls Update() on the dataset. It then rebuilds dgvFocusAdjustmentCalibrationData
 * with one text row per point, redraws the point graph and re-runs the near-duplicate check that
 * colors the tab button. Grid rows are built from the list in the same order, so a selected row's
 * Index is used directly as the list index. Anything that reorders one without the other breaks
 * selection, copy, update and delete. Errors are caught in each handler and written to the
 * calibration console.
 */
using Garnoria.Utilities;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region SetUsageMode

        /// <summary>
        /// Applies the usage mode picked in the combo box. The cast turns the selected position
        /// into the enum value, so the combo's item order has to match the BiaxialDataUsageMode
        /// values.
        /// </summary>
        private void btnFocusAdjustmentUsageUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.UsageMode = (BiaxialDataUsageMode)cbFocusAdjustmentUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                // Rows show Y, then X, then Value, each with four decimals; every handler here
                // builds the grid with this same projection.
                DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusAdjustmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText(new string[] { string.Format("Focus adjustment Usage mode: {0:F4}", cbFocusAdjustmentUsageMode.SelectedItem) });

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion

        #region SetInterpolationMode

        /// <summary>
        /// Same flow as the usage mode handler but for the interpolation mode, so the combo's item
        /// order has to match the BiaxialDataInterpolationMode values.
        /// </summary>
        private void btnFocusAdjustmentInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.InterpolationMode = (BiaxialDataInterpolationMode)cbFocusAdjustmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusAdjustmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText(new string[] { string.Format("Focus adjustment Interpolation mode: {0:F4}", cbFocusAdjustmentInterpolationMode.SelectedItem) });

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion

        #region ShowChart

        /// <summary>
        /// Opens the shared calibration charts view for this table. It picks fixed entries in the
        /// chart-type and axes combo boxes, rebuilds the chart through its update handler and then
        /// switches to the charts tab. The indices depend on the item order of those combo boxes.
        /// </summary>
        private void btnFocusAdjustmentInterpolationChart_Click(object sender, EventArgs e)
        {
            cbCalibrationChartsType.SelectedIndex = 42;
            cbCalibrationChartsAxes.SelectedIndex = 4;
            btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            btnCalibrationChartsTab_Click(null, EventArgs.Empty);
        }

        #endregion

        #region InterpolateAddPosition

        /// <summary>
        /// Adds a point at the current zoom and focus encoder positions, with its Z value
        /// interpolated from the points already in the list.
        /// </summary>
        private void btnFocusAdjustmentCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            try
            {
                float positionZoom = zoomEncoderNumericObject.Value;
                float positionFocus = focusEncoderNumericObject.Value;

                // Both encoder values go through zoomFocusRound, the same rounding that copied and
                // edited points receive.
                positionZoom = zoomFocusRound(positionZoom);
                positionFocus = zoomFocusRound(positionFocus);

                float positionZ;

                // With an empty list there is nothing to interpolate from, so the first point gets
                // Z = 0, which can then be changed in the value boxes.
                if (cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count > 0)
                {
                    positionZ = cameraCalibration.CalibrationData.FocusAdjustmentDistance.Interpolate(positionZoom, positionFocus);
                }
                else
                {
                    positionZ = 0;
                }

                // The new point is appended, so it becomes the last grid row once the grid is
                // rebuilt.
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Add(new BiaxialData<float>(positionZoom, positionFocus, positionZ));
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusAdjustmentCalibrationData_Graph();
                // Validation runs after the grid is rebuilt because it colors grid rows by list
                // index.
                btnFocusAdjustmentTab_Refresh();
                txtCalibrationConsole_AppendText(new string[] { string.Format("Focus adjustment Distance: {0:F4}", positionZ) });

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region ExtrapolateAddPosition

        /// <summary>
        /// Same steps as the interpolate handler, except that Z for the new point is computed by
        /// Extrapolate.
        /// </summary>
        private void btnFocusAdjustmentCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            try
            {
                float positionZoom = zoomEncoderNumericObject.Value;
                float positionFocus = focusEncoderNumericObject.Value;

                positionZoom = zoomFocusRound(positionZoom);
                positionFocus = zoomFocusRound(positionFocus);

                float positionZ;

                if (cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count > 0)
                {
                    positionZ = cameraCalibration.CalibrationData.FocusAdjustmentDistance.Extrapolate(positionZoom, positionFocus);
                }
                else
                {
                    positionZ = 0;
                }

                cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Add(new BiaxialData<float>(positionZoom, positionFocus, positionZ));
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusAdjustmentCalibrationData_Graph();
                btnFocusAdjustmentTab_Refresh();
                txtCalibrationConsole_AppendText(new string[] { string.Format("Focus adjustment Distance: {0:F4}", positionZ) });

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region DeleteSelectedPosition

        /// <summary>
        /// Removes the point behind the first selected row; with no row selected nothing happens.
        /// </summary>
        private void btnFocusAdjustmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // The row index doubles as the list index because the grid is built from the
                    // list in order.
                    cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.RemoveAt(dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                    btnFocusAdjustmentTab_Refresh();
                    DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                    // Select and Focus return keyboard focus to the grid, so the Delete key
                    // handled in dgvFocusAdjustmentCalibrationData_KeyDown keeps working after a
                    // button click.
                    dgvFocusAdjustmentCalibrationData.Select();
                    dgvFocusAdjustmentCalibrationData.Focus();
                    dgvFocusAdjustmentCalibrationData_Graph();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region ClearAllPositions

        /// <summary>
        /// Empties the list; the validation pass then sees zero points and sets the tab button's
        /// Tag to null.
        /// </summary>
        private void btnFocusAdjustmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Clear();
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                btnFocusAdjustmentTab_Refresh();
                DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusAdjustmentCalibrationData.Select();
                dgvFocusAdjustmentCalibrationData.Focus();
                dgvFocusAdjustmentCalibrationData_Graph();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region SelectPosition

        /// <summary>
        /// Mirrors the selected point into the three edit boxes; with no selection the boxes are
        /// cleared so no old values remain on screen.
        /// </summary>
        private void dgvFocusAdjustmentCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    // X is read as zoom and Y as focus; both are narrowed to float for display,
                    // while Value is already a float.
                    float positionZoom = (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index].X;
                    float positionFocus = (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index].Y;
                    float positionZ = cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index].Value;

                    txtFocusAdjustmentCalibrationValueZoom.Text = positionZoom.ToFloatString();
                    txtFocusAdjustmentCalibrationValueFocus.Text = positionFocus.ToFloatString();
                    txtFocusAdjustmentCalibrationValuePositionZ.Text = positionZ.ToFloatString();
                }
                else
                {
                    txtFocusAdjustmentCalibrationValueZoom.Text = string.Empty;
                    txtFocusAdjustmentCalibrationValueFocus.Text = string.Empty;
                    txtFocusAdjustmentCalibrationValuePositionZ.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region OrderByPositions

        /// <summary>
        /// Sorts the list by X, then by Y, and rebuilds the grid from the new order so row indices
        /// again match list indices.
        /// </summary>
        private void dgvFocusAdjustmentCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.OrderByXThenByY();
                cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                dgvFocusAdjustmentCalibrationData_Graph();
                btnFocusAdjustmentTab_Refresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region CopySelectedPosition

        /// <summary>
        /// Appends a copy of the selected point to the end of the list, with zoom and focus
        /// re-rounded.
        /// </summary>
        private void btnFocusAdjustmentCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    float positionZoom = (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index].X;
                    float positionFocus = (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index].Y;
                    positionZoom = zoomFocusRound(positionZoom);
                    positionFocus = zoomFocusRound(positionFocus);
                    float positionZ = cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index].Value;

                    // The copy lies at distance 0 from its source, so while
                    // zoomFocusProximateDelta is positive the validation pass flags both rows
                    // until one is edited or removed.
                    cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Add(new BiaxialData<float>(positionZoom, positionFocus, positionZ));
                    cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                    DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                    dgvFocusAdjustmentCalibrationData_Graph();
                    btnFocusAdjustmentTab_Refresh();

                    txtCalibrationConsole_AppendText(new string[] { string.Format("Focus adjustment Distance: {0:F4}", positionZ) });

                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region UpdateSelectedPosition

        /// <summary>
        /// Writes the three edit boxes back into the selected point. It is called by the button and
        /// by Enter in a box with a sender set, and by arrow-key stepping with a null sender.
        /// </summary>
        private void btnFocusAdjustmentCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvFocusAdjustmentCalibrationData.SelectedRows.Count > 0)
                {
                    float positionZoom;
                    // Text that does not parse becomes 0 instead of aborting the update; the same
                    // holds for focus and Z below.
                    if (StringUtilities.TryParseFloat(txtFocusAdjustmentCalibrationValueZoom.Text, out float positionZoomBuffer))
                    {
                        positionZoom = positionZoomBuffer;
                    }
                    else
                    {
                        positionZoom = 0;
                    }

                    float positionFocus;
                    if (StringUtilities.TryParseFloat(txtFocusAdjustmentCalibrationValueFocus.Text, out float positionFocusBuffer))
                    {
                        positionFocus = positionFocusBuffer;
                    }
                    else
                    {
                        positionFocus = 0;
                    }

                    float positionZ;
                    if (StringUtilities.TryParseFloat(txtFocusAdjustmentCalibrationValuePositionZ.Text, out float positionZBuffer))
                    {
                        positionZ = positionZBuffer;
                    }
                    else
                    {
                        positionZ = 0;
                    }

                    // Zoom and focus are clamped to [0, 1], the range the graph axes cover, while
                    // Z is left unclamped. Example: zoom 1.3 becomes 1 and focus -0.2 becomes 0.
                    positionZoom = Math.Min(Math.Max(positionZoom, 0), 1);
                    positionFocus = Math.Min(Math.Max(positionFocus, 0), 1);

                    positionZoom = zoomFocusRound(positionZoom);
                    positionFocus = zoomFocusRound(positionFocus);

                    // The boxes are rewritten with the clamped and rounded values so they show
                    // what is stored.
                    txtFocusAdjustmentCalibrationValueZoom.Text = positionZoom.ToFloatString();
                    txtFocusAdjustmentCalibrationValueFocus.Text = positionFocus.ToFloatString();
                    txtFocusAdjustmentCalibrationValuePositionZ.Text = positionZ.ToFloatString();

                    cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[dgvFocusAdjustmentCalibrationData.SelectedRows[0].Index] = new BiaxialData<float>(positionZoom, positionFocus, positionZ);
                    cameraCalibration.CalibrationData.FocusAdjustmentDistance.Update();
                    // The selected row index is read before the grid is rebuilt and the row is
                    // reselected afterwards, so the edited point stays selected.
                    int selectedRow = dgvFocusAdjustmentCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select((t) => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
                    dgvFocusAdjustmentCalibrationData.Rows[selectedRow].Selected = true;
                    // The graph is redrawn only when a sender is passed. Arrow-key stepping passes
                    // null and skips the redraw on each step, while Enter and the button pass a
                    // sender and redraw.
                    if (sender != null)
                    {
                        dgvFocusAdjustmentCalibrationData_Graph();
                    }
                    btnFocusAdjustmentTab_Refresh();

                    txtCalibrationConsole_AppendText(new string[] { string.Format("Focus adjustment Distance: {0:F4}", positionZ) });

                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region ValueEditing

        /// <summary>
        /// Shared key handler for the three edit boxes. Up and Down step the box's value by
        /// zoomFocusTickSpread and apply it at once, and Enter applies the current text.
        /// </summary>
        private void txtFocusAdjustmentCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        TextBox txtBox = (TextBox)sender;
                        e.Handled = false;

                        float positionValue;
                        // Unparseable text is treated as 0 before stepping.
                        if (StringUtilities.TryParseFloat(txtBox.Text, out float positionValueBuffer))
                        {
                            positionValue = positionValueBuffer;
                        }
                        else
                        {
                            positionValue = 0;
                        }
                        // Example with a spread of 0.1: 0.95 in the zoom box becomes 1.05 on Up,
                        // and the update then clamps it to 1. The Z box is stepped the same way
                        // but not clamped.
                        if (e.KeyCode == Keys.Up)
                        {
                            positionValue = positionValue + zoomFocusTickSpread;
                        }
                        else
                        {
                            positionValue = positionValue - zoomFocusTickSpread;
                        }

                        txtBox.Text = positionValue.ToFloatString();
                        // The null sender makes the update handler skip the graph redraw.
                        btnFocusAdjustmentCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }

                    if (sender is TextBox && e.KeyCode == Keys.Return)
                    {
                        // Passing the button as sender makes the update redraw the graph;
                        // SuppressKeyPress keeps Enter from reaching the text box as a key press.
                        btnFocusAdjustmentCalibrationValueUpdate_Click(btnFocusAdjustmentCalibrationValueUpdate, EventArgs.Empty);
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

        #endregion

        /// <summary>
        /// Lets the Delete key remove the selected point; the key is marked handled and suppressed
        /// so the grid does not process it further.
        /// </summary>
        private void dgvFocusAdjustmentCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnFocusAdjustmentCalibrationDataDelete_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #region FocusAdjustmentCalibration_Refresh

        /// <summary>
        /// Flags near-duplicate points and sets the tab button's Tag to a three-state status. It is
        /// null for an empty list, true when no point has a near neighbour and false otherwise.
        /// Rows are addressed by list index, so the grid must already hold a row for each point.
        /// </summary>
        private void btnFocusAdjustmentTab_Refresh()
        {
            try
            {
                // Validation

                int duplicateCalibrationDataCount = 0;

                for (int i = 0; i < cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count; i++)
                {
                    double x0 = cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].X;
                    double y0 = cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].Y;

                    // Counts points whose summed X and Y distance from point i is below
                    // zoomFocusProximateDelta. Point i counts itself, so a count above 1 means
                    // another point is close. Example with delta 0.01: (0.5, 0.5) and (0.5, 0.502)
                    // differ by 0.002, each sees a count of 2, and both rows are flagged. Each
                    // point scans the whole list, so the cost grows with the square of the count.
                    if (cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count((t) => (Math.Abs(t.X - x0) + Math.Abs(t.Y - y0)) < zoomFocusProximateDelta) > 1)
                    {
                        // The row is marked by a true Tag and the red fore colors.
                        dgvFocusAdjustmentCalibrationData.Rows[i].Tag = true;
                        DataGridViewUtilities.SetForeColor(dgvFocusAdjustmentCalibrationData.Rows[i], red700Color, red300Color);
                        duplicateCalibrationDataCount++;
                    }
                }

                if (cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count == 0)
                {
                    btnFocusAdjustmentTab.Tag = null;
                }
                else if (duplicateCalibrationDataCount == 0)
                {
                    btnFocusAdjustmentTab.Tag = true;
                }
                else
                {
                    btnFocusAdjustmentTab.Tag = false;
                }

                // Both controls are invalidated so they repaint with their changed rows and Tag.
                dgvFocusAdjustmentCalibrationData.Invalidate();
                btnFocusAdjustmentTab.Invalidate();

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        #endregion

        #region FocusAdjustmentCalibration_Graph

        /// <summary>
        /// Renders a scatter plot of the points into a new bitmap sized to the picture box and
        /// assigns it as the box's image. Invoke runs the drawing on the thread that owns the form
        /// and waits for it to finish.
        /// </summary>
        private void dgvFocusAdjustmentCalibrationData_Graph()
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    int width = pbFocusAdjustmentCalibrationData.Width;
                    int height = pbFocusAdjustmentCalibrationData.Height;

                    var bitmap = new Bitmap(width, height);

                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                        graphics.SmoothingMode = SmoothingMode.HighSpeed;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                        graphics.CompositingQuality = CompositingQuality.HighSpeed;

                        graphics.Clear(grey800Color);

                        // The plot area leaves 32 px on the left, 12 px on the right and at the
                        // top, and 24 px at the bottom for labels. Eleven vertical grid lines mark
                        // tenths from 0.0 to 1.0 along the horizontal axis.
                        for (int i = 0; i < 11; i++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, 32 + (width - 32 - 12) * i / 10.0f, height - 24, 32 + (width - 32 - 12) * i / 10.0f, 12);
                            graphics.DrawString(string.Format("{0:F1}", i / 10.0f), MSS675RFont, grey300Alpha128Brush, 32 + (width - 32 - 12) * i / 10.0f, height - 24 + 12, centerCenterAlignmentStringFormat);
                        }
                        // Three horizontal grid lines mark 0.0, 0.5 and 1.0; the vertical axis
                        // grows upward, so 0 sits at height - 24.
                        for (int i = 0; i < 3; i++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, 32, height - 24 - (height - 24 - 12) * i / 2.0f, width - 12, height - 24 - (height - 24 - 12) * i / 2.0f);
                            graphics.DrawString(string.Format("{0:F1}", i / 2.0f), MSS675RFont, grey300Alpha128Brush, 24, height - 24 - (height - 24 - 12) * i / 2.0f, rightCenterAlignmentStringFormat);
                        }

                        graphics.DrawLine(pbGrey300Pen1, 32, height - 24, 32, 12);
                        graphics.DrawLine(pbGrey300Pen1, 32, height - 24, width - 12, height - 24);

                        // A second pair of axis lines, one pixel further left and lower, thickens
                        // both axes to 2 px.
                        graphics.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, 31, 12);
                        graphics.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, width - 12, height - 24 + 1);

                        // PRESET GRAPH
                        for (int i = 0; i < focusAdjustmentCalibrationGraphPointArray.Length; i++)
                        {
                            // Preset points: Y maps to the horizontal axis and X to the vertical
                            // one. Example in a 244 × 136 box: Y = 0.5 gives 32 + 200 × 0.5 = 132
                            // px across, and X = 0.5 gives 112 − 100 × 0.5 = 62 px down.
                            // Subtracting 2 and 4 centers the 4 px dot and the 8 px ring on that
                            // point.
                            graphics.DrawEllipse(pbOrange600Pen4, 32 + (width - 32 - 12) * focusAdjustmentCalibrationGraphPointArray[i].Y - 2, height - 24 - (height - 24 - 12) * focusAdjustmentCalibrationGraphPointArray[i].X - 2, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * focusAdjustmentCalibrationGraphPointArray[i].Y - 4, height - 24 - (height - 24 - 12) * focusAdjustmentCalibrationGraphPointArray[i].X - 4, 8, 8);
                        }

                        for (int i = 0; i < cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count; i++)
                        {
                            // Calibration points use the same mapping with a green dot; values
                            // outside [0, 1] land outside the plot area.
                            graphics.DrawEllipse(pbGreen600Pen4, 32 + (width - 32 - 12) * (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].Y - 2, height - 24 - (height - 24 - 12) * (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].X - 2, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].Y - 4, height - 24 - (height - 24 - 12) * (float)cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList[i].X - 4, 8, 8);
                        }
                    }

                    pbFocusAdjustmentCalibrationData.Image = bitmap;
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
