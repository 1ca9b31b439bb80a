/*
 * Event handlers for the video input and reference input settings tabs, plus a selector for the
 * zoom and focus tracking device. Each Update button handler reads its text box or combo box and
 * falls back to a default on unparseable text. It then clamps and rounds the value, writes the
 * normalized value back into the control, stores it in form fields and pushes it to live devices
 * where relevant, then saves it to appConfig and logs it to the calibration console. The KeyDown
 * handlers step the sender's value with Up/Down or apply it with Return, and both paths go through
 * the matching Update handler, so clamping and saving happen in one place. The two tab Refresh
 * methods set the tab button's Tag to null when the tab's settings are at their defaults and to
 * true otherwise. Every handler catches all exceptions and appends them to the calibration console
 * rather than letting them escape into the UI loop.
 */
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// The main form class.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Methods

        /// <summary>
        /// Applies the five image settings from their text boxes. It is also called directly, with
        /// a null sender, by the KeyDown handlers, so it must not depend on sender or e.
        /// </summary>
        private void btnVideoInputImageUpdate_Click(object sender, EventArgs e)
        {
            // Any failure, such as a null device object on an enabled path or a config write
            // error, is logged to the console, and the steps after it are skipped.
            try
            {
                int brightness;
                // An empty or non-numeric entry is treated as 0, the neutral brightness; the same
                // fallback values are the ones the tab refresh treats as defaults.
                if (!int.TryParse(txtVideoInputImageBrightness.Text, out brightness)) brightness = 0;

                int contrast;
                if (!int.TryParse(txtVideoInputImageContrast.Text, out contrast)) contrast = 0;

                float scaleHorizontal;
                // Unparseable scale text falls back to 1, meaning unscaled, which is also the
                // value the tab refresh treats as default.
                if (!StringUtilities.TryParseFloat(txtVideoInputImageScaleHorizontal.Text, out scaleHorizontal)) scaleHorizontal = 1;

                float scaleVertical;
                if (!StringUtilities.TryParseFloat(txtVideoInputImageScaleVertical.Text, out scaleVertical)) scaleVertical = 1;

                float crosshairOffset;
                // The crosshair offset fallback of 0.02 matches the default checked in
                // btnVideoInputTab_Refresh, so clearing the box returns the tab to its unmarked
                // state.
                if (!StringUtilities.TryParseFloat(txtVideoInputImageCrosshairOffset.Text, out crosshairOffset)) crosshairOffset = 0.02f;

                // Clamping happens before rounding, so the rounded values cannot leave these
                // ranges. For example, brightness "150" becomes 100, and a horizontal scale of
                // "0.05" becomes 0.1.
                brightness = Math.Min(Math.Max(brightness, -100), 100); // -100 to +100
                contrast = Math.Min(Math.Max(contrast, -100), 100); // -100 to +100
                scaleHorizontal = Math.Min(Math.Max(scaleHorizontal, 0.1f), 10); // 0.1 to 10
                scaleVertical = Math.Min(Math.Max(scaleVertical, 0.1f), 10); // 0.1 to 10
                crosshairOffset = Math.Min(Math.Max(crosshairOffset, 0f), 0.5f); // 0 to 0.5

                // Rounding to six decimals keeps the stored and displayed float values short and
                // stable across round trips through the text boxes and the config file.
                scaleHorizontal = SingleUtilities.Round(scaleHorizontal, 6);
                scaleVertical = SingleUtilities.Round(scaleVertical, 6);
                crosshairOffset = SingleUtilities.Round(crosshairOffset, 6);

                // Writing the normalized values back shows the user what was actually applied. For
                // example, "abc" in the scale box is replaced by the text for 1.
                txtVideoInputImageBrightness.Text = brightness.ToString();
                txtVideoInputImageContrast.Text = contrast.ToString();
                txtVideoInputImageScaleHorizontal.Text = scaleHorizontal.ToFloatString();
                txtVideoInputImageScaleVertical.Text = scaleVertical.ToFloatString();
                txtVideoInputImageCrosshairOffset.Text = crosshairOffset.ToFloatString();

                // These fields are the form's current image settings. They are read by
                // btnVideoInputTab_Refresh and by any other code in the class that uses frame
                // scale and crosshair offset.
                frameBrightness = brightness;
                frameContrast = contrast;
                frameScaleHorizontal = scaleHorizontal; 
                frameScaleVertical = scaleVertical; 
                frameCrosshairOffset = crosshairOffset; 

                // Only brightness and contrast are pushed to the capture sources here. Each
                // enabled flag is checked on its own, so several sources can receive the values in
                // one call.
                if (isSDIVideoInputVideoEnabled)
                {
                    deckLinkCaptureCard.FrameBrightness = frameBrightness;
                    deckLinkCaptureCard.FrameContrast = frameContrast;
                }

                if (isUWPVideoInputVideoEnabled)
                {
                    uwpVideoInput.FrameBrightness = frameBrightness;
                    uwpVideoInput.FrameContrast = frameContrast;
                }

                if (isDSVideoInputVideoEnabled)
                {
                    dsVideoInput.FrameBrightness = frameBrightness;
                    dsVideoInput.FrameContrast = frameContrast;
                }

                // Each value is saved under its own Devices/VideoInput/Image key, and the file is
                // written once after all five are set.
                appConfig.SetValue<int>(brightness, "Devices", "VideoInput", "Image", "Brightness");
                appConfig.SetValue<int>(contrast, "Devices", "VideoInput", "Image", "Contrast");
                appConfig.SetValue<float>(scaleHorizontal, "Devices", "VideoInput", "Image", "ScaleHorizontal");
                appConfig.SetValue<float>(scaleVertical, "Devices", "VideoInput", "Image", "ScaleVertical");
                appConfig.SetValue<float>(crosshairOffset, "Devices", "VideoInput", "Image", "CrosshairOffset");
                appConfig.Save();

                // Refreshes the tab marker after the fields are updated, because the refresh reads
                // these fields.
                btnVideoInputTab_Refresh();

                // The float values are logged with four decimals, so an offset of 0.02 appears as
                // 0.0200.
                txtCalibrationConsole_AppendText
                (
                    string.Format("Video input Image Brightness: {0}", brightness),
                    string.Format("Video input Image Contrast: {0}", contrast),
                    string.Format("Video input Image Horizontal scale: {0:F4}", scaleHorizontal),
                    string.Format("Video input Image Vertical scale: {0:F4}", scaleVertical),
                    string.Format("Video input Image Crosshair offset: {0:F4}", crosshairOffset)
                );
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Steps an integer text box by one with Up/Down, or applies it with Return. It acts on
        /// whichever TextBox raised the event, not on a fixed field, and always applies through the
        /// image update handler.
        /// </summary>
        private void txtVideoInputImageBrightness_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // For example, "100" plus Up gives "101" here, which the update handler then
                    // clamps back to 100. Unparseable text counts as 0, so Down gives -1.
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        // Leaving Handled false keeps the arrow key in normal processing; only
                        // Return is consumed below.
                        e.Handled = false;

                        
                        int value;
                        if (!int.TryParse(textBox.Text, out value))
                            value = 0;

                        if (e.KeyCode == Keys.Up)
                            value++;
                        else
                            value--;

                        textBox.Text = value.ToString();

                        // A null sender and empty args are enough, because the update handler
                        // reads all of its input from the text boxes.
                        btnVideoInputImageUpdate_Click(null, EventArgs.Empty);
                    }

                    // Return applies the current text as typed, with no stepping.
                    if (e.KeyCode == Keys.Return)
                    {
                        btnVideoInputImageUpdate_Click(null, EventArgs.Empty);

                        // SuppressKeyPress stops the Return character from reaching the TextBox
                        // after the value has been applied.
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
        /// Same pattern as the integer KeyDown handler, but it parses a float and steps by 0.01.
        /// Unparseable text counts as 0 here, so Up gives 0.01, not the 0.02 default used by the
        /// update handler.
        /// </summary>
        private void txtVideoInputImageCrosshairOffset_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        
                        float value;
                        if (!StringUtilities.TryParseFloat(textBox.Text, out value))
                            value = 0.0f;

                        // Stepping past a bound is corrected by the update handler. For example,
                        // 0.5 plus Up gives 0.51, which is clamped back to 0.5.
                        if (e.KeyCode == Keys.Up)
                            value += 0.01f;
                        else
                            value -= 0.01f;

                        textBox.Text = value.ToFloatString();

                        btnVideoInputImageUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnVideoInputImageUpdate_Click(null, EventArgs.Empty);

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
        /// Applies the video frame delay, clamped to 0 through 8, to the first filter of the
        /// capture filter set. The delay is an integer count.
        /// </summary>
        private void btnVideoInputDelayFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                int delay;
                // Unparseable text falls back to 0, which is also the delay treated as default by
                // the tab refresh.
                if (!int.TryParse(txtVideoInputDelayFilter.Text, out delay)) delay = 0;

                // For example, "12" becomes 8 and "-3" becomes 0 before anything is applied or
                // saved.
                delay = Math.Min(Math.Max(delay, 0), 8); // 0 to 8

                // The normalized value goes back into the box. The next statement sets the first
                // entry of videoInputFrameCaptureFilterSet, which must be a
                // DelayDataFilter<Bitmap>; otherwise the cast throws and the catch logs it before
                // anything is saved.
                txtVideoInputDelayFilter.Text = delay.ToString();

                ((DelayDataFilter<Bitmap>)videoInputFrameCaptureFilterSet[0]).Delay = delay;

                // The delay is saved only after the filter has accepted it, so a failed cast
                // leaves the stored config unchanged.
                appConfig.SetValue<int>(delay, "Devices", "VideoInput", "DelayFilter", "Delay");
                appConfig.Save();

                // The refresh reads the delay back from the same filter, so it must run after the
                // filter is updated.
                btnVideoInputTab_Refresh();

                txtCalibrationConsole_AppendText(string.Format("Video input Delay filter: {0}", delay));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Steps the delay text box by one with Up/Down or applies it with Return, always through
        /// btnVideoInputDelayFilterUpdate_Click, which enforces the 0 to 8 range.
        /// </summary>
        private void txtVideoInputDelayFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // For example, "8" plus Up gives "9" here, and the update handler clamps it
                    // back to 8.
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        
                        int value;
                        if (!int.TryParse(textBox.Text, out value))
                            value = 0;

                        if (e.KeyCode == Keys.Up)
                            value++;
                        else
                            value--;

                        textBox.Text = value.ToString();

                        btnVideoInputDelayFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    // Return applies the typed value and suppresses the key so the TextBox does
                    // not receive it.
                    if (e.KeyCode == Keys.Return)
                    {
                        btnVideoInputDelayFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Marks the video input tab button: Tag is null only when the delay and all five image
        /// fields equal the fallback values used by the update handlers, and true otherwise.
        /// </summary>
        private void btnVideoInputTab_Refresh()
        {
            try
            {
                // The comparisons are exact equality on floats. They rely on the update handler
                // storing the same rounded values it compares against, such as 1 for the scales
                // and 0.02f for the offset.
                if (((DelayDataFilter<Bitmap>)videoInputFrameCaptureFilterSet[0]).Delay ==0 &&
                    frameBrightness == 0 &&
                    frameContrast == 0 &&
                    frameScaleHorizontal == 1 &&
                    frameScaleVertical == 1 &&
                    frameCrosshairOffset == 0.02f)
                {
                    btnVideoInputTab.Tag = null;
                }
                else
                {
                    btnVideoInputTab.Tag = true;
                }

                // Invalidate queues a repaint of the button so that drawing which depends on Tag
                // reflects the new state.
                btnVideoInputTab.Invalidate();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Stores the selected sync mode index and switches the three buffered data types on
        /// together. Only index 1 enables buffering; any other index, including -1 when nothing is
        /// selected, disables it.
        /// </summary>
        private void btnReferenceInputDataSyncModeUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                referenceInputDataSyncMode = cbReferenceInputDataSyncMode.SelectedIndex;

                // The three flags are set from the same comparison, so they always agree after
                // this handler runs.
                BufferedNumericObject.IsBufferEnabled = referenceInputDataSyncMode == 1;
                BufferedPositionObject.IsBufferEnabled = referenceInputDataSyncMode == 1;
                BufferedRotationObject.IsBufferEnabled = referenceInputDataSyncMode == 1;

                // The raw index is saved, so the saved value depends on the order of the combo box
                // items.
                appConfig.SetValue<int>(referenceInputDataSyncMode, "Devices", "ReferenceInput", "DataSync", "SyncMode");
                appConfig.Save();

                txtCalibrationConsole_AppendText(string.Format("Reference input Sync mode: {0}", cbReferenceInputDataSyncMode.SelectedItem));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Stores the selected timecode mode index. The index is pushed to the capture card only
        /// when the SDI reference path is enabled; otherwise it is just saved for later use.
        /// </summary>
        private void btnReferenceInputSDICameraTimecodeModeUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                referenceInputSDIVideoInputTimecodeMode = cbReferenceInputSDICameraTimecodeMode.SelectedIndex;

                if (isSDIVideoInputReferenceEnabled)
                {
                    // The combo box index is passed through unchanged, so its item order must
                    // match the modes the capture card expects.
                    deckLinkCaptureCard.FrameTimecodeMode = referenceInputSDIVideoInputTimecodeMode;
                }

                appConfig.SetValue<int>(referenceInputSDIVideoInputTimecodeMode, "Devices", "ReferenceInput", "SDIVideoInput", "TimecodeMode");
                appConfig.Save();

                txtCalibrationConsole_AppendText(string.Format("Reference input Timecode mode: {0}", cbReferenceInputSDICameraTimecodeMode.SelectedItem));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Applies the reference data delay, entered in seconds, and derives two timeouts from it.
        /// </summary>
        private void btnDataTransformDelayFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                float delay;
                // Unparseable text falls back to 0, which gives a zero tracking timeout and an
                // unmarked reference tab.
                if (!StringUtilities.TryParseFloat(txtDataTransformDelayFilter.Text, out delay)) delay = 0;

                // Clamped to 0 through 0.02 and then rounded to three decimals, so the value moves
                // in whole-millisecond steps.
                delay = Math.Min(Math.Max(delay, 0), 0.02f); // 0 ms to 20 ms

                delay = SingleUtilities.Round(delay, 3);

                txtDataTransformDelayFilter.Text = delay.ToFloatString();

                // The millisecond value is truncated toward zero by the int cast. The reference
                // timeout adds 3 and multiplies by 10000: a zero delay gives 0 and (0+3)*10000 =
                // 30000, and a millisecond value of 5 gives (5+3)*10000 = 80000.
                trackingFrameSyncTimeout = (int)(delay * 1000);
                referenceSyncTimeout = (trackingFrameSyncTimeout + 3) * 10000;

                // The seconds value is saved, not the derived timeouts, so they must be derived
                // again from this key when the config is loaded.
                appConfig.SetValue<float>(delay, "Devices", "ReferenceInput", "DelayFilter", "Delay");
                appConfig.Save();

                // Must run after trackingFrameSyncTimeout is set, because the refresh reads only
                // that field.
                btnReferenceInputTab_Refresh();

                txtCalibrationConsole_AppendText(string.Format("Reference input Delay filter: {0:F4}", delay));
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Steps the reference delay by 0.001 seconds with Up/Down or applies it with Return. Both
        /// paths go through btnDataTransformDelayFilterUpdate_Click, which clamps to 0 through 0.02
        /// and rounds.
        /// </summary>
        private void txtDataTransformDelay_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        float value;
                        if (!StringUtilities.TryParseFloat(textBox.Text, out value))
                            value = 0;

                        // For example, 0.02 plus Up gives about 0.021, which the update handler
                        // clamps back to 0.02. Down from 0 gives a negative value, which is
                        // clamped to 0.
                        if (e.KeyCode == Keys.Up)
                            value += 0.001f;
                        else
                            value -= 0.001f;

                        textBox.Text = value.ToFloatString();

                        btnDataTransformDelayFilterUpdate_Click(null, EventArgs.Empty);
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnDataTransformDelayFilterUpdate_Click(null, EventArgs.Empty);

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
        /// Marks the reference input tab button. Tag is null exactly when the truncated millisecond
        /// timeout is zero, and true for any positive delay.
        /// </summary>
        private void btnReferenceInputTab_Refresh()
        {
            try
            {
                if (trackingFrameSyncTimeout == 0)
                {
                    btnReferenceInputTab.Tag = null;
                }
                else
                {
                    btnReferenceInputTab.Tag = true;
                }

                // Invalidate queues a repaint so the button's appearance follows the new Tag.
                btnReferenceInputTab.Invalidate();
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        #endregion


        /// <summary>
        /// Selects the zoom and focus tracking device by writing the Enabled flag of all ten device
        /// entries under Devices/ZoomEncoder, then saving once. The handler only changes the config
        /// and tells the user a restart is required; it does not start or stop any device itself.
        /// </summary>
        private void btnZoomFocusEncoderDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Every branch writes all ten flags, so flags left over from an earlier selection
                // are always overwritten. Indexes 1 through 9 enable one choice, and any other
                // index, including 0 and -1, disables all ten.
                switch (cbZoomFocusEncoderDevice.SelectedIndex)
                {
                    case 1: // GearEncoder
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 2: // ServoEncoder
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    // The FreeD choice enables both FreeDClient0 and FreeDClient1. It is the only
                    // branch that turns on two entries at once.
                    case 3: // FreeD
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 4: // MoSys
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 5: // Stype
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 6: // OSC
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 7: // JSON
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 8: // XML
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    case 9: // Emulator
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(true, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                    // Index 0, no selection, or any index above 9 ends here, leaving no zoom or
                    // focus device enabled.
                    default:
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "GearEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "ServoEncoder", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient0", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "FreeDClient1", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "MoSysClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "StypeClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "OSCClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "JSONClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "XMLClient", "Enabled");
                        appConfig.SetValue<bool>(false, "Devices", "ZoomEncoder", "Emulator", "Enabled");

                        break;
                }

                // A single save after the switch writes all ten flags together.
                appConfig.Save();


                txtCalibrationConsole_AppendText
                (
                    string.Format("Zoom and Focus tracking device: {0}", cbZoomFocusEncoderDevice.SelectedItem)
                );
                // The restart warning is printed in orange500Color after the selection line,
                // because the new setting does not take effect until the application restarts.
                txtCalibrationConsole_AppendText
                (
                    orange500Color,
                    string.Format("Application restart required!")
                );
            }
            catch(Exception exception)
            {
                // A failed config write is logged here. Flags set before the failure stay only in
                // the in-memory config unless it is saved again.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
    }
}
