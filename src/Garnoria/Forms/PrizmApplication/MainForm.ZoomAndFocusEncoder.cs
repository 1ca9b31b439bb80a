/*
 * Event handlers for the zoom and focus encoder tabs turn text-box input, arrow-key steps and live
 * encoder readings into settings on two numeric filter sets whose stages sit at fixed indices (0
 * linear, 1 clamp, 2 median, 3 Kalman, 4 average, 5 lerp, 6 delay). Each update handler parses its
 * input, clamps and rounds it, writes the normalised text back, sets the filter stage, saves the
 * value through appConfig, refreshes the tab button state and logs to the calibration console.
 * Key-down handlers only change the text and then call the matching update handler, so range rules
 * stay in the update handlers. Focus linear calibration is a start/stop toggle:
 * FocusEncoderLinearFilterUpdate records timestamped samples, and stopping turns the monotonic run
 * around the middle sample into a 1001-point curve that also sets the clamp limits.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.OptiTrack;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;

#endregion

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    ///     Summary description for MainForm.
    /// </summary>
    public partial class MainForm : Form
    {
        #region UI Tab Zoom Encoder

        /// <summary>
        /// Applies the zoom average-filter size. Unparsable text becomes 0 and the result is
        /// clamped to 0..100, so "150" gives 100 and "-3" gives 0. The normalised number is written
        /// back so the box shows exactly what the filter uses.
        /// </summary>
        private void btnZoomEncoderAverageFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                int amount;
                if (!int.TryParse(txtZoomEncoderAverageFilter.Text, out amount)) amount = 0;
                amount = Math.Min(Math.Max(amount, 0), 100);
                txtZoomEncoderAverageFilter.Text = amount.ToString();

                ((AverageNumericFilter) zoomEncoderNumericFilterSet[4]).Amount = amount;

                // The value is stored under Devices/ZoomEncoder/AverageFilter/Amount, and Save
                // runs on every change, so each edit is persisted at once with no separate save
                // step.
                appConfig.SetValue(amount, "Devices", "ZoomEncoder", "AverageFilter", "Amount");
                appConfig.Save();

                // Runs after the filter is set because the tab state is computed from the live
                // filter values.
                btnZoomEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Zoom tracking Average filter: {amount}");
            }
            catch (Exception exception)
            {
                // Any failure, including an invalid cast if stage 4 is not an
                // AverageNumericFilter, is logged to the calibration console instead of escaping
                // the click event.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the zoom lerp amount to stage 5. Unparsable text becomes 0, then the value is
        /// clamped to 0..1 and passed through Round(6), so "1.5" gives 1 and "abc" gives 0.
        /// </summary>
        private void btnZoomEncoderLerpFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtZoomEncoderLerpFilter.Text.TryParseFloat(out var amount)) amount = 0f;
                amount = Math.Min(Math.Max(amount, 0f), 1f);
                amount = amount.Round(6);
                // Writing the rounded value back keeps the text box, the filter and the saved
                // config on the same number.
                txtZoomEncoderLerpFilter.Text = amount.ToFloatString();

                ((LerpNumericFilter) zoomEncoderNumericFilterSet[5]).Amount = amount;

                appConfig.SetValue(amount, "Devices", "ZoomEncoder", "LerpFilter", "Amount");
                appConfig.Save();

                btnZoomEncoderTab_Refresh();

                // F4 limits the logged value to four decimals, even though the stored value may
                // carry more.
                txtCalibrationConsole_AppendText($"Zoom tracking Lerp filter: {amount:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the zoom delay to stage 6, clamped to 0..4 after parsing. "5" gives 4, "-1"
        /// gives 0 and unparsable text gives 0.
        /// </summary>
        private void btnZoomEncoderDelayFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtZoomEncoderDelayFilter.Text.TryParseFloat(out var delay)) delay = 0f;
                delay = Math.Min(Math.Max(delay, 0f), 4f);
                delay = delay.Round(6);
                txtZoomEncoderDelayFilter.Text = delay.ToFloatString();

                ((DelayNumericFilter) zoomEncoderNumericFilterSet[6]).Delay = delay;

                appConfig.SetValue(delay, "Devices", "ZoomEncoder", "DelayFilter", "Delay");
                appConfig.Save();

                btnZoomEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Zoom tracking Delay filter: {delay:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        
        /// <summary>
        /// Rebuilds the zoom device list. The first provider entry is added first, followed by
        /// every provider whose Id is not Guid.Empty. The provider matching zoomEncoderDeviceId is
        /// then selected.
        /// </summary>
        private void cbZoomEncoderDevice_Refresh()
        {
            try
            {
                cbZoomEncoderDevice.Items.Clear();

                cbZoomEncoderDevice.Items.Add(encoderNumericProviderList[0]);
                cbZoomEncoderDevice.Items.AddRange(
                    encoderNumericProviderList.Where(t => t.Id != Guid.Empty).ToArray());

                cbZoomEncoderDevice.Items.Refresh();

                // FindIndex returns -1 when no provider has the saved id. That case and a match at
                // index 0 both fall back to the first entry, so a stale device id selects the
                // first entry rather than failing.
                var providerIndex = encoderNumericProviderList.FindIndex(t => t.Id == zoomEncoderDeviceId);
                if (providerIndex > 0)
                    zoomEncoderNumericProvider = encoderNumericProviderList[providerIndex];
                else zoomEncoderNumericProvider = encoderNumericProviderList[0];

                // The selected item is the same provider object stored in
                // zoomEncoderNumericProvider, which keeps the combo box and the field in step.
                cbZoomEncoderDevice.SelectedItem = zoomEncoderNumericProvider;
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Enter in the clamp minimum box applies the typed value through the Set handler. Handled
        /// and SuppressKeyPress stop the Enter keystroke from being processed further as a key
        /// press.
        /// </summary>
        private void txtZoomEncoderClampFilterMinimum_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderClampFilterMinimumSet_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Enter in the clamp maximum box applies it through the Set handler, with the keystroke
        /// suppressed in the same way as for the minimum box.
        /// </summary>
        private void txtZoomEncoderClampFilterMaximum_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderClampFilterMaximumSet_Click(null, EventArgs.Empty);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Up and Down change the median size by one and apply it at once. Handled is left false,
        /// so the arrow key is not marked as consumed. No range check happens here; any limits come
        /// from the update handler that is called.
        /// </summary>
        private void txtZoomEncoderMedianFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        // Unparsable text counts as 0, so Up on an empty box yields 1 and Down
                        // yields -1.
                        if (!int.TryParse(textBoxSender.Text, out var amount)) amount = 0;
                        if (e.KeyCode == Keys.Up) amount++;
                        else amount--;

                        textBoxSender.Text = amount.ToString();

                        btnZoomEncoderMedianFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    // Enter applies the current text without stepping and suppresses the
                    // keystroke.
                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderMedianFilterUpdate_Click(null, EventArgs.Empty);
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
        /// Works on whichever text box raised the event (sender), so one handler can serve more
        /// than one Kalman box. Each Up or Down press moves the value by 0.0001.
        /// </summary>
        private void txtZoomEncoderKalmanFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        // With unparsable text the value starts at 0, so Up gives 0.0001 and Down
                        // gives -0.0001 before the update handler sees it.
                        if (!textBoxSender.Text.TryParseFloat(out var amount)) amount = 0f;
                        if (e.KeyCode == Keys.Up) amount += 0.0001f;
                        else amount -= 0.0001f;

                        textBoxSender.Text = amount.ToFloatString();

                        btnZoomEncoderKalmanFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderKalmanFilterUpdate_Click(null, EventArgs.Empty);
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
        /// Steps the average size by one and reapplies it. Because the update handler clamps, Up at
        /// 100 gives 101, which is clamped back to 100, and Down at 0 gives -1, which becomes 0.
        /// </summary>
        private void txtZoomEncoderAverageFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        if (!int.TryParse(textBoxSender.Text, out var amount)) amount = 0;
                        if (e.KeyCode == Keys.Up) amount++;
                        else amount--;

                        textBoxSender.Text = amount.ToString();

                        btnZoomEncoderAverageFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderAverageFilterUpdate_Click(null, EventArgs.Empty);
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
        /// Steps the lerp amount by zoomFocusProximateDelta per press. The update handler then
        /// clamps the result to 0..1, so stepping past either end stays at that end.
        /// </summary>
        private void txtZoomEncoderLerpFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        if (!textBoxSender.Text.TryParseFloat(out var amount)) amount = 0f;
                        if (e.KeyCode == Keys.Up) amount += zoomFocusProximateDelta;
                        else amount -= zoomFocusProximateDelta;

                        textBoxSender.Text = amount.ToFloatString();

                        btnZoomEncoderLerpFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderLerpFilterUpdate_Click(null, EventArgs.Empty);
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
        /// Steps the delay by 0.1 per press. At 4, Up gives 4.1, which the update handler clamps
        /// back to 4.
        /// </summary>
        private void txtZoomEncoderDelayFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBoxSender)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        if (!textBoxSender.Text.TryParseFloat(out var amount)) amount = 0f;
                        if (e.KeyCode == Keys.Up) amount += 0.1f;
                        else amount -= 0.1f;

                        textBoxSender.Text = amount.ToFloatString();

                        btnZoomEncoderDelayFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Enter)
                    {
                        btnZoomEncoderDelayFilterUpdate_Click(null, EventArgs.Empty);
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
        /// Sets a three-state Tag on the zoom tab button. It is false when the first device entry
        /// is selected, null when a device is chosen and every filter stage holds the exact values
        /// listed below, and true otherwise.
        /// </summary>
        private void btnZoomEncoderTab_Refresh()
        {
            try
            {
                // Index 0 is the first provider entry, which the device refresh always puts first.
                // With it selected the Tag is false whatever the filter settings.
                if (cbZoomEncoderDevice.SelectedIndex == 0)
                {
                    btnZoomEncoderTab.Tag = false;
                }
                else if
                (
                    ((ClampNumericFilter) zoomEncoderNumericFilterSet[1]).Minimum == 0 &&
                    ((ClampNumericFilter) zoomEncoderNumericFilterSet[1]).Maximum == 1 &&
                    ((MedianNumericFilter) zoomEncoderNumericFilterSet[2]).Amount == 0 &&
                    ((KalmanNumericFilter) zoomEncoderNumericFilterSet[3]).Q == 0 &&
                    ((KalmanNumericFilter) zoomEncoderNumericFilterSet[3]).R == 0 &&
                    ((AverageNumericFilter) zoomEncoderNumericFilterSet[4]).Amount == 0 &&
                    ((LerpNumericFilter) zoomEncoderNumericFilterSet[5]).Amount == 0 &&
                    ((DelayNumericFilter) zoomEncoderNumericFilterSet[6]).Delay == 0
                )
                {
                    // Null means clamp 0..1 and a value of zero for the median and average sizes,
                    // Kalman Q and R, lerp amount and delay. Each comparison is exact, so 0.000001
                    // anywhere counts as a change.
                    btnZoomEncoderTab.Tag = null;
                }
                else
                {
                    // Any other combination sets true, even if only one value differs.
                    btnZoomEncoderTab.Tag = true;
                }

                // Invalidate queues a repaint of the tab button so its look can follow the new
                // Tag.
                btnZoomEncoderTab.Invalidate();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        #endregion

        #region UI Tab Focus Encoder
        
        /// <summary>
        /// Makes the selected combo item the focus encoder device: it stores its Id, refreshes the
        /// list, saves the Id, updates the tab state and logs the provider name.
        /// </summary>
        private void btnFocusEncoderDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // If nothing is selected, SelectedItem is null and reading Id throws; the catch
                // below logs it.
                focusEncoderDeviceId = ((IDataProvider<NumericObject>) cbFocusEncoderDevice.SelectedItem).Id;

                cbFocusEncoderDevice_Refresh();

                appConfig.SetValue(focusEncoderDeviceId, "Devices", "FocusEncoder", "Device", "DeviceId");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                // The log colour follows the saved id: Guid.Empty is written in blue, and any
                // other id in green.
                txtCalibrationConsole_AppendText
                (
                    focusEncoderDeviceId == Guid.Empty ? blue500Color : green500Color,
                    $"Focus tracking Device: {focusEncoderNumericProvider.Name}"
                );
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Records one focus sample with its UTC tick time. Once the list holds
        /// focusLinearFilterValueListMaxCount samples, further samples are dropped. Ticks and
        /// values are added as a pair so both lists keep the same length, which the stop step
        /// checks. This method does not read isFocusLinearFilterCollectActive.
        /// </summary>
        public void FocusEncoderLinearFilterUpdate(float data)
        {
            if (focusLinearFilterValueList.Count < focusLinearFilterValueListMaxCount)
            {
                focusLinearFilterTicksList.Add(DateTime.UtcNow.Ticks);
                focusLinearFilterValueList.Add(data);
            }
        }

        /// <summary>
        /// Clears the focus linear curve, but only while no calibration is collecting; a click
        /// during collection does nothing. It installs an empty data array, shows 0 for both bounds
        /// and saves the empty array.
        /// </summary>
        private void btnFocusEncoderLinearFilterReset_Click(object sender, EventArgs e)
        {
            try
            {
                if (!isFocusLinearFilterCollectActive)
                {
                    var data = Array.Empty<float>();

                    ((LinearNumericFilter) focusEncoderNumericFilterSet[0]).DataArray = data;

                    // With an empty array both bounds fall back to 0.
                    var minimum = data.Length != 0 ? data[0] : 0f;
                    var maximum = data.Length != 0 ? data[data.Length - 1] : 0f;

                    txtFocusEncoderLinearFilterMinimum.Text = minimum.ToFloatString();
                    txtFocusEncoderLinearFilterMaximum.Text = maximum.ToFloatString();

                    appConfig.SetValue(data, "Devices", "FocusEncoder", "LinearFilter", "Data");
                    appConfig.Save();

                    txtCalibrationConsole_AppendText
                    (
                        $"Focus tracking Linear filter Minimum: {minimum:F4}",
                        $"Focus tracking Linear filter Maximum: {maximum:F4}"
                    );
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Toggles the focus linear calibration. While it is idle, a click clears the sample lists
        /// and starts collecting. While it is collecting, a click stops it and builds the curve
        /// from the collected samples.
        /// </summary>
        private void btnFocusEncoderLinearFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (isFocusLinearFilterCollectActive)
                {
                    isFocusLinearFilterCollectActive = false;

                    // Wait view thread release resources
                    Thread.Sleep(viewThreadTimeout);

                    // Calc filter
                    var data = Array.Empty<float>();
                    // These bounds stay 0 and data stays empty unless a usable run is found below.
                    var calibrationMinimum = 0f;
                    var calibrationMaximum = 0f;

                    // The curve needs at least two samples and tick and value lists of equal
                    // length; otherwise the calibration ends with an empty curve.
                    if (focusLinearFilterTicksList.Count > 1 &&
                        focusLinearFilterTicksList.Count == focusLinearFilterValueList.Count)
                    {
                        // Forward and backward interpolation

                        var minimum = focusLinearFilterValueList[focusLinearFilterValueList.Count / 2];
                        // The search starts at the middle sample, index Count / 2, so with 6
                        // samples it starts at index 3.
                        var minimumIndex = focusLinearFilterValueList.Count / 2;
                        var maximum = focusLinearFilterValueList[focusLinearFilterValueList.Count / 2];
                        var maximumIndex = focusLinearFilterValueList.Count / 2;

                        // The first and last samples decide the direction. Equal end values take
                        // the decreasing branch.
                        if (focusLinearFilterValueList[0] < focusLinearFilterValueList[
                            focusLinearFilterValueList.Count - 1])
                        {
                            // linear increasing values

                            // seek smaller element to the begin of values array 
                            for (var index = focusLinearFilterValueList.Count / 2 - 1; index >= 0; index--)

                                if (focusLinearFilterValueList[index] < minimum)
                                {
                                    // The start moves back while each earlier sample is strictly
                                    // smaller. For example, with values 0.1, 0.2, 0.5, 0.7, 0.9,
                                    // 0.9 and a start at index 3 (0.7), indexes 2, 1 and 0 are all
                                    // smaller, so the run starts at 0.
                                    minimum = focusLinearFilterValueList[index];
                                    minimumIndex = index;
                                }
                                else
                                {
                                    break;
                                }

                            // seek larger element to the end of values array 
                            for (var index = focusLinearFilterValueList.Count / 2 + 1;
                                index < focusLinearFilterValueList.Count;
                                index++)
                                if (focusLinearFilterValueList[index] > maximum)
                                {
                                    // The end moves forward while each later sample is strictly
                                    // larger. In the example, index 4 (0.9) is taken and index 5
                                    // (0.9, not larger) stops the search, so the run covers 0..4.
                                    maximum = focusLinearFilterValueList[index];
                                    maximumIndex = index;
                                }
                                else
                                {
                                    break;
                                }
                        }
                        else
                        {
                            // linear decreasing values

                            // seek larger element to the begin of values array 
                            for (var index = focusLinearFilterValueList.Count / 2 - 1; index >= 0; index--)

                                if (focusLinearFilterValueList[index] > minimum)
                                {
                                    // For a decreasing series, minimum holds the larger, earlier
                                    // value, and the start moves back while each earlier sample is
                                    // strictly larger.
                                    minimum = focusLinearFilterValueList[index];
                                    minimumIndex = index;
                                }
                                else
                                {
                                    break;
                                }

                            // seek smaller element to the end of values array 
                            for (var index = focusLinearFilterValueList.Count / 2 + 1;
                                index < focusLinearFilterValueList.Count;
                                index++)
                                if (focusLinearFilterValueList[index] < maximum)
                                {
                                    // The end moves forward while each later sample is strictly
                                    // smaller; an equal or larger sample ends the run.
                                    maximum = focusLinearFilterValueList[index];
                                    maximumIndex = index;
                                }
                                else
                                {
                                    break;
                                }
                        }

                        // If no neighbour continued the trend, both indices stay at the middle and
                        // data stays empty.
                        if (maximumIndex > minimumIndex)
                        {
                            // The arrays hold the inclusive run, so the run 0..4 gives 5 entries.
                            var ticksArray = new double[maximumIndex - minimumIndex + 1];
                            var valuesArray = new float[maximumIndex - minimumIndex + 1];

                            // convert ticks to double [0.0f;1.0f]
                            for (var index = 0; index < maximumIndex - minimumIndex + 1; index++)
                            {
                                // Each timestamp becomes its fraction of the run's duration,
                                // clamped to 0..1. Ticks 1000, 1500 and 3000 over a run from 1000
                                // to 3000 give 0, 0.25 and 1.
                                ticksArray[index] = Math.Min(Math.Max(
                                        (double) (focusLinearFilterTicksList[index + minimumIndex] -
                                                  focusLinearFilterTicksList[minimumIndex]) /
                                        (focusLinearFilterTicksList[maximumIndex] -
                                         focusLinearFilterTicksList[minimumIndex]),
                                        0d), 1d
                                );
                                // Values are copied in the same order as their time fractions, so
                                // index i of both arrays describes one sample.
                                valuesArray[index] = focusLinearFilterValueList[index + minimumIndex];
                            }

                            // create data array
                            if (ticksArray.Length != 0)
                            {
                                // The time fractions and values go to the interpolator with a
                                // point count of 1001. Only the second tuple element is used.
                                var (_, calibrationData) = LinearNumericInterpolation.Instance.Interpolate(ticksArray,
                                    valuesArray, 1001);

                                // A null result or one with fewer than two points is replaced by
                                // an empty array, so the filter gets either an empty curve or one
                                // with at least two points.
                                data = calibrationData == null || calibrationData.Length < 2
                                    ? Array.Empty<float>()
                                    : calibrationData;
                            }
                        }
                    }

                    ((LinearNumericFilter) focusEncoderNumericFilterSet[0]).DataArray = data;

                    // The bounds are the curve's first and last points. For a decreasing run, the
                    // minimum shown is therefore larger than the maximum.
                    calibrationMinimum = data.Length != 0 ? data[0] : 0f;
                    calibrationMaximum = data.Length != 0 ? data[data.Length - 1] : 0f;

                    txtFocusEncoderLinearFilterMinimum.Text = calibrationMinimum.ToFloatString();
                    txtFocusEncoderLinearFilterMaximum.Text = calibrationMaximum.ToFloatString();

                    // The label goes back to the start wording from appDictionary, marking the
                    // toggle as idle.
                    btnFocusEncoderLinearFilterUpdate.Text = appDictionary["     Start"];

                    // The whole curve is saved as an array under
                    // Devices/FocusEncoder/LinearFilter/Data, replacing any earlier calibration.
                    appConfig.SetValue(data, "Devices", "FocusEncoder", "LinearFilter", "Data");
                    appConfig.Save();

                    txtCalibrationConsole_AppendText($"Focus tracking Linear filter calibration stopped!");
                    txtCalibrationConsole_AppendText
                    (
                        $"Focus tracking Linear filter Minimum: {calibrationMinimum:F4}",
                        $"Focus tracking Linear filter Maximum: {calibrationMaximum:F4}"
                    );

                    // Clamp filter
                    txtFocusEncoderClampFilterMinimum.Text = calibrationMinimum.ToFloatString();
                    // The calibration bounds are copied into the clamp text boxes, so the Set
                    // handlers below read these values.
                    txtFocusEncoderClampFilterMaximum.Text = calibrationMaximum.ToFloatString();
                    // The clamp values go through the same Set handlers as manual entry, so they
                    // are rounded, stored, saved and logged in the usual way.
                    btnFocusEncoderClampFilterMinimumSet_Click(null, EventArgs.Empty);
                    btnFocusEncoderClampFilterMaximumSet_Click(null, EventArgs.Empty);
                }
                else
                {
                    // Starting empties both lists first, so a new run holds no samples from an
                    // earlier one.
                    focusLinearFilterTicksList.Clear();
                    focusLinearFilterValueList.Clear();

                    // The label switches to the stop wording so the same button ends the
                    // collection.
                    btnFocusEncoderLinearFilterUpdate.Text = appDictionary["     Stop"];

                    txtCalibrationConsole_AppendText($"Focus tracking Linear filter calibration started!");

                    // The flag is set last, after the lists are cleared and the label changed.
                    isFocusLinearFilterCollectActive = true;
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Sets the clamp minimum from the encoder's current live reading rather than from the text
        /// box. Whatever position the provider reports at click time becomes the limit, after
        /// Round(6), and the box is updated to show it.
        /// </summary>
        private void btnFocusEncoderClampFilterMinimumUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                var amount = focusEncoderNumericProvider.DataObject.Value;
                amount = amount.Round(6);
                txtFocusEncoderClampFilterMinimum.Text = amount.ToFloatString();

                ((ClampNumericFilter) focusEncoderNumericFilterSet[1]).Minimum = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "ClampFilter", "Minimum");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Clamp filter Minimum: {amount:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Sets the clamp maximum from the current live reading in the same way as the minimum
        /// capture.
        /// </summary>
        private void btnFocusEncoderClampFilterMaximumUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                var amount = focusEncoderNumericProvider.DataObject.Value;
                amount = amount.Round(6);
                txtFocusEncoderClampFilterMaximum.Text = amount.ToFloatString();

                ((ClampNumericFilter) focusEncoderNumericFilterSet[1]).Maximum = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "ClampFilter", "Maximum");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Clamp filter Maximum: {amount:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Sets the clamp minimum typed in the text box. Unparsable text becomes 0, and there is no
        /// range check, so the minimum may exceed the maximum. Neither argument is used, which is
        /// why other handlers pass null and EventArgs.Empty.
        /// </summary>
        private void btnFocusEncoderClampFilterMinimumSet_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtFocusEncoderClampFilterMinimum.Text.TryParseFloat(out var amount)) amount = 0f;
                amount = amount.Round(6);
                txtFocusEncoderClampFilterMinimum.Text = amount.ToFloatString();

                ((ClampNumericFilter) focusEncoderNumericFilterSet[1]).Minimum = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "ClampFilter", "Minimum");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Clamp filter Minimum: {amount:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Sets the clamp maximum typed in the text box, with the same parsing, rounding and lack
        /// of a range check as the minimum.
        /// </summary>
        private void btnFocusEncoderClampFilterMaximumSet_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtFocusEncoderClampFilterMaximum.Text.TryParseFloat(out var amount)) amount = 0f;
                amount = amount.Round(6);
                txtFocusEncoderClampFilterMaximum.Text = amount.ToFloatString();

                ((ClampNumericFilter) focusEncoderNumericFilterSet[1]).Maximum = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "ClampFilter", "Maximum");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Clamp filter Maximum: {amount:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the focus median size to stage 2, clamped to 0..100 after parsing, with
        /// unparsable text taken as 0.
        /// </summary>
        private void btnFocusEncoderMedianFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                int amount;
                if (!int.TryParse(txtFocusEncoderMedianFilter.Text, out amount)) amount = 0;
                amount = Math.Min(Math.Max(amount, 0), 100);
                txtFocusEncoderMedianFilter.Text = amount.ToString();

                ((MedianNumericFilter) focusEncoderNumericFilterSet[2]).Amount = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "MedianFilter", "Amount");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Median filter: {amount}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies Kalman Q and R to stage 3. Each value is parsed, clamped to 0..1 and rounded on
        /// its own, so a Q of 2 becomes 1 while R is unaffected.
        /// </summary>
        private void btnFocusEncoderKalmanFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtFocusEncoderKalmanFilterQ.Text.TryParseFloat(out var kalmanFilterQ)) kalmanFilterQ = 0f;
                if (!txtFocusEncoderKalmanFilterR.Text.TryParseFloat(out var kalmanFilterR)) kalmanFilterR = 0f;
                kalmanFilterQ = Math.Min(Math.Max(kalmanFilterQ, 0f), 1f);
                kalmanFilterR = Math.Min(Math.Max(kalmanFilterR, 0f), 1f);
                kalmanFilterQ = kalmanFilterQ.Round(6);
                kalmanFilterR = kalmanFilterR.Round(6);
                txtFocusEncoderKalmanFilterQ.Text = kalmanFilterQ.ToFloatString();
                txtFocusEncoderKalmanFilterR.Text = kalmanFilterR.ToFloatString();

                ((KalmanNumericFilter) focusEncoderNumericFilterSet[3]).Q = kalmanFilterQ;
                ((KalmanNumericFilter) focusEncoderNumericFilterSet[3]).R = kalmanFilterR;

                appConfig.SetValue(kalmanFilterQ, "Devices", "FocusEncoder", "KalmanFilter", "Q");
                appConfig.SetValue(kalmanFilterR, "Devices", "FocusEncoder", "KalmanFilter", "R");
                // Both values are set before a single Save, so one write stores Q and R together.
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Kalman filter: {kalmanFilterQ:F4}    {kalmanFilterR:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the focus average size to stage 4, clamped to 0..100. For example, "250" becomes
        /// 100 and unparsable text becomes 0.
        /// </summary>
        private void btnFocusEncoderAverageFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                int amount;
                if (!int.TryParse(txtFocusEncoderAverageFilter.Text, out amount)) amount = 0;
                amount = Math.Min(Math.Max(amount, 0), 100);
                txtFocusEncoderAverageFilter.Text = amount.ToString();

                ((AverageNumericFilter) focusEncoderNumericFilterSet[4]).Amount = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "AverageFilter", "Amount");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Average filter: {amount}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the focus lerp amount to stage 5, clamped to 0..1 and rounded before display,
        /// storage and logging.
        /// </summary>
        private void btnFocusEncoderLerpFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtFocusEncoderLerpFilter.Text.TryParseFloat(out var amount)) amount = 0f;
                amount = Math.Min(Math.Max(amount, 0f), 1f);
                amount = amount.Round(6);
                txtFocusEncoderLerpFilter.Text = amount.ToFloatString();

                ((LerpNumericFilter) focusEncoderNumericFilterSet[5]).Amount = amount;

                appConfig.SetValue(amount, "Devices", "FocusEncoder", "LerpFilter", "Amount");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Lerp filter: {amount:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the focus delay to stage 6, clamped to 0..4. "4.5" gives 4, and negative or
        /// unparsable input gives 0.
        /// </summary>
        private void btnFocusEncoderDelayFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (!txtFocusEncoderDelayFilter.Text.TryParseFloat(out var delay)) delay = 0f;
                delay = Math.Min(Math.Max(delay, 0f), 4f);
                delay = delay.Round(6);
                txtFocusEncoderDelayFilter.Text = delay.ToFloatString();

                ((DelayNumericFilter) focusEncoderNumericFilterSet[6]).Delay = delay;

                appConfig.SetValue(delay, "Devices", "FocusEncoder", "DelayFilter", "Delay");
                appConfig.Save();

                btnFocusEncoderTab_Refresh();

                txtCalibrationConsole_AppendText($"Focus tracking Delay filter: {delay:F4}");
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        #endregion

    }
}
