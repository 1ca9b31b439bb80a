/*
 * Drives the camera tracking part of the calibration form. It picks the tracking device, edits and
 * persists the laser rangefinder tool offset, nudges filter and offset values from the keyboard,
 * and flags the tab when settings differ from defaults. Tool offset presets are read from *.config
 * files into three parallel lists (titles, positions, Euler rotations), whose indexes match the
 * preset combo box. Applying a preset copies its values into the text boxes, then runs the update
 * handler, which parses, rounds, stores and saves them. The KeyDown handlers turn Up/Down into
 * steps and Enter into a commit, each ending in the matching update handler.
 */
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        // Camera tracking Laser Rangefinder preset
        private void btnCameraTrackingToolOffsetPresetApply_Click(object sender, EventArgs e)
        {
            // The bound check uses the title list, but the position and rotation lists are indexed
            // too. This holds because cbCameraTrackingToolOffsetPreset_Refresh fills all three in
            // step, so they share a count. SelectedIndex is -1 when nothing is selected, which
            // skips the copy.
            if (cbCameraTrackingToolOffsetPreset.SelectedIndex >= 0 && cbCameraTrackingToolOffsetPreset.SelectedIndex < cameraTrackingToolTitlePresetList.Count)
            {
                // Values are only written as text here; nothing is parsed or stored until the
                // update handler runs below. Index 0 is the "-" placeholder with zero position and
                // rotation, so applying it clears the offset.
                txtCameraTrackingToolOffsetPositionX.Text = cameraTrackingToolPositionPresetList[cbCameraTrackingToolOffsetPreset.SelectedIndex].X.ToFloatString();
                txtCameraTrackingToolOffsetPositionY.Text = cameraTrackingToolPositionPresetList[cbCameraTrackingToolOffsetPreset.SelectedIndex].Y.ToFloatString();
                txtCameraTrackingToolOffsetPositionZ.Text = cameraTrackingToolPositionPresetList[cbCameraTrackingToolOffsetPreset.SelectedIndex].Z.ToFloatString();
                // Rotation presets are kept as Euler angles, converted from the stored quaternion
                // when the list was built, so they go straight into the angle boxes.
                txtCameraTrackingToolOffsetRotationX.Text = cameraTrackingToolRotationEulerAnglesPresetList[cbCameraTrackingToolOffsetPreset.SelectedIndex].X.ToFloatString();
                txtCameraTrackingToolOffsetRotationY.Text = cameraTrackingToolRotationEulerAnglesPresetList[cbCameraTrackingToolOffsetPreset.SelectedIndex].Y.ToFloatString();
                txtCameraTrackingToolOffsetRotationZ.Text = cameraTrackingToolRotationEulerAnglesPresetList[cbCameraTrackingToolOffsetPreset.SelectedIndex].Z.ToFloatString();
            }
            // After applying, the selector returns to the "-" entry, so the combo does not show
            // which preset is in effect.
            if (cbCameraTrackingToolOffsetPreset.Items.Count > 0) cbCameraTrackingToolOffsetPreset.SelectedIndex = 0;
            // Commits the text boxes the same way a manual Update click would: parse, round,
            // store, save and log. This method has no exception handling of its own, but the
            // update handler catches its own errors.
            btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the six tool offset boxes, normalises them, makes them the live offset and
        /// persists it. It is called by the button, by preset apply and by the arrow and Enter key
        /// handlers, so any change to its parsing affects all of them.
        /// </summary>
        private void btnCameraTrackingToolOffsetUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // A blank or unparseable box counts as 0 instead of failing. For example, "abc" in
                // Position X gives an X offset of 0, and the box is rewritten to show 0.
                if (!txtCameraTrackingToolOffsetPositionX.Text.TryParseFloat(out float cameraTrackingToolOffsetPositionX)) cameraTrackingToolOffsetPositionX = 0.0f;
                if (!txtCameraTrackingToolOffsetPositionY.Text.TryParseFloat(out float cameraTrackingToolOffsetPositionY)) cameraTrackingToolOffsetPositionY = 0.0f;
                if (!txtCameraTrackingToolOffsetPositionZ.Text.TryParseFloat(out float cameraTrackingToolOffsetPositionZ)) cameraTrackingToolOffsetPositionZ = 0.0f;
                if (!txtCameraTrackingToolOffsetRotationX.Text.TryParseFloat(out float cameraTrackingToolOffsetRotationX)) cameraTrackingToolOffsetRotationX = 0.0f;
                if (!txtCameraTrackingToolOffsetRotationY.Text.TryParseFloat(out float cameraTrackingToolOffsetRotationY)) cameraTrackingToolOffsetRotationY = 0.0f;
                if (!txtCameraTrackingToolOffsetRotationZ.Text.TryParseFloat(out float cameraTrackingToolOffsetRotationZ)) cameraTrackingToolOffsetRotationZ = 0.0f;

                // Each component goes through SingleUtilities.Round with 6 as the digits argument
                // before it is stored or shown.
                cameraTrackingToolOffsetPositionX = SingleUtilities.Round(cameraTrackingToolOffsetPositionX, 6);
                cameraTrackingToolOffsetPositionY = SingleUtilities.Round(cameraTrackingToolOffsetPositionY, 6);
                cameraTrackingToolOffsetPositionZ = SingleUtilities.Round(cameraTrackingToolOffsetPositionZ, 6);
                cameraTrackingToolOffsetRotationX = SingleUtilities.Round(cameraTrackingToolOffsetRotationX, 6);
                cameraTrackingToolOffsetRotationY = SingleUtilities.Round(cameraTrackingToolOffsetRotationY, 6);
                cameraTrackingToolOffsetRotationZ = SingleUtilities.Round(cameraTrackingToolOffsetRotationZ, 6);

                cameraTrackingToolOffsetPosition = new Vector3(cameraTrackingToolOffsetPositionX, cameraTrackingToolOffsetPositionY, cameraTrackingToolOffsetPositionZ);
                // The rotation is held as a quaternion; angle order and units follow
                // QuaternionUtilities.Euler.
                cameraTrackingToolOffsetRotation = QuaternionUtilities.Euler(cameraTrackingToolOffsetRotationX, cameraTrackingToolOffsetRotationY, cameraTrackingToolOffsetRotationZ);

                // The angle boxes are refilled from the quaternion rather than from the typed
                // angles, so they show the rotation as it is stored. An angle that the round trip
                // represents differently will change in its box.
                Vector3 LaserRangefinderOffsetRotation = QuaternionUtilities.EulerAngles(cameraTrackingToolOffsetRotation);
                txtCameraTrackingToolOffsetPositionX.Text = cameraTrackingToolOffsetPositionX.ToFloatString();
                txtCameraTrackingToolOffsetPositionY.Text = cameraTrackingToolOffsetPositionY.ToFloatString();
                txtCameraTrackingToolOffsetPositionZ.Text = cameraTrackingToolOffsetPositionZ.ToFloatString();
                txtCameraTrackingToolOffsetRotationX.Text = LaserRangefinderOffsetRotation.X.ToFloatString();
                txtCameraTrackingToolOffsetRotationY.Text = LaserRangefinderOffsetRotation.Y.ToFloatString();
                txtCameraTrackingToolOffsetRotationZ.Text = LaserRangefinderOffsetRotation.Z.ToFloatString();

                // Position and rotation are written under
                // Devices/CameraTracking/LaserRangefinderOffset, the rotation as a quaternion.
                // Save runs only after both values are set.
                appConfig.SetValue(cameraTrackingToolOffsetPosition, "Devices", "CameraTracking", "LaserRangefinderOffset", "Position");
                appConfig.SetValue(cameraTrackingToolOffsetRotation, "Devices", "CameraTracking", "LaserRangefinderOffset", "Rotation");
                appConfig.Save();

                // The log uses four decimals, coarser than the six-digit rounding, so the console
                // can hide the last digits of a stored value.
                txtCalibrationConsole_AppendText
                (
                    $"Camera tracking Laser rangefinder offset Position: {cameraTrackingToolOffsetPositionX:F4}    {cameraTrackingToolOffsetPositionY:F4}    {cameraTrackingToolOffsetPositionZ:F4}",
                    $"Camera tracking Laser rangefinder offset Rotation: {LaserRangefinderOffsetRotation.X:F4}    {LaserRangefinderOffsetRotation.Y:F4}    {LaserRangefinderOffsetRotation.Z:F4}"
                );
            }
            catch (Exception ex)
            {
                // Any exception, for example from saving the configuration, is reported to the
                // calibration console. Fields assigned before the failure keep their new values.
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Exports the current offset fields, not the text boxes, so edits not yet committed by the
        /// update handler are left out.
        /// </summary>
        private void btnCameraTrackingTooOffsetSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                Net.JSON.JSONMessage jsonMessage = new Net.JSON.JSONMessage();
                // Uses the same LaserRangefinderOffset/Position and Rotation keys that
                // cbCameraTrackingToolOffsetPreset_Refresh reads, so a saved file can be loaded
                // back as a preset.
                jsonMessage.SetValue(cameraTrackingToolOffsetPosition, "LaserRangefinderOffset", "Position");
                jsonMessage.SetValue(cameraTrackingToolOffsetRotation, "LaserRangefinderOffset", "Rotation");

                string jsonString = jsonMessage.ToString();

                // The dialog starts in the project's laser rangefinder folder and defaults to the
                // .config extension that the preset scan looks for.
                FileDialogSTA<SaveFileDialog> cameraTrackingToolOffsetFileDialog = new FileDialogSTA<SaveFileDialog>(new SaveFileDialog());
                cameraTrackingToolOffsetFileDialog.FileDialog.InitialDirectory = $@"{projectLaserRangefinderPath}";
                cameraTrackingToolOffsetFileDialog.FileDialog.Filter = "Laser Rangefinder Offset|*.config";
                cameraTrackingToolOffsetFileDialog.FileDialog.DefaultExt = "config";

                if (cameraTrackingToolOffsetFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Writes the chosen file in full, replacing any existing content.
                    System.IO.File.WriteAllText(cameraTrackingToolOffsetFileDialog.FileDialog.FileName, jsonString);

                    // The prefix test ignores case and includes a trailing backslash. Only files
                    // inside that folder, not a sibling folder whose name starts the same, get the
                    // short project-relative path in the log.
                    if (cameraTrackingToolOffsetFileDialog.FileDialog.FileName.ToLower().StartsWith($@"{projectLaserRangefinderPath.ToLower()}\"))
                    {
                        // Strips the folder and its separator. For example, folder
                        // "P\LaserRangefinder" and file "P\LaserRangefinder\Cam1.config" give
                        // "Cam1.config".
                        string path = cameraTrackingToolOffsetFileDialog.FileDialog.FileName.Substring(projectLaserRangefinderPath.Length + 1);
                        // The preset list is rebuilt in both branches, so a file saved into a
                        // scanned folder appears at once. The rebuild also resets the selector to
                        // "-".
                        cbCameraTrackingToolOffsetPreset_Refresh();
                        txtCalibrationConsole_AppendText(green500Color, $"Laser Rangefinder Offset file saved!", $"[{projectName}\\LaserRangefinder\\{path}]");
                    }
                    else
                    {
                        // Outside that folder the full file path is logged.
                        string path = cameraTrackingToolOffsetFileDialog.FileDialog.FileName;
                        cbCameraTrackingToolOffsetPreset_Refresh();
                        txtCalibrationConsole_AppendText(green500Color, $"Laser Rangefinder Offset file saved!", $"[{path}]");
                    }
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        // Camera Tracking
        private void cbCameraTrackingDevice_Refresh()
        {
            try
            {
                // Rebuilds the device combo from trackingPositionProviderList and selects the
                // provider whose Id matches cameraTrackingDeviceId.
                cbCameraTrackingDevice.Items.Clear();
                // Entry 0 is always added first and is the fallback below.
                // btnCameraTrackingTab_Refresh treats combo index 0 as no device selected.
                cbCameraTrackingDevice.Items.Add(trackingPositionProviderList[0]);
                // Every provider with a non-empty Id follows, in list order.
                cbCameraTrackingDevice.Items.AddRange(trackingPositionProviderList.Where(t => t.Id != Guid.Empty).ToArray());

                ComboBoxUtilities.Refresh(cbCameraTrackingDevice.Items);

                // Looks up the saved id in the full provider list. The rotation provider is taken
                // from the same index, so the position and rotation provider lists must stay
                // aligned.
                int index = trackingPositionProviderList.FindIndex(t => t.Id == cameraTrackingDeviceId);
                // The test is > 0, not >= 0, so a missing id (-1) and a match on entry 0 both end
                // on entry 0. For example, a saved id whose device is no longer listed falls back
                // to entry 0.
                if (index > 0)
                {
                    cameraTrackingPositionProvider = trackingPositionProviderList[index];
                    cameraTrackingRotationProvider = trackingRotationProviderList[index];
                }
                else
                {
                    cameraTrackingPositionProvider = trackingPositionProviderList[0];
                    cameraTrackingRotationProvider = trackingRotationProviderList[0];
                }
                // Selects by object reference, which matches the same instance added to Items
                // above.
                cbCameraTrackingDevice.SelectedItem = cameraTrackingPositionProvider;
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Scans the project's and the application's LaserRangefinder folders for *.config files
        /// and rebuilds the preset combo together with its three parallel lists. Combo index i
        /// matches index i in each list, which preset apply relies on.
        /// </summary>
        private void cbCameraTrackingToolOffsetPreset_Refresh()
        {
            try
            {
                cbCameraTrackingToolOffsetPreset.Items.Clear();
                // Each list starts with the "-" placeholder and zero values, so index 0 exists
                // even when no files are found.
                cameraTrackingToolTitlePresetList = new List<string> { "-" };
                cameraTrackingToolPositionPresetList = new List<Vector3>() { Vector3.Zero };
                cameraTrackingToolRotationEulerAnglesPresetList = new List<Vector3>() { Vector3.Zero };

                List<System.IO.FileInfo> laserRangefinderPresetList = new List<System.IO.FileInfo>();
                // Project files are listed before application files, and missing folders are
                // skipped. A file name present in both folders appears twice with the same title.
                if (System.IO.Directory.Exists($@"{projectPath}\LaserRangefinder")) laserRangefinderPresetList.AddRange(new System.IO.DirectoryInfo($@"{projectPath}\LaserRangefinder").GetFiles("*.config").ToList());
                if (System.IO.Directory.Exists($@"{applicationPath}\LaserRangefinder")) laserRangefinderPresetList.AddRange(new System.IO.DirectoryInfo($@"{applicationPath}\LaserRangefinder").GetFiles("*.config").ToList());

                for (int i = 0; i < laserRangefinderPresetList.Count; i++)
                {
                    // Each file is read as an ApplicationConfiguration. Absent keys fall back to a
                    // zero position and an identity rotation.
                    ApplicationConfiguration laserRangefinderConfig = new ApplicationConfiguration(laserRangefinderPresetList[i].FullName);
                    // The title is the file name with ".config" removed; for example, "Stand
                    // A.config" becomes "Stand A".
                    cameraTrackingToolTitlePresetList.Add(laserRangefinderPresetList[i].Name.Replace(".config", ""));
                    cameraTrackingToolPositionPresetList.Add(laserRangefinderConfig.GetValue<Vector3>(Vector3.Zero, "LaserRangefinderOffset", "Position"));
                    // Stored quaternions are converted to Euler angles here so preset apply can
                    // write them straight into the angle boxes.
                    cameraTrackingToolRotationEulerAnglesPresetList.Add(QuaternionUtilities.EulerAngles(laserRangefinderConfig.GetValue<Quaternion>(Quaternion.Identity, "LaserRangefinderOffset", "Rotation")));

                }

                // Items are added only after every file has loaded. If a file throws, the lists
                // keep the entries read so far while the combo stays empty, and preset apply then
                // does nothing.
                for (int i = 0; i < cameraTrackingToolTitlePresetList.Count; i++)
                {
                    cbCameraTrackingToolOffsetPreset.Items.Add(cameraTrackingToolTitlePresetList[i]);
                }
                // Selects the placeholder.
                cbCameraTrackingToolOffsetPreset.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Enter in the scale factor box commits it through btnCameraScaleFactorUpdate_Click; other
        /// keys pass through untouched.
        /// </summary>
        private void txtCameraScaleFactor_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnCameraScaleFactorUpdate_Click(null, EventArgs.Empty);

                    // Handled and SuppressKeyPress keep the Enter key from being passed on to the
                    // TextBox after the commit.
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
        /// Up/Down step the median filter's integer count by one and apply it at once; Enter
        /// applies the typed value.
        /// </summary>
        private void txtCameraTrackingMedianFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    // Uses the sender rather than a fixed field, so the handler works for
                    // whichever text box it is attached to.
                    TextBox txtCameraTrackingMedianFilter = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        // Handled stays false, so the arrow key still gets the control's default
                        // handling.
                        e.Handled = false;
                        // A non-integer such as "2.5" or an empty box restarts at 0, so Up gives 1
                        // and Down gives -1. No lower bound is enforced here.
                        if (!int.TryParse(txtCameraTrackingMedianFilter.Text, out int cameraTrackingMedianFilterCount)) cameraTrackingMedianFilterCount = 0;

                        if (e.KeyCode == Keys.Up)
                        {
                            cameraTrackingMedianFilterCount += 1;
                        }
                        else
                        {
                            cameraTrackingMedianFilterCount -= 1;
                        }

                        txtCameraTrackingMedianFilter.Text = cameraTrackingMedianFilterCount.ToString();
                        // Applies with a null sender, just as an Update button click would.
                        btnCameraTrackingMedianFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingMedianFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Up/Down step the Kalman filter value by 0.0001 and apply it; Enter applies the typed
        /// value.
        /// </summary>
        private void txtCameraTrackingKalmanFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingKalmanFilter = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        // Parsed as a float; an unparseable box starts from 0, so Up gives 0.0001.
                        // For example, "0.01" with Up becomes about 0.0101.
                        if (!txtCameraTrackingKalmanFilter.Text.TryParseFloat(out float cameraTrackingKalmanFilter)) cameraTrackingKalmanFilter = 0.0f;

                        if (e.KeyCode == Keys.Up)
                        {
                            cameraTrackingKalmanFilter += 0.0001f;
                        }
                        else
                        {
                            cameraTrackingKalmanFilter -= 0.0001f;
                        }

                        // ToFloatString determines how many of these small steps show in the box.
                        txtCameraTrackingKalmanFilter.Text = cameraTrackingKalmanFilter.ToFloatString();
                        btnCameraTrackingKalmanFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingKalmanFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Up/Down step the average filter's integer count by one and apply it; Enter applies the
        /// typed value.
        /// </summary>
        private void txtCameraTrackingAverageFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingAverageFilter = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        // A non-integer or empty box restarts at 0, so Down from an empty box
                        // gives -1.
                        if (!int.TryParse(txtCameraTrackingAverageFilter.Text, out int cameraTrackingAverageFilterCount)) cameraTrackingAverageFilterCount = 0;

                        if (e.KeyCode == Keys.Up)
                        {
                            cameraTrackingAverageFilterCount += 1;
                        }
                        else
                        {
                            cameraTrackingAverageFilterCount -= 1;
                        }

                        txtCameraTrackingAverageFilter.Text = cameraTrackingAverageFilterCount.ToString();
                        btnCameraTrackingAverageFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingAverageFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Up/Down step the lerp filter amount by zoomFocusProximateDelta, the same step field used
        /// for rotation offsets; Enter applies the typed value.
        /// </summary>
        private void txtCameraTrackingLerpFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingLerpFilter = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraTrackingLerpFilter.Text.TryParseFloat(out float cameraTrackingLerpFilter)) cameraTrackingLerpFilter = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraTrackingLerpFilter += zoomFocusProximateDelta;
                        else
                            cameraTrackingLerpFilter -= zoomFocusProximateDelta;

                        txtCameraTrackingLerpFilter.Text = cameraTrackingLerpFilter.ToFloatString();
                        btnCameraTrackingLerpFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingLerpFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Up/Down step the delay filter value by 0.1 and apply it; Enter applies the typed value.
        /// </summary>
        private void txtCameraTrackingDelayFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingDelayFilter = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraTrackingDelayFilter.Text.TryParseFloat(out float cameraTrackingDelayFilter)) cameraTrackingDelayFilter = 0.0f;

                        // For example, "0.5" with Up becomes about 0.6 before formatting, and an
                        // empty box with Down becomes -0.1.
                        if (e.KeyCode == Keys.Up)
                            cameraTrackingDelayFilter += 0.1f;
                        else
                            cameraTrackingDelayFilter -= 0.1f;

                        txtCameraTrackingDelayFilter.Text = cameraTrackingDelayFilter.ToFloatString();
                        btnCameraTrackingDelayFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingDelayFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Steps whichever tracking offset position box sent the key, despite the X in the local
        /// name, by zoomFocusTickSpread. It then lets btnCameraTrackingOffsetUpdate_Click read all
        /// the boxes.
        /// </summary>
        private void txtCameraTrackingOffsetPosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingOffsetPosition = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraTrackingOffsetPosition.Text.TryParseFloat(out float cameraTrackingOffsetPositionX)) cameraTrackingOffsetPositionX = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraTrackingOffsetPositionX += zoomFocusTickSpread;
                        else
                            cameraTrackingOffsetPositionX -= zoomFocusTickSpread;

                        txtCameraTrackingOffsetPosition.Text = cameraTrackingOffsetPositionX.ToFloatString();
                        btnCameraTrackingOffsetUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingOffsetUpdate_Click(null, EventArgs.Empty);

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
        /// Steps whichever tracking offset rotation box sent the key by zoomFocusProximateDelta.
        /// btnCameraTrackingOffsetUpdate_Click then applies all the boxes together.
        /// </summary>
        private void txtCameraTrackingOffsetRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingOffsetRotation = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraTrackingOffsetRotation.Text.TryParseFloat(out float cameraTrackingOffsetRotationX)) cameraTrackingOffsetRotationX = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraTrackingOffsetRotationX += zoomFocusProximateDelta;
                        else
                            cameraTrackingOffsetRotationX -= zoomFocusProximateDelta;

                        txtCameraTrackingOffsetRotation.Text = cameraTrackingOffsetRotationX.ToFloatString();
                        btnCameraTrackingOffsetUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingOffsetUpdate_Click(null, EventArgs.Empty);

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
        /// Steps whichever camera space offset position box sent the key by zoomFocusTickSpread.
        /// btnCameraSpaceOffsetUpdate_Click then applies it.
        /// </summary>
        private void txtCameraSpaceOffsetPosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraSpaceOffsetPosition = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraSpaceOffsetPosition.Text.TryParseFloat(out float cameraSpaceOffsetPositionX)) cameraSpaceOffsetPositionX = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraSpaceOffsetPositionX += zoomFocusTickSpread;
                        else
                            cameraSpaceOffsetPositionX -= zoomFocusTickSpread;

                        txtCameraSpaceOffsetPosition.Text = cameraSpaceOffsetPositionX.ToFloatString();
                        btnCameraSpaceOffsetUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraSpaceOffsetUpdate_Click(null, EventArgs.Empty);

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
        /// Steps whichever camera space offset rotation box sent the key by
        /// zoomFocusProximateDelta. btnCameraSpaceOffsetUpdate_Click then applies it.
        /// </summary>
        private void txtCameraSpaceOffsetRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraSpaceOffsetRotation = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraSpaceOffsetRotation.Text.TryParseFloat(out float cameraSpaceOffsetRotationX)) cameraSpaceOffsetRotationX = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraSpaceOffsetRotationX += zoomFocusProximateDelta;
                        else
                            cameraSpaceOffsetRotationX -= zoomFocusProximateDelta;

                        txtCameraSpaceOffsetRotation.Text = cameraSpaceOffsetRotationX.ToFloatString();
                        btnCameraSpaceOffsetUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraSpaceOffsetUpdate_Click(null, EventArgs.Empty);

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
        /// Steps whichever tool offset position box sent the key by zoomFocusTickSpread.
        /// btnCameraTrackingToolOffsetUpdate_Click then rounds, saves and rewrites all six boxes.
        /// </summary>
        private void txtCameraTrackingToolOffsetPosition_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingToolOffsetPosition = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraTrackingToolOffsetPosition.Text.TryParseFloat(out float cameraTrackingToolOffsetPositionX)) cameraTrackingToolOffsetPositionX = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraTrackingToolOffsetPositionX += zoomFocusTickSpread;
                        else
                            cameraTrackingToolOffsetPositionX -= zoomFocusTickSpread;

                        txtCameraTrackingToolOffsetPosition.Text = cameraTrackingToolOffsetPositionX.ToFloatString();
                        btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);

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
        /// Steps whichever tool offset angle box sent the key by zoomFocusProximateDelta. The
        /// update handler then rewrites all angle boxes from the resulting quaternion.
        /// </summary>
        private void txtCameraTrackingToolOffsetRotation_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox txtCameraTrackingToolOffsetRotation = (TextBox)sender;
                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!txtCameraTrackingToolOffsetRotation.Text.TryParseFloat(out float cameraTrackingToolOffsetRotationX)) cameraTrackingToolOffsetRotationX = 0.0f;

                        if (e.KeyCode == Keys.Up)
                            cameraTrackingToolOffsetRotationX += zoomFocusProximateDelta;
                        else
                            cameraTrackingToolOffsetRotationX -= zoomFocusProximateDelta;

                        txtCameraTrackingToolOffsetRotation.Text = cameraTrackingToolOffsetRotationX.ToFloatString();
                        btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);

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
        /// Sets btnCameraTrackingTab.Tag to one of three states. It is false when combo index 0 is
        /// selected, null when a device is chosen and every filter, offset, axis mapping and scale
        /// is at its default, and true otherwise. Invalidate then repaints the button.
        /// </summary>
        private void btnCameraTrackingTab_Refresh()
        {
            try
            {
                if (cbCameraTrackingDevice.SelectedIndex == 0)
                {
                    btnCameraTrackingTab.Tag = false;
                }
                else
                {
                    // The casts assume the filter set holds median, Kalman, average, lerp and
                    // delay in slots 0 to 4. Any other order throws InvalidCastException, which
                    // the catch logs, leaving the Tag unchanged.
                    bool trackingFilterPositionConfigDefault =
                        ((MedianPositionFilter)cameraTrackingPositionFilterSet[0]).Amount == 0 &&
                        ((KalmanPositionFilter)cameraTrackingPositionFilterSet[1]).Q == 0.0f &&
                        ((KalmanPositionFilter)cameraTrackingPositionFilterSet[1]).R == 0.0f &&
                        ((AveragePositionFilter)cameraTrackingPositionFilterSet[2]).Amount == 0 &&
                        ((LerpPositionFilter)cameraTrackingPositionFilterSet[3]).Amount == 0.0f &&
                        ((DelayPositionFilter)cameraTrackingPositionFilterSet[4]).Delay == 0.0f;

                    // Defaults are zero offsets, identity rotations, axis modes 0, 1 and 2 for X,
                    // Y and Z, and scales of 1. Comparisons are exact, so a scale of 1.000001
                    // counts as changed.
                    if (trackingFilterPositionConfigDefault &&
                        cameraTrackingOffsetPosition == Vector3.Zero && cameraTrackingOffsetRotation == Quaternion.Identity &&
                        cameraSpaceOffsetPosition == Vector3.Zero && cameraSpaceOffsetRotation == Quaternion.Identity &&
                        cameraTrackingAxesPositionXMode == 0 && cameraTrackingAxesPositionYMode == 1 && cameraTrackingAxesPositionZMode == 2 &&
                        cameraTrackingAxesRotationXMode == 0 && cameraTrackingAxesRotationYMode == 1 && cameraTrackingAxesRotationZMode == 2 &&
                        cameraTrackingScalePositionX == 1f && cameraTrackingScalePositionY == 1f && cameraTrackingScalePositionZ == 1f && cameraTrackingScaleRotationX == 1f && cameraTrackingScaleRotationY == 1f && cameraTrackingScaleRotationZ == 1f)
                    {
                        btnCameraTrackingTab.Tag = null;
                    }
                    else
                    {
                        btnCameraTrackingTab.Tag = true;
                    }
                }

                // Runs in every branch, so the button is redrawn after each change of Tag.
                btnCameraTrackingTab.Invalidate();
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
    }
}
