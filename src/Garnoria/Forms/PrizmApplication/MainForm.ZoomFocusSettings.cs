/*
 * Handles the zoom and focus filter settings, the crop factor text box and the video capture zoom
 * direction buttons. Filter text boxes take Up/Down to step a value and Return to apply it, and
 * each path hands off to an update handler. The focus update handlers parse, clamp, store into
 * focusSettingsNumericFilterSet, persist to appConfig and then refresh the tab marker. Each tab
 * refresh sets the tab button's Tag to null when its settings are neutral and to true otherwise,
 * then repaints the button. All methods except Dispose catch exceptions and send them to the
 * calibration console.
 */
using Garnoria.Data.Filtering;
using Garnoria.Utilities;

using System;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Up/Down steps the integer by one and applies it at once; Return applies the typed text
        /// without stepping. Text that does not parse counts as 0, so Up on an empty box writes 1.
        /// </summary>
        private void txtZoomSettingsAverageFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    var textBox = (TextBox)sender;

                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        // The arrow key is not marked as consumed, so the text box still gets its
                        // default handling after the value changes.
                        e.Handled = false;

                        int amount;

                        if (!Int32.TryParse(textBox.Text, out amount))
                        {
                            amount = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            amount += 1;
                        }
                        else
                        {
                            amount -= 1;
                        }

                        textBox.Text = amount.ToString();

                        // The update handler is called with a null sender and empty args, exactly
                        // as if its button had been clicked.
                        btnZoomSettingsAverageFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );

                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnZoomSettingsAverageFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );

                        // Return is consumed and its KeyPress is suppressed, so the key stops at
                        // the apply action and does not reach the text box.
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Float version of the average handler: it steps by the shared zoomFocusProximateDelta
        /// field, parses with StringUtilities.TryParseFloat and formats with ToFloatString. The
        /// focus lerp handler uses the same field, so one delta governs both.
        /// </summary>
        private void txtZoomSettingsLerpFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    var textBox = (TextBox)sender;

                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        float amount;

                        // Unparseable text starts from 0, so Up on garbage text writes the delta
                        // itself.
                        if (!StringUtilities.TryParseFloat(textBox.Text, out amount))
                        {
                            amount = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            amount += zoomFocusProximateDelta;
                        }
                        else
                        {
                            amount -= zoomFocusProximateDelta;
                        }

                        textBox.Text = amount.ToFloatString();

                        btnZoomSettingsLerpFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnZoomSettingsLerpFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );

                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Only Return does anything here; arrow keys get no stepping for the crop factor.
        /// </summary>
        private void txtDataTransformCropFactor_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox &&
                    e.KeyCode == Keys.Return)
                {
                    btnDataTransformCropFactor_Click(
                        null,
                        EventArgs.Empty
                    );

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The zoom tab counts as neutral only when the crop factor is exactly 1.0 and both filter
        /// amounts are zero. The float checks are exact equality, so a crop factor of 1.0000001
        /// marks the tab as changed.
        /// </summary>
        private void btnZoomSettingsTab_Refresh()
        {
            try
            {
                // Slot 0 must hold an AverageNumericFilter and slot 1 a LerpNumericFilter. Any
                // other order makes the cast throw, and the catch below logs that.
                if (imageCropFactor == 1.0f &&
                    ((AverageNumericFilter)zoomSettingsNumericFilterSet[0]).Amount == 0 &&
                    ((LerpNumericFilter)zoomSettingsNumericFilterSet[1]).Amount == 0.0f)
                {
                    btnZoomSettingsTab.Tag = null;
                }
                else
                {
                    btnZoomSettingsTab.Tag = true;
                }

                // Invalidate forces a repaint, so the button is redrawn with its new Tag.
                btnZoomSettingsTab.Invalidate();
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }


        /// <summary>
        /// Parses the text, clamps it to 0..100 and writes the result back. It then sets the
        /// average filter, persists the amount, refreshes the tab marker and logs it. For example,
        /// "150" becomes 100, and both "-3" and "abc" become 0.
        /// </summary>
        private void btnFocusSettingsAverageFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                int amount;

                if (!Int32.TryParse(txtFocusSettingsAverageFilter.Text, out amount))
                {
                    amount = 0;
                }

                amount = Math.Min(
                    Math.Max(
                        amount,
                        0
                    ),
                    100
                );

                // Writing back shows the clamped value. After Down at 0, the key handler leaves -1
                // in the box, and it becomes 0 here.
                txtFocusSettingsAverageFilter.Text = amount.ToString();

                ((AverageNumericFilter)focusSettingsNumericFilterSet[0]).Amount = amount;

                // The config path is Streaming/FocusSettings/AverageFilter/Amount. Save runs on
                // every update, so each arrow press writes the config.
                appConfig.SetValue(
                    amount,
                    "Streaming",
                    "FocusSettings",
                    "AverageFilter",
                    "Amount"
                );
                appConfig.Save();

                // The refresh runs after the filter amount is set, because it reads the amounts
                // from the filter set.
                btnFocusSettingsTab_Refresh();

                txtCalibrationConsole_AppendText(String.Format("Focus settings Average filter: {0}", amount));
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Same flow as the average update, but for a float clamped to 0..1. For example, "1.5"
        /// becomes 1.0 and unparseable text becomes 0.0.
        /// </summary>
        private void btnFocusSettingsLerpFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                float amount;

                if (!StringUtilities.TryParseFloat(txtFocusSettingsLerpFilter.Text, out amount))
                {
                    amount = 0.0f;
                }

                amount = Math.Min(
                    Math.Max(
                        amount,
                        0.0f
                    ),
                    1.0f
                );

                // The value is rounded via the Round extension with 6 before it is shown, stored
                // and saved. The display, the filter and the config therefore hold the same
                // number.
                amount = amount.Round(
                    6
                );

                txtFocusSettingsLerpFilter.Text = amount.ToFloatString();

                ((LerpNumericFilter)focusSettingsNumericFilterSet[1]).Amount = amount;

                appConfig.SetValue(amount,
                    "Streaming",
                    "FocusSettings",
                    "LerpFilter",
                    "Amount"
                );
                appConfig.Save();

                btnFocusSettingsTab_Refresh();

                // The console shows four decimals while the stored value keeps up to six, so
                // 0.123456 logs as 0.1235.
                txtCalibrationConsole_AppendText(String.Format("Focus settings Lerp filter: {0:F4}", amount));
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Focus counterpart of the zoom average key handler, with the same stepping and Return
        /// behavior.
        /// </summary>
        private void txtFocusSettingsAverageFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    var textBox = (TextBox)sender;

                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        int amount;

                        if (!Int32.TryParse(textBox.Text, out amount))
                        {
                            amount = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            amount += 1;
                        }
                        else
                        {
                            amount -= 1;
                        }

                        // The text must be written before the update call, because
                        // btnFocusSettingsAverageFilterUpdate_Click reads
                        // txtFocusSettingsAverageFilter.Text rather than a passed value.
                        textBox.Text = amount.ToString();

                        btnFocusSettingsAverageFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );

                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusSettingsAverageFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );

                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Focus lerp key handler. Stepping here is not clamped, but the update handler clamps
        /// afterwards. For example, Down at 0 briefly writes minus the delta, and the update then
        /// resets it to 0.
        /// </summary>
        private void txtFocusSettingsLerpFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    var textBox = (TextBox)sender;

                    if (e.KeyCode == Keys.Up ||
                        e.KeyCode == Keys.Down)
                    {
                        e.Handled = false;

                        float amount;

                        if (!StringUtilities.TryParseFloat(textBox.Text, out amount))
                        {
                            amount = 0;
                        }

                        if (e.KeyCode == Keys.Up)
                        {
                            amount += zoomFocusProximateDelta;
                        }
                        else
                        {
                            amount -= zoomFocusProximateDelta;
                        }

                        // Written before the update call, since that handler parses
                        // txtFocusSettingsLerpFilter.Text.
                        textBox.Text = amount.ToFloatString();

                        btnFocusSettingsLerpFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );
                    }

                    if (e.KeyCode == Keys.Return)
                    {
                        btnFocusSettingsLerpFilterUpdate_Click(
                            null,
                            EventArgs.Empty
                        );

                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Unlike the zoom tab, the focus tab is neutral when both filter amounts are zero, with no
        /// crop factor condition. The same slot order and exact-equality rules apply.
        /// </summary>
        private void btnFocusSettingsTab_Refresh()
        {
            try
            {
                if (((AverageNumericFilter)focusSettingsNumericFilterSet[0]).Amount == 0 &&
                    ((LerpNumericFilter)focusSettingsNumericFilterSet[1]).Amount == 0.0f)
                {
                    btnFocusSettingsTab.Tag = null;
                }
                else
                {
                    btnFocusSettingsTab.Tag = true;
                }

                btnFocusSettingsTab.Invalidate();
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }


        /// <summary>
        /// Each direction button toggles videoCaptureZoomMode between its own value and 0. Pressing
        /// a different button switches straight to that button's value. This button uses 3.
        /// </summary>
        private void btnVideoCaptureZoomLeft_Click(object sender, EventArgs e)
        {
            try
            {
                // Pressing the already active button turns the mode off, back to 0.
                if (videoCaptureZoomMode == 3)
                {
                   videoCaptureZoomMode = 0;
                }
                else
                {
                    videoCaptureZoomMode = 3;
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Center button uses mode 1 with the same toggle rule.
        /// </summary>
        private void btnVideoCaptureZoomCenter_Click(object sender, EventArgs e)
        {
            try
            {
                if (videoCaptureZoomMode == 1)
                {
                    videoCaptureZoomMode = 0;
                }
                else
                {
                    videoCaptureZoomMode = 1;
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Right button uses mode 2 with the same toggle rule.
        /// </summary>
        private void btnVideoCaptureZoomRight_Click(object sender, EventArgs e)
        {
            try
            {
                if (videoCaptureZoomMode == 2)
                {
                    videoCaptureZoomMode = 0;
                }
                else
                {
                    videoCaptureZoomMode = 2;
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Up button uses mode 4 with the same toggle rule.
        /// </summary>
        private void btnVideoCaptureZoomUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (videoCaptureZoomMode == 4)
                {
                    videoCaptureZoomMode = 0;
                }
                else
                {
                    videoCaptureZoomMode = 4;
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Down button uses mode 5 with the same toggle rule.
        /// </summary>
        private void btnVideoCaptureZoomDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (videoCaptureZoomMode == 5)
                {
                    videoCaptureZoomMode = 0;
                }
                else
                {
                    videoCaptureZoomMode = 5;
                }
            }
            catch (Exception ex)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Releases the components container only on an explicit dispose. The base Dispose still
        /// runs on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container may be null, so it is checked before being disposed.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
