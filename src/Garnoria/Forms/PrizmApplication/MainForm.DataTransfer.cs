/*
 * Event handlers on the main form that start and stop live data streaming and apply the settings
 * of streaming client slots 0 and 1. Each settings handler parses its text boxes or combo boxes
 * with fallbacks and clamps, writes the applied value back into the control, and stores it at the
 * slot's index in the shared per-client arrays. It then persists the value through
 * appConfig.SetValue and Save, refreshes that client's tab indicator and logs a console line.
 * Preset lists loaded from DataTransform .config files feed the DataTransform handlers, which copy
 * a preset into the controls and then call the axes and scale handlers. The start/stop handler
 * flips isDataStreamActive and greys the buttons, starts or stops three UDP servers on a
 * background task, and restores the layout through Invoke after a fixed 4000 ms delay.
 */
using Garnoria.Data;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.URClient;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Net.JSON;
using Garnoria.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
	{
		private void btnDataTransferUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Grey600 works as a busy marker. The button stays grey until the delayed callback
				// below sets it to red700 or blue700, so clicks during those 4 seconds do nothing.
				if (btnDataTransferUpdate.BackColor != grey600Color)
				{
					// The wait cursor and the greyed buttons stay in place until the delayed
					// callback, which restores all six buttons.
					UseWaitCursor = true;
					btnDevicesManagementRefresh.BackColor = grey600Color;
					btnApplicationRestart.BackColor = grey600Color;
					btnDataTransferUpdate.BackColor = grey600Color;
					btnDataRecordUpdate.BackColor = grey600Color;
					btnLensDistortionCalibrationAdd.BackColor = grey600Color;
					btnLensAlignmentCalibrationAdd.BackColor = grey600Color;

					// The flag is flipped first. Every step below, including the delayed callback,
					// reads the new value.
					isDataStreamActive = !(isDataStreamActive);

					if (isDataStreamActive)
					{
						txtCalibrationConsole_AppendText(green500Color, String.Format("Streaming start!"));
					}
					else
					{
						txtCalibrationConsole_AppendText(green500Color, String.Format("Streaming stop!"));
					}

					// Focus on tracking layout.
					btnTrackingTab.Focus();

					// Update picture box visibility.
					Invoke((MethodInvoker)(() =>
					{
						// This picture box is shown only while streaming is stopped.
						pbMainForm21.Visible = !(isDataStreamActive);
					}));

					// Update video input device settings.
					if (isSDIVideoInputVideoEnabled == true) { deckLinkCaptureCard.IsFrameCaptureActive = !(isDataStreamActive); }
					// Each enabled input has its capture switched to the opposite of the stream
					// state. Capture is turned off while streaming and back on when it stops.
					// Inputs whose enabled flag is false are left alone.
					if (isUWPVideoInputVideoEnabled == true) { uwpVideoInput.IsFrameCaptureActive = !(isDataStreamActive); }
					if (isDSVideoInputVideoEnabled == true) { dsVideoInput.IsFrameCaptureActive = !(isDataStreamActive); }
					if (isVideoEmulatorEnvironmentEnabled == true) { emulatorEnvironment.IsDataCaptureActive = !(isDataStreamActive); }

					// Refresh UDP servers.
					if (isDataStreamActive == true && client0UDPserver.IsActive == false && client1UDPserver.IsActive == false && client2UDPserver.IsActive == false)
                    {
						// The servers are started only when streaming was just turned on and none
						// of the three is active. They are stopped only when streaming was turned
						// off and all three are active. Any mixed state leaves all three as they
						// are.
						try
						{
							// Start runs on a thread-pool task, so the UI thread does not wait for
							// the three servers. The handler goes on before they have started.
							Task.Run(() =>
							{
								client0UDPserver.Start();
								client1UDPserver.Start();
								client2UDPserver.Start();
							});
						}
						catch { }
                    }
					else if (isDataStreamActive == false && client0UDPserver.IsActive == true && client1UDPserver.IsActive == true && client2UDPserver.IsActive == true)
					{
						// Stopping also runs on a thread-pool task, in the order 0, 1, 2.
						try { Task.Run(() => { client0UDPserver.Stop(); client1UDPserver.Stop(); client2UDPserver.Stop(); }); } catch { }
					}

					// Wait for video setup.
					Task.Delay(4000).ContinueWith(t =>
					{
						// The continuation runs on a thread-pool thread 4000 ms after the click,
						// so every control change is marshalled through Invoke. Exceptions raised
						// here are caught and logged to the console.
						try
						{
							Invoke((MethodInvoker)(() =>
							{
								// Restore cursor.
								UseWaitCursor = false;
								Cursor = Cursors.Default;

								// Update data transfer layout.
								btnDataTransferUpdate.Text = (isDataStreamActive == true) ? (appDictionary["     Stop"]) : (appDictionary["     Start"]);
								lblDataTransfer.Text = (isDataStreamActive == true) ? (appDictionary["Stop data streaming"]) : (appDictionary["Start data streaming"]);
								// The status icon gives recording priority over streaming. Red
								// shows while recording, whatever the stream state, green while
								// only streaming, and blue when idle. Example: isDataRecordActive
								// true and isDataStreamActive false gives red.
								lblStatusBar.Image = (Image)((isDataRecordActive == true) ? (red8x8Bitmap) : ((isDataStreamActive == true) ? (green8x8Bitmap) : (blue8x8Bitmap)));
								// Moving the BackColor off grey600 here is what lets the next
								// click pass the guard at the top.
								btnDataTransferUpdate.BackColor = (isDataStreamActive == true) ? (red700Color) : (blue700Color);
								btnDataTransferUpdate.FlatAppearance.BorderColor = (isDataStreamActive == true) ? (red700Color) : (blue700Color);
								btnDataTransferUpdate.FlatAppearance.MouseDownBackColor = (isDataStreamActive == true) ? (red500Color) : (blue500Color);
								btnDataTransferUpdate.FlatAppearance.MouseOverBackColor = (isDataStreamActive == true) ? (red600Color) : (blue600Color);
								// Update data record layout.
								btnDataRecordUpdate.BackColor = (isDataRecordActive == true) ? (red700Color) : (blue700Color);
								btnDataRecordUpdate.FlatAppearance.BorderColor = (isDataRecordActive == true) ? (red700Color) : (blue700Color);
								btnDataRecordUpdate.FlatAppearance.MouseDownBackColor = (isDataRecordActive == true) ? (red500Color) : (blue500Color);
								btnDataRecordUpdate.FlatAppearance.MouseOverBackColor = (isDataRecordActive == true) ? (red600Color) : (blue600Color);
								// Restore update colors.
								btnDevicesManagementRefresh.BackColor = blue700Color;
								btnApplicationRestart.BackColor = blue700Color;
								btnLensDistortionCalibrationAdd.BackColor = blue700Color;
								btnLensAlignmentCalibrationAdd.BackColor = blue700Color;

								// Focus on tracking layout.
								btnTrackingTab.Focus();
							}));
						}
						catch (Exception ex)
						{
							txtCalibrationConsole_AppendExceptionMessage(ex);
						}
					});
				}
			}
			catch (Exception ex)
			{
				// This catch covers only the synchronous part of the handler. The delayed
				// continuation has its own catch.
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}
		
		
		
		private void btnNetwork0UDPUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				System.Net.IPAddress ipAddress;

				// Set IP address.
				if (System.Net.IPAddress.TryParse(txtNetwork0UDPIPAddress.Text.Replace(',', '.'), out ipAddress) == false)
				{
					ipAddress = System.Net.IPAddress.Parse("0.0.0.0");
				}
				// The parsed address replaces client0IPAddress, and the text box is rewritten in
				// the address's canonical string form, so the box shows what was applied.
				client0IPAddress = ipAddress;
				txtNetwork0UDPIPAddress.Text = client0IPAddress.ToString();

				// Set port number.
				int portNumber;
				// A non-numeric port falls back to 7001, and negative values are raised to 0. A
				// port above 65535 makes the IPEndPoint constructor throw. The catch then logs it
				// after client0Port and the text box have already changed, and before the config
				// is saved.
				if (Int32.TryParse(txtNetwork0UDPPort.Text, out portNumber) == false)
				{
					portNumber = 7001;
				}
				portNumber = Math.Max(portNumber, 0);
				client0Port = portNumber;
				txtNetwork0UDPPort.Text = client0Port.ToString();

				// Update UDP streaming client.
				client0UDPserver.IPEndPoint = new System.Net.IPEndPoint(client0IPAddress, client0Port);

				// Update device status bar.
				MainForm_StatusBarLoad();

				// Update application configuration.
				appConfig.SetValue<string>(client0IPAddress.ToString(), "Streaming", "Client0", "UDPClient", "IPAddress");
				appConfig.SetValue<int>(client0Port, "Streaming", "Client0", "UDPClient", "Port");
				// Both values are set first and written with a single Save.
				appConfig.Save();

				// Refresh layout.
				btnNetwork0Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(((client0IPAddress.ToString() == "0.0.0.0") ? (blue500Color) : (green500Color)), String.Format("Streaming client (1) UDP client: {0}:{1}", ipAddress, portNumber));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}



		/// <summary>
		/// Copies the preset chosen in the client 0 preset box into the axes combo boxes and scale
		/// text boxes, then applies them. The preset lists must already be filled by
		/// cbNetworkDataTransformPreset_Refresh in the same order as the combo items. Index 0 is
		/// the "-" identity entry. A preset axis value is assigned straight to SelectedIndex, so it
		/// must be a valid item index of that combo box.
		/// </summary>
		private void btnNetwork0DataTransform_Click(object sender, EventArgs e)
		{
			// Update axes transformation to the selected preset.
			if (cbNetwork0DataTransformPreset.SelectedIndex >= 0 && cbNetwork0DataTransformPreset.SelectedIndex < dataTransformTitlePresetList.Count)
			{
				// The same preset index selects one entry from each of the parallel preset lists.
				cbNetwork0AxesTransformPositionX.SelectedIndex = dataTransformAxesPositionXPresetList[cbNetwork0DataTransformPreset.SelectedIndex];
				cbNetwork0AxesTransformPositionY.SelectedIndex = dataTransformAxesPositionYPresetList[cbNetwork0DataTransformPreset.SelectedIndex];
				cbNetwork0AxesTransformPositionZ.SelectedIndex = dataTransformAxesPositionZPresetList[cbNetwork0DataTransformPreset.SelectedIndex];
				cbNetwork0AxesTransformRotationX.SelectedIndex = dataTransformAxesRotationXPresetList[cbNetwork0DataTransformPreset.SelectedIndex];
				cbNetwork0AxesTransformRotationY.SelectedIndex = dataTransformAxesRotationYPresetList[cbNetwork0DataTransformPreset.SelectedIndex];
				cbNetwork0AxesTransformRotationZ.SelectedIndex = dataTransformAxesRotationZPresetList[cbNetwork0DataTransformPreset.SelectedIndex];
				// Update space scaling to the selected preset.
				txtNetwork0ScalePosition.Text = dataTransformPositionScalePresetList[cbNetwork0DataTransformPreset.SelectedIndex].ToString();
				txtNetwork0ScaleRotation.Text = dataTransformRotationScalePresetList[cbNetwork0DataTransformPreset.SelectedIndex].ToString();
			}

			// Reset preset selection to default.
			if (cbNetwork0DataTransformPreset.Items.Count > 0) cbNetwork0DataTransformPreset.SelectedIndex = 0;
			
			// Refresh transformation settings according to the selected preset.
			btnNetwork0AxesTransformUpdate_Click(null, EventArgs.Empty);
			// The two update handlers reread the controls just filled. They store and save the
			// axes, and parse, clamp and round the scales. The preset box is already back on "-"
			// at this point, so a later click without a new selection applies the identity preset.
			btnNetwork0ScaleUpdate_Click(null, EventArgs.Empty);
		}

		/// <summary>
		/// Stores client 0's axis mapping as the selected item indices, at index 0 of each mode
		/// array. If a combo box has no selection, -1 is stored and saved as is. The "(1)" in the
		/// log is the one-based client label for slot 0.
		/// </summary>
		private void btnNetwork0AxesTransformUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Update axes transformation.
				clientAxesPositionXModeArray[0] = cbNetwork0AxesTransformPositionX.SelectedIndex;
				clientAxesPositionYModeArray[0] = cbNetwork0AxesTransformPositionY.SelectedIndex;
				clientAxesPositionZModeArray[0] = cbNetwork0AxesTransformPositionZ.SelectedIndex;
				clientAxesRotationXModeArray[0] = cbNetwork0AxesTransformRotationX.SelectedIndex;
				clientAxesRotationYModeArray[0] = cbNetwork0AxesTransformRotationY.SelectedIndex;
				clientAxesRotationZModeArray[0] = cbNetwork0AxesTransformRotationZ.SelectedIndex;

				// Update application configuration.
				appConfig.SetValue<int>(clientAxesPositionXModeArray[0], "Streaming", "Client0", "Axes", "PositionX");
				appConfig.SetValue<int>(clientAxesPositionYModeArray[0], "Streaming", "Client0", "Axes", "PositionY");
				appConfig.SetValue<int>(clientAxesPositionZModeArray[0], "Streaming", "Client0", "Axes", "PositionZ");
				appConfig.SetValue<int>(clientAxesRotationXModeArray[0], "Streaming", "Client0", "Axes", "RotationX");
				appConfig.SetValue<int>(clientAxesRotationYModeArray[0], "Streaming", "Client0", "Axes", "RotationY");
				appConfig.SetValue<int>(clientAxesRotationZModeArray[0], "Streaming", "Client0", "Axes", "RotationZ");
				// All six axis values are written with one Save after they are set.
				appConfig.Save();

				// Refresh layout.
				btnNetwork0Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(String.Format("Streaming client (1) Axes Position: {0}    {1}    {2}", cbNetwork0AxesTransformPositionX.SelectedItem, cbNetwork0AxesTransformPositionY.SelectedItem, cbNetwork0AxesTransformPositionZ.SelectedItem)
											   , String.Format("Streaming client (1) Axes Rotation: {0}    {1}    {2}", cbNetwork0AxesTransformRotationX.SelectedItem, cbNetwork0AxesTransformRotationY.SelectedItem, cbNetwork0AxesTransformRotationZ.SelectedItem));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Applies client 0's position and rotation scale. Each factor applies to X, Y and Z alike.
		/// Unparsable text gives 1 and negative values become 0. Example: "-2.5" becomes 0 and
		/// "abc" becomes 1.
		/// </summary>
		private void btnNetwork0ScaleUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Update position scale factor.
				float positionScale;
				if (StringUtilities.TryParseFloat(txtNetwork0ScalePosition.Text, out positionScale) == false) { positionScale = 1f; }
				// Update rotation scale factor.
				float rotationScale;
				if (StringUtilities.TryParseFloat(txtNetwork0ScaleRotation.Text, out rotationScale) == false) { rotationScale = 1f; }

				// Ensure values are not negative.
				positionScale = Math.Max(positionScale, 0f);
				// Zero is allowed, so a client can be set to a scale of 0.
				rotationScale = Math.Max(rotationScale, 0f);

				// Round to 6 decimal places.
				positionScale = SingleUtilities.Round(positionScale, 6);
				// Values are rounded to 6 decimal places before they are stored. The log below
				// prints them with F4, so a stored 1.234567 is logged as 1.2346.
				rotationScale = SingleUtilities.Round(rotationScale, 6);

				// Update text boxes.
				txtNetwork0ScalePosition.Text = SingleUtilities.ToFloatString(positionScale);
				// The text boxes show the rounded, clamped value that is actually stored.
				txtNetwork0ScaleRotation.Text = SingleUtilities.ToFloatString(rotationScale);

				// Update scaling array values.
				clientScalePositionXArray[0] = positionScale;
				// One position factor fills the X, Y and Z arrays, and one rotation factor fills
				// all three rotation arrays.
				clientScalePositionYArray[0] = positionScale;
				clientScalePositionZArray[0] = positionScale;
				clientScaleRotationXArray[0] = rotationScale;
				clientScaleRotationYArray[0] = rotationScale;
				clientScaleRotationZArray[0] = rotationScale;

				// Update application configuration.
				appConfig.SetValue<float>(clientScalePositionXArray[0], "Streaming", "Client0", "Scale", "PositionX");
				appConfig.SetValue<float>(clientScalePositionYArray[0], "Streaming", "Client0", "Scale", "PositionY");
				appConfig.SetValue<float>(clientScalePositionZArray[0], "Streaming", "Client0", "Scale", "PositionZ");
				appConfig.SetValue<float>(clientScaleRotationXArray[0], "Streaming", "Client0", "Scale", "RotationX");
				appConfig.SetValue<float>(clientScaleRotationYArray[0], "Streaming", "Client0", "Scale", "RotationY");
				appConfig.SetValue<float>(clientScaleRotationZArray[0], "Streaming", "Client0", "Scale", "RotationZ");
				appConfig.Save();

				// Refresh layout.
				btnNetwork0Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(String.Format("Streaming client (1) Scale Position: {0:F4}", positionScale)
											   , String.Format("Streaming client (1) Scale Rotation: {0:F4}", rotationScale));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}
		
		/// <summary>
		/// Applies client 0's image expansion and lens distortion mode. Unparsable expansion text
		/// gives 0, and the value is clamped to the range 0 to 1 and rounded to 6 decimals.
		/// Example: 1.7 becomes 1 and -0.2 becomes 0. The lens mode is stored as the selected item
		/// index, -1 if nothing is selected.
		/// </summary>
		private void btnNetwork0ImageTransformUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Update image expansion factor.
				float expandFactor;
				if (StringUtilities.TryParseFloat(txtNetwork0ImageTransformExpand.Text, out expandFactor) == false) { expandFactor = 0f; }
				// Update lens distortion selection.
				clientLensDistortionModeArray[0] = cbNetwork0ImageTransformLens.SelectedIndex;

				// Clamp value between 0 and 1.
				expandFactor = Math.Min(Math.Max(expandFactor, 0f), 1f);
				// Round to 6 decimal places.
				expandFactor = SingleUtilities.Round(expandFactor, 6);

				// Update text boxes.
				txtNetwork0ImageTransformExpand.Text = SingleUtilities.ToFloatString(expandFactor);

				// Update expansion array values.
				clientImageExpandFactorArray[0] = expandFactor;

				// Update application configuration.
				appConfig.SetValue<float>(clientImageExpandFactorArray[0], "Streaming", "Client0", "Image", "ExpandFactor");
				// Both image values are set first and written with a single Save.
				appConfig.SetValue<int>(clientLensDistortionModeArray[0], "Streaming", "Client0", "Image", "LensDistortion");
				appConfig.Save();

				// Refresh layout.
				btnNetwork0Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(String.Format("Streaming client (1) Image Expand: {0:F4}", expandFactor)
											   , String.Format("Streaming client (1) Image Lens distortion: {0}", cbNetwork0ImageTransformLens.SelectedItem));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Applies client 0's camera id and protocol. The status bar is reloaded, but the tab
		/// indicator is not refreshed, because btnNetwork0Tab_Refresh reads neither value.
		/// </summary>
		private void btnNetwork0DataUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Update camera id.
				int cameraId;
				// Non-numeric text gives camera id 1, and negative ids are raised to 0. Example:
				// "-3" becomes 0 and "x" becomes 1.
				if (Int32.TryParse(txtNetwork0DataCameraId.Text, out cameraId) == false)
				{
					cameraId = 1;
				}
				cameraId = Math.Max(cameraId, 0);
				txtNetwork0DataCameraId.Text = cameraId.ToString();
				clientCameraIdArray[0] = cameraId;

				// Update protocol.
				clientProtocolModeArray[0] = cbNetwork0DataProtocol.SelectedIndex;

				// Update device status bar.
				MainForm_StatusBarLoad();

				// Update application configuration.
				appConfig.SetValue<int>(clientCameraIdArray[0], "Streaming", "Client0", "Data", "CameraId");
				appConfig.SetValue<int>(clientProtocolModeArray[0], "Streaming", "Client0", "Data", "Protocol");
				appConfig.Save();

				// Add message to log.
				txtCalibrationConsole_AppendText(green500Color, String.Format("Streaming client (1) Data Camera id: {0}", cameraId)
											   , String.Format("Streaming client (1) Data Protocol: {0}", cbNetwork0DataProtocol.SelectedItem));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}



		/// <summary>
		/// Rebuilds the preset lists shared by all four client preset boxes. Entry 0 is always the
		/// "-" identity preset, with axes 0, 1 and 2 and scales of 1. Each .config file found adds
		/// one entry to every parallel list, so index i means the same preset in each list and each
		/// combo box.
		/// </summary>
		private void cbNetworkDataTransformPreset_Refresh()
		{
			try
			{
				// Clear item list.
				cbNetwork0DataTransformPreset.Items.Clear();
				cbNetwork1DataTransformPreset.Items.Clear();
				cbNetwork2DataTransformPreset.Items.Clear();
				cbNetwork3DataTransformPreset.Items.Clear();

				// Add presets to the list.
				dataTransformTitlePresetList = new System.Collections.Generic.List<string>() { "-" };
				// These lists are replaced with new objects rather than cleared. The DataTransform
				// handlers read the fields, so they see the new contents on their next click.
				dataTransformAxesPositionXPresetList = new System.Collections.Generic.List<int>() { 0 };
				dataTransformAxesPositionYPresetList = new System.Collections.Generic.List<int>() { 1 };
				dataTransformAxesPositionZPresetList = new System.Collections.Generic.List<int>() { 2 };
				dataTransformAxesRotationXPresetList = new System.Collections.Generic.List<int>() { 0 };
				dataTransformAxesRotationYPresetList = new System.Collections.Generic.List<int>() { 1 };
				dataTransformAxesRotationZPresetList = new System.Collections.Generic.List<int>() { 2 };
				dataTransformPositionScalePresetList = new System.Collections.Generic.List<float>() { 1f };
				dataTransformRotationScalePresetList = new System.Collections.Generic.List<float>() { 1f };
				var fileInfoList = new System.Collections.Generic.List<FileInfo>();
				// Files from projectPath come before those from applicationPath. A preset file
				// present in both folders is listed twice.
				if (Directory.Exists($"{projectPath}\\DataTransform"))
				{
					fileInfoList.AddRange(new DirectoryInfo($"{projectPath}\\DataTransform").GetFiles("*.config").ToList());
				}
				if (Directory.Exists($"{applicationPath}\\DataTransform"))
				{
					fileInfoList.AddRange(new DirectoryInfo($"{applicationPath}\\DataTransform").GetFiles("*.config").ToList());
				}
				// If a file fails to load, the catch logs it. The combo boxes then stay cleared
				// with no selection, so the DataTransform handlers skip the copy.
				for (int i = 0; i < fileInfoList.Count; i++)
				{
					// Get application configuration.
					var dataTransformConfig = new ApplicationConfiguration(fileInfoList[i].FullName);
					// Add preset name to list.
					dataTransformTitlePresetList.Add(fileInfoList[i].Name.Replace(".config", ""));
					// Add axes transformation to lists.
					dataTransformAxesPositionXPresetList.Add(dataTransformConfig.GetValue<int>(0, "Axes", "PositionX"));
					// The first GetValue argument matches the identity value for each key: 0, 1
					// and 2 for the axes and 1 for the scales.
					dataTransformAxesPositionYPresetList.Add(dataTransformConfig.GetValue<int>(1, "Axes", "PositionY"));
					dataTransformAxesPositionZPresetList.Add(dataTransformConfig.GetValue<int>(2, "Axes", "PositionZ"));
					dataTransformAxesRotationXPresetList.Add(dataTransformConfig.GetValue<int>(0, "Axes", "RotationX"));
					dataTransformAxesRotationYPresetList.Add(dataTransformConfig.GetValue<int>(1, "Axes", "RotationY"));
					dataTransformAxesRotationZPresetList.Add(dataTransformConfig.GetValue<int>(2, "Axes", "RotationZ"));
					// Add space scaling to lists.
					dataTransformPositionScalePresetList.Add(dataTransformConfig.GetValue<float>(1f, "Position", "ScaleFactor"));
					dataTransformRotationScalePresetList.Add(dataTransformConfig.GetValue<float>(1f, "Rotation", "ScaleFactor"));
				}

				// Refresh item list.
				for (int i = 0; i < dataTransformTitlePresetList.Count; i++)
				{
					// All four combo boxes get the same items in list order, which keeps the
					// indices aligned with the preset lists.
					cbNetwork0DataTransformPreset.Items.Add(dataTransformTitlePresetList[i]);
					cbNetwork1DataTransformPreset.Items.Add(dataTransformTitlePresetList[i]);
					cbNetwork2DataTransformPreset.Items.Add(dataTransformTitlePresetList[i]);
					cbNetwork3DataTransformPreset.Items.Add(dataTransformTitlePresetList[i]);
				}

				// Restore selection.
				cbNetwork0DataTransformPreset.SelectedIndex = 0;
				// Every client's preset box starts on the "-" identity entry.
				cbNetwork1DataTransformPreset.SelectedIndex = 0;
				cbNetwork2DataTransformPreset.SelectedIndex = 0;
				cbNetwork3DataTransformPreset.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Pressing Enter in a client 0 UDP text box applies the endpoint as if the update button
		/// were clicked. This happens only when the sender is a TextBox.
		/// </summary>
		private void txtNetwork0UDP_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				TextBox textBox = sender as TextBox;
				if (textBox != null)
				{
					if (e.KeyCode == Keys.Return)
					{
						btnNetwork0UDPUpdate_Click(null, EventArgs.Empty);
						// Handled and SuppressKeyPress stop the Return key from going on to the
						// text box after it has been applied.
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
		/// Pressing Enter in either client 0 scale text box runs the scale update and suppresses
		/// the key.
		/// </summary>
		private void txtNetwork0Scale_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				TextBox textBox = sender as TextBox;
				if (textBox != null)
				{
					if (e.KeyCode == Keys.Return)
					{
						btnNetwork0ScaleUpdate_Click(null, EventArgs.Empty);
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
		/// Pressing Enter in the client 0 expansion text box runs the image update. That handler
		/// also saves the current lens selection.
		/// </summary>
		private void txtNetwork0ImageTransformExpand_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				TextBox textBox = sender as TextBox;
				if (textBox != null)
				{
					if (e.KeyCode == Keys.Return)
					{
						btnNetwork0ImageTransformUpdate_Click(null, EventArgs.Empty);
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
		/// Pressing Enter in the client 0 camera id box runs the data update. That handler also
		/// saves the current protocol selection.
		/// </summary>
		private void txtNetwork0DataCameraId_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				TextBox textBox = sender as TextBox;
				if (textBox != null)
				{
					if (e.KeyCode == Keys.Return)
					{
						btnNetwork0DataUpdate_Click(null, EventArgs.Empty);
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
		/// Sets a three-state Tag on the client 0 tab button. The tab's drawing reads this Tag, and
		/// no drawing code appears in this file.
		/// </summary>
		private void btnNetwork0Tab_Refresh()
		{
			try
			{
				if (client0IPAddress.ToString() == "0.0.0.0")
                {
					btnNetwork0Tab.Tag = false;
				}
				else if (clientAxesPositionXModeArray[0] == 0 && clientAxesPositionYModeArray[0] == 1 && clientAxesPositionZModeArray[0] == 2 && clientAxesRotationXModeArray[0] == 0 && clientAxesRotationYModeArray[0] == 1 && clientAxesRotationZModeArray[0] == 2 && clientScalePositionXArray[0] == 1f && clientScalePositionYArray[0] == 1f && clientScalePositionZArray[0] == 1f && clientScaleRotationXArray[0] == 1f && clientScaleRotationYArray[0] == 1f && clientScaleRotationZArray[0] == 1f && clientImageExpandFactorArray[0] == 0f && clientLensDistortionModeArray[0] == 0)
                {
					// Null means every transform is at identity: axes 0, 1 and 2 for both position
					// and rotation, all scales exactly 1, expansion 0 and lens mode 0.
					btnNetwork0Tab.Tag = null;
                }
				else
                {
					btnNetwork0Tab.Tag = true;
				}
				// Invalidate makes the tab button repaint so that it shows the new Tag.
				btnNetwork0Tab.Invalidate();
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}



		/// <summary>
		/// Same as the client 0 UDP handler, but for slot 1. It uses config section Client1, a
		/// default port of 7002 and the log label "(2)".
		/// </summary>
		private void btnNetwork1UDPUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				System.Net.IPAddress ipAddress;

				// Set IP address.
				if (System.Net.IPAddress.TryParse(txtNetwork1UDPIPAddress.Text.Replace(',', '.'), out ipAddress) == false)
				{
					// Unparsable text makes client 1 unset, as shown by btnNetwork1Tab_Refresh and
					// the blue log colour.
					ipAddress = System.Net.IPAddress.Parse("0.0.0.0");
				}
				client1IPAddress = ipAddress;
				txtNetwork1UDPIPAddress.Text = client1IPAddress.ToString();

				// Set port number.
				int portNumber;
				if (Int32.TryParse(txtNetwork1UDPPort.Text, out portNumber) == false)
				{
					// A non-numeric port falls back to 7002, and negative values are raised to 0.
					portNumber = 7002;
				}
				portNumber = Math.Max(portNumber, 0);
				client1Port = portNumber;
				txtNetwork1UDPPort.Text = client1Port.ToString();

				// Update UDP streaming client.
				client1UDPserver.IPEndPoint = new System.Net.IPEndPoint(client1IPAddress, client1Port);

				// Update device status bar.
				MainForm_StatusBarLoad();

				// Update application configuration.
				appConfig.SetValue<string>(client1IPAddress.ToString(), "Streaming", "Client1", "UDPClient", "IPAddress");
				appConfig.SetValue<int>(client1Port, "Streaming", "Client1", "UDPClient", "Port");
				appConfig.Save();

				// Refresh layout.
				btnNetwork1Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(((client1IPAddress.ToString() == "0.0.0.0") ? (blue500Color) : (green500Color)), String.Format("Streaming client (2) UDP client: {0}:{1}", ipAddress, portNumber));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}



		/// <summary>
		/// Slot 1 version of the DataTransform handler. It reads the same shared preset lists
		/// through the client 1 preset box.
		/// </summary>
		private void btnNetwork1DataTransform_Click(object sender, EventArgs e)
		{
			// Update axes transformation to the selected preset.
			if (cbNetwork1DataTransformPreset.SelectedIndex >= 0 && cbNetwork1DataTransformPreset.SelectedIndex < dataTransformTitlePresetList.Count)
			{
				cbNetwork1AxesTransformPositionX.SelectedIndex = dataTransformAxesPositionXPresetList[cbNetwork1DataTransformPreset.SelectedIndex];
				cbNetwork1AxesTransformPositionY.SelectedIndex = dataTransformAxesPositionYPresetList[cbNetwork1DataTransformPreset.SelectedIndex];
				cbNetwork1AxesTransformPositionZ.SelectedIndex = dataTransformAxesPositionZPresetList[cbNetwork1DataTransformPreset.SelectedIndex];
				cbNetwork1AxesTransformRotationX.SelectedIndex = dataTransformAxesRotationXPresetList[cbNetwork1DataTransformPreset.SelectedIndex];
				cbNetwork1AxesTransformRotationY.SelectedIndex = dataTransformAxesRotationYPresetList[cbNetwork1DataTransformPreset.SelectedIndex];
				cbNetwork1AxesTransformRotationZ.SelectedIndex = dataTransformAxesRotationZPresetList[cbNetwork1DataTransformPreset.SelectedIndex];
				// Update space scaling to the selected preset.
				txtNetwork1ScalePosition.Text = dataTransformPositionScalePresetList[cbNetwork1DataTransformPreset.SelectedIndex].ToString();
				txtNetwork1ScaleRotation.Text = dataTransformRotationScalePresetList[cbNetwork1DataTransformPreset.SelectedIndex].ToString();
			}

			// Reset preset selection to default.
			if (cbNetwork1DataTransformPreset.Items.Count > 0) cbNetwork1DataTransformPreset.SelectedIndex = 0;

			// Refresh transformation settings according to the selected preset.
			btnNetwork1AxesTransformUpdate_Click(null, EventArgs.Empty);
			// As for client 0, the preset box has already been reset to "-" before these handlers
			// apply the copied values.
			btnNetwork1ScaleUpdate_Click(null, EventArgs.Empty);
		}

		/// <summary>
		/// Stores client 1's axis selections at index 1 of the mode arrays and saves them under
		/// Client1.
		/// </summary>
		private void btnNetwork1AxesTransformUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Update axes transformation.
				clientAxesPositionXModeArray[1] = cbNetwork1AxesTransformPositionX.SelectedIndex;
				clientAxesPositionYModeArray[1] = cbNetwork1AxesTransformPositionY.SelectedIndex;
				clientAxesPositionZModeArray[1] = cbNetwork1AxesTransformPositionZ.SelectedIndex;
				clientAxesRotationXModeArray[1] = cbNetwork1AxesTransformRotationX.SelectedIndex;
				clientAxesRotationYModeArray[1] = cbNetwork1AxesTransformRotationY.SelectedIndex;
				clientAxesRotationZModeArray[1] = cbNetwork1AxesTransformRotationZ.SelectedIndex;

				// Update application configuration.
				appConfig.SetValue<int>(clientAxesPositionXModeArray[1], "Streaming", "Client1", "Axes", "PositionX");
				appConfig.SetValue<int>(clientAxesPositionYModeArray[1], "Streaming", "Client1", "Axes", "PositionY");
				appConfig.SetValue<int>(clientAxesPositionZModeArray[1], "Streaming", "Client1", "Axes", "PositionZ");
				appConfig.SetValue<int>(clientAxesRotationXModeArray[1], "Streaming", "Client1", "Axes", "RotationX");
				appConfig.SetValue<int>(clientAxesRotationYModeArray[1], "Streaming", "Client1", "Axes", "RotationY");
				appConfig.SetValue<int>(clientAxesRotationZModeArray[1], "Streaming", "Client1", "Axes", "RotationZ");
				appConfig.Save();

				// Refresh layout.
				btnNetwork1Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(String.Format("Streaming client (2) Axes Position: {0}    {1}    {2}", cbNetwork1AxesTransformPositionX.SelectedItem, cbNetwork1AxesTransformPositionY.SelectedItem, cbNetwork1AxesTransformPositionZ.SelectedItem)
											   , String.Format("Streaming client (2) Axes Rotation: {0}    {1}    {2}", cbNetwork1AxesTransformRotationX.SelectedItem, cbNetwork1AxesTransformRotationY.SelectedItem, cbNetwork1AxesTransformRotationZ.SelectedItem));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Slot 1 version of the scale handler, with the same fallback to 1, floor at 0 and
		/// 6-decimal rounding, stored at index 1.
		/// </summary>
		private void btnNetwork1ScaleUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				// Update position scale factor.
				float positionScale;
				if (StringUtilities.TryParseFloat(txtNetwork1ScalePosition.Text, out positionScale) == false) { positionScale = 1f; }
				// Update rotation scale factor.
				float rotationScale;
				if (StringUtilities.TryParseFloat(txtNetwork1ScaleRotation.Text, out rotationScale) == false) { rotationScale = 1f; }

				// Ensure values are not negative.
				positionScale = Math.Max(positionScale, 0f);
				rotationScale = Math.Max(rotationScale, 0f);

				// Round to 6 decimal places.
				positionScale = SingleUtilities.Round(positionScale, 6);
				rotationScale = SingleUtilities.Round(rotationScale, 6);

				// Update text boxes.
				txtNetwork1ScalePosition.Text = SingleUtilities.ToFloatString(positionScale);
				txtNetwork1ScaleRotation.Text = SingleUtilities.ToFloatString(rotationScale);

				// Update scaling array values.
				clientScalePositionXArray[1] = positionScale;
				clientScalePositionYArray[1] = positionScale;
				clientScalePositionZArray[1] = positionScale;
				clientScaleRotationXArray[1] = rotationScale;
				clientScaleRotationYArray[1] = rotationScale;
				clientScaleRotationZArray[1] = rotationScale;

				// Update application configuration.
				appConfig.SetValue<float>(clientScalePositionXArray[1], "Streaming", "Client1", "Scale", "PositionX");
				appConfig.SetValue<float>(clientScalePositionYArray[1], "Streaming", "Client1", "Scale", "PositionY");
				appConfig.SetValue<float>(clientScalePositionZArray[1], "Streaming", "Client1", "Scale", "PositionZ");
				appConfig.SetValue<float>(clientScaleRotationXArray[1], "Streaming", "Client1", "Scale", "RotationX");
				appConfig.SetValue<float>(clientScaleRotationYArray[1], "Streaming", "Client1", "Scale", "RotationY");
				appConfig.SetValue<float>(clientScaleRotationZArray[1], "Streaming", "Client1", "Scale", "RotationZ");
				appConfig.Save();

				// Refresh layout.
				btnNetwork1Tab_Refresh();

				// Add message to log.
				txtCalibrationConsole_AppendText(String.Format("Streaming client (2) Scale Position: {0:F4}", positionScale)
											   , String.Format("Streaming client (2) Scale Rotation: {0:F4}", rotationScale));
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}
    }
}
