/*
 * Button handlers on the main form that store camera-tracking device settings in appConfig, under
 * keys of the form "Devices", "CameraTracking", device, setting. Every handler follows the same
 * sequence: read and normalize the form input, write the normalized value back into its text box,
 * set the config values, call appConfig.Save, and then print a confirmation and an orange
 * "Application restart required!" line to the calibration console. IP address inputs have commas
 * turned into dots and fall back to loopback when parsing fails. Port inputs fall back to a fixed
 * default for each device and are clamped below at zero. No handler here starts, stops or
 * reconfigures a device; each one only persists values and prints the restart notice. Any
 * exception is caught in the handler and printed to the same console, so a failed click never
 * escapes the UI event.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Persists which camera tracking device is enabled, based on the position of the selected
		/// entry in cbCameraTargetTrackingDevice. Every branch writes all thirteen Enabled flags
		/// (Antilatency through Emulator), so the previously chosen device is always switched off
		/// in the same click. The case numbers depend on the order of the combo box items. Adding a
		/// device means adding a case and also adding a false line for it to every other branch,
		/// including default, so that the new flag is cleared when another entry is picked.
		/// </summary>
		private void btnCameraTargetTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// SelectedIndex is -1 when nothing is selected. That value, index 0, and any index
				// above 12 all reach the default branch.
				switch (cbCameraTargetTrackingDevice.SelectedIndex)
				{
					// Index 1 enables Antilatency alone. Each later case follows the same pattern:
					// exactly one flag is true and the other twelve are false, except case 6.
					case 1:
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 2:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient","Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 3:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 4:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 5:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 6:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						// Case 6 is the one branch that sets two flags true: FreeDClient0 and
						// FreeDClient1 are enabled together. Their two ports come from
						// btnFreeDClientTrackingDeviceUpdate_Click, which stores one port for each
						// of these two keys.
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 7:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 8:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 9:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 10:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 11:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					case 12:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(true, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
					// Covers index 0, no selection (-1) and any unmapped index. It writes false to
					// all thirteen flags, which leaves no camera tracking device enabled.
					default:
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Antilatency", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OpenVR", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OptiTrack", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "URClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "HRClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient0", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "MoSysClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "StypeClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "OSCClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "JSONClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "XMLClient", "Enabled");
						appConfig.SetValue<bool>(false, "Devices", "CameraTracking", "Emulator", "Enabled");
						break;
				}

				// Save runs only after all flag writes. If an earlier call throws, Save is
				// skipped, and the catch block prints the exception instead of the two
				// confirmation lines.
				appConfig.Save();

				// SelectedItem is the displayed entry itself. With no selection it is null, and
				// the interpolated string then ends after the colon.
				txtCalibrationConsole_AppendText($"Camera tracking device: {cbCameraTargetTrackingDevice.SelectedItem}");
				// The warning is printed after every successful save, whichever branch ran,
				// including the all-off default.
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				// Exceptions from config writes, saving or console output are reported here, not
				// rethrown. The user sees the message but gets no restart notice.
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the IP address for URClient. The same normalize, write back, save and log
		/// sequence is repeated by the HRClient and OptiTrack handlers.
		/// </summary>
		private void btnURClientTrackingDevice_Click(object sender, EventArgs e)
		{
			try
			{
				if (!IPAddress.TryParse(txtURClientTrackingDeviceIPAddress.Text.Replace(',', '.'), out IPAddress ipAddress))
				{
					ipAddress = IPAddress.Parse("127.0.0.1");
				}

				txtURClientTrackingDeviceIPAddress.Text = ipAddress.ToString();

				// The address is stored as its string form, not as an IPAddress, under the
				// URClient "IPAddress" key.
				appConfig.SetValue<string>(ipAddress.ToString(), "Devices", "CameraTracking", "URClient", "IPAddress");

				appConfig.Save();

				// The console line uses the same ToString form that was saved, so the log, the
				// text box and the config all agree.
				txtCalibrationConsole_AppendText($"Universal Robots Client IP address: {ipAddress.ToString()}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the IP address for HRClient. Parsing, the loopback fallback and the write-back
		/// behave the same way as in the URClient handler.
		/// </summary>
		private void btnHRClientTrackingDevice_Click(object sender, EventArgs e)
		{
			try
			{
				// Same comma-to-dot replacement as the URClient box, e.g. "10,0,0,5" becomes
				// 10.0.0.5.
				if (!IPAddress.TryParse(txtHRClientTrackingDeviceIPAddress.Text.Replace(',', '.'), out IPAddress ipAddress))
				{
					ipAddress = IPAddress.Parse("127.0.0.1");
				}

				txtHRClientTrackingDeviceIPAddress.Text = ipAddress.ToString();

				// Saved under the HRClient key, separately from the URClient address, so the two
				// robots can use different addresses.
				appConfig.SetValue<string>(ipAddress.ToString(), "Devices", "CameraTracking", "HRClient", "IPAddress");

				appConfig.Save();

				txtCalibrationConsole_AppendText($"Hyundai Robotics Client IP address: {ipAddress.ToString()}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the two FreeD ports together, one for FreeDClient0 and one for FreeDClient1, the
		/// pair that case 6 of the device selector enables. Each box is parsed on its own, so one
		/// bad entry does not reset the other.
		/// </summary>
		private void btnFreeDClientTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// A failed parse (empty box, letters, or a number beyond int range) gives the
				// default 8001 for the first port.
				if (!int.TryParse(txtFreeDClientTrackingDevicePort.Text, out int port))
				{
					port = 8001;
				}

				if (!int.TryParse(txtFreeDClientTrackingDevicePort1.Text, out int port1))
				{
					// The second port defaults to 8002, so with both boxes invalid the two clients
					// still get different ports.
					port1 = 8002;
				}

				// Negative values are clamped to 0, e.g. "-5" is saved as 0. There is no upper
				// bound, so "70000" is saved unchanged.
				port = Math.Max(port, 0);
				port1 = Math.Max(port1, 0);

				// Both boxes are rewritten with the normalized numbers, so a default or clamped
				// value becomes visible before it is saved.
				txtFreeDClientTrackingDevicePort.Text = port.ToString();
				txtFreeDClientTrackingDevicePort1.Text = port1.ToString();

				// The first box maps to FreeDClient0 and the second to FreeDClient1. Swapping
				// these keys would swap which client listens on which port.
				appConfig.SetValue<int>(port, "Devices", "CameraTracking", "FreeDClient0", "Port");
				appConfig.SetValue<int>(port1, "Devices", "CameraTracking", "FreeDClient1", "Port");

				appConfig.Save();

				// Both ports are logged on one line, separated by two spaces.
				txtCalibrationConsole_AppendText($"FreeD Client Ports: {port}  {port1}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the MoSysClient port. Parsing, the default and the clamping follow the same
		/// pattern as the FreeD ports.
		/// </summary>
		private void btnMoSysClientTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Unparsable text falls back to 8003, a default that differs from those of the
				// other port handlers.
				if (!int.TryParse(txtMoSysClientTrackingDevicePort.Text, out int port))
				{
					port = 8003;
				}

				// Only negatives are corrected, so 0 and very large values pass through as typed.
				port = Math.Max(port, 0);

				txtMoSysClientTrackingDevicePort.Text = port.ToString();

				// Saved as an int under the MoSysClient "Port" key.
				appConfig.SetValue<int>(port, "Devices", "CameraTracking", "MoSysClient", "Port");

				appConfig.Save();

				txtCalibrationConsole_AppendText($"Mo-Sys Client Port: {port}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the StypeClient port. It is parsed, defaulted to 8004 if invalid, clamped at
		/// zero, shown and saved.
		/// </summary>
		private void btnStypeClientTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				if (!int.TryParse(txtStypeClientTrackingDevicePort.Text, out int port))
				{
					// For example, an empty box saves 8004 and displays it in the text box.
					port = 8004;
				}

				// "-1" becomes 0. Values above 65535 are not limited here.
				port = Math.Max(port, 0);

				txtStypeClientTrackingDevicePort.Text = port.ToString();

				// Written only to the StypeClient key. Whether this device is used still depends
				// on the Enabled flag set by the device selector.
				appConfig.SetValue<int>(port, "Devices", "CameraTracking", "StypeClient", "Port");

				appConfig.Save();

				txtCalibrationConsole_AppendText($"Stype Client Port: {port}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores OptiTrack's local and server IP addresses and its connection type in one click.
		/// The two addresses are parsed and fall back independently.
		/// </summary>
		private void btnOptiTrackTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Comma-to-dot replacement as in the other address handlers. If the local address
				// is invalid, the server address is still parsed and saved as typed.
				if (!IPAddress.TryParse(txtOptiTrackTrackingDeviceLocalIPAddress.Text.Replace(',', '.'), out IPAddress ipAddressLocal))
				{
					ipAddressLocal = IPAddress.Parse("127.0.0.1");
				}

				if (!IPAddress.TryParse(txtOptiTrackTrackingDeviceServerIPAddress.Text.Replace(',', '.'), out IPAddress ipAddressServer))
				{
					ipAddressServer = IPAddress.Parse("127.0.0.1");
				}

				txtOptiTrackTrackingDeviceLocalIPAddress.Text = ipAddressLocal.ToString();
				txtOptiTrackTrackingDeviceServerIPAddress.Text = ipAddressServer.ToString();

				// The two addresses go to separate keys, LocalIPAddress and ServerIPAddress, each
				// stored as text.
				appConfig.SetValue<string>(ipAddressLocal.ToString(), "Devices", "CameraTracking", "OptiTrack", "LocalIPAddress");
				appConfig.SetValue<string>(ipAddressServer.ToString(), "Devices", "CameraTracking", "OptiTrack", "ServerIPAddress");
				// The connection type is stored as the combo box position, not its text. With no
				// selection, -1 is what gets saved.
				appConfig.SetValue<int>(cbOptiTrackTrackingDeviceConnectionType.SelectedIndex, "Devices", "CameraTracking", "OptiTrack", "ConnectionType");

				appConfig.Save();

				// A single call prints three lines: both addresses and the displayed connection
				// type text.
				txtCalibrationConsole_AppendText($"OptiTrack Client Local IP address: {ipAddressLocal.ToString()}",
					$"OptiTrack Client Server IP address: {ipAddressServer.ToString()}",
					$"OptiTrack Client Connection type: {cbOptiTrackTrackingDeviceConnectionType.SelectedItem}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the OSCClient port. It is parsed, defaulted to 8005 if invalid, clamped at zero,
		/// shown and saved.
		/// </summary>
		private void btnOSCClientTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// "abc" or an empty box gives 8005.
				if (!int.TryParse(txtOSCClientTrackingDevicePort.Text, out int port))
				{
					port = 8005;
				}

				// A negative entry such as "-8000" is saved as 0.
				port = Math.Max(port, 0);

				txtOSCClientTrackingDevicePort.Text = port.ToString();

				// Saved under the OSCClient "Port" key.
				appConfig.SetValue<int>(port, "Devices", "CameraTracking", "OSCClient", "Port");
				
				appConfig.Save();

				txtCalibrationConsole_AppendText($"OSC Client Port: {port}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the JSONClient port, with 8006 as its default for unparsable text.
		/// </summary>
		private void btnJSONClientTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// int.TryParse also fails on decimals such as "8006.5", so that input also saves
				// the default.
				if (!int.TryParse(txtJSONClientTrackingDevicePort.Text, out int port))
				{
					port = 8006;
				}

				// Clamping only affects negatives. Any other parsed integer is kept.
				port = Math.Max(port, 0);

				txtJSONClientTrackingDevicePort.Text = port.ToString();

				// Saved under the JSONClient "Port" key.
				appConfig.SetValue<int>(port, "Devices", "CameraTracking", "JSONClient", "Port");

				appConfig.Save();

				txtCalibrationConsole_AppendText($"JSON Client Port: {port}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Stores the XMLClient port, with 8007 as its default for unparsable text.
		/// </summary>
		private void btnXMLClientTrackingDeviceUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// The default applies whenever the parse fails, including when the box is blank.
				if (!int.TryParse(txtXMLClientTrackingDevicePort.Text, out int port))
				{
					port = 8007;
				}

				// "-3" is saved as 0.
				port = Math.Max(port, 0);

				txtXMLClientTrackingDevicePort.Text = port.ToString();

				// Saved under the XMLClient "Port" key, followed by the same save and restart
				// notice as the other handlers.
				appConfig.SetValue<int>(port, "Devices", "CameraTracking", "XMLClient", "Port");

				appConfig.Save();

				txtCalibrationConsole_AppendText($"XML Client Port: {port}");
				txtCalibrationConsole_AppendText(orange500Color, $"Application restart required!");
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}
	}
}
