/*
 * Handles the settings controls for the focus encoder and for camera tracking: picking a device,
 * tuning the filter chains, and setting axis modes, scale factors and offsets. Each camera
 * tracking handler follows the same path. It parses the text box, falls back to a default on bad
 * input, clamps and rounds the value, and writes it back so the box shows what was applied. It
 * then pushes the value into the shared filter sets or fields, stores it in appConfig under
 * "Devices/CameraTracking/...", saves, refreshes the tab indicator and logs to the calibration
 * console. The focus encoder key handlers only route keystrokes into their matching update
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.StypeClient;
using Garnoria.Net.FreeD;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Rebuilds the device combo box from encoderNumericProviderList and re-resolves
        /// focusEncoderNumericProvider from the stored focusEncoderDeviceId. The list's first entry
        /// is always added first, followed by every entry whose Id is not Guid.Empty, so the first
        /// entry serves as the fallback choice.
        /// </summary>
        private void cbFocusEncoderDevice_Refresh()
        {
            try
            {
                cbFocusEncoderDevice.Items.Clear();
                cbFocusEncoderDevice.Items.Add(encoderNumericProviderList[0]);
                cbFocusEncoderDevice.Items.AddRange(encoderNumericProviderList.Where(t => t.Id != Guid.Empty).ToArray());
                ComboBoxUtilities.Refresh(cbFocusEncoderDevice.Items);
                // FindIndex returns -1 when no entry has the stored id. The "index > 0" test sends
                // both that case and index 0 to the fallback entry. For example, a saved id for a
                // device that is no longer listed gives -1, which selects
                // encoderNumericProviderList[0].
                int index = encoderNumericProviderList.FindIndex(t => t.Id == focusEncoderDeviceId);
                if (index > 0) focusEncoderNumericProvider = encoderNumericProviderList[index];
                else
                {
                    focusEncoderNumericProvider = encoderNumericProviderList[0];
                }
                // Selecting the resolved provider keeps the combo box in step with
                // focusEncoderNumericProvider, including when the fallback was chosen.
                cbFocusEncoderDevice.SelectedItem = focusEncoderNumericProvider;
            }
            catch (Exception exception)
            {
                // Exceptions are written to the calibration console instead of escaping the UI
                // event handler; every handler below does the same.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }


        /// <summary>
        /// Pressing Return in the minimum box applies the value as if its Set button were clicked;
        /// any other key is left to the text box.
        /// </summary>
        private void txtFocusEncoderClampFilterMinimum_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderClampFilterMinimumSet_Click(null, EventArgs.Empty);
                        // Handled plus SuppressKeyPress stop the Return from producing a KeyPress,
                        // so the text box does not act on the Enter key after the value is
                        // applied.
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Same Return-to-apply behaviour as the minimum box, routed to the maximum Set handler.
        /// </summary>
        private void txtFocusEncoderClampFilterMaximum_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderClampFilterMaximumSet_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Up/Down step the median amount by 1 and apply it at once; Return applies the typed
        /// value.
        /// </summary>
        private void txtFocusEncoderMedianFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox control = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        // Handled stays false so the text box still receives the arrow key after
                        // the value has been changed.
                        e.Handled = false;
                        // Text that does not parse as an integer counts as 0, so "abc" followed by
                        // Up becomes "1". No range limit is applied in this handler.
                        if (!Int32.TryParse(control.Text, out int value)) value = 0;
                        if (e.KeyCode == Keys.Up) value++;
                        else value--;
                        control.Text = value.ToString();
                        // The update handler runs on every arrow press, so holding the key applies
                        // each intermediate value.
                        btnFocusEncoderMedianFilterUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderMedianFilterUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Up/Down step the Kalman value by 0.0001 and apply it; Return applies the typed value.
        /// Unparseable text counts as 0, so Up on an empty box gives 0.0001.
        /// </summary>
        private void txtFocusEncoderKalmanFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox control = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!StringUtilities.TryParseFloat(control.Text, out float value)) value = 0f;
                        if (e.KeyCode == Keys.Up) value += 0.0001f;
                        else value -= 0.0001f;
                        control.Text = value.ToFloatString();
                        btnFocusEncoderKalmanFilterUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderKalmanFilterUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Up/Down step the integer average amount by 1 with the same parse fallback to 0; Return
        /// applies the typed value.
        /// </summary>
        private void txtFocusEncoderAverageFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox control = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!Int32.TryParse(control.Text, out int value)) value = 0;
                        if (e.KeyCode == Keys.Up) value++;
                        else value--;
                        control.Text = value.ToString();
                        btnFocusEncoderAverageFilterUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderAverageFilterUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Up/Down step the lerp amount by zoomFocusProximateDelta rather than a fixed constant, so
        /// the step size follows that field.
        /// </summary>
        private void txtFocusEncoderLerpFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox control = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!StringUtilities.TryParseFloat(control.Text, out float value)) value = 0f;
                        if (e.KeyCode == Keys.Up) value += zoomFocusProximateDelta;
                        else value -= zoomFocusProximateDelta;
                        control.Text = value.ToFloatString();
                        btnFocusEncoderLerpFilterUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderLerpFilterUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Up/Down step the delay by 0.1 from the parsed value, or from 0 when the text does not
        /// parse; Return applies the typed value.
        /// </summary>
        private void txtFocusEncoderDelayFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox control = (TextBox)sender;
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;
                        if (!StringUtilities.TryParseFloat(control.Text, out float value)) value = 0f;
                        if (e.KeyCode == Keys.Up) value += 0.1f;
                        else value -= 0.1f;
                        control.Text = value.ToFloatString();
                        btnFocusEncoderDelayFilterUpdate_Click(null, EventArgs.Empty);
                    }
                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusEncoderDelayFilterUpdate_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Sets the focus encoder tab button's Tag to one of three states. It is false when the
        /// first combo entry (the fallback provider) is selected. It is null when every filter is
        /// at its pass-through setting: clamp 0 to 1, median 0, Kalman Q and R 0, average 0, lerp 0
        /// and delay 0. It is true when any filter differs.
        /// </summary>
        private void btnFocusEncoderTab_Refresh()
        {
            try
            {
                // The casts assume a fixed order in focusEncoderNumericFilterSet: clamp at 1,
                // median at 2, Kalman at 3, average at 4, lerp at 5 and delay at 6, with index 0
                // not checked. If the order changes, an InvalidCastException is thrown and reaches
                // the catch below.
                if (cbFocusEncoderDevice.SelectedIndex == 0) btnFocusEncoderTab.Tag = false;
                else if (((ClampNumericFilter)focusEncoderNumericFilterSet[1]).Minimum == 0f && ((ClampNumericFilter)focusEncoderNumericFilterSet[1]).Maximum == 1f && ((MedianNumericFilter)focusEncoderNumericFilterSet[2]).Amount == 0 && ((KalmanNumericFilter)focusEncoderNumericFilterSet[3]).Q == 0f && ((KalmanNumericFilter)focusEncoderNumericFilterSet[3]).R == 0f && ((AverageNumericFilter)focusEncoderNumericFilterSet[4]).Amount == 0 && ((LerpNumericFilter)focusEncoderNumericFilterSet[5]).Amount == 0f && ((DelayNumericFilter)focusEncoderNumericFilterSet[6]).Delay == 0f) btnFocusEncoderTab.Tag = null;
                else btnFocusEncoderTab.Tag = true;
                // Invalidate forces a repaint, so drawing that depends on the new Tag state
                // appears immediately.
                btnFocusEncoderTab.Invalidate();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }


        /// <summary>
        /// Takes the id from the selected combo item, refreshes the device list and persists the
        /// id. With nothing selected the cast yields null and reading Id throws; that exception is
        /// logged by the catch.
        /// </summary>
        private void btnCameraTrackingDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraTrackingDeviceId = ((IDataProvider<PositionObject>)cbCameraTrackingDevice.SelectedItem).Id;
                // The refresh runs before the log line, which then reads the name from
                // cameraTrackingPositionProvider.
                cbCameraTrackingDevice_Refresh();
                appConfig.SetValue(cameraTrackingDeviceId, "Devices", "CameraTracking", "Device", "DeviceId");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                // Blue marks the no-device case, where the id is Guid.Empty; green marks a real
                // device.
                txtCalibrationConsole_AppendText(cameraTrackingDeviceId == Guid.Empty ? blue500Color : green500Color, $"Camera tracking Device: {cameraTrackingPositionProvider.Name}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Stores each axis mode as the combo box's SelectedIndex, so the saved value is the item's
        /// position, not its text; an unselected box gives -1. All six modes are persisted, then
        /// saved in one Save call.
        /// </summary>
        private void btnCameraAxesUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                cameraTrackingAxesPositionXMode = cbCameraAxesPositionX.SelectedIndex;
                cameraTrackingAxesPositionYMode = cbCameraAxesPositionY.SelectedIndex;
                cameraTrackingAxesPositionZMode = cbCameraAxesPositionZ.SelectedIndex;
                cameraTrackingAxesRotationXMode = cbCameraAxesRotationX.SelectedIndex;
                cameraTrackingAxesRotationYMode = cbCameraAxesRotationY.SelectedIndex;
                cameraTrackingAxesRotationZMode = cbCameraAxesRotationZ.SelectedIndex;
                appConfig.SetValue(cameraTrackingAxesPositionXMode, "Devices", "CameraTracking", "Axes", "PositionX");
                appConfig.SetValue(cameraTrackingAxesPositionYMode, "Devices", "CameraTracking", "Axes", "PositionY");
                appConfig.SetValue(cameraTrackingAxesPositionZMode, "Devices", "CameraTracking", "Axes", "PositionZ");
                appConfig.SetValue(cameraTrackingAxesRotationXMode, "Devices", "CameraTracking", "Axes", "RotationX");
                appConfig.SetValue(cameraTrackingAxesRotationYMode, "Devices", "CameraTracking", "Axes", "RotationY");
                appConfig.SetValue(cameraTrackingAxesRotationZMode, "Devices", "CameraTracking", "Axes", "RotationZ");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                // The log shows the selected item texts rather than the stored indices.
                txtCalibrationConsole_AppendText($"Camera tracking Axes Position: {cbCameraAxesPositionX.SelectedItem}    {cbCameraAxesPositionY.SelectedItem}    {cbCameraAxesPositionZ.SelectedItem}", $"Camera tracking Axes Rotation: {cbCameraAxesRotationX.SelectedItem}    {cbCameraAxesRotationY.SelectedItem}    {cbCameraAxesRotationZ.SelectedItem}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies per-axis scale factors for position and rotation. Text that fails to parse
        /// defaults to 1, which leaves an axis unchanged, unlike the offsets that default to 0.
        /// </summary>
        private void btnCameraScaleFactorUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtCameraScaleFactorPositionX.Text, out float x)) x = 1f;
                if (!StringUtilities.TryParseFloat(txtCameraScaleFactorPositionY.Text, out float y)) y = 1f;
                if (!StringUtilities.TryParseFloat(txtCameraScaleFactorPositionZ.Text, out float z)) z = 1f;
                if (!StringUtilities.TryParseFloat(txtCameraScaleFactorRotationX.Text, out float u)) u = 1f;
                if (!StringUtilities.TryParseFloat(txtCameraScaleFactorRotationY.Text, out float v)) v = 1f;
                if (!StringUtilities.TryParseFloat(txtCameraScaleFactorRotationZ.Text, out float w)) w = 1f;
                // Negative factors are raised to 0, but there is no upper bound. For example, "-2"
                // becomes 0 and "abc" becomes 1.
                x = Math.Max(x, 0f);
                y = Math.Max(y, 0f);
                z = Math.Max(z, 0f);
                u = Math.Max(u, 0f);
                v = Math.Max(v, 0f);
                w = Math.Max(w, 0f);
                x = x.Round(6);
                y = y.Round(6);
                z = z.Round(6);
                u = u.Round(6);
                v = v.Round(6);
                w = w.Round(6);
                // The clamped, rounded values are written back so the boxes match the fields and
                // the config exactly.
                txtCameraScaleFactorPositionX.Text = x.ToFloatString();
                txtCameraScaleFactorPositionY.Text = y.ToFloatString();
                txtCameraScaleFactorPositionZ.Text = z.ToFloatString();
                txtCameraScaleFactorRotationX.Text = u.ToFloatString();
                txtCameraScaleFactorRotationY.Text = v.ToFloatString();
                txtCameraScaleFactorRotationZ.Text = w.ToFloatString();
                cameraTrackingScalePositionX = x;
                cameraTrackingScalePositionY = y;
                cameraTrackingScalePositionZ = z;
                cameraTrackingScaleRotationX = u;
                cameraTrackingScaleRotationY = v;
                cameraTrackingScaleRotationZ = w;
                appConfig.SetValue(cameraTrackingScalePositionX, "Devices", "CameraTracking", "Scale", "PositionX");
                appConfig.SetValue(cameraTrackingScalePositionY, "Devices", "CameraTracking", "Scale", "PositionY");
                appConfig.SetValue(cameraTrackingScalePositionZ, "Devices", "CameraTracking", "Scale", "PositionZ");
                appConfig.SetValue(cameraTrackingScaleRotationX, "Devices", "CameraTracking", "Scale", "RotationX");
                appConfig.SetValue(cameraTrackingScaleRotationY, "Devices", "CameraTracking", "Scale", "RotationY");
                appConfig.SetValue(cameraTrackingScaleRotationZ, "Devices", "CameraTracking", "Scale", "RotationZ");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Scale Position: {x:F4}    {y:F4}    {z:F4}", $"Camera tracking Scale Rotation: {u:F4}    {v:F4}    {w:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Parses the median amount, with non-integers giving 0, and clamps it to 0 to 100. For
        /// example, 150 becomes 100 and -5 becomes 0.
        /// </summary>
        private void btnCameraTrackingMedianFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!int.TryParse(txtCameraTrackingMedianFilter.Text, out int k)) k = 0;
                k = Math.Min(Math.Max(k, 0), 100);
                // The same amount goes to both the position and rotation median filters at index 0
                // of their sets. The camera tracking sets are ordered median 0, Kalman 1, average
                // 2, lerp/slerp 3 and delay 4, which differs from the focus encoder set's indices.
                txtCameraTrackingMedianFilter.Text = k.ToString();
                ((MedianPositionFilter)cameraTrackingPositionFilterSet[0]).Amount = k;
                ((MedianRotationFilter)cameraTrackingRotationFilterSet[0]).Amount = k;
                appConfig.SetValue(k, "Devices", "CameraTracking", "MedianFilter", "Amount");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Median filter: {k}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Q and R are each parsed with a fallback of 0, clamped to 0 to 1 and rounded. For
        /// example, Q "2" becomes 1 and R "x" becomes 0.
        /// </summary>
        private void btnCameraTrackingKalmanFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtCameraTrackingKalmanFilterQ.Text, out float x)) x = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraTrackingKalmanFilterR.Text, out float y)) y = 0f;
                x = Math.Min(Math.Max(x, 0f), 1f);
                y = Math.Min(Math.Max(y, 0f), 1f);
                x = x.Round(6);
                y = y.Round(6);
                txtCameraTrackingKalmanFilterQ.Text = x.ToFloatString();
                txtCameraTrackingKalmanFilterR.Text = y.ToFloatString();
                ((KalmanPositionFilter)cameraTrackingPositionFilterSet[1]).Q = x;
                ((KalmanPositionFilter)cameraTrackingPositionFilterSet[1]).R = y;
                ((KalmanRotationFilter)cameraTrackingRotationFilterSet[1]).Q = x;
                ((KalmanRotationFilter)cameraTrackingRotationFilterSet[1]).R = y;
                appConfig.SetValue(x, "Devices", "CameraTracking", "KalmanFilter", "Q");
                appConfig.SetValue(y, "Devices", "CameraTracking", "KalmanFilter", "R");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Kalman filter: {x:F4}    {y:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Same handling as the median filter: an integer clamped to 0 to 100, applied to both
        /// average filters at index 2 and stored under AverageFilter.
        /// </summary>
        private void btnCameraTrackingAverageFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!int.TryParse(txtCameraTrackingAverageFilter.Text, out int k)) k = 0;
                k = Math.Min(Math.Max(k, 0), 100);
                txtCameraTrackingAverageFilter.Text = k.ToString();
                ((AveragePositionFilter)cameraTrackingPositionFilterSet[2]).Amount = k;
                ((AverageRotationFilter)cameraTrackingRotationFilterSet[2]).Amount = k;
                appConfig.SetValue(k, "Devices", "CameraTracking", "AverageFilter", "Amount");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Average filter: {k}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// The amount is clamped to 0 to 1. It drives linear interpolation for position and a
        /// SlerpRotationFilter for rotation, both at index 3.
        /// </summary>
        private void btnCameraTrackingLerpFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtCameraTrackingLerpFilter.Text, out float x)) x = 0f;
                x = Math.Min(Math.Max(x, 0f), 1f);
                x = x.Round(6);
                txtCameraTrackingLerpFilter.Text = x.ToFloatString();
                ((LerpPositionFilter)cameraTrackingPositionFilterSet[3]).Amount = x;
                ((SlerpRotationFilter)cameraTrackingRotationFilterSet[3]).Amount = x;
                appConfig.SetValue(x, "Devices", "CameraTracking", "LerpFilter", "Amount");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Lerp filter: {x:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// The delay is clamped to 0 to 4 after parsing, so "5.5" becomes 4 and negative input
        /// becomes 0. One value is applied to both delay filters at index 4.
        /// </summary>
        private void btnCameraTrackingDelayFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtCameraTrackingDelayFilter.Text, out float x)) x = 0f;
                x = Math.Min(Math.Max(x, 0f), 4f);
                x = x.Round(6);
                txtCameraTrackingDelayFilter.Text = x.ToFloatString();
                ((DelayPositionFilter)cameraTrackingPositionFilterSet[4]).Delay = x;
                ((DelayRotationFilter)cameraTrackingRotationFilterSet[4]).Delay = x;
                appConfig.SetValue(x, "Devices", "CameraTracking", "DelayFilter", "Delay");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Delay filter: {x:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Builds the tracking-device offset from six boxes, with unparseable entries counting as
        /// 0. Position is stored as a Vector3; rotation is converted from Euler angles to a
        /// quaternion and stored in that form.
        /// </summary>
        private void btnCameraTrackingOffsetUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtCameraTrackingOffsetPositionX.Text, out float x)) x = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraTrackingOffsetPositionY.Text, out float y)) y = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraTrackingOffsetPositionZ.Text, out float z)) z = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraTrackingOffsetRotationX.Text, out float u)) u = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraTrackingOffsetRotationY.Text, out float v)) v = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraTrackingOffsetRotationZ.Text, out float w)) w = 0f;
                x = x.Round(6);
                y = y.Round(6);
                z = z.Round(6);
                u = u.Round(6);
                v = v.Round(6);
                w = w.Round(6);
                cameraTrackingOffsetPosition = new Vector3(x, y, z);
                cameraTrackingOffsetRotation = QuaternionUtilities.Euler(u, v, w);
                // The angles are recovered from the stored quaternion, and the boxes and log show
                // those rather than the typed numbers. The display therefore reflects what the
                // quaternion holds, even if the conversion maps the input to a different but
                // equivalent set of angles.
                Vector3 euler = QuaternionUtilities.EulerAngles(cameraTrackingOffsetRotation);
                txtCameraTrackingOffsetPositionX.Text = x.ToFloatString();
                txtCameraTrackingOffsetPositionY.Text = y.ToFloatString();
                txtCameraTrackingOffsetPositionZ.Text = z.ToFloatString();
                txtCameraTrackingOffsetRotationX.Text = euler.X.ToFloatString();
                txtCameraTrackingOffsetRotationY.Text = euler.Y.ToFloatString();
                txtCameraTrackingOffsetRotationZ.Text = euler.Z.ToFloatString();
                // Config receives the Vector3 and quaternion, not the six text values, so a reload
                // starts from the quaternion.
                appConfig.SetValue(cameraTrackingOffsetPosition, "Devices", "CameraTracking", "Offset", "Position");
                appConfig.SetValue(cameraTrackingOffsetRotation, "Devices", "CameraTracking", "Offset", "Rotation");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Tracking device offset Position: {x:F4}    {y:F4}    {z:F4}", $"Camera tracking Tracking device offset Rotation: {euler.X:F4}    {euler.Y:F4}    {euler.Z:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        
        /// <summary>
        /// Same parse, round and Euler-to-quaternion round trip as the tracking-device offset. The
        /// values go into cameraSpaceOffsetPosition and cameraSpaceOffsetRotation and are stored
        /// under the SpaceOffset key instead of Offset.
        /// </summary>
        private void btnCameraSpaceOffsetUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!StringUtilities.TryParseFloat(txtCameraSpaceOffsetPositionX.Text, out float x)) x = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraSpaceOffsetPositionY.Text, out float y)) y = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraSpaceOffsetPositionZ.Text, out float z)) z = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraSpaceOffsetRotationX.Text, out float u)) u = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraSpaceOffsetRotationY.Text, out float v)) v = 0f;
                if (!StringUtilities.TryParseFloat(txtCameraSpaceOffsetRotationZ.Text, out float w)) w = 0f;
                x = x.Round(6);
                y = y.Round(6);
                z = z.Round(6);
                u = u.Round(6);
                v = v.Round(6);
                w = w.Round(6);
                cameraSpaceOffsetPosition = new Vector3(x, y, z);
                cameraSpaceOffsetRotation = QuaternionUtilities.Euler(u, v, w);
                // The rotation boxes are refilled from the stored quaternion, so they show the
                // angles actually in use.
                Vector3 euler = QuaternionUtilities.EulerAngles(cameraSpaceOffsetRotation);
                txtCameraSpaceOffsetPositionX.Text = x.ToFloatString();
                txtCameraSpaceOffsetPositionY.Text = y.ToFloatString();
                txtCameraSpaceOffsetPositionZ.Text = z.ToFloatString();
                txtCameraSpaceOffsetRotationX.Text = euler.X.ToFloatString();
                txtCameraSpaceOffsetRotationY.Text = euler.Y.ToFloatString();
                txtCameraSpaceOffsetRotationZ.Text = euler.Z.ToFloatString();
                appConfig.SetValue(cameraSpaceOffsetPosition, "Devices", "CameraTracking", "SpaceOffset", "Position");
                appConfig.SetValue(cameraSpaceOffsetRotation, "Devices", "CameraTracking", "SpaceOffset", "Rotation");
                appConfig.Save();
                btnCameraTrackingTab_Refresh();
                txtCalibrationConsole_AppendText($"Camera tracking Tracking space offset Position: {x:F4}    {y:F4}    {z:F4}", $"Camera tracking Tracking space offset Rotation: {euler.X:F4}    {euler.Y:F4}    {euler.Z:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
    }
}
