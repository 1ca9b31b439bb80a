/*
 * Captures the camera position layout, opens usage charts, and builds and draws the calibration
 * charts. The layout handlers keep three lists filled in parallel, ten entries each, one per
 * layout position, and show the rotations in a grid. A usage chart button presets the chart type
 * and axes, then runs the update handler and switches tabs. The update handler pulls rows and an
 * interpolator from the calibration tables through calibrationChart_GetData. It then splits them
 * into series and stores per-series extents in arrays under calibrationChartListLockObject.
 * calibrationChart_Graph reads those arrays under the same lock on the UI thread and falls back to
 * an empty 0..1 grid before any update.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Calibration charts, their Usage chart buttons, and the camera position layout.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Camera Position Layout

        /// <summary>
        /// Stores the chosen target point and the live tracker pose at the selected layout
        /// position (Ctrl+G), as btnInitialPositionLayoutAdd_Click does: even positions take the
        /// nearest point, odd ones the distant point.
        /// </summary>
        private void btnCameraPositionLayoutAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is stored unless at least one tracking point exists and the two selected
                // points differ. Two equal selections, including both at -1, leave the lists
                // untouched without any message.
                if (cameraCalibration.CalibrationData.TrackingPosition.Count > 0 && cbCameraPositionLayoutNearestPoint.SelectedIndex != cbCameraPositionLayoutDistantPoint.SelectedIndex)
                {
                    if (cbCameraPositionLayoutPosition.SelectedIndex % 2 == 0)
                    {
                        cameraPositionTargetPointList[cbCameraPositionLayoutPosition.SelectedIndex] = cameraCalibration.CalibrationData.TrackingPosition[cbCameraPositionLayoutNearestPoint.SelectedIndex];
                    }
                    else
                    {
                        cameraPositionTargetPointList[cbCameraPositionLayoutPosition.SelectedIndex] = cameraCalibration.CalibrationData.TrackingPosition[cbCameraPositionLayoutDistantPoint.SelectedIndex];
                    }
                    // The pose is the tracking objects' value at the moment of the click. All
                    // three lists are written at the same index, so a target point stays paired
                    // with its pose.
                    cameraPositionTrackerPositionList[cbCameraPositionLayoutPosition.SelectedIndex] = cameraTrackingPositionObject.Value;
                    cameraPositionTrackerRotationList[cbCameraPositionLayoutPosition.SelectedIndex] = cameraTrackingRotationObject.Value;

                    // The grid is rebuilt from the rotation list alone, one row per position. Each
                    // row shows Euler X, Y and Z to four decimals, separated by four spaces.
                    DataGridViewUtilities.Refresh(dgvCameraPositionLayoutData, cameraPositionTrackerRotationList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", QuaternionUtilities.EulerAngles(t).X, QuaternionUtilities.EulerAngles(t).Y, QuaternionUtilities.EulerAngles(t).Z)).ToArray());

                    // The grid has one row per list entry, so the position index also selects the
                    // row just written.
                    dgvCameraPositionLayoutData.Rows[cbCameraPositionLayoutPosition.SelectedIndex].Selected = true;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        private void btnCameraPositionLayoutDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing and refilling with ten defaults keeps each list at exactly ten entries,
                // which the indexed assignments in the Add handler rely on. Identity is used for
                // rotations so their grid rows show Euler angles of 0.
                cameraPositionTargetPointList.Clear();
                cameraPositionTrackerPositionList.Clear();
                cameraPositionTrackerRotationList.Clear();

                for (int i = 0; i < 10; i++)
                {
                    cameraPositionTargetPointList.Add(Vector3.Zero);
                    cameraPositionTrackerPositionList.Add(Vector3.Zero);
                    cameraPositionTrackerRotationList.Add(Quaternion.Identity);
                }

                DataGridViewUtilities.Refresh(dgvCameraPositionLayoutData, cameraPositionTrackerRotationList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", QuaternionUtilities.EulerAngles(t).X, QuaternionUtilities.EulerAngles(t).Y, QuaternionUtilities.EulerAngles(t).Z)).ToArray());

                dgvCameraPositionLayoutData.Rows[0].Selected = true;

                // The guard is needed because setting SelectedIndex to 0 on an empty combo box
                // throws ArgumentOutOfRangeException.
                if (cbCameraPositionLayoutPosition.Items.Count > 0)
                {
                    cbCameraPositionLayoutPosition.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion

        #region Usage Charts

        private void btnCameraPositionUsageChart_Click(object sender, EventArgs e)
        {
            // Each button opens the first chart of its table: 26 camera position X, 33 camera
            // alignment position X, and 40, 41 and 42 for the single-value tables. The table's
            // UsageMode then picks the axes.
            btnCalibrationCharts_Show(26, cameraCalibration.CalibrationData.CameraPosition.UsageMode);
        }

        private void btnCameraAlignmentUsageChart_Click(object sender, EventArgs e)
        {
            btnCalibrationCharts_Show(33, cameraCalibration.CalibrationData.CameraAlignmentPosition.UsageMode);
        }

        private void btnCameraAdjustmentUsageChart_Click(object sender, EventArgs e)
        {
            btnCalibrationCharts_Show(40, cameraCalibration.CalibrationData.CameraAdjustmentPosition.UsageMode);
        }

        private void btnFocusPositionUsageChart_Click(object sender, EventArgs e)
        {
            btnCalibrationCharts_Show(41, cameraCalibration.CalibrationData.FocusDistance.UsageMode);
        }

        private void btnFocusAdjustmentUsageChart_Click(object sender, EventArgs e)
        {
            btnCalibrationCharts_Show(42, cameraCalibration.CalibrationData.FocusAdjustmentDistance.UsageMode);
        }

        /// <summary>
        /// Opens a chart as the Interpolation chart buttons do (axes 4, zoom and focus); a table
        /// used along zoom only or focus only is drawn along that axis (axes 0 or 1).
        /// </summary>
        private void btnCalibrationCharts_Show(int chartType, BiaxialDataUsageMode usageMode)
        {
            cbCalibrationChartsType.SelectedIndex = chartType;
            // For example, UsageMode X gives axes 0 and UsageMode Y gives axes 1. Any other mode
            // gives 4, one curve per focus value found in the rows.
            cbCalibrationChartsAxes.SelectedIndex = usageMode == BiaxialDataUsageMode.X ? 0 : usageMode == BiaxialDataUsageMode.Y ? 1 : 4;

            // Updating before the tab switch means the chart is already drawn when its tab opens.
            // The update handler does not read its sender or event arguments, so null is fine.
            btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            btnCalibrationChartsTab_Click(null, EventArgs.Empty);
        }

        #endregion

        #region Calibration Charts

        /// <summary>
        /// Chart types (cbCalibrationChartsType), the indices the Interpolation chart buttons
        /// select: 0 tracking points, 1 space points (X across, Z up); 2-9 lens distortion, 10-17
        /// lens alignment, 18-25 lens adjustment (Fx, Cx, Cy, K1, K2, K3, P1, P2); 26-32 camera
        /// position, 33-39 camera alignment (position X Y Z, rotation X Y Z, HFOV); 40 camera
        /// adjustment HFOV; 41 focus distance; 42 focus adjustment distance.
        /// Axes (cbCalibrationChartsAxes) for the tables: 0 along zoom at the live focus, 1 along
        /// focus at the live zoom, 2 along zoom at focus 0, 0.25 ... 1, 3 along focus at zoom 0,
        /// 0.25 ... 1, 4 along zoom at each focus of the table rows. The rows lying on a curve are
        /// drawn as points.
        /// </summary>
        private void btnCalibrationChartsUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                calibrationChartType = cbCalibrationChartsType.SelectedIndex;
                calibrationChartAxes = cbCalibrationChartsAxes.SelectedIndex;

                calibrationChart_GetData(calibrationChartType, out List<Vector3> dataList, out Func<float, float, float> interpolate);

                // The horizontal axis is zoom, the row X, for point charts and for axes 0, 2 and
                // 4. For axes 1 and 3 it is focus, the row Y. Point charts store their own X in
                // the zoom slot, so they count as zoom-axis.
                bool isZoomAxis = calibrationChartType < 2 || (calibrationChartAxes != 1 && calibrationChartAxes != 3);

                List<float> seriesList;

                // Each series value is the fixed coordinate on the other axis. A point chart has a
                // single series 0, which matches the Y of 0 that GetData gives every point.
                if (calibrationChartType < 2)
                {
                    seriesList = new List<float> { 0.0f };
                }
                else if (calibrationChartAxes < 2)
                {
                    // For example, axes 0 reads the live focus encoder and axes 1 the live zoom
                    // encoder, rounded through zoomFocusRound before curves are matched against
                    // table rows.
                    seriesList = new List<float> { zoomFocusRound(isZoomAxis ? focusEncoderNumericObject.Value : zoomEncoderNumericObject.Value) };
                }
                else if (calibrationChartAxes < 4)
                {
                    seriesList = new List<float> { 0.0f, 0.25f, 0.5f, 0.75f, 1.0f };
                }
                else
                {
                    // Axes 4 makes one series per distinct focus value in the rows, in ascending
                    // order. An empty table yields no series, so the arrays below get length 0 and
                    // Graph draws its default grid.
                    seriesList = dataList.Select(t => t.Y).Distinct().OrderBy(t => t).ToList();
                }

                // All ten arrays are replaced together under the lock, so Graph, which reads them
                // under the same lock, never sees arrays of different lengths.
                lock (calibrationChartListLockObject)
                {
                    int seriesCount = seriesList.Count;

                    xCalibrationChartDataListArray = new List<float>[seriesCount];
                    yCalibrationChartDataListArray = new List<float>[seriesCount];
                    xCalibrationChartInterpolateListArray = new List<float>[seriesCount];
                    yCalibrationChartInterpolateListArray = new List<float>[seriesCount];
                    xCalibrationChartMinimumArray = new float[seriesCount];
                    xCalibrationChartMaximumArray = new float[seriesCount];
                    xCalibrationChartRangeArray = new float[seriesCount];
                    yCalibrationChartMinimumArray = new float[seriesCount];
                    yCalibrationChartMaximumArray = new float[seriesCount];
                    yCalibrationChartRangeArray = new float[seriesCount];

                    for (int i = 0; i < seriesCount; i++)
                    {
                        float series = seriesList[i];

                        // Table rows within the duplicate distance of the curve are drawn on it.
                        List<Vector3> seriesDataList = dataList.Where(t => Math.Abs((isZoomAxis ? t.Y : t.X) - series) < zoomFocusProximateDelta && !float.IsNaN(t.Z) && !float.IsInfinity(t.Z)).ToList();

                        // Each row gives its coordinate along the horizontal axis and its value.
                        // For example, with axes 1 a row (0.3, 0.6, v) on the curve at zoom 0.3 is
                        // plotted at x 0.6.
                        xCalibrationChartDataListArray[i] = seriesDataList.Select(t => isZoomAxis ? t.X : t.Y).ToList();
                        yCalibrationChartDataListArray[i] = seriesDataList.Select(t => t.Z).ToList();

                        // The curve is sampled at 101 points, 0.00 to 1.00 in steps of 0.01, along
                        // the horizontal axis, with the series held fixed on the other axis.
                        // Samples giving NaN or infinity are dropped, so the drawn line joins
                        // across any gap. Point charts have no interpolator and therefore no line.
                        List<PointF> interpolateList = interpolate == null ? new List<PointF>() : Enumerable.Range(0, 101)
                            .Select(t => new PointF(t / 100.0f, isZoomAxis ? interpolate(t / 100.0f, series) : interpolate(series, t / 100.0f)))
                            .Where(t => !float.IsNaN(t.Y) && !float.IsInfinity(t.Y)).ToList();

                        xCalibrationChartInterpolateListArray[i] = interpolateList.Select(t => t.X).ToList();
                        yCalibrationChartInterpolateListArray[i] = interpolateList.Select(t => t.Y).ToList();

                        // Tables span zoom and focus 0..1; the point charts their own extent.
                        List<float> xValueList = xCalibrationChartDataListArray[i].Concat(xCalibrationChartInterpolateListArray[i]).Concat(calibrationChartType < 2 ? new float[0] : new float[] { 0.0f, 1.0f }).ToList();
                        List<float> yValueList = yCalibrationChartDataListArray[i].Concat(yCalibrationChartInterpolateListArray[i]).ToList();

                        // Empty lists fall back to 0..1, so Min and Max, which throw on an empty
                        // sequence, are never called on them.
                        xCalibrationChartMinimumArray[i] = xValueList.Count > 0 ? xValueList.Min() : 0.0f;
                        xCalibrationChartMaximumArray[i] = xValueList.Count > 0 ? xValueList.Max() : 1.0f;
                        xCalibrationChartRangeArray[i] = xCalibrationChartMaximumArray[i] - xCalibrationChartMinimumArray[i];
                        yCalibrationChartMinimumArray[i] = yValueList.Count > 0 ? yValueList.Min() : 0.0f;
                        yCalibrationChartMaximumArray[i] = yValueList.Count > 0 ? yValueList.Max() : 1.0f;
                        yCalibrationChartRangeArray[i] = yCalibrationChartMaximumArray[i] - yCalibrationChartMinimumArray[i];
                    }
                }

                // The lock is already released here. Graph takes it again on the UI thread through
                // Invoke. If this ran off the UI thread still holding the lock, each thread would
                // wait on the other.
                calibrationChart_Graph();

                txtCalibrationConsole_AppendText(string.Format("Calibration chart: {0}    {1}", cbCalibrationChartsType.SelectedItem, cbCalibrationChartsAxes.SelectedItem));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The rows of the chart type's table as (zoom, focus, value) and its interpolation at
        /// (zoom, focus), null for an empty table; the points of the point charts as (X, 0, Z).
        /// </summary>
        private void calibrationChart_GetData(int chartType, out List<Vector3> dataList, out Func<float, float, float> interpolate)
        {
            CalibrationData data = cameraCalibration.CalibrationData;

            if (chartType < 2)
            {
                // Point charts place every point at Y 0, so all points fall in the single series
                // 0, with the point's X across and its Z as the value.
                dataList = (chartType == 0 ? data.TrackingPosition : data.SpacePosition).Select(t => new Vector3(t.X, 0.0f, t.Z)).ToList();
                interpolate = null;
            }
            else if (chartType < 26)
            {
                // For example, chart 12 gives table (12-2)/8 = 1, the lens alignment table, and
                // component 10 % 8 = 2, which is Cy.
                int component = (chartType - 2) % 8;

                calibrationChart_GetData(new[] { data.LensDistortion, data.LensAlignmentDistortion, data.LensAdjustmentDistortion }[(chartType - 2) / 8], t => new float[] { t.Fx, t.Cx, t.Cy, t.K1, t.K2, t.K3, t.P1, t.P2 }[component], out dataList, out interpolate);
            }
            else if (chartType < 40)
            {
                // For example, chart 37 gives table (37-26)/7 = 1, camera alignment, and component
                // 11 % 7 = 4. That is a rotation component, and 4-3 = 1 selects Euler Y.
                int table = (chartType - 26) / 7;
                int component = (chartType - 26) % 7;

                if (component < 3)
                {
                    calibrationChart_GetData(new[] { data.CameraPosition, data.CameraAlignmentPosition }[table], t => new float[] { t.X, t.Y, t.Z }[component], out dataList, out interpolate);
                }
                else if (component < 6)
                {
                    // The curve interpolates the stored rotations first and converts only the
                    // result to Euler angles, so it is not an interpolation of the angles
                    // themselves.
                    calibrationChart_GetData(new[] { data.CameraRotation, data.CameraAlignmentRotation }[table], t => new float[] { t.EulerAngles().X, t.EulerAngles().Y, t.EulerAngles().Z }[component - 3], out dataList, out interpolate);
                }
                else
                {
                    calibrationChart_GetData(new[] { data.CameraHFOV, data.CameraAlignmentHFOV }[table], t => t, out dataList, out interpolate);
                }
            }
            else
            {
                // Math.Min maps 40 to camera adjustment HFOV and 41 to focus distance. Index 42,
                // or any higher index, maps to focus adjustment distance.
                calibrationChart_GetData(new[] { data.CameraAdjustmentHFOV, data.FocusDistance, data.FocusAdjustmentDistance }[Math.Min(chartType - 40, 2)], t => t, out dataList, out interpolate);
            }
        }

        private static void calibrationChart_GetData<T>(BiaxialDataInterpolation<T> table, Func<T, float> value, out List<Vector3> dataList, out Func<float, float, float> interpolate)
        {
            // Table coordinates are cast to float, with zoom in X and focus in Y, and the chosen
            // component of each row's value goes in Z.
            dataList = table.DataList.Select(t => new Vector3((float)t.X, (float)t.Y, value(t.Value))).ToList();
            // An empty table gets a null interpolator, so the update handler draws no curve
            // instead of calling Interpolate with no rows.
            interpolate = table.DataList.Count > 0 ? (x, y) => value(table.Interpolate(x, y)) : (Func<float, float, float>)null;
        }

        /// <summary>
        /// Draws the chart into pbMainForm22: every curve on one scale, table rows as orange
        /// points.
        /// </summary>
        private void calibrationChart_Graph()
        {
            // Invoke runs the drawing on the UI thread and blocks the caller until it finishes.
            // The try/catch inside keeps any exception on the UI side and reports it to the
            // console.
            this.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    // Both sizes are clamped to at least 1, because Bitmap throws on a zero width
                    // or height.
                    int w = Math.Max(pbMainForm22.Width, 1);
                    int h = Math.Max(pbMainForm22.Height, 1);
                    float gw = w - calibrationChartLeftIndent - calibrationChartRightIndent;
                    float gh = h - calibrationChartBottomIndent - calibrationChartTopIndent;
                    Bitmap bitmap = new Bitmap(w, h);

                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        graphics.Clear(grey800Color);

                        lock (calibrationChartListLockObject)
                        {
                            // A null array means no update has run yet, so the chart draws only an
                            // empty 0..1 grid.
                            int seriesCount = yCalibrationChartMinimumArray == null ? 0 : yCalibrationChartMinimumArray.Length;
                            // Every series shares the smallest minimum and largest maximum. For
                            // example, series spanning 0.2..0.5 and 0.4..0.9 are plotted on
                            // 0.2..0.9.
                            float xMinimum = seriesCount > 0 ? xCalibrationChartMinimumArray.Min() : 0.0f;
                            float xMaximum = seriesCount > 0 ? xCalibrationChartMaximumArray.Max() : 1.0f;
                            float yMinimum = seriesCount > 0 ? yCalibrationChartMinimumArray.Min() : 0.0f;
                            float yMaximum = seriesCount > 0 ? yCalibrationChartMaximumArray.Max() : 1.0f;
                            // When all values are equal the range falls back to 1, so the pixel
                            // mappings below never divide by zero.
                            float xRange = xMaximum - xMinimum != 0.0f ? xMaximum - xMinimum : 1.0f;
                            float yRange = yMaximum - yMinimum != 0.0f ? yMaximum - yMinimum : 1.0f;

                            // x grows rightwards from the left indent, and y is flipped so larger
                            // values sit higher. Example: with h 300, top and bottom indents 30
                            // (gh 240), yMinimum 0 and yRange 2, the value 1 maps to 300-30-120 =
                            // 150.
                            Func<float, float> xPixel = x => calibrationChartLeftIndent + gw * (x - xMinimum) / xRange;
                            Func<float, float> yPixel = y => h - calibrationChartBottomIndent - gh * (y - yMinimum) / yRange;

                            // Eleven vertical lines mark tenths of the x range. Each is labelled
                            // with two decimals, 12 pixels below the axis.
                            for (int i = 0; i < 11; i++)
                            {
                                graphics.DrawLine(pbGrey300Alpha192Pen1, xPixel(xMinimum + xRange * i / 10.0f), h - calibrationChartBottomIndent, xPixel(xMinimum + xRange * i / 10.0f), calibrationChartTopIndent);
                                graphics.DrawString(string.Format("{0:F2}", xMinimum + xRange * i / 10.0f), MSS675RFont, grey300Alpha128Brush, xPixel(xMinimum + xRange * i / 10.0f), h - calibrationChartBottomIndent + 12, centerCenterAlignmentStringFormat);
                            }
                            // Five horizontal lines mark quarters of the y range. Their
                            // four-decimal labels are right-aligned 8 pixels left of the axis.
                            for (int i = 0; i < 5; i++)
                            {
                                graphics.DrawLine(pbGrey300Alpha192Pen1, calibrationChartLeftIndent, yPixel(yMinimum + yRange * i / 4.0f), w - calibrationChartRightIndent, yPixel(yMinimum + yRange * i / 4.0f));
                                graphics.DrawString(string.Format("{0:F4}", yMinimum + yRange * i / 4.0f), MSS675RFont, grey300Alpha128Brush, calibrationChartLeftIndent - 8, yPixel(yMinimum + yRange * i / 4.0f), rightCenterAlignmentStringFormat);
                            }

                            graphics.DrawLine(pbGrey300Pen1, calibrationChartLeftIndent, h - calibrationChartBottomIndent, calibrationChartLeftIndent, calibrationChartTopIndent);
                            graphics.DrawLine(pbGrey300Pen1, calibrationChartLeftIndent, h - calibrationChartBottomIndent, w - calibrationChartRightIndent, h - calibrationChartBottomIndent);

                            // Colours repeat after four series, so through i % 4 the fifth curve
                            // is green again.
                            Pen[] seriesPenArray = new Pen[] { green600Pen2, blue600Pen2, red600Pen2, grey300Pen2 };

                            for (int i = 0; i < seriesCount; i++)
                            {
                                // The x and y interpolation lists pair by index because both were
                                // taken from the same sampled list.
                                PointF[] linePointArray = xCalibrationChartInterpolateListArray[i].Select((t, j) => new PointF(xPixel(t), yPixel(yCalibrationChartInterpolateListArray[i][j]))).ToArray();

                                // DrawLines needs at least two points, so a curve with fewer is
                                // skipped.
                                if (linePointArray.Length > 1)
                                {
                                    graphics.DrawLines(seriesPenArray[i % seriesPenArray.Length], linePointArray);
                                }

                                for (int j = 0; j < xCalibrationChartDataListArray[i].Count; j++)
                                {
                                    // Each table row becomes a 4-pixel circle centred on its
                                    // point. Drawing it after its curve keeps it on top.
                                    graphics.DrawEllipse(pbOrange600Pen4, xPixel(xCalibrationChartDataListArray[i][j]) - 2, yPixel(yCalibrationChartDataListArray[i][j]) - 2, 4, 4);
                                }
                            }
                        }
                    }

                    pbMainForm22.Image = bitmap;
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
