/*
 * Keeps copies of live video frames as chessboard photos, shows them as numbered thumbnails, and
 * passes a snapshot of them to LensCalibration.Calibrate on a worker thread. When at least one
 * photo is recognized, the result is stored as a BiaxialData entry keyed by the rounded zoom and
 * focus. The LensDistortion data is then updated, listed in its grid and graphed. The usage and
 * interpolation buttons write combo indexes straight into the LensDistortion modes and call Update
 * before redrawing. Capture and calibration do nothing while isDataStreamActive is set.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Lens distortion: chessboard photo capture and calibration, usage and interpolation.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Lens Distortion Capture

        /// <summary>
        /// Keeps a copy of the current video frame as a chessboard photo (Ctrl+G).
        /// </summary>
        private void btnLensDistortionCaptureAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // While the data stream is active, the click is ignored without any console
                // message.
                if (!isDataStreamActive)
                {
                    Bitmap bitmap = null;

                    // The frame is copied while holding videoCaptureBitmapLockObject, so the copy
                    // cannot overlap other code that holds the same lock on the frame.
                    lock (videoCaptureBitmapLockObject)
                    {
                        if (videoCaptureBitmap != null)
                        {
                            // new Bitmap(image) makes a separate bitmap, so the stored photo does
                            // not change when later frames arrive.
                            bitmap = new Bitmap(videoCaptureBitmap);
                        }
                    }

                    // If no frame has arrived yet, nothing is added and nothing is logged.
                    if (bitmap != null)
                    {
                        distortionBitmapList.Add(bitmap);

                        dgvLensDistortionCaptureData_Refresh();

                        txtCalibrationConsole_AppendText(string.Format("Lens distortion Capture count: {0}", distortionBitmapList.Count));
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnLensDistortionCaptureDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvLensDistortionCaptureData.SelectedRows.Count > 0)
                {
                    // The grid is rebuilt from the list in list order, so a row index equals the
                    // list index. Only the first selected row is removed.
                    distortionBitmapList.RemoveAt(dgvLensDistortionCaptureData.SelectedRows[0].Index);

                    // Rebuilding drops the selection, so the grid is selected and focused again to
                    // keep keyboard use on it.
                    dgvLensDistortionCaptureData_Refresh();
                    dgvLensDistortionCaptureData.Select();
                    dgvLensDistortionCaptureData.Focus();
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnLensDistortionCaptureDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                distortionBitmapList.Clear();

                dgvLensDistortionCaptureData_Refresh();
                dgvLensDistortionCaptureData.Select();
                dgvLensDistortionCaptureData.Focus();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// One row a photo: its number and a thumbnail.
        /// </summary>
        private void dgvLensDistortionCaptureData_Refresh()
        {
            // Rows are rebuilt from scratch on every call, numbered from 1. Each thumbnail is a
            // new 64x36 scaled copy of its photo.
            dgvLensDistortionCaptureData.Rows.Clear();

            for (int i = 0; i < distortionBitmapList.Count; i++)
            {
                int rowIndex = dgvLensDistortionCaptureData.Rows.Add();

                dgvLensDistortionCaptureData.Rows[rowIndex].Cells[dgvLensDistortionCaptureDataIndex.Index].Value = (i + 1).ToString();
                dgvLensDistortionCaptureData.Rows[rowIndex].Cells[dgvLensDistortionCaptureDataData.Index].Value = new Bitmap(distortionBitmapList[i], 64, 36);
            }
        }

        #endregion

        #region Lens Distortion Calibration

        /// <summary>
        /// Calibrates the lens from the captured chessboard photos (Ctrl+B) and adds the result at
        /// the zoom and focus read at the click. The chessboard size is counted in squares.
        /// Runs on a worker thread; the grey button colour is the busy flag, as in
        /// btnLensAlignmentCalibrationAdd_Click.
        /// </summary>
        private void btnLensDistortionCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The grey colour check stops a second calibration from starting while one is
                // running, because the worker restores the colour only when it finishes.
                if (!isDataStreamActive && distortionBitmapList.Count > 0 && btnLensDistortionCalibrationAdd.BackColor != grey600Color)
                {
                    // Text that does not parse becomes 0, and the clamp below raises it to 3. For
                    // example, "abc" gives 3 and "250" gives 100.
                    if (!int.TryParse(txtLensDistortionCalibrationWidth.Text, out int chessboardWidth))
                    {
                        chessboardWidth = 0;
                    }
                    if (!int.TryParse(txtLensDistortionCalibrationHeight.Text, out int chessboardHeight))
                    {
                        chessboardHeight = 0;
                    }

                    // At least 3 squares a side give a 2x2 corner grid.
                    lensChessboardWidth = Math.Min(Math.Max(chessboardWidth, 3), 100);
                    lensChessboardHeight = Math.Min(Math.Max(chessboardHeight, 3), 100);
                    lensChessboardSize = new Size(lensChessboardWidth, lensChessboardHeight);

                    // The clamped values are written back, so the boxes show the size actually
                    // used.
                    txtLensDistortionCalibrationWidth.Text = lensChessboardWidth.ToString();
                    txtLensDistortionCalibrationHeight.Text = lensChessboardHeight.ToString();

                    // The combo items list the coefficient sets from the fewest to the most.
                    LensCalibrationType[] lensCalibrationTypeArray = new LensCalibrationType[] { LensCalibrationType.K1_K2, LensCalibrationType.K1_K2_K3, LensCalibrationType.K1_K2_K3_P1_P2, LensCalibrationType.K1_K2_K3_P1_P2_Cx_Cy, LensCalibrationType.K1_K2_K3_P1_P2_Cx_Cy_Fx_Fy };
                    // A SelectedIndex of -1 (nothing selected) becomes 0, which is K1_K2. An index
                    // past the array end becomes the last entry.
                    lensCalibrationMode = Math.Min(Math.Max(cbLensDistortionCalibrationMode.SelectedIndex, 0), lensCalibrationTypeArray.Length - 1);
                    lensCalibrationType = lensCalibrationTypeArray[lensCalibrationMode];

                    // Zoom and focus are read here on the UI thread at the click, so the entry is
                    // keyed by the position at that moment, not at the end of the calibration.
                    float zoom = zoomFocusRound(zoomEncoderNumericObject.Value);
                    float focus = zoomFocusRound(focusEncoderNumericObject.Value);
                    // ToList takes a snapshot, so adding, deleting or clearing photos during the
                    // calibration does not change the list the worker reads. The Bitmap objects
                    // themselves are still shared.
                    List<Bitmap> bitmapList = distortionBitmapList.ToList();
                    // The size and type are copied into locals, so the lambda uses the values from
                    // this click.
                    Size chessboardSize = lensChessboardSize;
                    LensCalibrationType calibrationType = lensCalibrationType;

                    // Both calibrate buttons turn grey, which blocks lens alignment calibration
                    // until this run ends.
                    UseWaitCursor = true;
                    btnLensDistortionCalibrationAdd.BackColor = grey600Color;
                    btnLensAlignmentCalibrationAdd.BackColor = grey600Color;

                    Task.Run(new Action(() =>
                    {
                        try
                        {
                            Distortion lens = LensCalibration.Calibrate(bitmapList, chessboardSize, calibrationType, true,
                                out List<bool> recognizedBitmapIndexList, out double averageDistance, out double minDistance, out double maxDistance, out double reprojectionError);

                            // The list holds one flag per photo. The count is the number of photos
                            // in which the chessboard was found.
                            int recognizedCount = recognizedBitmapIndexList.Count(t => t);

                            // If no photo is recognized, nothing is stored and only the log lines
                            // below are written.
                            if (recognizedCount > 0)
                            {
                                // The DataList and the grid are changed through Invoke on the UI
                                // thread. Invoke waits until that work is done, so the graph call
                                // that follows already sees the new entry.
                                Invoke(new MethodInvoker(() =>
                                {
                                    cameraCalibration.CalibrationData.LensDistortion.DataList.Add(new BiaxialData<Distortion>(zoom, focus, lens));
                                    cameraCalibration.CalibrationData.LensDistortion.Update();
                                    // Each grid row shows zoom, focus and K1 to four decimals.
                                    DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
                                }));

                                dgvLensDistortionCalibrationData_Graph();
                            }

                            // These lines are logged whether or not any photo was recognized, so a
                            // failed run still reports the recognized count.
                            txtCalibrationConsole_AppendText(
                                string.Format("Lens distortion Recognized photos: {0} / {1}", recognizedCount, bitmapList.Count),
                                string.Format("Lens distortion Reprojection error: {0:F4}", reprojectionError),
                                string.Format("Lens distortion Line distance average min max: {0:F4}    {1:F4}    {2:F4}", averageDistance, minDistance, maxDistance),
                                string.Format("Lens distortion K1 K2 K3: {0:F4}    {1:F4}    {2:F4}", lens.K1, lens.K2, lens.K3),
                                string.Format("Lens distortion P1 P2: {0:F4}    {1:F4}", lens.P1, lens.P2),
                                string.Format("Lens distortion Cx Cy: {0:F4}    {1:F4}", lens.Cx, lens.Cy),
                                string.Format("Lens distortion Fx Fy: {0:F4}    {1:F4}", lens.Fx, lens.Fy));
                        }
                        catch (Exception exc)
                        {
                            txtCalibrationConsole_AppendExceptionMessage(exc);
                        }
                        finally
                        {
                            // Because this is in finally, the cursor and the buttons are restored
                            // on success and on an exception alike. Setting the colour back to
                            // blue700 clears the busy flag.
                            Invoke(new MethodInvoker(() =>
                            {
                                UseWaitCursor = false;
                                // Cursor is reset explicitly as well as UseWaitCursor, so the wait
                                // cursor does not stay on the form.
                                Cursor = Cursors.Default;

                                btnLensDistortionTab_Refresh();

                                btnLensDistortionCalibrationAdd.BackColor = blue700Color;
                                btnLensAlignmentCalibrationAdd.BackColor = blue700Color;
                            }));
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion

        #region Lens Distortion Usage / Interpolation

        private void btnLensDistortionUsageUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The index is cast straight to the enum, so the combo items must be in the same
                // order as the BiaxialDataUsageMode values.
                cameraCalibration.CalibrationData.LensDistortion.UsageMode = (BiaxialDataUsageMode)cbLensDistortionUsageMode.SelectedIndex;
                // Update runs after the mode change so the graph below reflects the new mode.
                cameraCalibration.CalibrationData.LensDistortion.Update();

                dgvLensDistortionCalibrationData_Graph();

                txtCalibrationConsole_AppendText(string.Format("Lens distortion Usage mode: {0}", cbLensDistortionUsageMode.SelectedItem));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnLensDistortionInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // As with usage, the combo order must match the BiaxialDataInterpolationMode
                // values. The Update call applies the new mode before the graph is redrawn.
                cameraCalibration.CalibrationData.LensDistortion.InterpolationMode = (BiaxialDataInterpolationMode)cbLensDistortionInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.LensDistortion.Update();

                dgvLensDistortionCalibrationData_Graph();

                txtCalibrationConsole_AppendText(string.Format("Lens distortion Interpolation mode: {0}", cbLensDistortionInterpolationMode.SelectedItem));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnLensDistortionInterpolationChart_Click(object sender, EventArgs e)
        {
            // Chart 2 always opens in XY usage here, whatever the current usage mode is.
            btnCalibrationCharts_Show(2, BiaxialDataUsageMode.XY);
        }

        private void btnLensDistortionUsageChart_Click(object sender, EventArgs e)
        {
            // Unlike the interpolation chart, this opens chart 2 in the currently stored usage
            // mode.
            btnCalibrationCharts_Show(2, cameraCalibration.CalibrationData.LensDistortion.UsageMode);
        }

        #endregion
    }
}
