/*
 * Runs the lens alignment tab of the main form: it reads, clamps and saves the search color, HSV
 * spread and search area, and the lens alignment handlers copy each setting to the camera and
 * environment alignment tabs as well. The add handler snapshots the stream target and bitmap point
 * lists under a lock. On a background task it grid-searches distortion deltas that bring the two
 * point sets closest. It stores the best delta in
 * cameraCalibration.CalibrationData.LensAlignmentDistortion, keyed by the rounded zoom and focus
 * encoder values. The other handlers change that table's usage or interpolation mode, add
 * interpolated or extrapolated rows, delete or clear rows, then call Update and redraw the grid
 * and graph.
 */
using Garnoria;

using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.UWP;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.URClient;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Net;
using Garnoria.Net.FreeD;
using Garnoria.Net.MoSys;
using Garnoria.Net.Stype;
using Garnoria.Net.OSC;
using Garnoria.Net.JSON;
using Garnoria.Net.XML;
using Garnoria.Devices.Emulator;
using Garnoria.Utilities;


using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Reads the three RGB text boxes, turning any text that does not parse into 0, and applies
        /// one color to all three alignment tabs. Example: "300", "abc" and "-4" become 255, 0 and
        /// 0, and the boxes are rewritten to show those numbers.
        /// </summary>
        private void btnLensAlignmentRGBColorUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!int.TryParse(txtLensAlignmentRGBColorManualR.Text, out int rgbColorR))
                    rgbColorR = 0;

                if (!int.TryParse(txtLensAlignmentRGBColorManualG.Text, out int rgbColorG))
                    rgbColorG = 0;

                if (!int.TryParse(txtLensAlignmentRGBColorManualB.Text, out int rgbColorB))
                    rgbColorB = 0;

                // The clamp must come before Color.FromArgb, which throws ArgumentException for a
                // component outside 0 to 255.
                rgbColorR = Math.Min(Math.Max(rgbColorR, 0), 255);
                rgbColorG = Math.Min(Math.Max(rgbColorG, 0), 255);
                rgbColorB = Math.Min(Math.Max(rgbColorB, 0), 255);

                // The clamped values are written back so the text boxes show the numbers actually
                // in use.
                txtLensAlignmentRGBColorManualR.Text = rgbColorR.ToString();
                txtLensAlignmentRGBColorManualG.Text = rgbColorG.ToString();
                txtLensAlignmentRGBColorManualB.Text = rgbColorB.ToString();

                lensAlignmentSearchColor = Color.FromArgb(rgbColorR, rgbColorG, rgbColorB);

                // Each SetValue takes a path of keys. Save is called once per tab group, so an
                // exception in a later group leaves the earlier groups already saved.
                appConfig.SetValue(rgbColorR, new string[] { "Calibration", "LensAlignment", "SearchColor", "R" });
                appConfig.SetValue(rgbColorG, new string[] { "Calibration", "LensAlignment", "SearchColor", "G" });
                appConfig.SetValue(rgbColorB, new string[] { "Calibration", "LensAlignment", "SearchColor", "B" });
                appConfig.Save();

                // Changing the lens alignment color also overwrites the camera alignment search
                // color, in its text boxes, its field and its config keys.
                txtCameraAlignmentRGBColorManualR.Text = rgbColorR.ToString();
                txtCameraAlignmentRGBColorManualG.Text = rgbColorG.ToString();
                txtCameraAlignmentRGBColorManualB.Text = rgbColorB.ToString();

                cameraAlignmentSearchColor = Color.FromArgb(rgbColorR, rgbColorG, rgbColorB);

                appConfig.SetValue(rgbColorR, new string[] { "Calibration", "CameraAlignment", "SearchColor", "R" });
                appConfig.SetValue(rgbColorG, new string[] { "Calibration", "CameraAlignment", "SearchColor", "G" });
                appConfig.SetValue(rgbColorB, new string[] { "Calibration", "CameraAlignment", "SearchColor", "B" });
                appConfig.Save();

                // The environment alignment search color is overwritten the same way, so all three
                // tabs end up with the same color.
                txtEnvironmentAlignmentRGBColorManualR.Text = rgbColorR.ToString();
                txtEnvironmentAlignmentRGBColorManualG.Text = rgbColorG.ToString();
                txtEnvironmentAlignmentRGBColorManualB.Text = rgbColorB.ToString();

                environmentAlignmentSearchColor = Color.FromArgb(rgbColorR, rgbColorG, rgbColorB);

                appConfig.SetValue(rgbColorR, new string[] { "Calibration", "EnvironmentAlignment", "SearchColor", "R" });
                appConfig.SetValue(rgbColorG, new string[] { "Calibration", "EnvironmentAlignment", "SearchColor", "G" });
                appConfig.SetValue(rgbColorB, new string[] { "Calibration", "EnvironmentAlignment", "SearchColor", "B" });
                appConfig.Save();

                // The log reads the values back from lensAlignmentSearchColor, which by now holds
                // the clamped components.
                txtCalibrationConsole_AppendText($"Lens alignment RGB color: {lensAlignmentSearchColor.R}    {lensAlignmentSearchColor.G}    {lensAlignmentSearchColor.B}");
            }
            catch (Exception exc)
            {
                // Any exception goes to the calibration console and does not propagate. Text
                // boxes, fields and config groups updated before the failure keep their new
                // values.
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Reads the hue, saturation and value spread, clamps hue to 0 to 180 and saturation and
        /// value to 0 to 1, and copies the result to all three alignment tabs. Example: "200",
        /// "0.5" and "1.2" become 180, 0.5 and 1. Text that does not parse becomes 0.
        /// </summary>
        private void btnLensAlignmentHSVSpreadUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtLensAlignmentHSVSpreadManualH.Text, out float spreadColorHue))
                    spreadColorHue = 0f;

                if (!StringUtilities.TryParseFloat(txtLensAlignmentHSVSpreadManualS.Text, out float spreadColorSaturation))
                    spreadColorSaturation = 0f;

                if (!StringUtilities.TryParseFloat(txtLensAlignmentHSVSpreadManualV.Text, out float spreadColorValue))
                    spreadColorValue = 0f;

                // Hue has a different upper bound from saturation and value, so the three fields
                // do not share a single range.
                spreadColorHue = Math.Min(Math.Max(spreadColorHue, 0), 180f);
                spreadColorSaturation = Math.Min(Math.Max(spreadColorSaturation, 0), 1f);
                spreadColorValue = Math.Min(Math.Max(spreadColorValue, 0), 1f);

                // Rounding happens after clamping, and the rounded number is the one given to the
                // fields, the text boxes and the config, so all three hold the same value.
                spreadColorHue = spreadColorHue.Round(6);
                spreadColorSaturation = spreadColorSaturation.Round(6);
                spreadColorValue = spreadColorValue.Round(6);

                lensAlignmentSpreadColorHue = spreadColorHue;
                lensAlignmentSpreadColorSaturation = spreadColorSaturation;
                lensAlignmentSpreadColorValue = spreadColorValue;

                // The text boxes are rewritten through ToFloatString, so they show the normalized
                // values and not what the user typed.
                txtLensAlignmentHSVSpreadManualH.Text = spreadColorHue.ToFloatString();
                txtLensAlignmentHSVSpreadManualS.Text = spreadColorSaturation.ToFloatString();
                txtLensAlignmentHSVSpreadManualV.Text = spreadColorValue.ToFloatString();

                // The lens alignment spread is saved before the camera and environment copies.
                // Each group calls Save on its own, so a failure part way through leaves the
                // earlier groups stored.
                appConfig.SetValue(spreadColorHue, new string[] { "Calibration", "LensAlignment", "SpreadColor", "H" });
                appConfig.SetValue(spreadColorSaturation, new string[] { "Calibration", "LensAlignment", "SpreadColor", "S" });
                appConfig.SetValue(spreadColorValue, new string[] { "Calibration", "LensAlignment", "SpreadColor", "V" });
                appConfig.Save();

                // The camera alignment spread is overwritten with the lens alignment values,
                // fields first and then text boxes.
                cameraAlignmentSpreadColorHue = spreadColorHue;
                cameraAlignmentSpreadColorSaturation = spreadColorSaturation;
                cameraAlignmentSpreadColorValue = spreadColorValue;

                txtCameraAlignmentHSVSpreadManualH.Text = spreadColorHue.ToFloatString();
                txtCameraAlignmentHSVSpreadManualS.Text = spreadColorSaturation.ToFloatString();
                txtCameraAlignmentHSVSpreadManualV.Text = spreadColorValue.ToFloatString();

                appConfig.SetValue(spreadColorHue, new string[] { "Calibration", "CameraAlignment", "SpreadColor", "H" });
                appConfig.SetValue(spreadColorSaturation, new string[] { "Calibration", "CameraAlignment", "SpreadColor", "S" });
                appConfig.SetValue(spreadColorValue, new string[] { "Calibration", "CameraAlignment", "SpreadColor", "V" });
                appConfig.Save();

                // The environment alignment spread gets the same values, so the three tabs stay in
                // step after any edit made here.
                environmentAlignmentSpreadColorHue = spreadColorHue;
                environmentAlignmentSpreadColorSaturation = spreadColorSaturation;
                environmentAlignmentSpreadColorValue = spreadColorValue;

                txtEnvironmentAlignmentHSVSpreadManualH.Text = spreadColorHue.ToFloatString();
                txtEnvironmentAlignmentHSVSpreadManualS.Text = spreadColorSaturation.ToFloatString();
                txtEnvironmentAlignmentHSVSpreadManualV.Text = spreadColorValue.ToFloatString();

                appConfig.SetValue(spreadColorHue, new string[] { "Calibration", "EnvironmentAlignment", "SpreadColor", "H" });
                appConfig.SetValue(spreadColorSaturation, new string[] { "Calibration", "EnvironmentAlignment", "SpreadColor", "S" });
                appConfig.SetValue(spreadColorValue, new string[] { "Calibration", "EnvironmentAlignment", "SpreadColor", "V" });
                appConfig.Save();

                txtCalibrationConsole_AppendText($"Lens alignment HSV spread: {lensAlignmentSpreadColorHue}    {lensAlignmentSpreadColorSaturation}    {lensAlignmentSpreadColorValue}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Reads the frame width and square width as fractions, clamps both to 0 to 1, rounds them
        /// and copies them to all three alignment tabs. Example: "1.5" becomes 1 and "x" becomes 0.
        /// The add handler below needs a frame width below 1 and a square width above 0, so either
        /// clamped edge stops that handler from running.
        /// </summary>
        private void btnLensAlignmentSearchAreaUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtLensAlignmentSearchAreaFrameWidth.Text, out float frameWidth))
                    frameWidth = 0f;

                if (!StringUtilities.TryParseFloat(txtLensAlignmentSearchAreaWidth.Text, out float squareWidth))
                    squareWidth = 0f;

                // Both values are clamped before rounding, so the stored numbers can only be
                // between 0 and 1.
                frameWidth = Math.Min(Math.Max(frameWidth, 0), 1f);
                squareWidth = Math.Min(Math.Max(squareWidth, 0), 1f);

                frameWidth = frameWidth.Round(6);
                squareWidth = squareWidth.Round(6);

                txtLensAlignmentSearchAreaFrameWidth.Text = frameWidth.ToFloatString();
                txtLensAlignmentSearchAreaWidth.Text = squareWidth.ToFloatString();

                lensAlignmentSearchAreaFrameWidth = frameWidth;
                lensAlignmentSearchAreaSquareWidth = squareWidth;

                appConfig.SetValue(frameWidth, new string[] { "Calibration", "LensAlignment", "SearchArea", "FrameWidth" });
                appConfig.SetValue(squareWidth, new string[] { "Calibration", "LensAlignment", "SearchArea", "SquareWidth" });
                appConfig.Save();

                // The camera alignment search area is overwritten with the same two fractions,
                // both on screen and in config.
                txtCameraAlignmentSearchAreaFrameWidth.Text = frameWidth.ToFloatString();
                txtCameraAlignmentSearchAreaWidth.Text = squareWidth.ToFloatString();

                cameraAlignmentSearchAreaFrameWidth = frameWidth;
                cameraAlignmentSearchAreaSquareWidth = squareWidth;

                appConfig.SetValue(frameWidth, new string[] { "Calibration", "CameraAlignment", "SearchArea", "FrameWidth" });
                appConfig.SetValue(squareWidth, new string[] { "Calibration", "CameraAlignment", "SearchArea", "SquareWidth" });
                appConfig.Save();

                // The environment alignment search area is overwritten the same way.
                txtEnvironmentAlignmentSearchAreaFrameWidth.Text = frameWidth.ToFloatString();
                txtEnvironmentAlignmentSearchAreaWidth.Text = squareWidth.ToFloatString();

                environmentAlignmentSearchAreaFrameWidth = frameWidth;
                environmentAlignmentSearchAreaSquareWidth = squareWidth;

                appConfig.SetValue(frameWidth, new string[] { "Calibration", "EnvironmentAlignment", "SearchArea", "FrameWidth" });
                appConfig.SetValue(squareWidth, new string[] { "Calibration", "EnvironmentAlignment", "SearchArea", "SquareWidth" });
                appConfig.Save();

                // The console prints four decimals, but the values were stored rounded to six.
                txtCalibrationConsole_AppendText($"Lens alignment Search area Frame size: {frameWidth:F4}",
                                                 $"Lens alignment Search area Square width: {squareWidth:F4}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Adds one lens alignment entry for the current zoom and focus. When the mode and point
        /// count allow it, the entry holds the best distortion delta from a grid search; otherwise
        /// it holds Distortion.Empty. The search and the table update run on a background task.
        /// </summary>
        private void btnLensAlignmentCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The handler does nothing, without any message, unless the data stream is
                // stopped, the tracking position count is within the min to max range, the frame
                // width is below 1 and the square width is above 0.
                if (!isDataStreamActive
                 && cameraCalibration.CalibrationData.TrackingPosition.Count >= lensAlignmentSearchPositionMinCount
                 && cameraCalibration.CalibrationData.TrackingPosition.Count <= lensAlignmentSearchPositionMaxCount &&
                    lensAlignmentSearchAreaFrameWidth < 1f && lensAlignmentSearchAreaSquareWidth > 0f)
                {
                    // The shared point lists are copied into local lists so the background search
                    // works on a fixed snapshot.
                    var streamTargetPointList = new List<PointF>();
                    var bitmapPointList = new List<PointF>();

                    int bitmapPointListCount = 0;

                    // The lock on lensAlignmentStreamTargetPointList is held while copying. Both
                    // lists are read at the same index, so the bitmap list must be at least as
                    // long as the stream target list.
                    lock (lensAlignmentStreamTargetPointList)
                    {
                        for (int i = 0; i < lensAlignmentStreamTargetPointList.Count; i++)
                        {
                            streamTargetPointList.Add(lensAlignmentStreamTargetPointList[i]);
                            bitmapPointList.Add(lensAlignmentBitmapPointList[i]);

                            // bitmapPointListCount is read only inside the loop. If the stream
                            // target list is empty it stays 0, and the search below is skipped.
                            bitmapPointListCount = lensAlignmentBitmapPointListCount;
                        }
                    }

                    // The mode comes from the combo box index and is saved. 0 turns the search
                    // off, 1 searches K1 and K2, 2 adds K3, and 3 or higher adds P1 and P2.
                    lensAlignmentCalibrationMode = cbLensAlignmentCalibrationMode.SelectedIndex;

                    appConfig.SetValue(lensAlignmentCalibrationMode, new string[] { "Calibration", "LensAlignment", "Calibration", "CalibrationMode" });
                    appConfig.Save();

                    // A grey600 background on this button serves as the busy flag. While a
                    // previous run has not reached its finally block the button stays grey, and
                    // further clicks are ignored.
                    if (btnLensAlignmentCalibrationAdd.BackColor != grey600Color)
                    {
                        UseWaitCursor = true;

                        // The listed buttons are greyed for the duration of the task. The finally
                        // block inside the task sets them back.
                        btnDevicesManagementRefresh.BackColor = grey600Color;
                        btnApplicationRestart.BackColor = grey600Color;
                        btnDataTransferUpdate.BackColor = grey600Color;
                        btnDataRecordUpdate.BackColor = grey600Color;
                        btnLensDistortionCalibrationAdd.BackColor = grey600Color;
                        btnLensAlignmentCalibrationAdd.BackColor = grey600Color;

                        // The search runs on a thread-pool task so the form stays responsive.
                        // Every change to controls inside it goes through Invoke.
                        Task.Run(new Action(() =>
                        {
                            try
                            {
                                // Rounding with zoomFocusRound gives the zoom and focus pair under
                                // which the new entry is stored.
                                float encoderZoomValue = zoomEncoderNumericObject.Value;
                                float encoderFocusValue = focusEncoderNumericObject.Value;

                                encoderZoomValue = zoomFocusRound(encoderZoomValue);
                                encoderFocusValue = zoomFocusRound(encoderFocusValue);

                                // If the search is skipped or no candidate improves on the
                                // starting error, the entry is still added, with Distortion.Empty.
                                Distortion distortion = Distortion.Empty;

                                // The error starts at double.MaxValue, so the first candidate with
                                // a finite error below it replaces the empty result.
                                double distortionError = double.MaxValue;

                                Distortion currentDistortion;
                                Distortion currentUndistortion;

                                // When lens distortion calibration data exists, candidates are
                                // built on dataAlignment2LensDistortion and stream points are
                                // undistorted with dataStreamLensDistortion. Otherwise both are
                                // Distortion.Empty.
                                if (cameraCalibration.CalibrationData.LensDistortion.DataList.Count > 0)
                                {
                                    currentDistortion = dataAlignment2LensDistortion;
                                    currentUndistortion = dataStreamLensDistortion;
                                }
                                else
                                {
                                    currentDistortion = Distortion.Empty;
                                    currentUndistortion = Distortion.Empty;
                                }

                                // The search needs the mode above 0 and a bitmap point count that
                                // is within the min to max range and greater than 1.
                                if (lensAlignmentCalibrationMode > 0
                                 && (bitmapPointListCount >= lensAlignmentSearchPositionMinCount && bitmapPointListCount <= lensAlignmentSearchPositionMaxCount
                                  && bitmapPointListCount > 1))
                                {
                                    Distortion distortionDelta = Distortion.Empty;

                                    // Each active coefficient steps through -5 to 5, which is 11
                                    // values, and inactive ones stay at 0. Inside this branch the
                                    // mode is always above 0, so K1 and K2 always vary. Candidate
                                    // counts: mode 1 tries 121, mode 2 tries 1331, and mode 3 or
                                    // higher tries 161051, each scored over every point pair.
                                    for (int k1 = lensAlignmentCalibrationMode > 0 ? -5 : 0; k1 <= (lensAlignmentCalibrationMode > 0 ? 5 : 0); k1++)
                                    {
                                        // K1 steps by 0.1, so the K1 delta runs from -0.5 to 0.5.
                                        distortionDelta.K1 = k1 * 0.1f;

                                        for (int k2 = lensAlignmentCalibrationMode > 0 ? -5 : 0; k2 <= (lensAlignmentCalibrationMode > 0 ? 5 : 0); k2++)
                                        {
                                            // K2 steps by zoomFocusProximateDelta, while K3, P1
                                            // and P2 below step by zoomFocusTickSpread.
                                            distortionDelta.K2 = k2 * zoomFocusProximateDelta;

                                            for (int k3 = lensAlignmentCalibrationMode > 1 ? -5 : 0; k3 <= (lensAlignmentCalibrationMode > 1 ? 5 : 0); k3++)
                                            {
                                                distortionDelta.K3 = k3 * zoomFocusTickSpread;

                                                for (int p1 = lensAlignmentCalibrationMode > 2 ? -5 : 0; p1 <= (lensAlignmentCalibrationMode > 2 ? 5 : 0); p1++)
                                                {
                                                    distortionDelta.P1 = p1 * zoomFocusTickSpread;

                                                    for (int p2 = lensAlignmentCalibrationMode > 2 ? -5 : 0; p2 <= (lensAlignmentCalibrationMode > 2 ? 5 : 0); p2++)
                                                    {
                                                        distortionDelta.P2 = p2 * zoomFocusTickSpread;

                                                        // Each candidate is the base distortion combined
                                                        // with the current delta through Append.
                                                        var dataAlignmentDistortion = currentDistortion.Append(distortionDelta);

                                                        // The error restarts at 0 for each candidate and
                                                        // sums over all usable point pairs.
                                                        double currentDistortionError = 0d;

                                                        for (int i = 0; i < streamTargetPointList.Count; i++)
                                                        {
                                                            // A pair is skipped when either point has an X or Y
                                                            // of 0 or less. If every pair is skipped, the
                                                            // candidate's error is 0.
                                                            if (streamTargetPointList[i].X > 0f && streamTargetPointList[i].Y > 0f
                                                             && bitmapPointList[i].X > 0f && bitmapPointList[i].Y > 0f)
                                                            {
                                                                // Both points are undistorted with a 1×1 size: the
                                                                // stream point with the current undistortion, and
                                                                // the bitmap point with the candidate distortion.
                                                                // The error therefore measures how closely the
                                                                // candidate moves bitmap points onto the stream
                                                                // targets.
                                                                var undistortedPoint = Distortion.Undistort(streamTargetPointList[i], new Size(1, 1), currentUndistortion);
                                                                var dataAlignmentPoint = Distortion.Undistort(bitmapPointList[i], new Size(1, 1), dataAlignmentDistortion);

                                                                // This adds the squared distance between the two
                                                                // points. Example: a gap of 0.01 in X and 0.02 in Y
                                                                // adds 0.0001 + 0.0004 = 0.0005.
                                                                currentDistortionError += Math.Pow(undistortedPoint.X - dataAlignmentPoint.X, 2)
                                                                                        + Math.Pow(undistortedPoint.Y - dataAlignmentPoint.Y, 2);
                                                            }
                                                        }

                                                        // The comparison is strict, so on a tie the earlier
                                                        // candidate in loop order is kept. The stored result
                                                        // is distortionDelta itself, not the combined value
                                                        // from Append.
                                                        if (currentDistortionError < distortionError)
                                                        {
                                                            distortion = distortionDelta;
                                                            distortionError = currentDistortionError;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The DataList is modified from the background task. Update is
                                // called after the Add so the table's derived state includes the
                                // new entry.
                                cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Add(new BiaxialData<Distortion>(encoderZoomValue,
                                                                                                                                   encoderFocusValue, distortion));
                                cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                                // The grid is refreshed through Invoke because this code runs off
                                // the UI thread. Each row shows zoom, focus and K1 to four
                                // decimals.
                                Invoke(new MethodInvoker(() =>
                                {
                                    dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                                           (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());
                                }));

                                dgvLensAlignmentCalibrationData_Graph();

                                // The log shows every coefficient of the stored delta. In the
                                // Empty case these are Empty's values.
                                txtCalibrationConsole_AppendText($"Lens alignment K1 K2 K3: {distortion.K1:F4}    {distortion.K2:F4}    {distortion.K3:F4}",
                                                                 $"Lens alignment P1 P2: {distortion.P1:F4}    {distortion.P2:F4}",
                                                                 $"Lens alignment Cx Cy: {distortion.Cx:F4}    {distortion.Cy:F4}",
                                                                 $"Lens alignment Fx Fy: {distortion.Fx:F4}    {distortion.Fy:F4}");
                            }
                            catch (Exception exc)
                            {
                                // Exceptions raised during the search or the table update are
                                // logged here, and the finally block still restores the form.
                                txtCalibrationConsole_AppendExceptionMessage(exc);
                            }
                            finally
                            {
                                // Setting btnLensAlignmentCalibrationAdd back to blue700 clears
                                // the busy flag, so the button accepts clicks again. This runs
                                // whether the task succeeded or failed.
                                Invoke(new MethodInvoker(() =>
                                {
                                    UseWaitCursor = false;
                                    Cursor = Cursors.Default;

                                    btnLensAlignmentTab_Refresh();

                                    // The data transfer and record buttons get their colors back
                                    // from the current flags: red shades when active, blue shades
                                    // when not.
                                    btnDataTransferUpdate.BackColor = isDataStreamActive ? red700Color : blue700Color;
                                    btnDataTransferUpdate.FlatAppearance.BorderColor = isDataStreamActive ? red700Color : blue700Color;
                                    btnDataTransferUpdate.FlatAppearance.MouseDownBackColor = isDataStreamActive ? red500Color : blue500Color;
                                    btnDataTransferUpdate.FlatAppearance.MouseOverBackColor = isDataStreamActive ? red600Color : blue600Color;

                                    btnDataRecordUpdate.BackColor = isDataRecordActive ? red700Color : blue700Color;
                                    btnDataRecordUpdate.FlatAppearance.BorderColor = isDataRecordActive ? red700Color : blue700Color;
                                    btnDataRecordUpdate.FlatAppearance.MouseDownBackColor = isDataRecordActive ? red500Color : blue500Color;
                                    btnDataRecordUpdate.FlatAppearance.MouseOverBackColor = isDataRecordActive ? red600Color : blue600Color;

                                    btnDevicesManagementRefresh.BackColor = blue700Color;
                                    btnApplicationRestart.BackColor = blue700Color;
                                    btnLensDistortionCalibrationAdd.BackColor = blue700Color;
                                    btnLensAlignmentCalibrationAdd.BackColor = blue700Color;
                                }));
                            }
                        }));
                    }
                }
            }
            catch (Exception exc)
            {
                // This catch only covers the synchronous part, up to the Task.Run call. Failures
                // inside the task are caught inside it.
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// The combo box index is cast straight to BiaxialDataUsageMode, so the order of the combo
        /// items must match the order of the enum. Update runs before the grid and graph are
        /// redrawn.
        /// </summary>
        private void btnLensAlignmentUsageUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.LensAlignmentDistortion.UsageMode = (BiaxialDataUsageMode)cbLensAlignmentUsageMode.SelectedIndex;
                
                cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                       (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());

                dgvLensAlignmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText($"Lens alignment Usage mode: {cbLensAlignmentUsageMode.SelectedItem:F4}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Casts the combo box index to BiaxialDataInterpolationMode in the same way, then calls
        /// Update and redraws. The combo items must follow the enum order.
        /// </summary>
        private void btnLensAlignmentInterpolationUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.LensAlignmentDistortion.InterpolationMode = (BiaxialDataInterpolationMode)cbLensAlignmentInterpolationMode.SelectedIndex;
                
                cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                       (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());

                dgvLensAlignmentCalibrationData_Graph();

                txtCalibrationConsole_AppendText($"Lens alignment Interpolation mode: {cbLensAlignmentInterpolationMode.SelectedItem:F4}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Selects fixed chart type and axes entries by index, then calls the chart update handler
        /// and the chart tab handler directly, in that order. The chart is built from the new
        /// selection before its tab is shown.
        /// </summary>
        private void btnLensAlignmentInterpolationChart_Click(object sender, EventArgs e)
        {
            cbCalibrationChartsType.SelectedIndex = 10;
            cbCalibrationChartsAxes.SelectedIndex = 4;

            btnCalibrationChartsUpdate_Click(null, EventArgs.Empty);
            btnCalibrationChartsTab_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// Adds a row at the current rounded zoom and focus. The row's distortion is interpolated
        /// from the existing entries, or is Distortion.Empty when the table is empty. The new row's
        /// value is computed before it is added, so it comes only from the earlier rows.
        /// </summary>
        private void btnLensAlignmentCalibrationDataInterpolate_Click(object sender, EventArgs e)
        {
            try
            {
                float encoderZoomValue = zoomEncoderNumericObject.Value;
                float encoderFocusValue = focusEncoderNumericObject.Value;

                encoderZoomValue = zoomFocusRound(encoderZoomValue);
                encoderFocusValue = zoomFocusRound(encoderFocusValue);

                Distortion distortion;

                // Interpolate is only called when there is at least one entry. An empty table
                // gives Distortion.Empty.
                if (cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Count > 0)
                    distortion = cameraCalibration.CalibrationData.LensAlignmentDistortion.Interpolate(encoderZoomValue, encoderFocusValue);
                else
                    distortion = Distortion.Empty;

                // After the Add, Update must run before the grid, graph and tab refresh so they
                // see the new entry.
                cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Add(new BiaxialData<Distortion>(encoderZoomValue,
                                                                                                                   encoderFocusValue, distortion));
                cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                       (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());

                dgvLensAlignmentCalibrationData_Graph();
                btnLensAlignmentTab_Refresh();

                txtCalibrationConsole_AppendText($"Lens alignment K1 K2 K3: {distortion.K1:F4}    {distortion.K2:F4}    {distortion.K3:F4}",
                                                 $"Lens alignment P1 P2: {distortion.P1:F4}    {distortion.P2:F4}",
                                                 $"Lens alignment Cx Cy: {distortion.Cx:F4}    {distortion.Cy:F4}",
                                                 $"Lens alignment Fx Fy: {distortion.Fx:F4}    {distortion.Fy:F4}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Works the same way as the interpolate handler, but calls Extrapolate on the existing
        /// entries for the current rounded zoom and focus. An empty table again gives
        /// Distortion.Empty.
        /// </summary>
        private void btnLensAlignmentCalibrationDataExtrapolate_Click(object sender, EventArgs e)
        {
            try
            {
                float encoderZoomValue = zoomEncoderNumericObject.Value;
                float encoderFocusValue = focusEncoderNumericObject.Value;

                encoderZoomValue = zoomFocusRound(encoderZoomValue);
                encoderFocusValue = zoomFocusRound(encoderFocusValue);

                Distortion distortion;

                if (cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Count > 0)
                    distortion = cameraCalibration.CalibrationData.LensAlignmentDistortion.Extrapolate(encoderZoomValue, encoderFocusValue);
                else
                    distortion = Distortion.Empty;

                // The extrapolated value is added as a new row, then Update runs before anything
                // is redrawn.
                cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Add(new BiaxialData<Distortion>(encoderZoomValue,
                                                                                                                   encoderFocusValue, distortion));
                cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                       (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());

                dgvLensAlignmentCalibrationData_Graph();
                btnLensAlignmentTab_Refresh();

                txtCalibrationConsole_AppendText($"Lens alignment K1 K2 K3: {distortion.K1:F4}    {distortion.K2:F4}    {distortion.K3:F4}",
                                                 $"Lens alignment P1 P2: {distortion.P1:F4}    {distortion.P2:F4}",
                                                 $"Lens alignment Cx Cy: {distortion.Cx:F4}    {distortion.Cy:F4}",
                                                 $"Lens alignment Fx Fy: {distortion.Fx:F4}    {distortion.Fy:F4}");
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Deletes the DataList entry at the index of the first selected grid row. This depends on
        /// the grid rows being built from DataList in the same order, as every Refresh call in this
        /// form does.
        /// </summary>
        private void btnLensAlignmentCalibrationDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvLensAlignmentCalibrationData.SelectedRows.Count > 0)
                {
                    // Nothing happens when no row is selected, because the check above guards the
                    // RemoveAt.
                    cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.RemoveAt(dgvLensAlignmentCalibrationData.SelectedRows[0].Index);
                    
                    cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                    btnLensAlignmentTab_Refresh();

                    dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                           (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());

                    // After the rebuild the grid is selected and focused again so keyboard
                    // navigation keeps working.
                    dgvLensAlignmentCalibrationData.Select();
                    dgvLensAlignmentCalibrationData.Focus();

                    dgvLensAlignmentCalibrationData_Graph();
                }
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Removes every entry, then calls Update on the empty table before the tab, grid and graph
        /// are refreshed.
        /// </summary>
        private void btnLensAlignmentCalibrationDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Clear();

                cameraCalibration.CalibrationData.LensAlignmentDistortion.Update();

                btnLensAlignmentTab_Refresh();

                dgvLensAlignmentCalibrationData.Refresh(cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select
                                                       (t => $"{t.X:F4}    {t.Y:F4}    {t.Value.K1:F4}").ToArray());

                dgvLensAlignmentCalibrationData.Select();
                dgvLensAlignmentCalibrationData.Focus();

                dgvLensAlignmentCalibrationData_Graph();
            }
            catch (Exception exc)
            {
                txtCalibrationConsole_AppendExceptionMessage(exc);
            }
        }
    }
}
