/*
 * Maintains the lens distortion calibration table, a list of entries each holding a zoom encoder
 * value (X), a focus encoder value (Y) and a Distortion, and keeps the grid, the value editor, the
 * scatter graph and the tab status in step with it. Each handler that changes the list calls
 * Update on the lens distortion data and then rebuilds the grid, so grid row i always shows
 * DataList[i]. Handlers then redraw the graph and re-run the near-duplicate check, and any
 * exception goes to the calibration console. A colour-pick handler copies the centre video pixel
 * into three alignment search colours and saves them.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// MainForm contains Calibration area and the function.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Lens Distortion

        /// <summary>
        /// Adds an entry at the current zoom and focus encoder position whose distortion comes from
        /// the Interpolate method of the existing table; the steps after the insert are shared by
        /// every handler that edits the list.
        /// </summary>
        private void btnLensDistortionCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            try
            {
                float ZoomEncoder;
                float FocusEncoder;
                Garnoria.Data.Distortion lens;

                // Both encoder values come from the shared numeric controls, so this handler and
                // the Extrapolate handler always act on the same position.
                ZoomEncoder = zoomEncoderNumericObject.Value;
                FocusEncoder = focusEncoderNumericObject.Value;

                // Positions pass through zoomFocusRound here and in the Copy and Update handlers,
                // so every entry this file adds or edits is stored after that step.
                ZoomEncoder = zoomFocusRound(ZoomEncoder);
                FocusEncoder = zoomFocusRound(FocusEncoder);

                // With an empty list there is nothing to interpolate from, so the first entry gets
                // Distortion.Empty; the user then fills in its values through the value editor.
                lens = (cameraCalibration.CalibrationData.LensDistortion.DataList.Count > 0) ? cameraCalibration.CalibrationData.LensDistortion.Interpolate(ZoomEncoder, FocusEncoder) : Garnoria.Data.Distortion.Empty;

                // The entry is appended at the end, not inserted in sorted order; a double-click
                // on the grid reorders the list.
                cameraCalibration.CalibrationData.LensDistortion.DataList.Add(new BiaxialData<Garnoria.Data.Distortion>(ZoomEncoder, FocusEncoder, lens));
                cameraCalibration.CalibrationData.LensDistortion.Update();
                // Each grid row is one string built from X, Y and K1 at four decimals, so the grid
                // shows only K1 and the other coefficients appear only in the value editor.
                DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());

                 // The graph is redrawn before the duplicate check, and the check colours grid
                 // rows, which only works because the grid was rebuilt just above.
                 dgvLensDistortionCalibrationData_Graph();
                btnLensDistortionTab_Refresh();
                // Prints the coefficients that were stored, which is Distortion.Empty when the
                // list was empty before this click.
                txtCalibrationConsole_AppendText(
                    string.Format("Lens distortion K1 K2 K3: {0:F4}    {1:F4}    {2:F4}", lens.K1, lens.K2, lens.K3),
                    string.Format("Lens distortion P1 P2: {0:F4}    {1:F4}", lens.P1, lens.P2),
                    string.Format("Lens distortion Cx Cy: {0:F4}    {1:F4}", lens.Cx, lens.Cy),
                    string.Format("Lens distortion Fx Fy: {0:F4}    {1:F4}", lens.Fx, lens.Fy)
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Same steps as the Interpolate handler, except that the new entry's distortion comes from
        /// the Extrapolate method of the existing table.
        /// </summary>
        private void btnLensDistortionCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            try
            {
                float ZoomEncoder;
                float FocusEncoder;
                Garnoria.Data.Distortion lens;

                ZoomEncoder = zoomEncoderNumericObject.Value;
                FocusEncoder = focusEncoderNumericObject.Value;

                ZoomEncoder = zoomFocusRound(ZoomEncoder);
                FocusEncoder = zoomFocusRound(FocusEncoder);

                // An empty list again gives Distortion.Empty, because Extrapolate is only called
                // when at least one entry exists.
                lens = (cameraCalibration.CalibrationData.LensDistortion.DataList.Count > 0) ? cameraCalibration.CalibrationData.LensDistortion.Extrapolate(ZoomEncoder, FocusEncoder) : Garnoria.Data.Distortion.Empty;

                cameraCalibration.CalibrationData.LensDistortion.DataList.Add(new BiaxialData<Garnoria.Data.Distortion>(ZoomEncoder, FocusEncoder, lens));
                cameraCalibration.CalibrationData.LensDistortion.Update();
                DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());

                 dgvLensDistortionCalibrationData_Graph();
                btnLensDistortionTab_Refresh();
                txtCalibrationConsole_AppendText(
                    string.Format("Lens distortion K1 K2 K3: {0:F4}    {1:F4}    {2:F4}", lens.K1, lens.K2, lens.K3),
                    string.Format("Lens distortion P1 P2: {0:F4}    {1:F4}", lens.P1, lens.P2),
                    string.Format("Lens distortion Cx Cy: {0:F4}    {1:F4}", lens.Cx, lens.Cy),
                    string.Format("Lens distortion Fx Fy: {0:F4}    {1:F4}", lens.Fx, lens.Fy)
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Removes the entry behind the first selected grid row, then rebuilds the grid, the graph
        /// and the duplicate flags.
        /// </summary>
        private void btnLensDistortionCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selected row nothing is removed, so a Delete key press on an empty or
                // unselected grid does nothing.
                if (dgvLensDistortionCalibrationData.SelectedRows.Count > 0)
                {
                    // The grid row index is used directly as the list index, which is correct only
                    // while the grid is rebuilt after every change to the list.
                    cameraCalibration.CalibrationData.LensDistortion.DataList.RemoveAt(dgvLensDistortionCalibrationData.SelectedRows[0].Index);
                    cameraCalibration.CalibrationData.LensDistortion.Update();
                    DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
                    // Focus goes back to the grid so the Delete key, handled by the grid's KeyDown
                    // handler, can remove the next entry without another click.
                    dgvLensDistortionCalibrationData.Select();
                    dgvLensDistortionCalibrationData.Focus();

                     dgvLensDistortionCalibrationData_Graph();
                    btnLensDistortionTab_Refresh();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Empties the whole table; the duplicate check then sets the tab's Tag to null, because
        /// the list has no entries.
        /// </summary>
        private void btnLensDistortionCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.LensDistortion.DataList.Clear();
                cameraCalibration.CalibrationData.LensDistortion.Update();
                DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
                dgvLensDistortionCalibrationData.Select();
                dgvLensDistortionCalibrationData.Focus();

                 dgvLensDistortionCalibrationData_Graph();
                btnLensDistortionTab_Refresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Copies the first selected entry into the value editor text boxes, or blanks them all
        /// when no row is selected, such as after a Clear.
        /// </summary>
        private void dgvLensDistortionCalibrationData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvLensDistortionCalibrationData.SelectedRows.Count > 0)
                {
                    // X and Y are stored as double, because btnLensDistortionTab_Refresh reads
                    // them into doubles, and are cast to float for display here.
                    float ZoomEncoder = (float)this.cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index].X;
                    float FocusEncoder = (float)this.cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index].Y;
                    Garnoria.Data.Distortion LensDistortion = this.cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index].Value;

                    txtLensDistortionCalibrationValueZoom.Text = SingleUtilities.ToFloatString(ZoomEncoder);
                    txtLensDistortionCalibrationValueFocus.Text = SingleUtilities.ToFloatString(FocusEncoder);
                    txtLensDistortionCalibrationValueK1.Text = SingleUtilities.ToFloatString(LensDistortion.K1);
                    txtLensDistortionCalibrationValueK2.Text = SingleUtilities.ToFloatString(LensDistortion.K2);
                    txtLensDistortionCalibrationValueK3.Text = SingleUtilities.ToFloatString(LensDistortion.K3);
                    txtLensDistortionCalibrationValueP1.Text = SingleUtilities.ToFloatString(LensDistortion.P1);
                    txtLensDistortionCalibrationValueP2.Text = SingleUtilities.ToFloatString(LensDistortion.P2);
                    txtLensDistortionCalibrationValueCx.Text = SingleUtilities.ToFloatString(LensDistortion.Cx);
                    txtLensDistortionCalibrationValueCy.Text = SingleUtilities.ToFloatString(LensDistortion.Cy);
                    txtLensDistortionCalibrationValueFx.Text = SingleUtilities.ToFloatString(LensDistortion.Fx);
                    txtLensDistortionCalibrationValueFy.Text = SingleUtilities.ToFloatString(LensDistortion.Fy);
                }
                else
                {
                    txtLensDistortionCalibrationValueZoom.Text = string.Empty;
                    txtLensDistortionCalibrationValueFocus.Text = string.Empty;
                    txtLensDistortionCalibrationValueK1.Text = string.Empty;
                    txtLensDistortionCalibrationValueK2.Text = string.Empty;
                    txtLensDistortionCalibrationValueK3.Text = string.Empty;
                    txtLensDistortionCalibrationValueP1.Text = string.Empty;
                    txtLensDistortionCalibrationValueP2.Text = string.Empty;
                    txtLensDistortionCalibrationValueCx.Text = string.Empty;
                    txtLensDistortionCalibrationValueCy.Text = string.Empty;
                    txtLensDistortionCalibrationValueFx.Text = string.Empty;
                    txtLensDistortionCalibrationValueFy.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// A double-click on the grid reorders the list with OrderByYThenByX and rebuilds the grid,
        /// so row indices again match the new list order.
        /// </summary>
        private void dgvLensDistortionCalibrationData_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.LensDistortion.OrderByYThenByX();
                cameraCalibration.CalibrationData.LensDistortion.Update();
                // This rebuild is required after sorting, or later handlers that index DataList by
                // grid row would read and change the wrong entry.
                DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());

                 dgvLensDistortionCalibrationData_Graph();
                btnLensDistortionTab_Refresh();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Adds a second entry that holds the selected entry's distortion at the selected entry's
        /// own position after zoomFocusRound, so the table then holds two entries at that place
        /// until one is moved with the value editor.
        /// </summary>
        private void btnLensDistortionCalibrationValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvLensDistortionCalibrationData.SelectedRows.Count > 0)
                {
                    float ZoomEncoder = (float)this.cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index].X;
                    float FocusEncoder = (float)this.cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index].Y;
                    ZoomEncoder = zoomFocusRound(ZoomEncoder);
                    FocusEncoder = zoomFocusRound(FocusEncoder);
                    // The Distortion is taken from the selected entry as it stands; the new entry
                    // uses this same Value.
                    Garnoria.Data.Distortion LensDistortion = this.cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index].Value;

                    // The copy is appended at the end of the list, so it appears as the last grid
                    // row and not next to its source.
                    this.cameraCalibration.CalibrationData.LensDistortion.DataList.Add(new BiaxialData<Garnoria.Data.Distortion>(ZoomEncoder, FocusEncoder, LensDistortion));
                    this.cameraCalibration.CalibrationData.LensDistortion.Update();
                    DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());

                     dgvLensDistortionCalibrationData_Graph();
                    btnLensDistortionTab_Refresh();
                    txtCalibrationConsole_AppendText(
                        string.Format("Lens distortion K1 K2 K3: {0:F4}    {1:F4}    {2:F4}", LensDistortion.K1, LensDistortion.K2, LensDistortion.K3),
                        string.Format("Lens distortion P1 P2: {0:F4}    {1:F4}", LensDistortion.P1, LensDistortion.P2),
                        string.Format("Lens distortion Cx Cy: {0:F4}    {1:F4}", LensDistortion.Cx, LensDistortion.Cy),
                        string.Format("Lens distortion Fx Fy: {0:F4}    {1:F4}", LensDistortion.Fx, LensDistortion.Fy)
                    );
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Replaces the selected entry with the values typed in the value editor; it is called by
        /// the button, by Enter, and with a null sender by the arrow keys.
        /// </summary>
        private void btnLensDistortionCalibrationValueUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Without a selected row there is no entry to replace, so typed values are left as
                // they are and nothing is stored.
                if (dgvLensDistortionCalibrationData.SelectedRows.Count > 0)
                {
                    float ZoomEncoder;
                    float FocusEncoder;
                    float K1;
                    float K2;
                    float K3;
                    float P1;
                    float P2;
                    float Cx;
                    float Cy;
                    float Fx;
                    float Fy;
                    Garnoria.Data.Distortion LensDistortion;

                    // Any box whose text does not parse falls back to 0, so a blank or mistyped
                    // field quietly stores zero instead of raising an error.
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueZoom.Text, out ZoomEncoder))
                    {
                        ZoomEncoder = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueFocus.Text, out FocusEncoder))
                    {
                        FocusEncoder = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueK1.Text, out K1))
                    {
                        K1 = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueK2.Text, out K2))
                    {
                        K2 = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueK3.Text, out K3))
                    {
                        K3 = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueP1.Text, out P1))
                    {
                        P1 = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueP2.Text, out P2))
                    {
                        P2 = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueCx.Text, out Cx))
                    {
                        Cx = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueCy.Text, out Cy))
                    {
                        Cy = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueFx.Text, out Fx))
                    {
                        Fx = 0.0f;
                    }
                    if (!StringUtilities.TryParseFloat(txtLensDistortionCalibrationValueFy.Text, out Fy))
                    {
                        Fy = 0.0f;
                    }
                    // The constructor takes its arguments in the order Fx, Fy, Cx, Cy, K1, K2, K3,
                    // P1, P2, which differs from the order of the text boxes.
                    LensDistortion = new Data.Distortion(Fx, Fy, Cx, Cy, K1, K2, K3, P1, P2);

                    // Only zoom and focus are limited to 0 to 1; for example, 1.3 becomes 1.0 and
                    // -0.2 becomes 0.0 before zoomFocusRound, while the coefficients are stored
                    // unclamped.
                    ZoomEncoder = Math.Min(Math.Max(ZoomEncoder, 0.0f), 1.0f);
                    FocusEncoder = Math.Min(Math.Max(FocusEncoder, 0.0f), 1.0f);
                    ZoomEncoder = zoomFocusRound(ZoomEncoder);
                    FocusEncoder = zoomFocusRound(FocusEncoder);

                    // The boxes are rewritten with the stored values, so a clamped, rounded or
                    // defaulted input shows what was really saved.
                    txtLensDistortionCalibrationValueZoom.Text = SingleUtilities.ToFloatString(ZoomEncoder);
                    txtLensDistortionCalibrationValueFocus.Text = SingleUtilities.ToFloatString(FocusEncoder);
                    txtLensDistortionCalibrationValueK1.Text = SingleUtilities.ToFloatString(K1);
                    txtLensDistortionCalibrationValueK2.Text = SingleUtilities.ToFloatString(K2);
                    txtLensDistortionCalibrationValueK3.Text = SingleUtilities.ToFloatString(K3);
                    txtLensDistortionCalibrationValueP1.Text = SingleUtilities.ToFloatString(P1);
                    txtLensDistortionCalibrationValueP2.Text = SingleUtilities.ToFloatString(P2);
                    txtLensDistortionCalibrationValueCx.Text = SingleUtilities.ToFloatString(Cx);
                    txtLensDistortionCalibrationValueCy.Text = SingleUtilities.ToFloatString(Cy);
                    txtLensDistortionCalibrationValueFx.Text = SingleUtilities.ToFloatString(Fx);
                    txtLensDistortionCalibrationValueFy.Text = SingleUtilities.ToFloatString(Fy);

                    // The whole entry is replaced at the first selected row's index, so changing
                    // zoom or focus moves that entry instead of adding a new one.
                    cameraCalibration.CalibrationData.LensDistortion.DataList[dgvLensDistortionCalibrationData.SelectedRows[0].Index] = new BiaxialData<Garnoria.Data.Distortion>(ZoomEncoder, FocusEncoder, LensDistortion);
                    cameraCalibration.CalibrationData.LensDistortion.Update();

                    // The selected row index is read before the grid is rebuilt, and the row is
                    // selected again after it, so the user keeps editing the same entry.
                    int RowIndex = dgvLensDistortionCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                    DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
                    dgvLensDistortionCalibrationData.Rows[RowIndex].Selected = true;

                    // A null sender comes from arrow-key stepping, which skips the graph redraw on
                    // each step; Enter and the button pass a sender and do redraw it.
                    if (sender != null)
                    {
                         dgvLensDistortionCalibrationData_Graph();
                    }
                    btnLensDistortionTab_Refresh();
                    txtCalibrationConsole_AppendText(
                        string.Format("Lens distortion K1 K2 K3: {0:F4}    {1:F4}    {2:F4}", LensDistortion.K1, LensDistortion.K2, LensDistortion.K3),
                        string.Format("Lens distortion P1 P2: {0:F4}    {1:F4}", LensDistortion.P1, LensDistortion.P2),
                        string.Format("Lens distortion Cx Cy: {0:F4}    {1:F4}", LensDistortion.Cx, LensDistortion.Cy),
                        string.Format("Lens distortion Fx Fy: {0:F4}    {1:F4}", LensDistortion.Fx, LensDistortion.Fy)
                    );
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Handles keys in the value editor text boxes: Up and Down step the box's value by
        /// zoomFocusTickSpread and store it at once, and Enter stores the current values.
        /// </summary>
        private void txtLensDistortionCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtBox = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        // Handled stays false, so the text box still gets the arrow key after its
                        // value has been stepped.
                        e.Handled = false;
                        float value;
                        // Unparsable text is treated as 0, so Up on an empty box gives
                        // zoomFocusTickSpread and Down gives its negative.
                        if (!StringUtilities.TryParseFloat(txtBox.Text, out value))
                        {
                            value = 0.0f;
                        }
                        if (e.KeyCode == Keys.Up)
                        {
                            // The step itself is not clamped; if this box is zoom or focus, the
                            // Update handler clamps the result, so stepping up from 1.0 writes
                            // back 1.0.
                            value += zoomFocusTickSpread;
                        }
                        else
                        {
                            value -= zoomFocusTickSpread;
                        }
                        txtBox.Text = SingleUtilities.ToFloatString(value);
                        // Passing null makes the Update handler skip the graph redraw, so holding
                        // an arrow key does not rebuild the bitmap on every repeat.
                        btnLensDistortionCalibrationValueUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Enter)
                    {
                        // Enter passes the button as sender so the graph is redrawn, and
                        // SuppressKeyPress keeps the key from also reaching the text box.
                        btnLensDistortionCalibrationValueUpdate_Click(btnLensDistortionCalibrationValueUpdate, EventArgs.Empty);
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
        /// Delete on the capture data grid is forwarded to btnLensDistortionCaptureDataDelete_Click
        /// with a null sender, and the key press is then suppressed.
        /// </summary>
        private void dgvLensDistortionCaptureData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnLensDistortionCaptureDataDelete_Click(null, EventArgs.Empty);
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
        /// Delete on the calibration grid runs the same removal as the Delete button, which itself
        /// does nothing when no row is selected.
        /// </summary>
        private void dgvLensDistortionCalibrationData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    btnLensDistortionCalibrationDataDelete_Click(null, EventArgs.Empty);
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
        /// Marks every entry that has another entry near it in zoom and focus, colours those grid
        /// rows red, and sets the tab's Tag to null for an empty table, true when no entry is
        /// marked and false when any is.
        /// </summary>
        private void btnLensDistortionTab_Refresh()
        {
            try
            {
                int duplicateCalibrationDataCount = 0;

                // Compares each entry with the whole list, so the work grows with the square of
                // the entry count; row i is marked, which needs the grid rebuilt to match the
                // list.
                for (int i = 0; i < cameraCalibration.CalibrationData.LensDistortion.DataList.Count; i++)
                {
                    double x = cameraCalibration.CalibrationData.LensDistortion.DataList[i].X;
                    double y = cameraCalibration.CalibrationData.LensDistortion.DataList[i].Y;

                    // The count includes the entry itself, so more than 1 means another entry lies
                    // within a summed X and Y distance below zoomFocusProximateDelta; for example,
                    // with a delta of 0.01, entries at (0.500, 0.500) and (0.503, 0.504) are 0.007
                    // apart and both get marked.
                    if (cameraCalibration.CalibrationData.LensDistortion.DataList.Count(t => Math.Abs(t.X - x) + Math.Abs(t.Y - y) < zoomFocusProximateDelta) > 1)
                    {
                        // Rows are only ever set to true and coloured here, never cleared, so this
                        // relies on the grid rebuild that comes before each call.
                        dgvLensDistortionCalibrationData.Rows[i].Tag = true;
                        DataGridViewUtilities.SetForeColor(dgvLensDistortionCalibrationData.Rows[i], red700Color, red300Color);
                        duplicateCalibrationDataCount++;
                    }
                }

                // Tag holds three states, null, true or false, so code that reads it must handle
                // null as well as the two booleans.
                if (cameraCalibration.CalibrationData.LensDistortion.DataList.Count == 0)
                {
                    btnLensDistortionTab.Tag = null;
                }
                else if (duplicateCalibrationDataCount == 0)
                {
                    btnLensDistortionTab.Tag = true;
                }
                else
                {
                    btnLensDistortionTab.Tag = false;
                }

                // Both controls are invalidated so that they repaint with the new row colours and
                // the new tab Tag.
                dgvLensDistortionCalibrationData.Invalidate();
                btnLensDistortionTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
        /// <summary>
        /// Draws the calibration graph as a new bitmap: zoom from 0 to 1 along the bottom, focus
        /// from 0 to 1 up the side, points from lensDistortionCalibrationGraphPointArray in orange
        /// and table entries in green.
        /// </summary>
        private void dgvLensDistortionCalibrationData_Graph()
        {
            // Invoke runs the drawing on the form's own thread and waits for it to finish, so
            // callers can call this from any thread.
            this.Invoke(((MethodInvoker)(() =>
            {
                try
                {
                    // The bitmap matches the picture box size, and each call draws the whole graph
                    // again from nothing, with no state kept between calls.
                    int GraphWidth = this.pbLensDistortionCalibrationData.Width;
                    int GraphHeight = this.pbLensDistortionCalibrationData.Height;
                    Bitmap ImageTemp = new Bitmap(GraphWidth, GraphHeight);

                    using (Graphics ImageTempGraphics = Graphics.FromImage(ImageTemp))
                    {
                        ImageTempGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                        ImageTempGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                        ImageTempGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                        ImageTempGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                        ImageTempGraphics.Clear(grey800Color);
                        // Plot area margins are 32 pixels left, 12 right, 24 bottom and 12 top; 11
                        // vertical grid lines mark zoom 0.0 to 1.0 in steps of 0.1, with each
                        // label drawn 12 pixels below the axis.
                        for (int i = 0; i < 11; i++)
                        {
                            // Zoom x maps to 32 + (Width - 44) * x; for example, with a width of
                            // 244 the plot is 200 pixels wide, so x = 0.5 sits at pixel 132.
                            ImageTempGraphics.DrawLine(pbGrey300Alpha192Pen1, 32f + (GraphWidth - 32 - 12) * i / 10f, GraphHeight - 24, 32f + (GraphWidth - 32 - 12) * i / 10f, 12);
                            ImageTempGraphics.DrawString(string.Format("{0:F1}", (float)i / 10), MSS675RFont, grey300Alpha128Brush, 32f + (GraphWidth - 32 - 12) * i / 10f, GraphHeight - 24 + 12, centerCenterAlignmentStringFormat);
                        }
                        // Three horizontal lines mark focus 0.0, 0.5 and 1.0; y grows upward, so
                        // focus f maps to Height - 24 - (Height - 36) * f, and with a height of
                        // 136, f = 0.5 sits at pixel 62.
                        for (int i = 0; i < 3; i++)
                        {
                            ImageTempGraphics.DrawLine(pbGrey300Alpha192Pen1, 32, GraphHeight - 24 - (GraphHeight - 24 - 12) * i / 2f, GraphWidth - 12, GraphHeight - 24 - (GraphHeight - 24 - 12) * i / 2f);
                            ImageTempGraphics.DrawString(string.Format("{0:F1}", (float)i / 2), MSS675RFont, grey300Alpha128Brush, 24, GraphHeight - 24 - (GraphHeight - 24 - 12) * i / 2f, rightCenterAlignmentStringFormat);
                        }

                        // The axes are drawn twice, one pixel apart at x 31 and 32 and at the
                        // bottom edge, to make them two pixels thick.
                        ImageTempGraphics.DrawLine(pbGrey300Pen1, 32, GraphHeight - 24, 32, 12);
                        ImageTempGraphics.DrawLine(pbGrey300Pen1, 32, GraphHeight - 24, GraphWidth - 12, GraphHeight - 24);
                        ImageTempGraphics.DrawLine(pbGrey300Pen1, 31, GraphHeight - 24 + 1, 31, 12);
                        ImageTempGraphics.DrawLine(pbGrey300Pen1, 31, GraphHeight - 24 + 1, GraphWidth - 12, GraphHeight - 24 + 1);   
                        
                        // Each point is a 4 by 4 filled-looking dot with an 8 by 8 grey ring, both
                        // centred on the mapped position by the -2 and -4 offsets.
                        for (int i = 0; i < lensDistortionCalibrationGraphPointArray.Length; i++)
                        {
                            ImageTempGraphics.DrawEllipse(pbOrange600Pen4, 32f + (GraphWidth - 32 - 12) * lensDistortionCalibrationGraphPointArray[i].X - 2, GraphHeight - 24 - (GraphHeight - 24 - 12) * lensDistortionCalibrationGraphPointArray[i].Y - 2, 4, 4);
                            ImageTempGraphics.DrawEllipse(pbGrey300Pen1, 32f + (GraphWidth - 32 - 12) * lensDistortionCalibrationGraphPointArray[i].X - 4, GraphHeight - 24 - (GraphHeight - 24 - 12) * lensDistortionCalibrationGraphPointArray[i].Y - 4, 8, 8);
                        }
                        // Table entries use the same mapping as the points above, so a value
                        // outside 0 to 1 is drawn outside the plot area or off the bitmap.
                        for (int i = 0; i < cameraCalibration.CalibrationData.LensDistortion.DataList.Count; i++)
                        {
                            ImageTempGraphics.DrawEllipse(pbGreen600Pen4, 32f + (GraphWidth - 32 - 12) * (float)cameraCalibration.CalibrationData.LensDistortion.DataList[i].X - 2, GraphHeight - 24 - (GraphHeight - 24 - 12) * (float)cameraCalibration.CalibrationData.LensDistortion.DataList[i].Y - 2, 4, 4);
                            ImageTempGraphics.DrawEllipse(pbGrey300Pen1, 32f + (GraphWidth - 32 - 12) * (float)cameraCalibration.CalibrationData.LensDistortion.DataList[i].X - 4, GraphHeight - 24 - (GraphHeight - 24 - 12) * (float)cameraCalibration.CalibrationData.LensDistortion.DataList[i].Y - 4, 8, 8);
                        }
                    }

                    // The finished bitmap replaces the picture box image in one assignment, so the
                    // image is never shown half drawn.
                    this.pbLensDistortionCalibrationData.Image = ImageTemp;
                }
                catch (Exception ex)
                {
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                }
            })));
        }
        
        #endregion

        #region Color Pick

        /// <summary>
        /// Takes the colour of the centre pixel of the captured video and makes it the search
        /// colour for lens, camera and environment alignment alike.
        /// </summary>
        private void btnLensAlignmentRGBColorPick_Click(object sender, EventArgs e)
        {
            try
            {
                // The pick is ignored while the data stream is active, so the colour can only be
                // taken when the stream is not running.
                if (!isDataStreamActive)
                {
                    // The three channels are read once, so all three alignment colours and the
                    // saved settings get the same values.
                    int R = videoCaptureBitmapCenterPixelColor.R;
                    int G = videoCaptureBitmapCenterPixelColor.G;
                    int B = videoCaptureBitmapCenterPixelColor.B;
                    
                    txtLensAlignmentRGBColorManualR.Text = R.ToString();
                    txtLensAlignmentRGBColorManualG.Text = G.ToString();
                    txtLensAlignmentRGBColorManualB.Text = B.ToString();
                    // Each alignment keeps its own in-memory colour, its own text boxes and its
                    // own settings path under Calibration, and all three are written here.
                    lensAlignmentSearchColor = Color.FromArgb(R, G, B);
                    appConfig.SetValue<int>(R, "Calibration", "LensAlignment", "SearchColor", "R");
                    appConfig.SetValue<int>(G, "Calibration", "LensAlignment", "SearchColor", "G");
                    appConfig.SetValue<int>(B, "Calibration", "LensAlignment", "SearchColor", "B");
                    // The settings are saved after each alignment's values are set, so a failure
                    // partway through leaves the earlier alignments already saved.
                    appConfig.Save();

                    txtCameraAlignmentRGBColorManualR.Text = R.ToString();
                    txtCameraAlignmentRGBColorManualG.Text = G.ToString();
                    txtCameraAlignmentRGBColorManualB.Text = B.ToString();
                    cameraAlignmentSearchColor = Color.FromArgb(R, G, B);
                    appConfig.SetValue<int>(R, "Calibration", "CameraAlignment", "SearchColor", "R");
                    appConfig.SetValue<int>(G, "Calibration", "CameraAlignment", "SearchColor", "G");
                    appConfig.SetValue<int>(B, "Calibration", "CameraAlignment", "SearchColor", "B");
                    appConfig.Save();

                    txtEnvironmentAlignmentRGBColorManualR.Text = R.ToString();
                    txtEnvironmentAlignmentRGBColorManualG.Text = G.ToString();
                    txtEnvironmentAlignmentRGBColorManualB.Text = B.ToString();
                    environmentAlignmentSearchColor = Color.FromArgb(R, G, B);
                    appConfig.SetValue<int>(R, "Calibration", "EnvironmentAlignment", "SearchColor", "R");
                    appConfig.SetValue<int>(G, "Calibration", "EnvironmentAlignment", "SearchColor", "G");
                    appConfig.SetValue<int>(B, "Calibration", "EnvironmentAlignment", "SearchColor", "B");
                    appConfig.Save();

                    // Only the lens alignment colour is printed, which holds the same channel
                    // values as the camera and environment colours set above.
                    txtCalibrationConsole_AppendText(string.Format("Lens alignment RGB color: {0}    {1}    {2}", lensAlignmentSearchColor.R, lensAlignmentSearchColor.G, lensAlignmentSearchColor.B));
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
