/*
 * Handles the calibration data buttons and the restart button on the main form. Open and Save As
 * show a dialog through FileDialogSTA, starting in projectCalibrationDataPath, and then follow one
 * pattern. A chosen path inside that folder puts its relative name into txtCalibrationData and the
 * config key Calibration/CalibrationData/File/FileName. Any other path clears both, and only the
 * full path is logged. Open and Reset replace the shared cameraCalibration and then call
 * pnlCalibration_Refresh, while Save As only reads it. Restart stops the enabled device
 * environments before hiding the form and calling Application.Restart, and every handler writes
 * exceptions to the calibration console instead of throwing them.
 */
using Garnoria.Devices;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.URClient;
using Garnoria.Devices.UWP;
using Garnoria.Devices.XMLClient;
using Garnoria.Forms.PrizmApplication.Properties;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;
using System;
using System.IO;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Calibration

        /// <summary>
        /// Open the calibration data, display the name of the file in the textbox (Relative path).
        /// </summary>
        private void btnCalibrationDataOpen_Click(object sender, EventArgs e)
        {
            // Any failure from the dialog, the read, Deserialize or the config save lands in the
            // catch at the end. Steps done before the throw are not undone, so a failing
            // appConfig.Save leaves the new calibration loaded and shown.
            try
            {
                FileDialogSTA<OpenFileDialog> fileDialogSTA = new FileDialogSTA<OpenFileDialog>(new OpenFileDialog());

                // Formatting with {0} yields the path's text unchanged, or an empty string if
                // projectCalibrationDataPath is null.
                fileDialogSTA.FileDialog.InitialDirectory = string.Format(@"{0}", projectCalibrationDataPath);
                // Only .vcc files are offered, so a .ulens file written by Save As is not listed
                // under this filter.
                fileDialogSTA.FileDialog.Filter = @"Virtual Camera Calibration|*.vcc";
                fileDialogSTA.FileDialog.DefaultExt = @"vcc";

                if (fileDialogSTA.ShowDialog() == DialogResult.OK)
                {
                    // A missing, locked or unreadable file throws here, before anything on the
                    // form has changed.
                    string cameraCalibrationJsonSerialized = File.ReadAllText(fileDialogSTA.FileDialog.FileName);

                    // The file is read into its own instance first. A file that Deserialize
                    // rejects is reported by the catch below and leaves the current calibration,
                    // the panel and the config as they were.
                    CameraCalibration openedCameraCalibration = new CameraCalibration();
                    if (openedCameraCalibration.Deserialize(cameraCalibrationJsonSerialized) == false)
                    {
                        throw new InvalidDataException(string.Format("Not a Virtual Camera Calibration file: {0}", fileDialogSTA.FileDialog.FileName));
                    }
                    // The field is swapped only after Deserialize returned true, so the
                    // rejected-file path never touches the calibration in use.
                    cameraCalibration = openedCameraCalibration;

                    // The panel is refreshed before the textbox and config are touched, so it
                    // shows the loaded values even if the config save below throws.
                    pnlCalibration_Refresh();

                    // Both sides are lower-cased so the folder match ignores case, and take
                    // backslashes for slashes, which Mono's dialog gives. The trailing
                    // backslash stops a sibling folder whose name only starts the same from
                    // counting as inside the project folder.
                    if (fileDialogSTA.FileDialog.FileName.ToLower().Replace('/', '\\').StartsWith(string.Format(@"{0}\", projectCalibrationDataPath.ToLower().Replace('/', '\\'))))
                    {
                        // For example, with projectCalibrationDataPath "C:\P\CalibrationData" (20
                        // chars) and FileName "C:\P\CalibrationData\Lens\a.vcc", Substring(21)
                        // gives "Lens\a.vcc". The slice is taken from the unmodified FileName, so
                        // its original letter case is kept.
                        string fileName = fileDialogSTA.FileDialog.FileName.Substring(projectCalibrationDataPath.Length + 1); // Calculate the filename by subtracting the 'parent directory' path and adding one char for the 'directory separator'.

                        txtCalibrationData.Text = fileName;

                        MainForm_StatusBarLoad();

                        // The stored name is relative to projectCalibrationDataPath, not a full
                        // path.
                        appConfig.SetValue(fileName, "Calibration", "CalibrationData", "File", "FileName");
                        appConfig.Save();

                        // The logged path is composed from projectName and the relative name, not
                        // from the full path that was read.
                        txtCalibrationConsole_AppendText(green500Color, "Virtual Camera Calibration file opened!", string.Format("[{0}\\CalibrationData\\{1}]", projectName, fileName));
                    }
                    else
                    {
                        string fullFileName = fileDialogSTA.FileDialog.FileName;

                        // Outside the project folder there is no relative name, so the textbox and
                        // config entry are emptied rather than left holding the previous file's
                        // name. The calibration itself stays loaded in memory.
                        txtCalibrationData.Text = string.Empty;

                        MainForm_StatusBarLoad();

                        appConfig.SetValue(string.Empty, "Calibration", "CalibrationData", "File", "FileName");
                        appConfig.Save();

                        txtCalibrationConsole_AppendText(green500Color, "Virtual Camera Calibration file opened!", string.Format("[{0}]", fullFileName));
                    }
                }
            }
            catch (Exception exception)
            {
                // The error is only written to the console, and the handler returns normally.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Reset the calibration, clear the name of the file in the textbox.
        /// </summary>
        private void btnCalibrationDataReset_Click(object sender, EventArgs e)
        {
            try
            {
                // A new default CameraCalibration replaces the current one, and the panel is
                // refreshed right after so it stops showing the old values.
                cameraCalibration = new CameraCalibration();
                pnlCalibration_Refresh();

                txtCalibrationData.Text = string.Empty;

                MainForm_StatusBarLoad();

                // With the config entry cleared, no file name stays remembered for the reset
                // calibration.
                appConfig.SetValue(string.Empty, "Calibration", "CalibrationData", "File", "FileName");
                appConfig.Save();

                txtCalibrationConsole_AppendText(green500Color, "Virtual Camera Calibration file reseted!");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Saves the calibration, display the name of the file in the textbox (Relative path).
        /// </summary>
        private void btnCalibrationDataSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                FileDialogSTA<SaveFileDialog> fileDialogSTA = new FileDialogSTA<SaveFileDialog>(new SaveFileDialog());

                fileDialogSTA.FileDialog.InitialDirectory = string.Format(@"{0}", projectCalibrationDataPath);
                fileDialogSTA.FileDialog.Filter = @"Virtual Camera Calibration (.vcc)|*.vcc|Unreal Engine Lens File (.ulens)|*.ulens";
                fileDialogSTA.FileDialog.DefaultExt = @"vcc";

                if (fileDialogSTA.ShowDialog() == DialogResult.OK)
                {
                    // FilterIndex is 1-based: 1 is the .vcc entry, and the else branch handles the
                    // .ulens entry.
                    if (fileDialogSTA.FileDialog.FilterIndex == 1)
                    {
                        // This serializes the in-memory calibration, including any edits made in
                        // the panel. WriteAllText replaces any file already at the chosen path.
                        string cameraCalibrationJsonSerialized = cameraCalibration.Serialize();

                        File.WriteAllText(fileDialogSTA.FileDialog.FileName, cameraCalibrationJsonSerialized);

                        // This is the same folder test as in the open handler: both sides are
                        // lower-cased, slashes become backslashes, and the folder gets a trailing
                        // backslash.
                        if (fileDialogSTA.FileDialog.FileName.ToLower().Replace('/', '\\').StartsWith(string.Format(@"{0}\", projectCalibrationDataPath.ToLower().Replace('/', '\\'))))
                        {
                            string fileName = fileDialogSTA.FileDialog.FileName.Substring(projectCalibrationDataPath.Length + 1); // Calculate the filename by subtracting the 'parent directory' path and adding one char for the 'directory separator'.

                            txtCalibrationData.Text = fileName;

                            MainForm_StatusBarLoad();

                            appConfig.SetValue(fileName, "Calibration", "CalibrationData", "File", "FileName");
                            appConfig.Save();

                            txtCalibrationConsole_AppendText(green500Color, "Virtual Camera Calibration file saved!", string.Format("[{0}\\CalibrationData\\{1}]", projectName, fileName));
                        }
                        else
                        {
                            // The file is written wherever the user chose; only its full path is
                            // logged, and no name is kept in config.
                            string fullFileName = fileDialogSTA.FileDialog.FileName;

                            txtCalibrationData.Text = string.Empty;

                            MainForm_StatusBarLoad();

                            appConfig.SetValue(string.Empty, "Calibration", "CalibrationData", "File", "FileName");
                            appConfig.Save();

                            txtCalibrationConsole_AppendText(green500Color, "Virtual Camera Calibration file saved!", string.Format("[{0}]", fullFileName));
                        }
                    }
                    else
                    {
                        string ulensFile = cameraCalibrationSerializeUlens();

                        File.WriteAllText(fileDialogSTA.FileDialog.FileName, ulensFile);

                        string fullFileName = fileDialogSTA.FileDialog.FileName;

                        // Whatever the folder, the textbox and config entry are cleared after a
                        // .ulens save, so the remembered file name never points at a .ulens file.
                        txtCalibrationData.Text = string.Empty;

                        MainForm_StatusBarLoad();

                        appConfig.SetValue(string.Empty, "Calibration", "CalibrationData", "File", "FileName");
                        appConfig.Save();

                        txtCalibrationConsole_AppendText(green500Color, "Unreal Engine Lens File saved!", string.Format("[{0}]", fullFileName));
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region Application restart
        /// <summary>
        /// Closes the current application and restarts it without restarting the host operating system.
        /// </summary>
        private void btnApplicationRestart_Click(object sender, EventArgs e)
        {
            try
            {
                // A button coloured grey600Color counts as inactive, and the click then does
                // nothing at all.
                if (btnApplicationRestart.BackColor != grey600Color)
                {
                    // Each of these environments is stopped only when its own enabled flag is set.
                    if (isGearEncoderEnvironmentEnabled)
                    {
                        gearEncoderEnvironment.Stop();
                    }
                    if (isServoEncoderEnvironmentEnabled)
                    {
                        servoEncoderEnvironment.Stop();
                    }
                    if (isAntilatencyEnvironmentEnabled)
                    {
                        antilatencyEnvironment.Stop();
                    }
                    if (isOptiTrackEnvironmentEnabled)
                    {
                        optiTrackEnvironment.Stop();
                    }
                    if (isOpenVREnvironmentEnabled)
                    {
                        openVREnvironment.Stop();
                    }
                    if (isURClientEnvironmentEnabled)
                    {
                        urClientEnvironment.Stop();
                    }
                    if (isHRClientEnvironmentEnabled)
                    {
                        hrClientEnvironment.Stop();
                    }

                    // The two FreeD environments serve the camera, zoom/focus and reference roles,
                    // and each is stopped only if IsStarted.
                    if (isCameraFreeDClientEnvironmentEnabled || isZoomFocusFreeDClientEnvironmentEnabled || isReferenceFreeDClientEnvironmentEnabled)
                    {
                        if (freedClientEnvironment0.IsStarted)
                        {
                            freedClientEnvironment0.Stop();
                        }
                        if (freedClientEnvironment1.IsStarted)
                        {
                            freedClientEnvironment1.Stop();
                        }
                    }
                    if (isCameraMoSysClientEnvironmentEnabled || isZoomFocusMoSysClientEnvironmentEnabled || isReferenceMoSysClientEnvironmentEnabled)
                    {
                        // MoSys is left running here when its port equals either FreeD port. Each
                        // later client repeats the check with a longer list: Stype also skips the
                        // MoSys port, OSC adds Stype, JSON adds OSC and XML adds JSON. For
                        // example, a StypeClientPort equal to FreeDClientPort1 means
                        // stypeClientEnvironment.Stop is not called.
                        if (moSysClientEnvironment.IsStarted && MoSysClientPort != FreeDClientPort0 && MoSysClientPort != FreeDClientPort1)
                        {
                            moSysClientEnvironment.Stop();
                        }
                    }
                    if (isCameraStypeClientEnvironmentEnabled || isZoomFocusStypeClientEnvironmentEnabled || isReferenceStypeClientEnvironmentEnabled)
                    {
                        if (stypeClientEnvironment.IsStarted && StypeClientPort != FreeDClientPort0 && StypeClientPort != FreeDClientPort1 && StypeClientPort != MoSysClientPort)
                        {
                            stypeClientEnvironment.Stop();
                        }
                    }
                    if (isCameraOSCClientEnvironmentEnabled || isZoomFocusOSCClientEnvironmentEnabled)
                    {
                        if (oscClientEnvironment.IsStarted && OSCClientPort != FreeDClientPort0 && OSCClientPort != FreeDClientPort1 && OSCClientPort != MoSysClientPort && OSCClientPort != StypeClientPort)
                        {
                            oscClientEnvironment.Stop();
                        }
                    }
                    if (isCameraJSONClientEnvironmentEnabled || isZoomFocusJSONClientEnvironmentEnabled)
                    {
                        if (jsonClientEnvironment.IsStarted && JSONClientPort != FreeDClientPort0 && JSONClientPort != FreeDClientPort1 && JSONClientPort != MoSysClientPort && JSONClientPort != StypeClientPort && JSONClientPort != OSCClientPort)
                        {
                            jsonClientEnvironment.Stop();
                        }
                    }
                    if (isCameraXMLClientEnvironmentEnabled || isZoomFocusXMLClientEnvironmentEnabled)
                    {
                        if (xmlClientEnvironment.IsStarted && XMLClientPort != FreeDClientPort0 && XMLClientPort != FreeDClientPort1 && XMLClientPort != MoSysClientPort && XMLClientPort != StypeClientPort && XMLClientPort != OSCClientPort && XMLClientPort != JSONClientPort)
                        {
                            xmlClientEnvironment.Stop();
                        }
                    }

                    // The emulator covers four roles, including video, and is stopped if any of
                    // them is enabled and it has started.
                    if (isCameraEmulatorEnvironmentEnabled || isZoomFocusEmulatorEnvironmentEnabled || isReferenceEmulatorEnvironmentEnabled || isVideoEmulatorEnvironmentEnabled)
                    {
                        if (emulatorEnvironment.IsStarted)
                        {
                            emulatorEnvironment.Stop();
                        }
                    }

                    // deckLinkCaptureCard is shared by SDI video input and both SDI reference
                    // options.
                    if (isSDIVideoInputVideoEnabled || isSDIReferenceInputReferenceEnabled || isSDIVideoInputReferenceEnabled)
                    {
                        if (deckLinkCaptureCard.IsStarted)
                        {
                            deckLinkCaptureCard.Stop();
                        }
                    }

                    if (isUWPVideoInputVideoEnabled || isUWPVideoInputReferenceEnabled)
                    {
                        if (uwpVideoInput.IsStarted)
                        {
                            uwpVideoInput.Stop();
                        }
                    }
                    if (isDSVideoInputVideoEnabled)
                    {
                        if (dsVideoInput.IsStarted)
                        {
                            dsVideoInput.Stop();
                        }
                    }

                    // Hiding and disabling the form first keeps it from taking clicks while
                    // Application.Restart closes this instance and starts a new one.
                    Hide();

                    Enabled = false;

                    Application.Restart();
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
    }
}
