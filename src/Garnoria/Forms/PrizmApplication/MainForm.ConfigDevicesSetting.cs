/*
 * Writes the device choices made on the settings page into appConfig and saves them. The video and
 * reference input Update handlers turn the selected combo index into a set of Enabled flags under
 * Devices/VideoInput or Devices/ReferenceInput. The camera name and sync mode handlers store the
 * selected entry or its index. Each of these only writes config, then logs the choice and an
 * orange notice that a restart is required. The KeyDown handlers let Enter in a tracking device
 * text box run the matching Update click handler, and every handler sends exceptions to the
 * calibration console.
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
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Video Input
        /// <summary>
        /// Click event of the Video Input Device - Update Button.
        /// </summary>
        private void btnVideoInputDeviceUpdate_Click(object sender, EventArgs e)
        {
            // SetValue calls made before a throw are not undone; the catch only logs the
            // exception.
            try
            {
                // Every branch writes all four Enabled keys, so at most one is true afterwards and
                // an earlier choice never stays set. Index 0, -1 when nothing is selected, and any
                // index above 4 fall to default, which sets all four to false. For example, index
                // 3 sets DSVideoInput to true and SDIVideoInput, UWPVideoInput and Emulator to
                // false.
                switch (cbVideoInputDevice.SelectedIndex)
                {
                    default:
                        appConfig.SetValue(false, "Devices", "VideoInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "DSVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "Emulator", "Enabled");
                        break;
                    case 1:
                        appConfig.SetValue(true, "Devices", "VideoInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "DSVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "Emulator", "Enabled");
                        break;
                    case 2:
                        appConfig.SetValue(false, "Devices", "VideoInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(true, "Devices", "VideoInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "DSVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "Emulator", "Enabled");
                        break;
                    case 3:
                        appConfig.SetValue(false, "Devices", "VideoInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(true, "Devices", "VideoInput", "DSVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "Emulator", "Enabled");
                        break;
                    case 4:
                        appConfig.SetValue(false, "Devices", "VideoInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "VideoInput", "DSVideoInput", "Enabled");
                        appConfig.SetValue(true, "Devices", "VideoInput", "Emulator", "Enabled");
                        break;
                }

                // A single Save after the switch persists all four flags together.
                appConfig.Save();

                // SelectedItem goes through string.Format, so a null selection logs an empty name.
                txtCalibrationConsole_AppendText(string.Format("Video input device: {0}", cbVideoInputDevice.SelectedItem));

                // The choice is only stored, and nothing here stops or starts a device, hence the
                // restart notice.
                txtCalibrationConsole_AppendText(orange500Color, string.Format("Application restart required!"));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Click event of the UWP Camera Device - Update Button.
        /// </summary>
        private void btnUWPCameraDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Index 0 stores an empty string instead of the entry's text, and any other index
                // stores the selected item itself.
                appConfig.SetValue<object>(cbUWPCameraDevice.SelectedIndex == 0 ? string.Empty : cbUWPCameraDevice.SelectedItem, "Devices", "VideoInput", "UWPVideoInput", "Name");

                appConfig.Save();

                // The log shows the selected entry text even when index 0 stored an empty string.
                txtCalibrationConsole_AppendText(string.Format("UWP Video Input device: {0}", cbUWPCameraDevice.SelectedItem));

                txtCalibrationConsole_AppendText(orange500Color, string.Format("Application restart required!"));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Click event of the Direct Show Camera Device - Update Button.
        /// </summary>
        private void btnDSCameraDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The same rule as for the UWP name applies: index 0 stores an empty string under
                // DSVideoInput/Name, and other indices store the selected item.
                appConfig.SetValue<object>(cbDSCameraDevice.SelectedIndex == 0 ? string.Empty : cbDSCameraDevice.SelectedItem, "Devices", "VideoInput", "DSVideoInput", "Name");

                appConfig.Save();

                txtCalibrationConsole_AppendText(string.Format("Direct Show Video Input device: {0}", cbDSCameraDevice.SelectedItem));

                // As with the other settings, the new device name is only written to config here.
                txtCalibrationConsole_AppendText(orange500Color, string.Format("Application restart required!"));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region Reference Input
        /// <summary>
        /// Click event of the Reference Input Device - Update Button.
        /// </summary>
        private void btnReferenceInputDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // There are seven Enabled keys, one for each index from 1 to 7, in this order:
                // SDIReferenceInput, SDIVideoInput, UWPVideoInput, FreeDClient0, MoSysClient,
                // StypeClient, Emulator. Index 0, -1 and anything above 7 hit default and clear
                // all seven. For example, index 5 sets MoSysClient to true and the six others to
                // false.
                switch (cbReferenceInputDevice.SelectedIndex)
                {
                    default:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        // These keys live under Devices/ReferenceInput, so choosing SDI or UWP
                        // video as the reference leaves the Devices/VideoInput flags written by
                        // the video handler untouched.
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 1:
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 2:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 3:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 4:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 5:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 6:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                    case 7:
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                        appConfig.SetValue(false, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                        appConfig.SetValue(true, "Devices", "ReferenceInput", "Emulator", "Enabled");
                        break;
                }

                // The config is saved once, after all seven flags are written.
                appConfig.Save();

                txtCalibrationConsole_AppendText(string.Format("Reference input device: {0}", cbReferenceInputDevice.SelectedItem));

                txtCalibrationConsole_AppendText(orange500Color, string.Format("Application restart required!"));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Click event of the SDI Genlock Reference Input Device Sync mode (Frequency) - Update Button.
        /// </summary>
        private void btnSDIGenlockReferenceInputDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // The index is stored, not the text, so the stored value depends on the order of
                // the combo entries. If nothing is selected, -1 is stored.
                appConfig.SetValue(cbSDIGenlockReferenceInputDeviceSyncMode.SelectedIndex, "Devices", "ReferenceInput", "SDIReferenceInput", "SyncMode");

                appConfig.Save();

                // The log names the entry text, while the config holds its index.
                txtCalibrationConsole_AppendText(string.Format("SDI Reference Input Sync frequency mode: {0}", cbSDIGenlockReferenceInputDeviceSyncMode.SelectedItem));

                txtCalibrationConsole_AppendText(orange500Color, string.Format("Application restart required!"));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Click event of the Emulator Sync mode - Update Button.
        /// </summary>
        private void btnEmulatorSyncModeUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // This is stored under Devices/ReferenceInput/Emulator, next to that device's
                // Enabled flag, as the raw combo index, with the same ordering rule as the SDI
                // sync mode.
                appConfig.SetValue(cbEmulatorSyncMode.SelectedIndex, "Devices", "ReferenceInput", "Emulator", "SyncMode");

                appConfig.Save();

                // The log shows the entry text; only the index was written above.
                txtCalibrationConsole_AppendText(string.Format("Emulator Sync mode: {0}", cbEmulatorSyncMode.SelectedItem));

                txtCalibrationConsole_AppendText(orange500Color, string.Format("Application restart required!"));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region FreeD Client Tracking Device
        /// <summary>
        /// KeyDown event of the FreeD Client Tracking Device
        /// </summary>
        private void txtFreeDClientTrackingDevicePort_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter from a TextBox triggers the update, and other keys pass through
                // untouched. The Update handler is called directly, with a null sender and empty
                // event args.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnFreeDClientTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    // Handled and SuppressKeyPress keep Enter from reaching the text box, so no
                    // KeyPress event follows for it.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                // An exception escaping the called Update handler is also caught and logged here.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region MoSys Client Tracking Device
        /// <summary>
        /// KeyDown event of the MoSys Client Tracking Device.
        /// </summary>
        private void txtMoSysClientTrackingDevicePort_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // This uses the same Enter routing as the FreeD port box, here into
                // btnMoSysClientTrackingDeviceUpdate_Click.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnMoSysClientTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    // Both flags are set only after the Update call returned without throwing.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region Stype Client Tracking Device
        /// <summary>
        /// KeyDown event of the Stype Client Tracking Device.
        /// </summary>
        private void txtStypeClientTrackingDevicePort_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the Stype port box runs btnStypeClientTrackingDeviceUpdate_Click the
                // same way, with a null sender.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnStypeClientTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region OptiTrack Tracking Device
        /// <summary>
        /// KeyDown event of the OptiTrack Tracking Device
        /// </summary>
        private void txtOptiTrackTrackingDevice_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // This KeyDown handler serves the OptiTrack text box; Enter runs
                // btnOptiTrackTrackingDeviceUpdate_Click.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnOptiTrackTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region UR Client Tracking Device
        /// <summary>
        /// KeyDown event of the UR Client Tracking Device.
        /// </summary>
        private void txtURClientTrackingDeviceIPAddress_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // This handler is attached to the UR client IP address box rather than a port box,
                // and Enter runs btnURClientTrackingDevice_Click.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnURClientTrackingDevice_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region HR Client Tracking Device
        /// <summary>
        /// KeyDown event of the HR Client Tracking Device.
        /// </summary>
        private void txtHRClientTrackingDeviceIPAddress_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the HR client IP address box runs btnHRClientTrackingDevice_Click, with
                // the same key suppression as the other boxes.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnHRClientTrackingDevice_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region OSC Client Tracking Device
        /// <summary>
        /// KeyDown event of the OSC Client Tracking Device.
        /// </summary>
        private void txtOSCClientTrackingDevicePort_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the OSC port box runs btnOSCClientTrackingDeviceUpdate_Click; any other
                // key is left for the text box.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnOSCClientTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region JSON Client Tracking Device
        /// <summary>
        /// KeyDown event of the JSON Client Tracking Device.
        /// </summary>
        private void txtJSONClientTrackingDevicePort_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the JSON port box runs btnJSONClientTrackingDeviceUpdate_Click, with a
                // null sender and EventArgs.Empty.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnJSONClientTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region XML Client Tracking Device
        /// <summary>
        /// KeyDown event of the XML Client Tracking Device.
        /// </summary>
        private void txtXMLClientTrackingDevicePort_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the XML port box runs btnXMLClientTrackingDeviceUpdate_Click; a sender
                // that is not a TextBox is ignored.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    btnXMLClientTrackingDeviceUpdate_Click(null, EventArgs.Empty);

                    // Suppressing the key here also keeps the Enter press out of the text box's
                    // own text handling.
                    e.Handled = true;
                    e.SuppressKeyPress = true;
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
