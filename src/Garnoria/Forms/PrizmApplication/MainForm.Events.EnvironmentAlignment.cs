/*
 * Handles the environment-alignment tab. It sets the color, HSV spread and search-area parameters
 * used by the alignment search, and it collects samples that map a camera tracking position to an
 * environment position and rotation. Each parameter handler clamps its input and copies the same
 * values into the lens, camera and environment fields, their text boxes and appConfig, saving once
 * per group, so after any of these handlers runs all three share one value. The sample handlers
 * append to SpaceAlignmentPosition and SpaceAlignmentRotation together, recompute both with
 * Update, and then refresh the grid, the target-points view and the tab button. A sample comes
 * either from the current alignment result or from interpolating the existing samples at the
 * current tracking position.
 */
#region Using Directives

using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using System.Numerics;
using Garnoria.Utilities;

#endregion

namespace Garnoria.Forms.PrizmApplication
{
    partial class MainForm
    {
        #region PrizmApplication - EnvironmentAlignment

        #region Element event handlers

        /// <summary>
        /// Copies the color of the centre pixel of the captured video frame into the search color
        /// of all three alignment modes.
        /// </summary>
        private void btnEnvironmentAlignmentRGBColorPick_Click(object sender, EventArgs e)
        {
            try
            {
                // Only runs while the data stream is inactive. Otherwise the click is ignored
                // without a message.
                if (!isDataStreamActive)
                {
                    // The components come from a Color, so they are already within 0–255 and need
                    // no clamping, unlike the manual update below.
                    int R = videoCaptureBitmapCenterPixelColor.R;
                    int G = videoCaptureBitmapCenterPixelColor.G;
                    int B = videoCaptureBitmapCenterPixelColor.B;

                    //lens
                    txtLensAlignmentRGBColorManualR.Text = R.ToString();
                    txtLensAlignmentRGBColorManualG.Text = G.ToString();
                    txtLensAlignmentRGBColorManualB.Text = B.ToString();

                    //lens common
                    lensAlignmentSearchColor = Color.FromArgb(R, G, B);
                    // Each group of three SetValue calls is followed by its own Save, so the
                    // configuration is written three times per click.
                    appConfig.SetValue(R, "Calibration", "LensAlignment", "SearchColor", "R");
                    appConfig.SetValue(G, "Calibration", "LensAlignment", "SearchColor", "G");
                    appConfig.SetValue(B, "Calibration", "LensAlignment", "SearchColor", "B");
                    appConfig.Save();

                    //camera
                    txtCameraAlignmentRGBColorManualR.Text = R.ToString();
                    txtCameraAlignmentRGBColorManualG.Text = G.ToString();
                    txtCameraAlignmentRGBColorManualB.Text = B.ToString();

                    //camera common
                    cameraAlignmentSearchColor = Color.FromArgb(R, G, B);
                    appConfig.SetValue(R, "Calibration", "CameraAlignment", "SearchColor", "R");
                    appConfig.SetValue(G, "Calibration", "CameraAlignment", "SearchColor", "G");
                    appConfig.SetValue(B, "Calibration", "CameraAlignment", "SearchColor", "B");
                    appConfig.Save();

                    //environment
                    txtEnvironmentAlignmentRGBColorManualR.Text = R.ToString();
                    txtEnvironmentAlignmentRGBColorManualG.Text = G.ToString();
                    txtEnvironmentAlignmentRGBColorManualB.Text = B.ToString();
                    //environment common
                    environmentAlignmentSearchColor = Color.FromArgb(R, G, B);
                    appConfig.SetValue(R, "Calibration", "EnvironmentAlignment", "SearchColor", "R");
                    appConfig.SetValue(G, "Calibration", "EnvironmentAlignment", "SearchColor", "G");
                    appConfig.SetValue(B, "Calibration", "EnvironmentAlignment", "SearchColor", "B");
                    appConfig.Save();

                    // Only the environment color is logged, but all three modes were set to the
                    // same value.
                    txtCalibrationConsole_AppendText(string.Format("Space alignment RGB color: {0}    {1}    {2}", environmentAlignmentSearchColor.R, environmentAlignmentSearchColor.G, environmentAlignmentSearchColor.B));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Applies the manually typed RGB from the environment boxes to the lens, camera and
        /// environment search colors, and also rewrites the lens and camera boxes. Unlike the pick
        /// button, it is not gated on the data stream.
        /// </summary>
        private void btnEnvironmentAlignmentRGBColorUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Text that fails to parse becomes 0.
                if (!int.TryParse(txtEnvironmentAlignmentRGBColorManualR.Text, out int R)) R = 0;
                if (!int.TryParse(txtEnvironmentAlignmentRGBColorManualG.Text, out int G)) G = 0;
                if (!int.TryParse(txtEnvironmentAlignmentRGBColorManualB.Text, out int B)) B = 0;

                // Clamping keeps each component within 0–255, the range Color.FromArgb accepts.
                // For example, "300" becomes 255, "-5" becomes 0 and "x" becomes 0, and the boxes
                // are rewritten to show the clamped numbers.
                R = Math.Min(Math.Max(R, 0), 255);
                G = Math.Min(Math.Max(G, 0), 255);
                B = Math.Min(Math.Max(B, 0), 255);

                //lens
                txtLensAlignmentRGBColorManualR.Text = R.ToString();
                txtLensAlignmentRGBColorManualG.Text = G.ToString();
                txtLensAlignmentRGBColorManualB.Text = B.ToString();
                //lens common
                lensAlignmentSearchColor = Color.FromArgb(R, G, B);
                appConfig.SetValue(R, "Calibration", "LensAlignment", "SearchColor", "R");
                appConfig.SetValue(G, "Calibration", "LensAlignment", "SearchColor", "G");
                appConfig.SetValue(B, "Calibration", "LensAlignment", "SearchColor", "B");
                appConfig.Save();

                //camera
                txtCameraAlignmentRGBColorManualR.Text = R.ToString();
                txtCameraAlignmentRGBColorManualG.Text = G.ToString();
                txtCameraAlignmentRGBColorManualB.Text = B.ToString();
                //camera common
                cameraAlignmentSearchColor = Color.FromArgb(R, G, B);
                appConfig.SetValue(R, "Calibration", "CameraAlignment", "SearchColor", "R");
                appConfig.SetValue(G, "Calibration", "CameraAlignment", "SearchColor", "G");
                appConfig.SetValue(B, "Calibration", "CameraAlignment", "SearchColor", "B");
                appConfig.Save();

                //environment
                txtEnvironmentAlignmentRGBColorManualR.Text = R.ToString();
                txtEnvironmentAlignmentRGBColorManualG.Text = G.ToString();
                txtEnvironmentAlignmentRGBColorManualB.Text = B.ToString();
                //environment common
                environmentAlignmentSearchColor = Color.FromArgb(R, G, B);
                appConfig.SetValue(R, "Calibration", "EnvironmentAlignment", "SearchColor", "R");
                appConfig.SetValue(G, "Calibration", "EnvironmentAlignment", "SearchColor", "G");
                appConfig.SetValue(B, "Calibration", "EnvironmentAlignment", "SearchColor", "B");
                appConfig.Save();

                txtCalibrationConsole_AppendText(string.Format("Space alignment RGB color: {0}    {1}    {2}", environmentAlignmentSearchColor.R, environmentAlignmentSearchColor.G, environmentAlignmentSearchColor.B));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Applies the typed HSV spread to all three alignment modes: the in-memory fields, the
        /// text boxes and the configuration.
        /// </summary>
        private void btnEnvironmentAlignmentHSVSpreadUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Text that fails to parse becomes 0.
                if (!txtEnvironmentAlignmentHSVSpreadManualH.Text.TryParseFloat(out var H)) H = 0f;
                if (!txtEnvironmentAlignmentHSVSpreadManualS.Text.TryParseFloat(out var S)) S = 0f;
                if (!txtEnvironmentAlignmentHSVSpreadManualV.Text.TryParseFloat(out var V)) V = 0f;

                // Hue is clamped to 0–180, while saturation and value are clamped to 0–1. For
                // example, H "200" becomes 180 and S "1.5" becomes 1.
                H = Math.Min(Math.Max(H, 0f), 180f);
                S = Math.Min(Math.Max(S, 0f), 1f);
                V = Math.Min(Math.Max(V, 0f), 1f);

                // The clamped values are passed through SingleUtilities.Round with 6. The same
                // rounded numbers are then used for the fields, the displayed text and the saved
                // configuration.
                H = SingleUtilities.Round(H, 6);
                S = SingleUtilities.Round(S, 6);
                V = SingleUtilities.Round(V, 6);

                //lens
                //lens data
                lensAlignmentSpreadColorHue = H;
                lensAlignmentSpreadColorSaturation = S;
                lensAlignmentSpreadColorValue = V;
                //lens manual
                txtLensAlignmentHSVSpreadManualH.Text = H.ToFloatString();
                txtLensAlignmentHSVSpreadManualS.Text = S.ToFloatString();
                txtLensAlignmentHSVSpreadManualV.Text = V.ToFloatString();
                //lens common
                appConfig.SetValue(H, "Calibration", "LensAlignment", "SpreadColor", "H");
                appConfig.SetValue(S, "Calibration", "LensAlignment", "SpreadColor", "S");
                appConfig.SetValue(V, "Calibration", "LensAlignment", "SpreadColor", "V");
                appConfig.Save();

                //camera
                //camera data
                cameraAlignmentSpreadColorHue = H;
                cameraAlignmentSpreadColorSaturation = S;
                cameraAlignmentSpreadColorValue = V;
                //camera manual
                txtCameraAlignmentHSVSpreadManualH.Text = H.ToFloatString();
                txtCameraAlignmentHSVSpreadManualS.Text = S.ToFloatString();
                txtCameraAlignmentHSVSpreadManualV.Text = V.ToFloatString();
                //camera common
                appConfig.SetValue(H, "Calibration", "CameraAlignment", "SpreadColor", "H");
                appConfig.SetValue(S, "Calibration", "CameraAlignment", "SpreadColor", "S");
                appConfig.SetValue(V, "Calibration", "CameraAlignment", "SpreadColor", "V");
                appConfig.Save();

                //environment
                //environment data
                environmentAlignmentSpreadColorHue = H;
                environmentAlignmentSpreadColorSaturation = S;
                environmentAlignmentSpreadColorValue = V;
                //environment manual
                txtEnvironmentAlignmentHSVSpreadManualH.Text = H.ToFloatString();
                txtEnvironmentAlignmentHSVSpreadManualS.Text = S.ToFloatString();
                txtEnvironmentAlignmentHSVSpreadManualV.Text = V.ToFloatString();
                //environment common
                appConfig.SetValue(H, "Calibration", "EnvironmentAlignment", "SpreadColor", "H");
                appConfig.SetValue(S, "Calibration", "EnvironmentAlignment", "SpreadColor", "S");
                appConfig.SetValue(V, "Calibration", "EnvironmentAlignment", "SpreadColor", "V");
                appConfig.Save();

                // Logs the environment fields, which now hold the same values as the lens and
                // camera fields.
                txtCalibrationConsole_AppendText(string.Format("Space alignment HSV spread: {0}    {1}    {2}", environmentAlignmentSpreadColorHue, environmentAlignmentSpreadColorSaturation, environmentAlignmentSpreadColorValue));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Applies the typed search-area frame width and square width to all three alignment modes.
        /// </summary>
        private void btnEnvironmentAlignmentSearchAreaUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Text that fails to parse becomes 0.
                if (!txtEnvironmentAlignmentSearchAreaFrameWidth.Text.TryParseFloat(out var searchAreaFrameWidth)) searchAreaFrameWidth = 0f;
                if (!txtEnvironmentAlignmentSearchAreaWidth.Text.TryParseFloat(out var searchAreaSquareWidth)) searchAreaSquareWidth = 0f;

                // Both widths are clamped to 0–1. The extremes matter for calibration: a frame
                // width of 1 or a square width of 0 fails the guard in
                // btnEnvironmentAlignmentCalibrationAdd_Click, so no sample can then be added.
                searchAreaFrameWidth = Math.Min(Math.Max(searchAreaFrameWidth, 0f), 1f);
                searchAreaSquareWidth = Math.Min(Math.Max(searchAreaSquareWidth, 0f), 1f);

                searchAreaFrameWidth = SingleUtilities.Round(searchAreaFrameWidth, 6);
                searchAreaSquareWidth = SingleUtilities.Round(searchAreaSquareWidth, 6);

                //lens manual
                txtLensAlignmentSearchAreaFrameWidth.Text = searchAreaFrameWidth.ToFloatString();
                txtLensAlignmentSearchAreaWidth.Text = searchAreaSquareWidth.ToFloatString();
                //lens data
                lensAlignmentSearchAreaFrameWidth = searchAreaFrameWidth;
                lensAlignmentSearchAreaSquareWidth = searchAreaSquareWidth;
                //lens common
                appConfig.SetValue(searchAreaFrameWidth, "Calibration", "LensAlignment", "SearchArea", "FrameWidth");
                appConfig.SetValue(searchAreaSquareWidth, "Calibration", "LensAlignment", "SearchArea", "SquareWidth");
                appConfig.Save();

                //camera manual
                txtCameraAlignmentSearchAreaFrameWidth.Text = searchAreaFrameWidth.ToFloatString();
                txtCameraAlignmentSearchAreaWidth.Text = searchAreaSquareWidth.ToFloatString();
                //camera data
                cameraAlignmentSearchAreaFrameWidth = searchAreaFrameWidth;
                cameraAlignmentSearchAreaSquareWidth = searchAreaSquareWidth;
                //camera common
                appConfig.SetValue(searchAreaFrameWidth, "Calibration", "CameraAlignment", "SearchArea", "FrameWidth");
                appConfig.SetValue(searchAreaSquareWidth, "Calibration", "CameraAlignment", "SearchArea", "SquareWidth");
                appConfig.Save();

                //environment manual
                txtEnvironmentAlignmentSearchAreaFrameWidth.Text = searchAreaFrameWidth.ToFloatString();
                txtEnvironmentAlignmentSearchAreaWidth.Text = searchAreaSquareWidth.ToFloatString();
                //environment data
                environmentAlignmentSearchAreaFrameWidth = searchAreaFrameWidth;
                environmentAlignmentSearchAreaSquareWidth = searchAreaSquareWidth;
                //environment common
                appConfig.SetValue(searchAreaFrameWidth, "Calibration", "EnvironmentAlignment", "SearchArea", "FrameWidth");
                appConfig.SetValue(searchAreaSquareWidth, "Calibration", "EnvironmentAlignment", "SearchArea", "SquareWidth");
                appConfig.Save();

                txtCalibrationConsole_AppendText(string.Format("Space alignment Search area Frame size: {0:F4}", searchAreaFrameWidth), string.Format("Space alignment Search area Square width: {0:F4}", searchAreaSquareWidth));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Records one alignment sample. The key is the current camera tracking position, and the
        /// values are the current environment alignment position and rotation.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Every condition must hold, or the click does nothing without a message. The
                // stream must be inactive, the count of SpacePosition entries must lie between
                // environmentAlignmentSearchPositionMinCount and
                // environmentAlignmentSearchPositionMaxCount inclusive, the frame width must be
                // below 1, and the square width must be above 0.
                if (!isDataStreamActive &&
                    cameraCalibration.CalibrationData.SpacePosition.Count >= environmentAlignmentSearchPositionMinCount &&      //search grid is calibrated
                    cameraCalibration.CalibrationData.SpacePosition.Count <= environmentAlignmentSearchPositionMaxCount &&      //search grid is calibrated
                    environmentAlignmentSearchAreaFrameWidth < 1f &&
                    environmentAlignmentSearchAreaSquareWidth > 0f)
                {
                    // Reads the latest alignment result held in the environmentAlignmentPosition
                    // and environmentAlignmentRotation fields. This method does not compute it.
                    Vector3 position = environmentAlignmentPosition;
                    Quaternion rotation = environmentAlignmentRotation;
                    Vector3 rotationEuler = QuaternionUtilities.EulerAngles(environmentAlignmentRotation);

                    // The tracking position is read once, so both samples share exactly the same
                    // key.
                    Vector3 trackingPosition = cameraTrackingPositionObject.Value;

                    //Record calibration data
                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Add(new TriaxialData<Vector3>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, position));
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList.Add(new TriaxialData<Quaternion>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, rotation));
                    // Update is called on both lists after the additions, so the interpolation
                    // state includes the new sample.
                    cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                    cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();
                    // The grid lists each sample's tracking-position key (X, Y, Z to four
                    // decimals), not the recorded alignment position.
                    dgvEnvironmentAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", (float)t.X, (float)t.Y, (float)t.Z)).ToArray());

                    // Re-runs the target-points selection handler with a null sender so it runs
                    // again against the updated alignment data.
                    dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                    btnEnvironmentAlignmentTab_Refresh();

                    txtCalibrationConsole_AppendText(string.Format("Space alignment Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z),
                                                     string.Format("Space alignment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationEuler.X, rotationEuler.Y, rotationEuler.Z),
                                                     string.Format("Space alignment Tracking position: {0:F4}    {1:F4}    {2:F4}", trackingPosition.X, trackingPosition.Y, trackingPosition.Z));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Sets one interpolation mode on both alignment lists from the combo box and recomputes
        /// them.
        /// </summary>
        private void btnEnvironmentAlignmentInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                //Update interpolation mode
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.InterpolationMode = (TriaxialDataInterpolationMode)cbEnvironmentAlignmentInterpolationMode.SelectedIndex;
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.InterpolationMode = (TriaxialDataInterpolationMode)cbEnvironmentAlignmentInterpolationMode.SelectedIndex;
                //Calculate transformation matrices
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();
                dgvEnvironmentAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", (float)t.X, (float)t.Y, (float)t.Z)).ToArray());

                txtCalibrationConsole_AppendText(string.Format("Space alignment Interpolation mode: {0:F4}", cbEnvironmentAlignmentInterpolationMode.SelectedItem));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Adds a sample at the current tracking position whose values are interpolated from the
        /// existing samples, rather than taken from a live alignment result. It has none of the
        /// guards of the add button.
        /// </summary>
        private void btnEnvironmentAlignmentCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            try
            {
                Vector3 trackingPosition = cameraTrackingPositionObject.Value;
                Vector3 positionInterpolation;
                Quaternion rotationInterpolation;

                // Only the position list's count is checked, and it stands for both lists, which
                // the add handlers keep the same length.
                if (cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Count > 0)        //allows to use interpolation only when calibration data isn't empty
                {
                    positionInterpolation = cameraCalibration.CalibrationData.SpaceAlignmentPosition.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
                    rotationInterpolation = cameraCalibration.CalibrationData.SpaceAlignmentRotation.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
                }
                else
                {
                    // With no samples to interpolate from, the new sample holds a zero position
                    // and the identity rotation.
                    positionInterpolation = Vector3.Zero;
                    rotationInterpolation = Quaternion.Identity;
                }
                //Record calibration data
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Add(new TriaxialData<Vector3>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, positionInterpolation));
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.DataList.Add(new TriaxialData<Quaternion>(trackingPosition.X, trackingPosition.Y, trackingPosition.Z, rotationInterpolation));
                cameraCalibration.CalibrationData.SpaceAlignmentPosition.Update();
                cameraCalibration.CalibrationData.SpaceAlignmentRotation.Update();
                dgvEnvironmentAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", (float)t.X, (float)t.Y, (float)t.Z)).ToArray());

                dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);

                // The Euler angles are computed only for the console output below.
                Vector3 rotationInterpolationEuler = QuaternionUtilities.EulerAngles(rotationInterpolation);

                // Lets the tab button reflect the changed alignment data.
                btnEnvironmentAlignmentTab_Refresh();


                txtCalibrationConsole_AppendText(string.Format("Space alignment Position: {0:F4}    {1:F4}    {2:F4}", positionInterpolation.X, positionInterpolation.Y, positionInterpolation.Z),
                                                 string.Format("Space alignment Rotation: {0:F4}    {1:F4}    {2:F4}", rotationInterpolationEuler.X, rotationInterpolationEuler.Y, rotationInterpolationEuler.Z),
                                                 string.Format("Space alignment Tracking position: {0:F4}    {1:F4}    {2:F4}", trackingPosition.X, trackingPosition.Y, trackingPosition.Z));
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        #endregion

        #endregion
    }
}
