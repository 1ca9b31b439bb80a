/*
 * Validates and plots the focus distance calibration points held in
 * cameraCalibration.CalibrationData.FocusDistance. It follows the same steps as the focus
 * adjustment tab, but works on dgvFocusPositionCalibrationData, btnFocusPositionTab and
 * pbFocusPositionCalibrationData. The validation pass colors grid rows by list index, so the grid
 * has to be rebuilt from the list before it runs. The graph places each point's Y across and its X
 * upward on a plot from 0 to 1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Marks each point that has another point within zoomFocusProximateDelta, measured as the
        /// sum of the X and Y differences. It sets the tab Tag to null when the list is empty, true
        /// when nothing is flagged and false otherwise.
        /// </summary>
        private void btnFocusPositionTab_Refresh()
        {
            try
            {
                // Validation

                int duplicateCalibrationDataCount = 0;

                for (int i = 0; i < cameraCalibration.CalibrationData.FocusDistance.DataList.Count; i++)
                {
                    double x0 = cameraCalibration.CalibrationData.FocusDistance.DataList[i].X;
                    double y0 = cameraCalibration.CalibrationData.FocusDistance.DataList[i].Y;

                    // The point itself is always in range, so a count above 1 means at least one
                    // neighbour. A pair of close points flags both rows and adds 2 to the
                    // duplicate count.
                    if (cameraCalibration.CalibrationData.FocusDistance.DataList.Count((t) => (Math.Abs(t.X - x0) + Math.Abs(t.Y - y0)) < zoomFocusProximateDelta) > 1)
                    {
                        dgvFocusPositionCalibrationData.Rows[i].Tag = true;
                        DataGridViewUtilities.SetForeColor(dgvFocusPositionCalibrationData.Rows[i], red700Color, red300Color);
                        duplicateCalibrationDataCount++;
                    }
                }

                if (cameraCalibration.CalibrationData.FocusDistance.DataList.Count == 0)
                {
                    btnFocusPositionTab.Tag = null;
                }
                else if (duplicateCalibrationDataCount == 0)
                {
                    btnFocusPositionTab.Tag = true;
                }
                else
                {
                    btnFocusPositionTab.Tag = false;
                }

                dgvFocusPositionCalibrationData.Invalidate();
                btnFocusPositionTab.Invalidate();

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);

            }
        }

        /// <summary>
        /// Draws the preset points in orange and the focus distance points in green on a newly
        /// allocated bitmap, run through Invoke on the form's thread.
        /// </summary>
        private void dgvFocusPositionCalibrationData_Graph()
        {
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    int width = pbFocusPositionCalibrationData.Width;
                    int height = pbFocusPositionCalibrationData.Height;

                    var bitmap = new Bitmap(width, height);

                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                        graphics.SmoothingMode = SmoothingMode.HighSpeed;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                        graphics.CompositingQuality = CompositingQuality.HighSpeed;

                        graphics.Clear(grey800Color);

                        // Margins are 32 px left, 12 px right and top, and 24 px bottom. In a 300
                        // px wide box the vertical grid lines fall every 25.6 px from x = 32.
                        for (int i = 0; i < 11; i++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, 32 + (width - 32 - 12) * i / 10.0f, height - 24, 32 + (width - 32 - 12) * i / 10.0f, 12);
                            graphics.DrawString(string.Format("{0:F1}", i / 10.0f), MSS675RFont, grey300Alpha128Brush, 32 + (width - 32 - 12) * i / 10.0f, height - 24 + 12, centerCenterAlignmentStringFormat);
                        }
                        for (int i = 0; i < 3; i++)
                        {
                            graphics.DrawLine(pbGrey300Alpha192Pen1, 32, height - 24 - (height - 24 - 12) * i / 2.0f, width - 12, height - 24 - (height - 24 - 12) * i / 2.0f);
                            graphics.DrawString(string.Format("{0:F1}", i / 2.0f), MSS675RFont, grey300Alpha128Brush, 24, height - 24 - (height - 24 - 12) * i / 2.0f, rightCenterAlignmentStringFormat);
                        }

                        graphics.DrawLine(pbGrey300Pen1, 32, height - 24, 32, 12);
                        graphics.DrawLine(pbGrey300Pen1, 32, height - 24, width - 12, height - 24);

                        graphics.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, 31, 12);
                        graphics.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, width - 12, height - 24 + 1);

                        // PRESET GRAPH
                        for (int i = 0; i < focusDistanceCalibrationGraphPointArray.Length; i++)
                        {
                            // Y drives the horizontal position and X the vertical one, which grows
                            // upward from height - 24. The 4 px dot and the 8 px ring are centered
                            // by subtracting half their size.
                            graphics.DrawEllipse(pbOrange600Pen4, 32 + (width - 32 - 12) * focusDistanceCalibrationGraphPointArray[i].Y - 2, height - 24 - (height - 24 - 12) * focusDistanceCalibrationGraphPointArray[i].X - 2, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * focusDistanceCalibrationGraphPointArray[i].Y - 4, height - 24 - (height - 24 - 12) * focusDistanceCalibrationGraphPointArray[i].X - 4, 8, 8);
                        }

                        for (int i = 0; i < cameraCalibration.CalibrationData.FocusDistance.DataList.Count; i++)
                        {
                            graphics.DrawEllipse(pbGreen600Pen4, 32 + (width - 32 - 12) * (float)cameraCalibration.CalibrationData.FocusDistance.DataList[i].Y - 2, height - 24 - (height - 24 - 12) * (float)cameraCalibration.CalibrationData.FocusDistance.DataList[i].X - 2, 4, 4);
                            graphics.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * (float)cameraCalibration.CalibrationData.FocusDistance.DataList[i].Y - 4, height - 24 - (height - 24 - 12) * (float)cameraCalibration.CalibrationData.FocusDistance.DataList[i].X - 4, 8, 8);
                        }
                    }

                    pbFocusPositionCalibrationData.Image = bitmap;
                }
                catch (Exception ex)
                {
                    txtCalibrationConsole_AppendExceptionMessage(ex);

                }
            }));
        }
    }
}
