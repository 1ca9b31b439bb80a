/*
 * Restores the form's saved settings from appConfig into the form's fields and shows them in the
 * matching text boxes and combo boxes, covering the device tabs, calibration and streaming. Each
 * value is read with a default, stored in a field where there is one, and then written to its
 * control. Local helpers repeat that pattern for vectors, addresses, encoder filters, search
 * colors and streaming clients. For each device kind, a set of enabled flags is folded into a
 * single combo index. One calibration file may be deserialized from the project's calibration
 * folder. Everything runs inside one try block, so the first exception stops the remaining loads
 * and is reported to the calibration console.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Configuration Load

        /// <summary>
        /// Reads back every setting the Update handlers save with appConfig.SetValue, under the same
        /// keys, into the same fields and controls. A missing key gives the value the handler itself
        /// falls back to for an empty box. Filters and devices are not touched here: they are created
        /// afterwards from these fields, and the filters from the values shown in their text boxes.
        /// Runs after InitializeComponent and ConfigurationComponent, so the controls exist.
        /// </summary>
        private void MainForm_ConfigurationLoad()
        {
            // A single try covers the whole load. If any read, parse or control assignment throws,
            // every setting after it is skipped. Fields and controls set before the failure keep
            // their new values, and the rest keep whatever they held before.
            try
            {
                // Three text boxes show a vector (or three values) the way the handlers write them back.
                void ShowVector(Vector3 value, TextBox x, TextBox y, TextBox z)
                {
                    // All three boxes are always overwritten, so whatever they showed before is
                    // lost.
                    x.Text = value.X.ToFloatString();
                    y.Text = value.Y.ToFloatString();
                    z.Text = value.Z.ToFloatString();
                }

                // Addresses are saved as text; text that is no address falls back as in the handlers.
                IPAddress GetIPAddress(string defaultValue, params string[] keys) => IPAddress.TryParse(appConfig.GetValue(defaultValue, keys), out IPAddress ipAddress) ? ipAddress : IPAddress.Parse(defaultValue);

                #region Devices - Zoom and Focus Encoder

                // The field's own current value is the default here, so a missing DeviceId key
                // leaves the id as it was before the load.
                zoomEncoderDeviceId = appConfig.GetValue(zoomEncoderDeviceId, "Devices", "ZoomEncoder", "Device", "DeviceId");
                focusEncoderDeviceId = appConfig.GetValue(focusEncoderDeviceId, "Devices", "FocusEncoder", "Device", "DeviceId");

                // The encoder filters keep their values in the filter objects only, so the boxes
                // carry them to the filters created later. The linear filter shows its map's ends.
                void EncoderLoad(string encoder, TextBox linearMinimum, TextBox linearMaximum, TextBox clampMinimum, TextBox clampMaximum, TextBox median, TextBox kalmanQ, TextBox kalmanR, TextBox average, TextBox lerp, TextBox delay)
                {
                    // The linear filter is saved as a whole float array, and only its first and
                    // last elements are shown. An empty or missing array shows 0 in both boxes. A
                    // one-element array shows that same value in both. For example, {0, 0.5, 1}
                    // shows a minimum of 0 and a maximum of 1.
                    float[] data = appConfig.GetValue(new float[0], "Devices", encoder, "LinearFilter", "Data");
                    linearMinimum.Text = (data.Length > 0 ? data[0] : 0f).ToFloatString();
                    linearMaximum.Text = (data.Length > 0 ? data[data.Length - 1] : 0f).ToFloatString();
                    // The clamp range defaults to 0 to 1 when its keys are missing. Every other
                    // filter defaults to 0.
                    clampMinimum.Text = appConfig.GetValue(0f, "Devices", encoder, "ClampFilter", "Minimum").ToFloatString();
                    clampMaximum.Text = appConfig.GetValue(1f, "Devices", encoder, "ClampFilter", "Maximum").ToFloatString();
                    // The median and average amounts are read as ints and printed with ToString.
                    // The Kalman, lerp and delay values are floats and use ToFloatString, so their
                    // text format differs from the counts.
                    median.Text = appConfig.GetValue(0, "Devices", encoder, "MedianFilter", "Amount").ToString();
                    kalmanQ.Text = appConfig.GetValue(0f, "Devices", encoder, "KalmanFilter", "Q").ToFloatString();
                    kalmanR.Text = appConfig.GetValue(0f, "Devices", encoder, "KalmanFilter", "R").ToFloatString();
                    average.Text = appConfig.GetValue(0, "Devices", encoder, "AverageFilter", "Amount").ToString();
                    lerp.Text = appConfig.GetValue(0f, "Devices", encoder, "LerpFilter", "Amount").ToFloatString();
                    delay.Text = appConfig.GetValue(0f, "Devices", encoder, "DelayFilter", "Delay").ToFloatString();
                }

                // Both encoders use the same key layout and differ only in the encoder name under
                // Devices, which is ZoomEncoder or FocusEncoder.
                EncoderLoad("ZoomEncoder", txtZoomEncoderLinearFilterMinimum, txtZoomEncoderLinearFilterMaximum, txtZoomEncoderClampFilterMinimum, txtZoomEncoderClampFilterMaximum, txtZoomEncoderMedianFilter, txtZoomEncoderKalmanFilterQ, txtZoomEncoderKalmanFilterR, txtZoomEncoderAverageFilter, txtZoomEncoderLerpFilter, txtZoomEncoderDelayFilter);
                EncoderLoad("FocusEncoder", txtFocusEncoderLinearFilterMinimum, txtFocusEncoderLinearFilterMaximum, txtFocusEncoderClampFilterMinimum, txtFocusEncoderClampFilterMaximum, txtFocusEncoderMedianFilter, txtFocusEncoderKalmanFilterQ, txtFocusEncoderKalmanFilterR, txtFocusEncoderAverageFilter, txtFocusEncoderLerpFilter, txtFocusEncoderDelayFilter);

                // The combo index is the one btnZoomFocusEncoderDeviceUpdate_Click switches on; one
                // flag covers both FreeD clients.
                isGearEncoderEnvironmentEnabled = appConfig.GetValue(isGearEncoderEnvironmentEnabled, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                // Each flag falls back to its own current value, so a missing Enabled key leaves
                // that flag unchanged.
                isServoEncoderEnvironmentEnabled = appConfig.GetValue(isServoEncoderEnvironmentEnabled, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                // The combined flag is true when either FreeD client key is true. Both reads use
                // the flag's earlier value as their default.
                isZoomFocusFreeDClientEnvironmentEnabled = appConfig.GetValue(isZoomFocusFreeDClientEnvironmentEnabled, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled") || appConfig.GetValue(isZoomFocusFreeDClientEnvironmentEnabled, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                isZoomFocusMoSysClientEnvironmentEnabled = appConfig.GetValue(isZoomFocusMoSysClientEnvironmentEnabled, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                isZoomFocusStypeClientEnvironmentEnabled = appConfig.GetValue(isZoomFocusStypeClientEnvironmentEnabled, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                isZoomFocusOSCClientEnvironmentEnabled = appConfig.GetValue(isZoomFocusOSCClientEnvironmentEnabled, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                isZoomFocusJSONClientEnvironmentEnabled = appConfig.GetValue(isZoomFocusJSONClientEnvironmentEnabled, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                isZoomFocusXMLClientEnvironmentEnabled = appConfig.GetValue(isZoomFocusXMLClientEnvironmentEnabled, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                isZoomFocusEmulatorEnvironmentEnabled = appConfig.GetValue(isZoomFocusEmulatorEnvironmentEnabled, "Devices", "ZoomEncoder", "Emulator", "Enabled");
                // The array starts with a constant false, so each flag's position equals its combo
                // index, starting at 1. IndexOf returns the first true, so when several flags are
                // set, the earliest in this order wins. When none is set, IndexOf gives -1 and
                // Math.Max turns that into 0. For example, if only the servo flag is true, the
                // index is 2.
                cbZoomFocusEncoderDevice.SelectedIndex = Math.Max(Array.IndexOf(new[] { false, isGearEncoderEnvironmentEnabled, isServoEncoderEnvironmentEnabled, isZoomFocusFreeDClientEnvironmentEnabled, isZoomFocusMoSysClientEnvironmentEnabled, isZoomFocusStypeClientEnvironmentEnabled, isZoomFocusOSCClientEnvironmentEnabled, isZoomFocusJSONClientEnvironmentEnabled, isZoomFocusXMLClientEnvironmentEnabled, isZoomFocusEmulatorEnvironmentEnabled }, true), 0);

                #endregion

                #region Devices - Camera Tracking

                // The flag order below must match the order used in the index array at the end of
                // this block.
                isAntilatencyEnvironmentEnabled = appConfig.GetValue(isAntilatencyEnvironmentEnabled, "Devices", "CameraTracking", "Antilatency", "Enabled");
                isOpenVREnvironmentEnabled = appConfig.GetValue(isOpenVREnvironmentEnabled, "Devices", "CameraTracking", "OpenVR", "Enabled");
                isOptiTrackEnvironmentEnabled = appConfig.GetValue(isOptiTrackEnvironmentEnabled, "Devices", "CameraTracking", "OptiTrack", "Enabled");
                isURClientEnvironmentEnabled = appConfig.GetValue(isURClientEnvironmentEnabled, "Devices", "CameraTracking", "URClient", "Enabled");
                isHRClientEnvironmentEnabled = appConfig.GetValue(isHRClientEnvironmentEnabled, "Devices", "CameraTracking", "HRClient", "Enabled");
                // As with the zoom and focus flags, one flag stands for both FreeD clients, true
                // when either saved flag is true.
                isCameraFreeDClientEnvironmentEnabled = appConfig.GetValue(isCameraFreeDClientEnvironmentEnabled, "Devices", "CameraTracking", "FreeDClient0", "Enabled") || appConfig.GetValue(isCameraFreeDClientEnvironmentEnabled, "Devices", "CameraTracking", "FreeDClient1", "Enabled");
                isCameraMoSysClientEnvironmentEnabled = appConfig.GetValue(isCameraMoSysClientEnvironmentEnabled, "Devices", "CameraTracking", "MoSysClient", "Enabled");
                isCameraStypeClientEnvironmentEnabled = appConfig.GetValue(isCameraStypeClientEnvironmentEnabled, "Devices", "CameraTracking", "StypeClient", "Enabled");
                isCameraOSCClientEnvironmentEnabled = appConfig.GetValue(isCameraOSCClientEnvironmentEnabled, "Devices", "CameraTracking", "OSCClient", "Enabled");
                isCameraJSONClientEnvironmentEnabled = appConfig.GetValue(isCameraJSONClientEnvironmentEnabled, "Devices", "CameraTracking", "JSONClient", "Enabled");
                isCameraXMLClientEnvironmentEnabled = appConfig.GetValue(isCameraXMLClientEnvironmentEnabled, "Devices", "CameraTracking", "XMLClient", "Enabled");
                isCameraEmulatorEnvironmentEnabled = appConfig.GetValue(isCameraEmulatorEnvironmentEnabled, "Devices", "CameraTracking", "Emulator", "Enabled");
                // Same first-true-wins rule as the zoom and focus combo. Index 0 is the constant
                // false, and the emulator flag sits at index 12.
                cbCameraTargetTrackingDevice.SelectedIndex = Math.Max(Array.IndexOf(new[] { false, isAntilatencyEnvironmentEnabled, isOpenVREnvironmentEnabled, isOptiTrackEnvironmentEnabled, isURClientEnvironmentEnabled, isHRClientEnvironmentEnabled, isCameraFreeDClientEnvironmentEnabled, isCameraMoSysClientEnvironmentEnabled, isCameraStypeClientEnvironmentEnabled, isCameraOSCClientEnvironmentEnabled, isCameraJSONClientEnvironmentEnabled, isCameraXMLClientEnvironmentEnabled, isCameraEmulatorEnvironmentEnabled }, true), 0);

                // Addresses and ports of the clients, with the handlers' fallbacks.
                URClientIPAddress = GetIPAddress("127.0.0.1", "Devices", "CameraTracking", "URClient", "IPAddress");
                HRClientIPAddress = GetIPAddress("127.0.0.1", "Devices", "CameraTracking", "HRClient", "IPAddress");
                // OptiTrack keeps separate local and server addresses, and both fall back to the
                // loopback address.
                OptiTrackLocalIPAddress = GetIPAddress("127.0.0.1", "Devices", "CameraTracking", "OptiTrack", "LocalIPAddress");
                OptiTrackServerIPAddress = GetIPAddress("127.0.0.1", "Devices", "CameraTracking", "OptiTrack", "ServerIPAddress");
                // The connection type is an int that is later used directly as a combo index. A
                // missing key keeps the field's current value.
                OptiTrackConnectionType = appConfig.GetValue(OptiTrackConnectionType, "Devices", "CameraTracking", "OptiTrack", "ConnectionType");
                // Each client has a default port, 8001 through 8007 in the order listed. Each
                // FreeD client has its own port.
                FreeDClientPort0 = appConfig.GetValue(8001, "Devices", "CameraTracking", "FreeDClient0", "Port");
                FreeDClientPort1 = appConfig.GetValue(8002, "Devices", "CameraTracking", "FreeDClient1", "Port");
                MoSysClientPort = appConfig.GetValue(8003, "Devices", "CameraTracking", "MoSysClient", "Port");
                StypeClientPort = appConfig.GetValue(8004, "Devices", "CameraTracking", "StypeClient", "Port");
                OSCClientPort = appConfig.GetValue(8005, "Devices", "CameraTracking", "OSCClient", "Port");
                JSONClientPort = appConfig.GetValue(8006, "Devices", "CameraTracking", "JSONClient", "Port");
                XMLClientPort = appConfig.GetValue(8007, "Devices", "CameraTracking", "XMLClient", "Port");
                // The port of the robot's real-time interface.
                URClientPort = appConfig.GetValue(30003, "Devices", "CameraTracking", "URClient", "Port");
                // The boxes show the parsed fields, not the raw saved text. A saved value that
                // failed to parse therefore appears as its fallback address.
                txtURClientTrackingDeviceIPAddress.Text = URClientIPAddress.ToString();
                txtHRClientTrackingDeviceIPAddress.Text = HRClientIPAddress.ToString();
                txtOptiTrackTrackingDeviceLocalIPAddress.Text = OptiTrackLocalIPAddress.ToString();
                txtOptiTrackTrackingDeviceServerIPAddress.Text = OptiTrackServerIPAddress.ToString();
                // Assigning SelectedIndex outside the combo's item range throws
                // ArgumentOutOfRangeException, which ends the load through the catch below. The
                // same applies to every SelectedIndex assignment in this method.
                cbOptiTrackTrackingDeviceConnectionType.SelectedIndex = OptiTrackConnectionType;
                txtFreeDClientTrackingDevicePort.Text = FreeDClientPort0.ToString();
                txtFreeDClientTrackingDevicePort1.Text = FreeDClientPort1.ToString();
                txtMoSysClientTrackingDevicePort.Text = MoSysClientPort.ToString();
                txtStypeClientTrackingDevicePort.Text = StypeClientPort.ToString();
                txtOSCClientTrackingDevicePort.Text = OSCClientPort.ToString();
                txtJSONClientTrackingDevicePort.Text = JSONClientPort.ToString();
                txtXMLClientTrackingDevicePort.Text = XMLClientPort.ToString();

                // The tracking device id keeps its current value when the key is missing, just
                // like the encoder ids.
                cameraTrackingDeviceId = appConfig.GetValue(cameraTrackingDeviceId, "Devices", "CameraTracking", "Device", "DeviceId");

                // Unmapped axes are X, Y, Z and the scale is 1, the values the tab shows as neutral.
                cameraTrackingAxesPositionXMode = appConfig.GetValue(0, "Devices", "CameraTracking", "Axes", "PositionX");
                // The defaults 0, 1 and 2 map each position and rotation axis to itself. These
                // mode values are used directly as combo indices below.
                cameraTrackingAxesPositionYMode = appConfig.GetValue(1, "Devices", "CameraTracking", "Axes", "PositionY");
                cameraTrackingAxesPositionZMode = appConfig.GetValue(2, "Devices", "CameraTracking", "Axes", "PositionZ");
                cameraTrackingAxesRotationXMode = appConfig.GetValue(0, "Devices", "CameraTracking", "Axes", "RotationX");
                cameraTrackingAxesRotationYMode = appConfig.GetValue(1, "Devices", "CameraTracking", "Axes", "RotationY");
                cameraTrackingAxesRotationZMode = appConfig.GetValue(2, "Devices", "CameraTracking", "Axes", "RotationZ");
                // The combos are set only after all six fields are read, so each combo shows the
                // field value that was just loaded.
                cbCameraAxesPositionX.SelectedIndex = cameraTrackingAxesPositionXMode;
                cbCameraAxesPositionY.SelectedIndex = cameraTrackingAxesPositionYMode;
                cbCameraAxesPositionZ.SelectedIndex = cameraTrackingAxesPositionZMode;
                cbCameraAxesRotationX.SelectedIndex = cameraTrackingAxesRotationXMode;
                cbCameraAxesRotationY.SelectedIndex = cameraTrackingAxesRotationYMode;
                cbCameraAxesRotationZ.SelectedIndex = cameraTrackingAxesRotationZMode;

                // A scale of 1 is the default for every axis, which leaves values unchanged when
                // the key is absent.
                cameraTrackingScalePositionX = appConfig.GetValue(1f, "Devices", "CameraTracking", "Scale", "PositionX");
                cameraTrackingScalePositionY = appConfig.GetValue(1f, "Devices", "CameraTracking", "Scale", "PositionY");
                cameraTrackingScalePositionZ = appConfig.GetValue(1f, "Devices", "CameraTracking", "Scale", "PositionZ");
                cameraTrackingScaleRotationX = appConfig.GetValue(1f, "Devices", "CameraTracking", "Scale", "RotationX");
                cameraTrackingScaleRotationY = appConfig.GetValue(1f, "Devices", "CameraTracking", "Scale", "RotationY");
                cameraTrackingScaleRotationZ = appConfig.GetValue(1f, "Devices", "CameraTracking", "Scale", "RotationZ");
                // The six scalar scales are packed into two vectors only so that ShowVector can
                // fill three boxes at once. No vector field is kept.
                ShowVector(new Vector3(cameraTrackingScalePositionX, cameraTrackingScalePositionY, cameraTrackingScalePositionZ), txtCameraScaleFactorPositionX, txtCameraScaleFactorPositionY, txtCameraScaleFactorPositionZ);
                ShowVector(new Vector3(cameraTrackingScaleRotationX, cameraTrackingScaleRotationY, cameraTrackingScaleRotationZ), txtCameraScaleFactorRotationX, txtCameraScaleFactorRotationY, txtCameraScaleFactorRotationZ);

                // The tracking filters exist only as box text here. These boxes have no fields
                // behind them in this method.
                txtCameraTrackingMedianFilter.Text = appConfig.GetValue(0, "Devices", "CameraTracking", "MedianFilter", "Amount").ToString();
                txtCameraTrackingKalmanFilterQ.Text = appConfig.GetValue(0f, "Devices", "CameraTracking", "KalmanFilter", "Q").ToFloatString();
                txtCameraTrackingKalmanFilterR.Text = appConfig.GetValue(0f, "Devices", "CameraTracking", "KalmanFilter", "R").ToFloatString();
                txtCameraTrackingAverageFilter.Text = appConfig.GetValue(0, "Devices", "CameraTracking", "AverageFilter", "Amount").ToString();
                txtCameraTrackingLerpFilter.Text = appConfig.GetValue(0f, "Devices", "CameraTracking", "LerpFilter", "Amount").ToFloatString();
                txtCameraTrackingDelayFilter.Text = appConfig.GetValue(0f, "Devices", "CameraTracking", "DelayFilter", "Delay").ToFloatString();

                // Rotations are shown as Euler angles, as the offset handlers write them back.
                cameraTrackingOffsetPosition = appConfig.GetValue(cameraTrackingOffsetPosition, "Devices", "CameraTracking", "Offset", "Position");
                // The offset position and rotation fall back to the fields' current values. The
                // rotation is converted to angles only for display, and the field keeps the form
                // returned by GetValue.
                cameraTrackingOffsetRotation = appConfig.GetValue(cameraTrackingOffsetRotation, "Devices", "CameraTracking", "Offset", "Rotation");
                ShowVector(cameraTrackingOffsetPosition, txtCameraTrackingOffsetPositionX, txtCameraTrackingOffsetPositionY, txtCameraTrackingOffsetPositionZ);
                ShowVector(QuaternionUtilities.EulerAngles(cameraTrackingOffsetRotation), txtCameraTrackingOffsetRotationX, txtCameraTrackingOffsetRotationY, txtCameraTrackingOffsetRotationZ);

                // The space offset follows the same pattern as the tracking offset but uses its
                // own SpaceOffset keys and boxes.
                cameraSpaceOffsetPosition = appConfig.GetValue(cameraSpaceOffsetPosition, "Devices", "CameraTracking", "SpaceOffset", "Position");
                cameraSpaceOffsetRotation = appConfig.GetValue(cameraSpaceOffsetRotation, "Devices", "CameraTracking", "SpaceOffset", "Rotation");
                ShowVector(cameraSpaceOffsetPosition, txtCameraSpaceOffsetPositionX, txtCameraSpaceOffsetPositionY, txtCameraSpaceOffsetPositionZ);
                ShowVector(QuaternionUtilities.EulerAngles(cameraSpaceOffsetRotation), txtCameraSpaceOffsetRotationX, txtCameraSpaceOffsetRotationY, txtCameraSpaceOffsetRotationZ);

                // The tool offset fields are stored under the LaserRangefinderOffset key, so the
                // save side must use that same key name for the values to round-trip.
                cameraTrackingToolOffsetPosition = appConfig.GetValue(cameraTrackingToolOffsetPosition, "Devices", "CameraTracking", "LaserRangefinderOffset", "Position");
                cameraTrackingToolOffsetRotation = appConfig.GetValue(cameraTrackingToolOffsetRotation, "Devices", "CameraTracking", "LaserRangefinderOffset", "Rotation");
                ShowVector(cameraTrackingToolOffsetPosition, txtCameraTrackingToolOffsetPositionX, txtCameraTrackingToolOffsetPositionY, txtCameraTrackingToolOffsetPositionZ);
                ShowVector(QuaternionUtilities.EulerAngles(cameraTrackingToolOffsetRotation), txtCameraTrackingToolOffsetRotationX, txtCameraTrackingToolOffsetRotationY, txtCameraTrackingToolOffsetRotationZ);

                #endregion

                #region Devices - Video Input

                // Each video input flag keeps its current value when its key is missing.
                isSDIVideoInputVideoEnabled = appConfig.GetValue(isSDIVideoInputVideoEnabled, "Devices", "VideoInput", "SDIVideoInput", "Enabled");
                isUWPVideoInputVideoEnabled = appConfig.GetValue(isUWPVideoInputVideoEnabled, "Devices", "VideoInput", "UWPVideoInput", "Enabled");
                isDSVideoInputVideoEnabled = appConfig.GetValue(isDSVideoInputVideoEnabled, "Devices", "VideoInput", "DSVideoInput", "Enabled");
                isVideoEmulatorEnvironmentEnabled = appConfig.GetValue(isVideoEmulatorEnvironmentEnabled, "Devices", "VideoInput", "Emulator", "Enabled");
                // Index 0 means no video input is enabled. The emulator is index 4. If several
                // flags are true, the first one in this order is chosen.
                cbVideoInputDevice.SelectedIndex = Math.Max(Array.IndexOf(new[] { false, isSDIVideoInputVideoEnabled, isUWPVideoInputVideoEnabled, isDSVideoInputVideoEnabled, isVideoEmulatorEnvironmentEnabled }, true), 0);

                // The camera combos are filled from the device lists, which select these names.
                uwpVideoInputName = appConfig.GetValue(string.Empty, "Devices", "VideoInput", "UWPVideoInput", "Name");
                // Both names default to an empty string when no camera has been saved.
                dsVideoInputName = appConfig.GetValue(string.Empty, "Devices", "VideoInput", "DSVideoInput", "Name");

                // Brightness and contrast are ints with a default of 0. The horizontal and
                // vertical scales default to 1, and the crosshair offset defaults to 0.02.
                frameBrightness = appConfig.GetValue(0, "Devices", "VideoInput", "Image", "Brightness");
                frameContrast = appConfig.GetValue(0, "Devices", "VideoInput", "Image", "Contrast");
                frameScaleHorizontal = appConfig.GetValue(1f, "Devices", "VideoInput", "Image", "ScaleHorizontal");
                frameScaleVertical = appConfig.GetValue(1f, "Devices", "VideoInput", "Image", "ScaleVertical");
                frameCrosshairOffset = appConfig.GetValue(0.02f, "Devices", "VideoInput", "Image", "CrosshairOffset");
                txtVideoInputImageBrightness.Text = frameBrightness.ToString();
                txtVideoInputImageContrast.Text = frameContrast.ToString();
                txtVideoInputImageScaleHorizontal.Text = frameScaleHorizontal.ToFloatString();
                txtVideoInputImageScaleVertical.Text = frameScaleVertical.ToFloatString();
                txtVideoInputImageCrosshairOffset.Text = frameCrosshairOffset.ToFloatString();

                // Unlike the other delay filters, the video input delay is read as an int and
                // printed with ToString.
                txtVideoInputDelayFilter.Text = appConfig.GetValue(0, "Devices", "VideoInput", "DelayFilter", "Delay").ToString();

                #endregion

                #region Devices - Reference Input

                // The reference input keeps only one FreeD flag, read from FreeDClient0. Client 1
                // is not consulted here.
                isSDIReferenceInputReferenceEnabled = appConfig.GetValue(isSDIReferenceInputReferenceEnabled, "Devices", "ReferenceInput", "SDIReferenceInput", "Enabled");
                isSDIVideoInputReferenceEnabled = appConfig.GetValue(isSDIVideoInputReferenceEnabled, "Devices", "ReferenceInput", "SDIVideoInput", "Enabled");
                isUWPVideoInputReferenceEnabled = appConfig.GetValue(isUWPVideoInputReferenceEnabled, "Devices", "ReferenceInput", "UWPVideoInput", "Enabled");
                isReferenceFreeDClientEnvironmentEnabled = appConfig.GetValue(isReferenceFreeDClientEnvironmentEnabled, "Devices", "ReferenceInput", "FreeDClient0", "Enabled");
                isReferenceMoSysClientEnvironmentEnabled = appConfig.GetValue(isReferenceMoSysClientEnvironmentEnabled, "Devices", "ReferenceInput", "MoSysClient", "Enabled");
                isReferenceStypeClientEnvironmentEnabled = appConfig.GetValue(isReferenceStypeClientEnvironmentEnabled, "Devices", "ReferenceInput", "StypeClient", "Enabled");
                isReferenceEmulatorEnvironmentEnabled = appConfig.GetValue(isReferenceEmulatorEnvironmentEnabled, "Devices", "ReferenceInput", "Emulator", "Enabled");
                // Index 0 means no reference source is set. The emulator is index 7. The first
                // true flag in this order wins.
                cbReferenceInputDevice.SelectedIndex = Math.Max(Array.IndexOf(new[] { false, isSDIReferenceInputReferenceEnabled, isSDIVideoInputReferenceEnabled, isUWPVideoInputReferenceEnabled, isReferenceFreeDClientEnvironmentEnabled, isReferenceMoSysClientEnvironmentEnabled, isReferenceStypeClientEnvironmentEnabled, isReferenceEmulatorEnvironmentEnabled }, true), 0);

                // Both sync modes keep their current values when their keys are missing and are
                // used directly as combo indices.
                SDIReferenceInputReferenceSyncMode = appConfig.GetValue(SDIReferenceInputReferenceSyncMode, "Devices", "ReferenceInput", "SDIReferenceInput", "SyncMode");
                EmulatorReferenceSyncMode = appConfig.GetValue(EmulatorReferenceSyncMode, "Devices", "ReferenceInput", "Emulator", "SyncMode");
                cbSDIGenlockReferenceInputDeviceSyncMode.SelectedIndex = SDIReferenceInputReferenceSyncMode;
                cbEmulatorSyncMode.SelectedIndex = EmulatorReferenceSyncMode;

                // The data sync mode is read before the buffered objects are switched, and the
                // buffered objects depend on it.
                referenceInputDataSyncMode = appConfig.GetValue(referenceInputDataSyncMode, "Devices", "ReferenceInput", "DataSync", "SyncMode");
                cbReferenceInputDataSyncMode.SelectedIndex = referenceInputDataSyncMode;
                // Buffering is turned on for the numeric, position and rotation objects only when
                // the data sync mode is 1. Any other mode, including 0, turns it off for all
                // three.
                BufferedNumericObject.IsBufferEnabled = referenceInputDataSyncMode == 1;
                BufferedPositionObject.IsBufferEnabled = referenceInputDataSyncMode == 1;
                BufferedRotationObject.IsBufferEnabled = referenceInputDataSyncMode == 1;

                // The timecode mode keeps its current value when its key is missing, and it
                // selects the SDI camera timecode combo entry.
                referenceInputSDIVideoInputTimecodeMode = appConfig.GetValue(referenceInputSDIVideoInputTimecodeMode, "Devices", "ReferenceInput", "SDIVideoInput", "TimecodeMode");
                cbReferenceInputSDICameraTimecodeMode.SelectedIndex = referenceInputSDIVideoInputTimecodeMode;

                // A single saved delay feeds the box and both timeouts, so all three always agree
                // after loading.
                float delay = appConfig.GetValue(0f, "Devices", "ReferenceInput", "DelayFilter", "Delay");
                txtDataTransformDelayFilter.Text = delay.ToFloatString();
                // The delay is multiplied by 1000 and cast to int, which drops any fractional
                // part. For example, a delay of 0.25 gives 250.
                trackingFrameSyncTimeout = (int)(delay * 1000);
                // Three is added to the previous result, and the sum is multiplied by 10000. For
                // example, 250 becomes 253 and then 2530000, and a delay of 0 gives 30000.
                referenceSyncTimeout = (trackingFrameSyncTimeout + 3) * 10000;

                #endregion

                #region Calibration

                // Each alignment keeps its own search color, spread and area.
                Color SearchColorLoad(string alignment, TextBox r, TextBox g, TextBox b)
                {
                    // Each channel defaults to 0, so missing keys give black. Color.FromArgb with
                    // three ints throws ArgumentException when any value is outside 0 to 255. That
                    // exception ends the whole load through the catch.
                    Color color = Color.FromArgb(appConfig.GetValue(0, "Calibration", alignment, "SearchColor", "R"), appConfig.GetValue(0, "Calibration", alignment, "SearchColor", "G"), appConfig.GetValue(0, "Calibration", alignment, "SearchColor", "B"));
                    // The boxes show the channels read back from the built Color, so they match
                    // the field exactly.
                    r.Text = color.R.ToString();
                    g.Text = color.G.ToString();
                    b.Text = color.B.ToString();
                    return color;
                }

                // The three alignments share SearchColorLoad and differ only in their key name and
                // their RGB boxes.
                lensAlignmentSearchColor = SearchColorLoad("LensAlignment", txtLensAlignmentRGBColorManualR, txtLensAlignmentRGBColorManualG, txtLensAlignmentRGBColorManualB);
                cameraAlignmentSearchColor = SearchColorLoad("CameraAlignment", txtCameraAlignmentRGBColorManualR, txtCameraAlignmentRGBColorManualG, txtCameraAlignmentRGBColorManualB);
                environmentAlignmentSearchColor = SearchColorLoad("EnvironmentAlignment", txtEnvironmentAlignmentRGBColorManualR, txtEnvironmentAlignmentRGBColorManualG, txtEnvironmentAlignmentRGBColorManualB);

                // Each spread is a hue, saturation and value triple, with 0 as the default for
                // each component.
                lensAlignmentSpreadColorHue = appConfig.GetValue(0f, "Calibration", "LensAlignment", "SpreadColor", "H");
                lensAlignmentSpreadColorSaturation = appConfig.GetValue(0f, "Calibration", "LensAlignment", "SpreadColor", "S");
                lensAlignmentSpreadColorValue = appConfig.GetValue(0f, "Calibration", "LensAlignment", "SpreadColor", "V");
                cameraAlignmentSpreadColorHue = appConfig.GetValue(0f, "Calibration", "CameraAlignment", "SpreadColor", "H");
                cameraAlignmentSpreadColorSaturation = appConfig.GetValue(0f, "Calibration", "CameraAlignment", "SpreadColor", "S");
                cameraAlignmentSpreadColorValue = appConfig.GetValue(0f, "Calibration", "CameraAlignment", "SpreadColor", "V");
                environmentAlignmentSpreadColorHue = appConfig.GetValue(0f, "Calibration", "EnvironmentAlignment", "SpreadColor", "H");
                environmentAlignmentSpreadColorSaturation = appConfig.GetValue(0f, "Calibration", "EnvironmentAlignment", "SpreadColor", "S");
                environmentAlignmentSpreadColorValue = appConfig.GetValue(0f, "Calibration", "EnvironmentAlignment", "SpreadColor", "V");
                // The spread triples go through ShowVector only to fill three boxes at once. No
                // vector is kept.
                ShowVector(new Vector3(lensAlignmentSpreadColorHue, lensAlignmentSpreadColorSaturation, lensAlignmentSpreadColorValue), txtLensAlignmentHSVSpreadManualH, txtLensAlignmentHSVSpreadManualS, txtLensAlignmentHSVSpreadManualV);
                ShowVector(new Vector3(cameraAlignmentSpreadColorHue, cameraAlignmentSpreadColorSaturation, cameraAlignmentSpreadColorValue), txtCameraAlignmentHSVSpreadManualH, txtCameraAlignmentHSVSpreadManualS, txtCameraAlignmentHSVSpreadManualV);
                ShowVector(new Vector3(environmentAlignmentSpreadColorHue, environmentAlignmentSpreadColorSaturation, environmentAlignmentSpreadColorValue), txtEnvironmentAlignmentHSVSpreadManualH, txtEnvironmentAlignmentHSVSpreadManualS, txtEnvironmentAlignmentHSVSpreadManualV);

                // Frame and square widths default to 0 for every alignment.
                lensAlignmentSearchAreaFrameWidth = appConfig.GetValue(0f, "Calibration", "LensAlignment", "SearchArea", "FrameWidth");
                lensAlignmentSearchAreaSquareWidth = appConfig.GetValue(0f, "Calibration", "LensAlignment", "SearchArea", "SquareWidth");
                cameraAlignmentSearchAreaFrameWidth = appConfig.GetValue(0f, "Calibration", "CameraAlignment", "SearchArea", "FrameWidth");
                cameraAlignmentSearchAreaSquareWidth = appConfig.GetValue(0f, "Calibration", "CameraAlignment", "SearchArea", "SquareWidth");
                environmentAlignmentSearchAreaFrameWidth = appConfig.GetValue(0f, "Calibration", "EnvironmentAlignment", "SearchArea", "FrameWidth");
                environmentAlignmentSearchAreaSquareWidth = appConfig.GetValue(0f, "Calibration", "EnvironmentAlignment", "SearchArea", "SquareWidth");
                // The SquareWidth field is shown in the box named SearchAreaWidth. Any change to
                // either name must keep this pairing.
                txtLensAlignmentSearchAreaFrameWidth.Text = lensAlignmentSearchAreaFrameWidth.ToFloatString();
                txtLensAlignmentSearchAreaWidth.Text = lensAlignmentSearchAreaSquareWidth.ToFloatString();
                txtCameraAlignmentSearchAreaFrameWidth.Text = cameraAlignmentSearchAreaFrameWidth.ToFloatString();
                txtCameraAlignmentSearchAreaWidth.Text = cameraAlignmentSearchAreaSquareWidth.ToFloatString();
                txtEnvironmentAlignmentSearchAreaFrameWidth.Text = environmentAlignmentSearchAreaFrameWidth.ToFloatString();
                txtEnvironmentAlignmentSearchAreaWidth.Text = environmentAlignmentSearchAreaSquareWidth.ToFloatString();

                // Only the lens and camera alignments keep a calibration mode. Each keeps its
                // current value when its key is missing.
                lensAlignmentCalibrationMode = appConfig.GetValue(lensAlignmentCalibrationMode, "Calibration", "LensAlignment", "Calibration", "CalibrationMode");
                cameraAlignmentCalibrationMode = appConfig.GetValue(cameraAlignmentCalibrationMode, "Calibration", "CameraAlignment", "Calibration", "CalibrationMode");
                cbLensAlignmentCalibrationMode.SelectedIndex = lensAlignmentCalibrationMode;
                cbCameraAlignmentCalibrationMode.SelectedIndex = cameraAlignmentCalibrationMode;

                // The saved name is relative to the project's CalibrationData folder (empty for a
                // file opened elsewhere); that file is opened again as btnCalibrationDataOpen_Click
                // does.
                txtCalibrationData.Text = appConfig.GetValue(string.Empty, "Calibration", "CalibrationData", "File", "FileName");
                // The file is looked up by joining the calibration folder and the saved name with
                // a backslash. An empty name or a missing file leaves cameraCalibration as it was,
                // while the box still shows the saved name.
                if (txtCalibrationData.Text != string.Empty && File.Exists(string.Format(@"{0}\{1}", projectCalibrationDataPath, txtCalibrationData.Text)))
                {
                    // A fresh CameraCalibration receives the file's text. A Deserialize failure
                    // reaches the catch, and nothing after this point in the method is loaded.
                    cameraCalibration = new CameraCalibration();
                    cameraCalibration.Deserialize(File.ReadAllText(string.Format(@"{0}\{1}", projectCalibrationDataPath, txtCalibrationData.Text)));
                }

                #endregion

                #region Streaming

                // The sensor defaults to a 1920 by 1080 pixel resolution and a 0.036 by 0.024
                // matrix.
                sensorPixelWidth = appConfig.GetValue(1920, "Streaming", "CameraSettings", "Sensor", "PixelWidth");
                sensorPixelHeight = appConfig.GetValue(1080, "Streaming", "CameraSettings", "Sensor", "PixelHeight");
                sensorMatrixWidth = appConfig.GetValue(0.036f, "Streaming", "CameraSettings", "Sensor", "MatrixWidth");
                sensorMatrixHeight = appConfig.GetValue(0.024f, "Streaming", "CameraSettings", "Sensor", "MatrixHeight");
                txtCameraSettingsPixelWidth.Text = sensorPixelWidth.ToString();
                txtCameraSettingsPixelHeight.Text = sensorPixelHeight.ToString();
                txtCameraSettingsMatrixWidth.Text = sensorMatrixWidth.ToFloatString();
                txtCameraSettingsMatrixHeight.Text = sensorMatrixHeight.ToFloatString();

                // The camera properties default to ISO 100, aperture 2.8, shutter 1.0/10.0 (0.1)
                // and 8 blades.
                cameraISO = appConfig.GetValue(100, "Streaming", "CameraSettings", "Properties", "ISO");
                cameraAperture = appConfig.GetValue(2.8f, "Streaming", "CameraSettings", "Properties", "Aperture");
                cameraShutterSpeed = appConfig.GetValue(1.0f / 10.0f, "Streaming", "CameraSettings", "Properties", "ShutterSpeed");
                cameraDiaphragmBladeCount = appConfig.GetValue(8, "Streaming", "CameraSettings", "Properties", "DiaphragmBladeCount");
                txtCameraSettingsIso.Text = cameraISO.ToString();
                txtCameraSettingsAperture.Text = cameraAperture.ToFloatString();
                txtCameraSettingsShutter.Text = cameraShutterSpeed.ToFloatString();
                txtCameraSettingsBladeCount.Text = cameraDiaphragmBladeCount.ToString();

                // The crop factor is kept under ZoomSettings but is shown in the data transform
                // box.
                imageCropFactor = appConfig.GetValue(1f, "Streaming", "ZoomSettings", "Image", "CropFactor");
                txtDataTransformCropFactor.Text = imageCropFactor.ToFloatString();

                // The camera, zoom and focus smoothing filters exist only as box text. The
                // averages are ints and the lerps are floats.
                txtCameraSettingsAverageFilter.Text = appConfig.GetValue(0, "Streaming", "CameraSettings", "AverageFilter", "Amount").ToString();
                txtCameraSettingsLerpFilter.Text = appConfig.GetValue(0f, "Streaming", "CameraSettings", "LerpFilter", "Amount").ToFloatString();
                txtZoomSettingsAverageFilter.Text = appConfig.GetValue(0, "Streaming", "ZoomSettings", "AverageFilter", "Amount").ToString();
                txtZoomSettingsLerpFilter.Text = appConfig.GetValue(0f, "Streaming", "ZoomSettings", "LerpFilter", "Amount").ToFloatString();
                txtFocusSettingsAverageFilter.Text = appConfig.GetValue(0, "Streaming", "FocusSettings", "AverageFilter", "Amount").ToString();
                txtFocusSettingsLerpFilter.Text = appConfig.GetValue(0f, "Streaming", "FocusSettings", "LerpFilter", "Amount").ToFloatString();

                // The UDP targets of the three streaming clients; Client3 is the recording client.
                client0IPAddress = GetIPAddress("0.0.0.0", "Streaming", "Client0", "UDPClient", "IPAddress");
                // Only clients 0 to 2 have addresses and ports here. Client 3 gets none.
                client1IPAddress = GetIPAddress("0.0.0.0", "Streaming", "Client1", "UDPClient", "IPAddress");
                client2IPAddress = GetIPAddress("0.0.0.0", "Streaming", "Client2", "UDPClient", "IPAddress");
                // The default ports are 7001, 7002 and 7003, one per client index.
                client0Port = appConfig.GetValue(7001, "Streaming", "Client0", "UDPClient", "Port");
                client1Port = appConfig.GetValue(7002, "Streaming", "Client1", "UDPClient", "Port");
                client2Port = appConfig.GetValue(7003, "Streaming", "Client2", "UDPClient", "Port");
                txtNetwork0UDPIPAddress.Text = client0IPAddress.ToString();
                txtNetwork1UDPIPAddress.Text = client1IPAddress.ToString();
                txtNetwork2UDPIPAddress.Text = client2IPAddress.ToString();
                txtNetwork0UDPPort.Text = client0Port.ToString();
                txtNetwork1UDPPort.Text = client1Port.ToString();
                txtNetwork2UDPPort.Text = client2Port.ToString();

                // The per-axis arrays share one box each for position and rotation scale, as the
                // scale handlers write the same value to X, Y and Z.
                string[] axesKeys = { "PositionX", "PositionY", "PositionZ", "RotationX", "RotationY", "RotationZ" };
                // These arrays hold references to the field arrays themselves. Writing through
                // them in ClientLoad therefore updates the fields directly. Their order must match
                // axesKeys, with position X, Y, Z followed by rotation X, Y, Z.
                int[][] clientAxesModeArrays = { clientAxesPositionXModeArray, clientAxesPositionYModeArray, clientAxesPositionZModeArray, clientAxesRotationXModeArray, clientAxesRotationYModeArray, clientAxesRotationZModeArray };
                float[][] clientScaleArrays = { clientScalePositionXArray, clientScalePositionYArray, clientScalePositionZArray, clientScaleRotationXArray, clientScaleRotationYArray, clientScaleRotationZArray };

                // Loads one streaming client by index, from 0 to 3. That index selects both the
                // ClientN key and the element written in every per-client field array. The axes
                // combos must be passed in axesKeys order.
                void ClientLoad(int index, ComboBox[] axes, TextBox scalePosition, TextBox scaleRotation, TextBox expand, ComboBox lens, TextBox cameraId, ComboBox protocol)
                {
                    // The index builds the key section name. For example, 3 gives "Client3".
                    string client = string.Format("Client{0}", index);
                    for (int i = 0; i < axesKeys.Length; i++)
                    {
                        // The default mode i % 3 maps each axis to itself. For example, i = 4
                        // (RotationY) defaults to 1, and i = 3 (RotationX) defaults to 0.
                        clientAxesModeArrays[i][index] = appConfig.GetValue(i % 3, "Streaming", client, "Axes", axesKeys[i]);
                        // Every axis scale defaults to 1, even though only the X elements are
                        // shown below.
                        clientScaleArrays[i][index] = appConfig.GetValue(1f, "Streaming", client, "Scale", axesKeys[i]);
                        axes[i].SelectedIndex = clientAxesModeArrays[i][index];
                    }
                    // Only the X elements of the position and rotation scale arrays are shown,
                    // since one box stands for all three axes.
                    scalePosition.Text = clientScalePositionXArray[index].ToFloatString();
                    scaleRotation.Text = clientScaleRotationXArray[index].ToFloatString();

                    // The expand factor defaults to 0 and the lens distortion mode defaults to 0.
                    // The mode is used directly as a combo index.
                    clientImageExpandFactorArray[index] = appConfig.GetValue(0f, "Streaming", client, "Image", "ExpandFactor");
                    clientLensDistortionModeArray[index] = appConfig.GetValue(0, "Streaming", client, "Image", "LensDistortion");
                    expand.Text = clientImageExpandFactorArray[index].ToFloatString();
                    lens.SelectedIndex = clientLensDistortionModeArray[index];

                    // The camera id defaults to 1 and the protocol mode defaults to 0. Both are
                    // stored per client before being shown.
                    clientCameraIdArray[index] = appConfig.GetValue(1, "Streaming", client, "Data", "CameraId");
                    clientProtocolModeArray[index] = appConfig.GetValue(0, "Streaming", client, "Data", "Protocol");
                    cameraId.Text = clientCameraIdArray[index].ToString();
                    // The recording client has no protocol combo.
                    if (protocol != null) protocol.SelectedIndex = clientProtocolModeArray[index];
                }

                // Each call passes its six axis combos in the order position X, Y, Z and then
                // rotation X, Y, Z, which matches axesKeys.
                ClientLoad(0, new ComboBox[] { cbNetwork0AxesTransformPositionX, cbNetwork0AxesTransformPositionY, cbNetwork0AxesTransformPositionZ, cbNetwork0AxesTransformRotationX, cbNetwork0AxesTransformRotationY, cbNetwork0AxesTransformRotationZ }, txtNetwork0ScalePosition, txtNetwork0ScaleRotation, txtNetwork0ImageTransformExpand, cbNetwork0ImageTransformLens, txtNetwork0DataCameraId, cbNetwork0DataProtocol);
                ClientLoad(1, new ComboBox[] { cbNetwork1AxesTransformPositionX, cbNetwork1AxesTransformPositionY, cbNetwork1AxesTransformPositionZ, cbNetwork1AxesTransformRotationX, cbNetwork1AxesTransformRotationY, cbNetwork1AxesTransformRotationZ }, txtNetwork1ScalePosition, txtNetwork1ScaleRotation, txtNetwork1ImageTransformExpand, cbNetwork1ImageTransformLens, txtNetwork1DataCameraId, cbNetwork1DataProtocol);
                ClientLoad(2, new ComboBox[] { cbNetwork2AxesTransformPositionX, cbNetwork2AxesTransformPositionY, cbNetwork2AxesTransformPositionZ, cbNetwork2AxesTransformRotationX, cbNetwork2AxesTransformRotationY, cbNetwork2AxesTransformRotationZ }, txtNetwork2ScalePosition, txtNetwork2ScaleRotation, txtNetwork2ImageTransformExpand, cbNetwork2ImageTransformLens, txtNetwork2DataCameraId, cbNetwork2DataProtocol);
                // The recording client is passed null for the protocol combo, so only its stored
                // protocol value is loaded.
                ClientLoad(3, new ComboBox[] { cbNetwork3AxesTransformPositionX, cbNetwork3AxesTransformPositionY, cbNetwork3AxesTransformPositionZ, cbNetwork3AxesTransformRotationX, cbNetwork3AxesTransformRotationY, cbNetwork3AxesTransformRotationZ }, txtNetwork3ScalePosition, txtNetwork3ScaleRotation, txtNetwork3ImageTransformExpand, cbNetwork3ImageTransformLens, txtNetwork3DataCameraId, null);

                #endregion
            }
            catch (Exception exception)
            {
                // The exception is reported to the calibration console and not rethrown, so the
                // form keeps running with the settings loaded so far.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        #endregion
    }
}
