/*
 * Drives the camera alignment calibration tab of the main form. Button handlers read colour, HSV
 * spread and search-area settings from text boxes. They clamp each value and copy it into three
 * matching sets of lens, camera and environment alignment fields, text boxes and config entries,
 * so the three tabs always share one setting. Other handlers add samples keyed by the current zoom
 * and focus encoder values to three parallel CameraAlignment tables (position, rotation, HFOV),
 * either measured or derived from the existing samples. After each change they call Update on all
 * three tables and redraw the data grid and graph from the HFOV table. A separate routine renders
 * a normalized scatter plot of calibration points into a picture box on the UI thread.
 */
namespace Garnoria.Forms.PrizmApplication
{
    #region Using

    using System;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Timers;
    using System.Windows.Forms;

    using Garnoria;
    using Garnoria.Net.XML;
    using Garnoria.Utilities;

    using static System.Math;

    using Vector3 = System.Numerics.Vector3;
    using Quaternion = System.Numerics.Quaternion;

    #endregion

    public partial class MainForm : Form
    {
        #region Calibration Data Methods

        /// <summary>
        /// Renders a scatter plot into pbInitialPositionCalibrationData, with both axes running
        /// from 0 to 1. Orange markers show initialPositionCalibrationGraphPointArray and green
        /// markers show the CameraRepositionHFOV samples, so every point is expected to hold
        /// normalized X and Y values.
        /// </summary>
        private void dgvInitialPositionCalibrationData_Graph()
        {
            // Invoke runs the drawing on the control's UI thread and blocks the caller until it
            // finishes, so this method can be called from a worker thread as well as from a
            // handler.
            Invoke((Delegate)(new MethodInvoker(() =>
            {
                //begins:dgvInitialPositionCalibrationData_Graph
                try
                {
                    // The bitmap is sized to the picture box's current client size, so a resize
                    // only takes effect on the next redraw. The plot area leaves a 32 px left
                    // margin for the Y labels, 12 px on the right and top, and 24 px at the bottom
                    // for the X labels.
                    int width = pbInitialPositionCalibrationData.Width;
                    int height = pbInitialPositionCalibrationData.Height;

                    //create bitmap with exact size
                    Bitmap bmp = new Bitmap(width, height);
                    // Graphics is disposed by the using block. The bitmap itself outlives it
                    // because it is handed to the picture box afterwards.
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // Every quality setting is switched to its fastest mode, because the plot
                        // is made only of axis-aligned lines and small circles.
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                        g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

                        //clear
                        g.Clear(grey800Color);

                        // Eleven vertical grid lines mark X from 0.0 to 1.0 in steps of 0.1. For a
                        // 344 px wide box the plot spans 344 - 32 - 12 = 300 px, so x = 5 lands at
                        // 32 + 300 * 5 / 10 = 182.
                        for (Int32 x = 0; x < 11; x++)
                        {
                            // The 10.0f divisor forces float division, so the line positions are
                            // not truncated to whole pixels by integer arithmetic.
                            g.DrawLine(pbGrey300Alpha192Pen1, 32 + (width - 32 - 12) * x / 10.0f, height - 24, 32 + (width - 32 - 12) * x / 10.0f, 12);
                            g.DrawString(String.Format("{0:F1}", x / 10.0f), MSS675RFont, grey300Alpha128Brush, 32 + (width - 32 - 12) * x / 10.0f, height - 24 + 12, centerCenterAlignmentStringFormat);
                        }

                        // Three horizontal grid lines mark Y at 0.0, 0.5 and 1.0. Y is measured
                        // upward from the bottom edge at height - 24, so y = 2 lands on the top
                        // margin at 12.
                        for (Int32 y = 0; y < 3; y++)
                        {
                            g.DrawLine(pbGrey300Alpha192Pen1, 32, height - 24 - (height - 24 - 12) * y / 2.0f, width - 12, height - 24 - (height - 24 - 12) * y / 2.0f);
                            g.DrawString(String.Format("{0:F1}", y / 2.0f), MSS675RFont, grey300Alpha128Brush, 24, height - 24 - (height - 24 - 12) * y / 2.0f, rightCenterAlignmentStringFormat);
                        }

                        // The axis lines are drawn last among the grid so they sit over the
                        // fainter grid lines.
                        g.DrawLine(pbGrey300Pen1, 32, height - 24, 32, 12);
                        g.DrawLine(pbGrey300Pen1, 32, height - 24, width - 12, height - 24);

                        // Repeating both axes one pixel to the left and one pixel lower gives them
                        // a 2 px thickness with a 1 px pen.
                        g.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, 31, 12);
                        g.DrawLine(pbGrey300Pen1, 31, height - 24 + 1, width - 12, height - 24 + 1);

                        // Each point maps to the plot as 32 + plotWidth * X and height - 24 -
                        // plotHeight * Y. A value outside 0..1 is drawn outside the framed area
                        // rather than being clipped or rejected.
                        for (Int32 i = 0; i < initialPositionCalibrationGraphPointArray.Length; i++)
                        {
                            // Each marker is a 4 px circle drawn with a 4 px orange pen, which
                            // reads as a solid dot. The -2 and -4 offsets centre the 4 px dot and
                            // the 8 px grey ring on the point.
                            g.DrawEllipse(pbOrange600Pen4, 32 + (width - 32 - 12) * initialPositionCalibrationGraphPointArray[i].X - 2, height - 24 - (height - 24 - 12) * initialPositionCalibrationGraphPointArray[i].Y - 2, 4, 4);
                            g.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * initialPositionCalibrationGraphPointArray[i].X - 4, height - 24 - (height - 24 - 12) * initialPositionCalibrationGraphPointArray[i].Y - 4, 8, 8);

                        }

                        // The green markers are read straight from the live CameraRepositionHFOV
                        // data list. Because this runs on the UI thread, it sees the list as it is
                        // when the delegate executes.
                        for (Int32 i = 0; i < cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Count; i++)
                        {
                            // X and Y are cast to Single so the GDI+ float overloads are used. The
                            // same mapping as for the orange points applies.
                            g.DrawEllipse(pbGreen600Pen4, 32 + (width - 32 - 12) * (Single)cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList[i].X - 2, height - 24 - (height - 24 - 12) * (Single)cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList[i].Y - 2, 4, 4);
                            g.DrawEllipse(pbGrey300Pen1, 32 + (width - 32 - 12) * (Single)cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList[i].X - 4, height - 24 - (height - 24 - 12) * (Single)cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList[i].Y - 4, 8, 8);

                        }
                    }

                    //push to picture box
                    pbInitialPositionCalibrationData.Image = bmp;
                }
                catch (Exception ex)
                {
                    // A drawing failure leaves the previous image in place and is reported on the
                    // calibration console instead of being thrown to the caller.
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                }
                //ends:dgvInitialPositionCalibrationData_Graph
            })));
        }
        #endregion


        #region Camera Alignment Calibration Tab Event Handling

        /// <summary>
        /// Samples the colour at the centre of the last video frame and makes it the search colour
        /// for lens, camera and environment alignment at once.
        /// </summary>
        private void btnCameraAlignmentRGBColorPick_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentRGBColorPick_Click
            try
            {
                // The pick is ignored while the data stream is active, so the click does nothing
                // and writes no log line in that state.
                if (!isDataStreamActive)
                {
                    // The components come from a Color, so they are already in 0..255 and need no
                    // clamping, unlike the manual update handler.
                    Int32 colorR = videoCaptureBitmapCenterPixelColor.R;
                    Int32 colorG = videoCaptureBitmapCenterPixelColor.G;
                    Int32 colorB = videoCaptureBitmapCenterPixelColor.B;

                    // Each alignment section gets the same three steps: show the value in its text
                    // boxes, set its search colour field, and store R, G and B under its own
                    // config path.
                    txtLensAlignmentRGBColorManualR.Text = colorR.ToString();
                    txtLensAlignmentRGBColorManualG.Text = colorG.ToString();
                    txtLensAlignmentRGBColorManualB.Text = colorB.ToString();
                    lensAlignmentSearchColor = Color.FromArgb(colorR, colorG, colorB);
                    appConfig.SetValue(colorR, "Calibration", "LensAlignment", "SearchColor", "R");
                    appConfig.SetValue(colorG, "Calibration", "LensAlignment", "SearchColor", "G");
                    appConfig.SetValue(colorB, "Calibration", "LensAlignment", "SearchColor", "B");
                    // Save is called once per section, so the config is written three times per
                    // click. If a later section throws, the earlier ones are already persisted.
                    appConfig.Save();

                    // This is the camera alignment copy of the same colour, stored under
                    // Calibration/CameraAlignment/SearchColor.
                    txtCameraAlignmentRGBColorManualR.Text = colorR.ToString();
                    txtCameraAlignmentRGBColorManualG.Text = colorG.ToString();
                    txtCameraAlignmentRGBColorManualB.Text = colorB.ToString();
                    cameraAlignmentSearchColor = Color.FromArgb(colorR, colorG, colorB);
                    appConfig.SetValue(colorR, "Calibration", "CameraAlignment", "SearchColor", "R");
                    appConfig.SetValue(colorG, "Calibration", "CameraAlignment", "SearchColor", "G");
                    appConfig.SetValue(colorB, "Calibration", "CameraAlignment", "SearchColor", "B");
                    appConfig.Save();

                    // This is the environment alignment copy, which completes the rule that all
                    // three search colours are always equal after this handler.
                    txtEnvironmentAlignmentRGBColorManualR.Text = colorR.ToString();
                    txtEnvironmentAlignmentRGBColorManualG.Text = colorG.ToString();
                    txtEnvironmentAlignmentRGBColorManualB.Text = colorB.ToString();
                    environmentAlignmentSearchColor = Color.FromArgb(colorR, colorG, colorB);
                    appConfig.SetValue(colorR, "Calibration", "EnvironmentAlignment", "SearchColor", "R");
                    appConfig.SetValue(colorG, "Calibration", "EnvironmentAlignment", "SearchColor", "G");
                    appConfig.SetValue(colorB, "Calibration", "EnvironmentAlignment", "SearchColor", "B");
                    appConfig.Save();

                    // Only the camera alignment values are logged, since the three copies are
                    // identical at this point.
                    txtCalibrationConsole_AppendText(
                        $"Camera alignment RGB color: {cameraAlignmentSearchColor.R}    {cameraAlignmentSearchColor.G}    {cameraAlignmentSearchColor.B}"
                        );
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentRGBColorPick_Click
        }

        /// <summary>
        /// Applies the R, G and B values typed on the camera alignment tab to all three alignment
        /// sections. Unlike the pick handler, this one runs even while the data stream is active.
        /// </summary>
        private void btnCameraAlignmentRGBColorUpdate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentRGBColorUpdate_Click
            try
            {
                // Text that does not parse as an integer becomes 0, so an empty or mistyped box
                // silently turns that channel off instead of raising an error.
                if (!Int32.TryParse(txtCameraAlignmentRGBColorManualR.Text, out Int32 colorR))
                {
                    colorR = 0;
                }

                if (!Int32.TryParse(txtCameraAlignmentRGBColorManualG.Text, out Int32 colorG))
                {
                    colorG = 0;
                }

                if (!Int32.TryParse(txtCameraAlignmentRGBColorManualB.Text, out Int32 colorB))
                {
                    colorB = 0;
                }

                // Clamping is needed because Color.FromArgb throws for components outside 0..255.
                // For example "300" becomes 255 and "-5" becomes 0.
                colorR = Min(Max(colorR, 0), 255);
                colorG = Min(Max(colorG, 0), 255);
                colorB = Min(Max(colorB, 0), 255);

                // The clamped values are written back to every text box, so the camera tab's own
                // boxes also show the corrected numbers after the click.
                txtLensAlignmentRGBColorManualR.Text = colorR.ToString();
                txtLensAlignmentRGBColorManualG.Text = colorG.ToString();
                txtLensAlignmentRGBColorManualB.Text = colorB.ToString();
                lensAlignmentSearchColor = Color.FromArgb(colorR, colorG, colorB);
                appConfig.SetValue(colorR, "Calibration", "LensAlignment", "SearchColor", "R");
                appConfig.SetValue(colorG, "Calibration", "LensAlignment", "SearchColor", "G");
                appConfig.SetValue(colorB, "Calibration", "LensAlignment", "SearchColor", "B");
                appConfig.Save();

                txtCameraAlignmentRGBColorManualR.Text = colorR.ToString();
                txtCameraAlignmentRGBColorManualG.Text = colorG.ToString();
                txtCameraAlignmentRGBColorManualB.Text = colorB.ToString();
                cameraAlignmentSearchColor = Color.FromArgb(colorR, colorG, colorB);
                appConfig.SetValue(colorR, "Calibration", "CameraAlignment", "SearchColor", "R");
                appConfig.SetValue(colorG, "Calibration", "CameraAlignment", "SearchColor", "G");
                appConfig.SetValue(colorB, "Calibration", "CameraAlignment", "SearchColor", "B");
                appConfig.Save();

                txtEnvironmentAlignmentRGBColorManualR.Text = colorR.ToString();
                txtEnvironmentAlignmentRGBColorManualG.Text = colorG.ToString();
                txtEnvironmentAlignmentRGBColorManualB.Text = colorB.ToString();
                environmentAlignmentSearchColor = Color.FromArgb(colorR, colorG, colorB);
                appConfig.SetValue(colorR, "Calibration", "EnvironmentAlignment", "SearchColor", "R");
                appConfig.SetValue(colorG, "Calibration", "EnvironmentAlignment", "SearchColor", "G");
                appConfig.SetValue(colorB, "Calibration", "EnvironmentAlignment", "SearchColor", "B");
                appConfig.Save();

                txtCalibrationConsole_AppendText(
                    $"Camera alignment RGB color: {cameraAlignmentSearchColor.R}    {cameraAlignmentSearchColor.G}    {cameraAlignmentSearchColor.B}"
                    );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentRGBColorUpdate_Click
        }

        /// <summary>
        /// Applies the H, S and V spread typed on the camera alignment tab to the lens, camera and
        /// environment alignment settings, the same way as the RGB update.
        /// </summary>
        private void btnCameraAlignmentHSVSpreadUpdate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentHSVSpreadUpdate_Click
            try
            {
                // Parsing goes through StringUtilities.TryParseFloat, and any value it rejects
                // falls back to 0 for that component.
                if (!StringUtilities.TryParseFloat(txtCameraAlignmentHSVSpreadManualH.Text, out Single colorHue))
                {
                    colorHue = 0;
                }

                if (!StringUtilities.TryParseFloat(txtCameraAlignmentHSVSpreadManualS.Text, out Single colorSaturation))
                {
                    colorSaturation = 0;
                }

                if (!StringUtilities.TryParseFloat(txtCameraAlignmentHSVSpreadManualV.Text, out Single colorValue))
                {
                    colorValue = 0;
                }

                // Hue is limited to 0..180 while saturation and value are limited to 0..1. An
                // entry of 200 for H becomes 180, and 1.5 for S becomes 1.
                colorHue = Min(Max(colorHue, 0), 180);
                colorSaturation = Min(Max(colorSaturation, 0), 1);
                colorValue = Min(Max(colorValue, 0), 1);

                // Rounding happens before anything is stored, so the fields, the text boxes
                // (formatted with ToFloatString) and the config all receive the same rounded
                // number.
                colorHue = colorHue.Round(6);
                colorSaturation = colorSaturation.Round(6);
                colorValue = colorValue.Round(6);

                // Lens, camera and environment each take the three spread fields, their text boxes
                // and config keys under their own SpreadColor section, with a Save after each
                // section.
                lensAlignmentSpreadColorHue = colorHue;
                lensAlignmentSpreadColorSaturation = colorSaturation;
                lensAlignmentSpreadColorValue = colorValue;
                txtLensAlignmentHSVSpreadManualH.Text = colorHue.ToFloatString();
                txtLensAlignmentHSVSpreadManualS.Text = colorSaturation.ToFloatString();
                txtLensAlignmentHSVSpreadManualV.Text = colorValue.ToFloatString();
                appConfig.SetValue(colorHue, "Calibration", "LensAlignment", "SpreadColor", "H");
                appConfig.SetValue(colorSaturation, "Calibration", "LensAlignment", "SpreadColor", "S");
                appConfig.SetValue(colorValue, "Calibration", "LensAlignment", "SpreadColor", "V");
                appConfig.Save();

                cameraAlignmentSpreadColorHue = colorHue;
                cameraAlignmentSpreadColorSaturation = colorSaturation;
                cameraAlignmentSpreadColorValue = colorValue;
                txtCameraAlignmentHSVSpreadManualH.Text = colorHue.ToFloatString();
                txtCameraAlignmentHSVSpreadManualS.Text = colorSaturation.ToFloatString();
                txtCameraAlignmentHSVSpreadManualV.Text = colorValue.ToFloatString();
                appConfig.SetValue(colorHue, "Calibration", "CameraAlignment", "SpreadColor", "H");
                appConfig.SetValue(colorSaturation, "Calibration", "CameraAlignment", "SpreadColor", "S");
                appConfig.SetValue(colorValue, "Calibration", "CameraAlignment", "SpreadColor", "V");
                appConfig.Save();

                environmentAlignmentSpreadColorHue = colorHue;
                environmentAlignmentSpreadColorSaturation = colorSaturation;
                environmentAlignmentSpreadColorValue = colorValue;
                txtEnvironmentAlignmentHSVSpreadManualH.Text = colorHue.ToFloatString();
                txtEnvironmentAlignmentHSVSpreadManualS.Text = colorSaturation.ToFloatString();
                txtEnvironmentAlignmentHSVSpreadManualV.Text = colorValue.ToFloatString();
                appConfig.SetValue(colorHue, "Calibration", "EnvironmentAlignment", "SpreadColor", "H");
                appConfig.SetValue(colorSaturation, "Calibration", "EnvironmentAlignment", "SpreadColor", "S");
                appConfig.SetValue(colorValue, "Calibration", "EnvironmentAlignment", "SpreadColor", "V");
                appConfig.Save();

                txtCalibrationConsole_AppendText(
                    $"Camera alignment HSV spread: {cameraAlignmentSpreadColorHue}    {cameraAlignmentSpreadColorSaturation}    {cameraAlignmentSpreadColorValue}"
                    );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentHSVSpreadUpdate_Click
        }

        /// <summary>
        /// Sets the search area frame width and square width, both as fractions from 0 to 1, for
        /// all three alignment sections.
        /// </summary>
        private void btnCameraAlignmentSearchAreaUpdate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentSearchAreaUpdate_Click
            try
            {
                // An unparsable entry becomes 0. A square width of 0 later makes the Add handler
                // ignore clicks, because it requires the square width to be above 0.
                if (!StringUtilities.TryParseFloat(txtCameraAlignmentSearchAreaFrameWidth.Text, out Single searchAreaFrameWidth))
                {
                    searchAreaFrameWidth = 0;
                }

                if (!StringUtilities.TryParseFloat(txtCameraAlignmentSearchAreaWidth.Text, out Single searchAreaSquareWidth))
                {
                    searchAreaSquareWidth = 0;
                }

                // Both values are clamped to 0..1. A frame width clamped to exactly 1 also blocks
                // the Add handler, which needs a frame width below 1.
                searchAreaFrameWidth = Min(Max(searchAreaFrameWidth, 0), 1);
                searchAreaSquareWidth = Min(Max(searchAreaSquareWidth, 0), 1);

                // The values are rounded before they are copied to fields, text boxes and config,
                // so all stored copies agree.
                searchAreaFrameWidth = searchAreaFrameWidth.Round(6);
                searchAreaSquareWidth = searchAreaSquareWidth.Round(6);

                txtLensAlignmentSearchAreaFrameWidth.Text = searchAreaFrameWidth.ToFloatString();
                txtLensAlignmentSearchAreaWidth.Text = searchAreaSquareWidth.ToFloatString();
                lensAlignmentSearchAreaFrameWidth = searchAreaFrameWidth;
                lensAlignmentSearchAreaSquareWidth = searchAreaSquareWidth;
                appConfig.SetValue(searchAreaFrameWidth, "Calibration", "LensAlignment", "SearchArea", "FrameWidth");
                appConfig.SetValue(searchAreaSquareWidth, "Calibration", "LensAlignment", "SearchArea", "SquareWidth");
                appConfig.Save();

                txtCameraAlignmentSearchAreaFrameWidth.Text = searchAreaFrameWidth.ToFloatString();
                txtCameraAlignmentSearchAreaWidth.Text = searchAreaSquareWidth.ToFloatString();
                cameraAlignmentSearchAreaFrameWidth = searchAreaFrameWidth;
                cameraAlignmentSearchAreaSquareWidth = searchAreaSquareWidth;
                appConfig.SetValue(searchAreaFrameWidth, "Calibration", "CameraAlignment", "SearchArea", "FrameWidth");
                appConfig.SetValue(searchAreaSquareWidth, "Calibration", "CameraAlignment", "SearchArea", "SquareWidth");
                appConfig.Save();

                txtEnvironmentAlignmentSearchAreaFrameWidth.Text = searchAreaFrameWidth.ToFloatString();
                txtEnvironmentAlignmentSearchAreaWidth.Text = searchAreaSquareWidth.ToFloatString();
                environmentAlignmentSearchAreaFrameWidth = searchAreaFrameWidth;
                environmentAlignmentSearchAreaSquareWidth = searchAreaSquareWidth;
                appConfig.SetValue(searchAreaFrameWidth, "Calibration", "EnvironmentAlignment", "SearchArea", "FrameWidth");
                appConfig.SetValue(searchAreaSquareWidth, "Calibration", "EnvironmentAlignment", "SearchArea", "SquareWidth");
                appConfig.Save();

                txtCalibrationConsole_AppendText(
                    $"Camera alignment Search area Frame size: {cameraAlignmentSearchAreaFrameWidth:F4}",
                    $"Camera alignment Search area Square width: {cameraAlignmentSearchAreaSquareWidth:F4}"
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentSearchAreaUpdate_Click
        }

        /// <summary>
        /// Records one camera alignment calibration sample. The current cameraAlignmentPosition,
        /// cameraAlignmentRotation and cameraAlignmentHFOV values are stored under the rounded zoom
        /// and focus encoder readings in the three CameraAlignment tables.
        /// </summary>
        private void btnCameraAlignmentCalibrationAdd_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentCalibrationAdd_Click
            try
            {
                // All four conditions must hold: the stream is stopped, the tracked position count
                // is within the min..max range, the frame width is below 1 and the square width is
                // above 0. Otherwise the click is ignored with no message.
                if (!isDataStreamActive
                    &&
                    (cameraCalibration.CalibrationData.TrackingPosition.Count >= cameraAlignmentSearchPositionMinCount)
                    &&
                    (cameraCalibration.CalibrationData.TrackingPosition.Count <= cameraAlignmentSearchPositionMaxCount)
                    &&
                    (cameraAlignmentSearchAreaFrameWidth < 1 && cameraAlignmentSearchAreaSquareWidth > 0)
                )
                {
                    // The selected calibration mode index is persisted on every accepted Add,
                    // before the sample itself is stored.
                    cameraAlignmentCalibrationMode = cbCameraAlignmentCalibrationMode.SelectedIndex;
                    appConfig.SetValue(cameraAlignmentCalibrationMode, "Calibration", "CameraAlignment", "Calibration", "CalibrationMode");
                    appConfig.Save();

                    // Both encoder values are captured once and reused for all three tables, so
                    // the position, rotation and HFOV entries share exactly the same key.
                    Single cameraAlignmentZoomEncoder = zoomEncoderNumericObject.Value;
                    Single cameraAlignmentFocusEncoder = focusEncoderNumericObject.Value;

                    // The values pass through zoomFocusRound before they are used as keys. The
                    // same rounding is applied by the interpolate and extrapolate handlers, so
                    // their keys are formed the same way.
                    cameraAlignmentZoomEncoder = zoomFocusRound(cameraAlignmentZoomEncoder);
                    cameraAlignmentFocusEncoder = zoomFocusRound(cameraAlignmentFocusEncoder);

                    // The current alignment results are copied into locals, so the stored sample
                    // and the console log report the same values.
                    Vector3 position = cameraAlignmentPosition;
                    Quaternion rotation = cameraAlignmentRotation;
                    Single hFOV = cameraAlignmentHFOV;

                    // Entries are appended to all three lists together, which keeps them the same
                    // length and in step. Nothing here checks for an existing entry at the same
                    // zoom and focus pair, so a repeated click appends another one.
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Add(new BiaxialData<Vector3>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, position));
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList.Add(new BiaxialData<Quaternion>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, rotation));
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Add(new BiaxialData<Single>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, hFOV));
                    // Update is called on each table after its list changes, before the grid and
                    // graph read from the tables.
                    cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                    // The grid is rebuilt from the HFOV list only, one row per sample formatted as
                    // zoom, focus and HFOV to four decimals. Position and rotation are not shown
                    // in the grid.
                    dgvCameraAlignmentCalibrationData.Refresh(
                        cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => $"{t.X:F4}    {t.Y:F4}    {t.Value:F4}").ToArray()
                    );
                    dgvCameraAlignmentCalibrationData_Graph();

                    // The quaternion is converted to Euler angles only for the console message.
                    // The stored sample keeps the quaternion.
                    Vector3 euler = rotation.EulerAngles();

                    // The tab refresh runs after the tables are updated, so it sees the new
                    // sample.
                    btnCameraAlignmentTab_Refresh();
                    txtCalibrationConsole_AppendText(
                        $"Camera alignment HFOV: {hFOV:F4}",
                        $"Camera alignment Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}",
                        $"Camera alignment Rotation: {euler.X:F4}    {euler.Y:F4}    {euler.Z:F4}"
                    );
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentCalibrationAdd_Click
        }

        /// <summary>
        /// Applies the usage mode chosen in the combo box to all three CameraAlignment tables, so
        /// they stay consistent with each other.
        /// </summary>
        private void btnCameraAlignmentUsageUpdate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentUsageUpdate_Click
            try
            {
                // The combo box's SelectedIndex is cast straight to BiaxialDataUsageMode, so the
                // order of its items must match the enum's numeric values.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.UsageMode = (BiaxialDataUsageMode)cbCameraAlignmentUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAlignmentRotation.UsageMode = (BiaxialDataUsageMode)cbCameraAlignmentUsageMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.UsageMode = (BiaxialDataUsageMode)cbCameraAlignmentUsageMode.SelectedIndex;
                // The tables are updated and the grid and graph redrawn, the same way as after
                // adding a sample, so the new mode shows up immediately.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                dgvCameraAlignmentCalibrationData.Refresh(
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => $"{t.X:F4}    {t.Y:F4}    {t.Value:F4}").ToArray()
                );
                dgvCameraAlignmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText(
                    $"Camera alignment Usage mode: {cbCameraAlignmentUsageMode.SelectedItem:F4}"
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentUsageUpdate_Click
        }

        /// <summary>
        /// Applies the chosen interpolation mode to the position, rotation and HFOV tables
        /// together, then updates and redraws them like the usage mode handler.
        /// </summary>
        private void btnCameraAlignmentInterpolationUpdate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentInterpolationUpdate_Click
            try
            {
                // As with usage mode, the combo box index is cast directly to
                // BiaxialDataInterpolationMode, which ties the item order to the enum values.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraAlignmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAlignmentRotation.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraAlignmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.InterpolationMode = (BiaxialDataInterpolationMode)cbCameraAlignmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                dgvCameraAlignmentCalibrationData.Refresh(
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => $"{t.X:F4}    {t.Y:F4}    {t.Value:F4}").ToArray()
                );
                dgvCameraAlignmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText(
                    $"Camera alignment Interpolation mode: {cbCameraAlignmentInterpolationMode.SelectedItem:F4}"
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentInterpolationUpdate_Click
        }

        /// <summary>
        /// Opens the calibration charts tab preset to fixed chart type and axes entries. No
        /// try/catch wraps these calls, unlike the other handlers in this group.
        /// </summary>
        private void btnCameraAlignmentInterpolationChart_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentInterpolationChart_Click
            cbCalibrationChartsType.SelectedIndex = 33;
            // Both combo box indexes are set before the update handler is called, so the chart is
            // built with these selections. Switching tabs afterwards shows the chart once it is
            // built.
            cbCalibrationChartsAxes.SelectedIndex = 4;
            btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            btnCalibrationChartsTab_Click(null, EventArgs.Empty);
            //ends:btnCameraAlignmentInterpolationChart_Click
        }

        /// <summary>
        /// Adds a sample at the current zoom and focus whose values are interpolated from the
        /// existing CameraAlignment samples instead of being measured.
        /// </summary>
        private void btnCameraAlignmentCalibrationDataInterpolate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentCalibrationDataInterpolate_Click
            try
            {
                // The encoder readings are rounded the same way as in the Add handler, so derived
                // samples use keys formed in the same way as measured ones.
                Single cameraAlignmentZoomEncoder = zoomEncoderNumericObject.Value;
                Single cameraAlignmentFocusEncoder = focusEncoderNumericObject.Value;

                cameraAlignmentZoomEncoder = zoomFocusRound(cameraAlignmentZoomEncoder);
                cameraAlignmentFocusEncoder = zoomFocusRound(cameraAlignmentFocusEncoder);

                Vector3 position;
                Quaternion rotation;
                // Only the position list count is checked before position and rotation are
                // interpolated, which relies on the rotation list growing in step with it as every
                // adding handler in this group does.
                if (cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count > 0)
                {
                    position = cameraCalibration.CalibrationData.CameraAlignmentPosition.Interpolate(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder);
                    rotation = cameraCalibration.CalibrationData.CameraAlignmentRotation.Interpolate(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder);
                }
                else
                {
                    // With no samples the defaults are zero position and identity rotation, and
                    // these defaults are still stored as a new sample below.
                    position = Vector3.Zero;
                    rotation = Quaternion.Identity;
                }

                Single hFOV;
                // HFOV checks its own list and falls back to 0 when that list is empty.
                if (cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Count > 0)
                {
                    hFOV = cameraCalibration.CalibrationData.CameraAlignmentHFOV.Interpolate(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder);
                }
                else
                {
                    hFOV = 0;
                }
                // The derived values are appended as an ordinary sample, so later interpolation
                // treats them the same as measured entries.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Add(new BiaxialData<Vector3>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, position));
                cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList.Add(new BiaxialData<Quaternion>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, rotation));
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Add(new BiaxialData<Single>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, hFOV));
                cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                dgvCameraAlignmentCalibrationData.Refresh(
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => $"{t.X:F4}    {t.Y:F4}    {t.Value:F4}").ToArray()
                );
                dgvCameraAlignmentCalibrationData_Graph();

                // Euler angles are computed from the stored rotation only for the console log.
                Vector3 euler = rotation.EulerAngles();

                btnCameraAlignmentTab_Refresh();
                txtCalibrationConsole_AppendText(
                    $"Camera alignment HFOV: {hFOV:F4}",
                    $"Camera alignment Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}",
                    $"Camera alignment Rotation: {euler.X:F4}    {euler.Y:F4}    {euler.Z:F4}"
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentCalibrationDataInterpolate_Click
        }

        /// <summary>
        /// Works the same as the interpolate handler but calls Extrapolate, so it can derive a
        /// sample for zoom and focus values outside the range covered by the existing samples.
        /// </summary>
        private void btnCameraAlignmentCalibrationDataExtrapolate_Click(Object sender, EventArgs e)
        {
            //begins:btnCameraAlignmentCalibrationDataExtrapolate_Click
            try
            {
                Single cameraAlignmentZoomEncoder = zoomEncoderNumericObject.Value;
                Single cameraAlignmentFocusEncoder = focusEncoderNumericObject.Value;

                cameraAlignmentZoomEncoder = zoomFocusRound(cameraAlignmentZoomEncoder);
                cameraAlignmentFocusEncoder = zoomFocusRound(cameraAlignmentFocusEncoder);

                Vector3 position;
                Quaternion rotation;
                if (cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count > 0)
                {
                    // Position and rotation are extrapolated only when the position list has
                    // entries. Rotation is assumed to have the same count.
                    position = cameraCalibration.CalibrationData.CameraAlignmentPosition.Extrapolate(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder);
                    rotation = cameraCalibration.CalibrationData.CameraAlignmentRotation.Extrapolate(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder);
                }
                else
                {
                    // An empty table again yields zero position, identity rotation and an HFOV of
                    // 0, and these values are still added as a sample.
                    position = Vector3.Zero;
                    rotation = Quaternion.Identity;
                }

                Single hFOV;
                if (cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Count > 0)
                {
                    hFOV = cameraCalibration.CalibrationData.CameraAlignmentHFOV.Extrapolate(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder);
                }
                else
                {
                    hFOV = 0;
                }
                // The extrapolated triple is appended under one shared zoom and focus key. After
                // this the tables are updated and the grid, graph, tab and log refresh exactly as
                // after a measured Add.
                cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Add(new BiaxialData<Vector3>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, position));
                cameraCalibration.CalibrationData.CameraAlignmentRotation.DataList.Add(new BiaxialData<Quaternion>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, rotation));
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Add(new BiaxialData<Single>(cameraAlignmentZoomEncoder, cameraAlignmentFocusEncoder, hFOV));
                cameraCalibration.CalibrationData.CameraAlignmentPosition.Update();
                cameraCalibration.CalibrationData.CameraAlignmentRotation.Update();
                cameraCalibration.CalibrationData.CameraAlignmentHFOV.Update();
                dgvCameraAlignmentCalibrationData.Refresh(
                    cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => $"{t.X:F4}    {t.Y:F4}    {t.Value:F4}").ToArray()
                );
                dgvCameraAlignmentCalibrationData_Graph();

                Vector3 euler = rotation.EulerAngles();

                btnCameraAlignmentTab_Refresh();
                txtCalibrationConsole_AppendText(
                    $"Camera alignment HFOV: {hFOV:F4}",
                    $"Camera alignment Position: {position.X:F4}    {position.Y:F4}    {position.Z:F4}",
                    $"Camera alignment Rotation: {euler.X:F4}    {euler.Y:F4}    {euler.Z:F4}"
                );
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            //ends:btnCameraAlignmentCalibrationDataExtrapolate_Click
        }

        #endregion

    }
}
