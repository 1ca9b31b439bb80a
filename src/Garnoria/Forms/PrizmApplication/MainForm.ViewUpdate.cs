/*
 * Keeps the main form's device status rows and two text consoles in step with the tracking, lens
 * encoder, video and reference devices, and restarts those devices on request. A periodic update
 * delegate runs on the UI thread through Invoke. For each device it sets a green or red lamp,
 * writes the device's values with its sync interval and rate, and logs a console message when the
 * active state flips, using boolean fields to remember the last reported state. The calibration
 * console appends timestamped, coloured entries, mapped through appDictionary when it has entries.
 * The tracking console is overwritten only on every Nth call. The refresh button greys the action
 * buttons, stops and restarts the enabled device environments on a worker task, starts network
 * clients whose ports do not clash, then restores the buttons on the UI thread. Most errors are
 * written to the calibration console.
 */
#region Using Directives

using Garnoria.Data;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.UWP;
using Garnoria.Forms.PrizmApplication.Properties;
using Garnoria.Net.FreeD;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

#endregion

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Delegates

        /// <summary>
        /// Refreshes every device status row in one pass. The whole body is marshalled with Invoke,
        /// so the caller waits until the UI thread has run it. Rows are written in a fixed order:
        /// camera tracking, zoom encoder, focus encoder, video input, reference input, then the
        /// cached control values.
        /// </summary>
        public void ViewThreadDelegate_Update()
        {
            Invoke(new MethodInvoker(() =>
            {
                try
                {
                    // Both rotations are converted from quaternions to Euler angles before the
                    // branch because both branches use them. The first comes from
                    // cameraTrackingRotationObject and the second from the rotation provider's
                    // DataObject.
                    Vector3 cameraTrackingRotation = QuaternionUtilities.EulerAngles(cameraTrackingRotationObject.Value);
                    Vector3 cameraTrackingRotationInterpolated = QuaternionUtilities.EulerAngles(cameraTrackingRotationProvider.DataObject.Value);

                    // Only the position provider's IsActive and SyncInterval decide the camera
                    // tracking lamp; the rotation provider is not checked. A provider that is
                    // active but whose SyncInterval is still 0 or below counts as inactive.
                    if ((cameraTrackingPositionProvider.IsActive == true) && (cameraTrackingPositionProvider.SyncInterval > 0))
                    {
                        lblDevicesStatusCameraTracking.Image = green8x8Bitmap;
                        // The row has fourteen columns: object position, object rotation, provider
                        // position, provider rotation, the sync interval, and its reciprocal as a
                        // rate with no decimals. An interval of 0.02 shows as 0.0200 and 50.
                        txtDevicesStatusCameraTracking.Text = string.Format("{0:F4}    {1:F4}    {2:F4}    |    {3:F4}    {4:F4}    {5:F4}        |        {6:F4}    {7:F4}    {8:F4}    |    {9:F4}    {10:F4}    {11:F4}        |        {12:F4}    |    {13:F0}",
                            cameraTrackingPositionObject.Value.X,
                            cameraTrackingPositionObject.Value.Y,
                            cameraTrackingPositionObject.Value.Z,
                            cameraTrackingRotation.X,
                            cameraTrackingRotation.Y,
                            cameraTrackingRotation.Z,
                            cameraTrackingPositionProvider.DataObject.Value.X,
                            cameraTrackingPositionProvider.DataObject.Value.Y,
                            cameraTrackingPositionProvider.DataObject.Value.Z,
                            cameraTrackingRotationInterpolated.X,
                            cameraTrackingRotationInterpolated.Y,
                            cameraTrackingRotationInterpolated.Z,
                            cameraTrackingPositionProvider.SyncInterval,
                            cameraTrackingPositionProvider.SyncInterval > 0 ? 1.0f / cameraTrackingPositionProvider.SyncInterval : 0.0f);
                        // cameraTrackingPositionProviderIsActive holds the last state written to
                        // the console, so the active message is logged once per transition rather
                        // than on every update.
                        if (cameraTrackingPositionProviderIsActive == false)
                        {
                            cameraTrackingPositionProviderIsActive = true;
                            txtCalibrationConsole_AppendText(green500Color, string.Format("Camera tracking Device is active!"));
                        }
                    }
                    else
                    {
                        lblDevicesStatusCameraTracking.Image = red8x8Bitmap;
                        // The inactive row keeps the object position and rotation but replaces the
                        // eight provider columns with zeros.
                        txtDevicesStatusCameraTracking.Text = string.Format("{0:F4}    {1:F4}    {2:F4}    |    {3:F4}    {4:F4}    {5:F4}        |        {6:F4}    {7:F4}    {8:F4}    |    {9:F4}    {10:F4}    {11:F4}        |        {12:F4}    |    {13:F0}",
                            cameraTrackingPositionObject.Value.X,
                            cameraTrackingPositionObject.Value.Y,
                            cameraTrackingPositionObject.Value.Z,
                            cameraTrackingRotation.X,
                            cameraTrackingRotation.Y,
                            cameraTrackingRotation.Z,
                            0.0f,
                            0.0f,
                            0.0f,
                            0.0f,
                            0.0f,
                            0.0f,
                            0.0f,
                            0.0f);
                        // Logs the drop to inactive only if an earlier update had reported the
                        // device active, mirroring the check in the active branch.
                        if (cameraTrackingPositionProviderIsActive == true)
                        {
                            cameraTrackingPositionProviderIsActive = false;
                            txtCalibrationConsole_AppendText(red500Color, string.Format("Camera tracking Device is not active!"));
                        }
                    }

                    // Follows the camera tracking pattern for a single numeric value: object
                    // value, provider value, interval and rate. With a SyncInterval of 0.01 the
                    // row ends with 0.0100 and 100.
                    if ((zoomEncoderNumericProvider.IsActive == true) && (zoomEncoderNumericProvider.SyncInterval > 0f))
                    {
                        lblDevicesStatusZoomEncoder.Image = green8x8Bitmap;
                        txtDevicesStatusZoomEncoder.Text = string.Format("{0:F4}        |        {1:F4}        |        {2:F4}    |    {3:F0}",
                            zoomEncoderNumericObject.Value,
                           zoomEncoderNumericProvider.DataObject.Value,
                           zoomEncoderNumericProvider.SyncInterval,
                           zoomEncoderNumericProvider.SyncInterval > 0 ? 1.0f / zoomEncoderNumericProvider.SyncInterval : 0.0f);
                        // zoomEncoderNumericProviderIsActive is the remembered state that limits
                        // the console message to one per change.
                        if (zoomEncoderNumericProviderIsActive == false)
                        {
                            zoomEncoderNumericProviderIsActive = true;
                            txtCalibrationConsole_AppendText(green500Color, string.Format("Zoom tracking Device is active!"));
                        }
                    }
                    else
                    {
                        lblDevicesStatusZoomEncoder.Image = red8x8Bitmap;
                        // The inactive row still shows the object value but zeroes the provider
                        // value, interval and rate.
                        txtDevicesStatusZoomEncoder.Text = string.Format("{0:F4}        |        {1:F4}        |        {2:F4}    |    {3:F0}",
                            zoomEncoderNumericObject.Value,
                            0.0f,
                            0.0f,
                            0.0f);
                        if (zoomEncoderNumericProviderIsActive == true)
                        {
                            zoomEncoderNumericProviderIsActive = false;
                            txtCalibrationConsole_AppendText(red500Color, string.Format("Zoom tracking Device is not active!"));
                        }
                    }

                    // The focus encoder row follows the zoom encoder row exactly, with its own
                    // provider, object and remembered flag.
                    if ((focusEncoderNumericProvider.IsActive == true) && (focusEncoderNumericProvider.SyncInterval > 0f))
                    {
                        lblDevicesStatusFocusEncoder.Image = green8x8Bitmap;
                        txtDevicesStatusFocusEncoder.Text = string.Format("{0:F4}        |        {1:F4}        |        {2:F4}    |    {3:F0}",
                            focusEncoderNumericObject.Value,
                           focusEncoderNumericProvider.DataObject.Value,
                           focusEncoderNumericProvider.SyncInterval,
                           focusEncoderNumericProvider.SyncInterval > 0 ? 1.0f / focusEncoderNumericProvider.SyncInterval : 0.0f);
                        if (focusEncoderNumericProviderIsActive == false)
                        {
                            focusEncoderNumericProviderIsActive = true;
                            txtCalibrationConsole_AppendText(green500Color, string.Format("Focus tracking Device is active!"));
                        }
                    }
                    else
                    {
                        lblDevicesStatusFocusEncoder.Image = red8x8Bitmap;
                        txtDevicesStatusFocusEncoder.Text = string.Format("{0:F4}        |        {1:F4}        |        {2:F4}    |    {3:F0}",
                            focusEncoderNumericObject.Value,
                            0.0f,
                            0.0f,
                            0.0f);
                        if (focusEncoderNumericProviderIsActive == true)
                        {
                            focusEncoderNumericProviderIsActive = false;
                            txtCalibrationConsole_AppendText(red500Color, string.Format("Focus tracking Device is not active!"));
                        }
                    }

                    // Only the first enabled source in this chain is reported, checked in this
                    // order: SDI capture card, UWP, dsVideoInput, emulator. If several flags are
                    // set, the later ones are ignored. If none is set, the row is red with zeros,
                    // but the device and mode names are still shown.
                    if (isSDIVideoInputVideoEnabled == true)
                    {
                        if (deckLinkCaptureCard.IsFrameInputActive == true)
                        {
                            lblDevicesStatusVideoInput.Image = green8x8Bitmap;
                            // The capture interval divided by 1000 fills the interval column, and
                            // 1000 divided by it fills the rate column. A FrameCaptureInterval of
                            // 40 shows as 0.0400 and 25; a non-positive interval gives a rate of
                            // 0.
                            txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureVideoInputDevice,
                                videoCaptureVideoInputMode,
                                deckLinkCaptureCard.FrameCaptureInterval / 1000.0f,
                                deckLinkCaptureCard.FrameCaptureInterval > 0 ? 1000.0f / deckLinkCaptureCard.FrameCaptureInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusVideoInput.Image = red8x8Bitmap;
                            txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureVideoInputDevice,
                                videoCaptureVideoInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isUWPVideoInputVideoEnabled == true)
                    {
                        // The UWP source is judged by its own IsActive and reports
                        // FrameSyncInterval, not the capture card's frame-input flag.
                        if (uwpVideoInput.IsActive == true)
                        {
                            lblDevicesStatusVideoInput.Image = green8x8Bitmap;
                            txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureVideoInputDevice,
                                videoCaptureVideoInputMode,
                                uwpVideoInput.FrameSyncInterval / 1000.0f,
                                uwpVideoInput.FrameSyncInterval > 0 ? 1000.0f / uwpVideoInput.FrameSyncInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusVideoInput.Image = red8x8Bitmap;
                            txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureVideoInputDevice,
                                videoCaptureVideoInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isDSVideoInputVideoEnabled == true)
                    {
                        // dsVideoInput is judged by IsActive but reports FrameCaptureInterval.
                        if (dsVideoInput.IsActive == true)
                        {
                            lblDevicesStatusVideoInput.Image = green8x8Bitmap;
                            txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureVideoInputDevice,
                                videoCaptureVideoInputMode,
                                dsVideoInput.FrameCaptureInterval / 1000.0f,
                                dsVideoInput.FrameCaptureInterval > 0 ? 1000.0f / dsVideoInput.FrameCaptureInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusVideoInput.Image = red8x8Bitmap;
                            txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureVideoInputDevice,
                                videoCaptureVideoInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isVideoEmulatorEnvironmentEnabled == true)
                    {
                        // When this branch is reached the lamp is green with no activity check. A
                        // DataSyncInterval of 0 shows as 0.0000 with a rate of 0.
                        lblDevicesStatusVideoInput.Image = green8x8Bitmap;
                        txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                            videoCaptureVideoInputDevice,
                            videoCaptureVideoInputMode,
                            emulatorEnvironment.DataSyncInterval / 1000.0f,
                            emulatorEnvironment.DataSyncInterval > 0 ? 1000.0f / emulatorEnvironment.DataSyncInterval : 0.0f);
                    }
                    else
                    {
                        lblDevicesStatusVideoInput.Image = red8x8Bitmap;
                        txtDevicesStatusVideoInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                            videoCaptureVideoInputDevice,
                            videoCaptureVideoInputMode,
                            0.0f,
                            0.0f);
                    }

                    // The reference row uses the same first-match chain: SDI reference, SDI video
                    // as reference, UWP, FreeD, MoSys, Stype, emulator, and otherwise red. Console
                    // messages for this row appear only in the first branch and follow the lock
                    // state rather than activity.
                    if (isSDIReferenceInputReferenceEnabled == true)
                    {
                        if (deckLinkCaptureCard.IsReferenceInputActive == true)
                        {
                            lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                            // Only this format has the extra slot, which appends " Locked" after
                            // the mode while the card reports a lock and stays empty otherwise.
                            // The interval comes from ReferenceSyncInterval rather than a frame
                            // interval.
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}{2}        |        {3:F4}    |    {4:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                deckLinkCaptureCard.IsReferenceInputLocked == true ? " Locked" : string.Empty,
                                deckLinkCaptureCard.ReferenceSyncInterval / 1000.0f,
                                deckLinkCaptureCard.ReferenceSyncInterval > 0 ? 1000.0f / deckLinkCaptureCard.ReferenceSyncInterval : 0.0f);
                            // referenceInputDeviceIsActive holds the last logged lock state. A
                            // message is logged only while the reference input is active, and only
                            // when IsReferenceInputLocked differs from that flag.
                            if ((deckLinkCaptureCard.IsReferenceInputLocked == true) && (referenceInputDeviceIsActive == false))
                            {
                                referenceInputDeviceIsActive = true;
                                txtCalibrationConsole_AppendText(green500Color, string.Format("Reference input Device is locked!"));
                            }
                            else if ((deckLinkCaptureCard.IsReferenceInputLocked == false) && (referenceInputDeviceIsActive == true))
                            {
                                referenceInputDeviceIsActive = false;
                                txtCalibrationConsole_AppendText(red500Color, string.Format("Reference input Device is not locked!"));
                            }
                        }
                        else
                        {
                            lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                            // The inactive row uses the four-slot format, so no lock text appears.
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isSDIVideoInputReferenceEnabled == true)
                    {
                        // Video used as reference is judged by IsReferenceInputActive but shows
                        // the card's FrameSyncInterval.
                        if (deckLinkCaptureCard.IsReferenceInputActive == true)
                        {
                            lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                deckLinkCaptureCard.FrameSyncInterval / 1000.0f,
                                deckLinkCaptureCard.FrameSyncInterval > 0 ? 1000.0f / deckLinkCaptureCard.FrameSyncInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isUWPVideoInputReferenceEnabled == true)
                    {
                        // This branch uses the same uwpVideoInput object and interval as the UWP
                        // video row.
                        if (uwpVideoInput.IsActive == true)
                        {
                            lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                uwpVideoInput.FrameSyncInterval / 1000.0f,
                                uwpVideoInput.FrameSyncInterval > 0 ? 1000.0f / uwpVideoInput.FrameSyncInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isReferenceFreeDClientEnvironmentEnabled == true)
                    {
                        // Only freedClientEnvironment0 is consulted for the FreeD reference,
                        // although the refresh handler starts two FreeD clients.
                        if (freedClientEnvironment0.IsActive == true)
                        {
                            lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                freedClientEnvironment0.DataSyncInterval / 1000.0f,
                                freedClientEnvironment0.DataSyncInterval > 0 ? 1000.0f / freedClientEnvironment0.DataSyncInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isReferenceMoSysClientEnvironmentEnabled == true)
                    {
                        // For the MoSys reference, IsActive decides the lamp and DataSyncInterval
                        // supplies the interval and rate.
                        if (moSysClientEnvironment.IsActive == true)
                        {
                            lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                moSysClientEnvironment.DataSyncInterval / 1000.0f,
                                moSysClientEnvironment.DataSyncInterval > 0 ? 1000.0f / moSysClientEnvironment.DataSyncInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isReferenceStypeClientEnvironmentEnabled == true)
                    {
                        // The Stype reference follows the MoSys pattern, using the Stype client's
                        // IsActive and DataSyncInterval.
                        if (stypeClientEnvironment.IsActive == true)
                        {
                            lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                stypeClientEnvironment.DataSyncInterval / 1000.0f,
                                stypeClientEnvironment.DataSyncInterval > 0 ? 1000.0f / stypeClientEnvironment.DataSyncInterval : 0.0f);
                        }
                        else
                        {
                            lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                            txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                                videoCaptureReferenceInputDevice,
                                videoCaptureReferenceInputMode,
                                0.0f,
                                0.0f);
                        }
                    }
                    else if (isReferenceEmulatorEnvironmentEnabled == true)
                    {
                        // As with video, an enabled emulator reference shows green
                        // unconditionally.
                        lblDevicesStatusReferenceInput.Image = green8x8Bitmap;
                        txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                            videoCaptureReferenceInputDevice,
                            videoCaptureReferenceInputMode,
                            emulatorEnvironment.DataSyncInterval / 1000.0f,
                            emulatorEnvironment.DataSyncInterval > 0 ? 1000.0f / emulatorEnvironment.DataSyncInterval : 0.0f);
                    }
                    else
                    {
                        lblDevicesStatusReferenceInput.Image = red8x8Bitmap;
                        txtDevicesStatusReferenceInput.Text = string.Format("{0} | {1}        |        {2:F4}    |    {3:F0}",
                            videoCaptureReferenceInputDevice,
                            videoCaptureReferenceInputMode,
                            0.0f,
                            0.0f);
                    }

                    // These values are read from controls here on the UI thread and stored in
                    // fields. SelectedIndex is -1 when a combo box has no selection, so the two
                    // index fields can hold -1.
                    lensDistortionImageListCount = distortionBitmapList.Count;
                    cameraPositionLayoutPositionSelectedIndex = cbCameraPositionLayoutPosition.SelectedIndex;
                    cameraRepositionLayoutPositionSelectedIndex = cbInitialPositionLayoutPosition.SelectedIndex;
                }
                catch (Exception ex)
                {
                    // Without this catch, Invoke would rethrow the exception on the thread that
                    // called ViewThreadDelegate_Update.
                    txtCalibrationConsole_AppendExceptionMessage(ex);
                }
            }));
        }

        /// <summary>
        /// Writes one red console entry with the message and stack trace as two lines. It then
        /// follows InnerException until it is null, adding one entry per inner exception, outermost
        /// first.
        /// </summary>
        private void txtCalibrationConsole_AppendExceptionMessage(Exception exception)
        {
            try
            {
                txtCalibrationConsole_AppendText(red500Color, string.Format("Exception Message: {0}", exception.Message), string.Format("Exception StackTrace: {0}", exception.StackTrace));
                for (Exception innerException = exception.InnerException; innerException != null; innerException = innerException.InnerException)
                {
                    txtCalibrationConsole_AppendText(red500Color, string.Format("Inner Exception Message: {0}", innerException.Message), string.Format("Inner Exception StackTrace: {0}", innerException.StackTrace));
                }
            }
            catch (Exception exception_)
            {
                // If writing to the console throws, the failure is shown instead in a blocking
                // message box titled with the form's caption.
                MessageBox.Show(exception_.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Convenience overload that writes the entry in white.
        /// </summary>
        private void txtCalibrationConsole_AppendText(params string[] stringArray)
        {
            txtCalibrationConsole_AppendText(Color.White, stringArray);
        }

        /// <summary>
        /// Appends one timestamped entry: a header line with the current local time, then each
        /// string on its own line, all in selectionColor. The work is wrapped in Invoke so worker
        /// threads can call it, and the caller waits until the text is in place.
        /// </summary>
        private void txtCalibrationConsole_AppendText(Color selectionColor, params string[] stringArray)
        {
            try
            {
                Invoke(new MethodInvoker(() =>
                {
                    // Once the console holds more than 1,000,000 characters, it is cleared
                    // entirely before this entry is added. The new entry starts a fresh log; old
                    // lines are not trimmed.
                    if (rtxtCalibrationConsole.Text.Length > 1000000)
                    {
                        rtxtCalibrationConsole.ResetText();
                    }

                    // Entries are separated by a blank line. The first entry after an empty or
                    // just-cleared console gets no leading separator.
                    if (rtxtCalibrationConsole.Text != string.Empty)
                    {
                        rtxtCalibrationConsole.AppendText(string.Format("\r\n\r\n"));
                    }

                    // The colour is set just before appending at the end of the text, so the
                    // header is written in it.
                    rtxtCalibrationConsole.SelectionColor = selectionColor;
                    // The header is the date and 24-hour time with seconds in square brackets,
                    // followed by a line break.
                    rtxtCalibrationConsole.AppendText(System.DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]"));
                    rtxtCalibrationConsole.AppendText(string.Format("\r\n"));

                    for (int stringArrayIndex = 0; stringArrayIndex < stringArray.Length; stringArrayIndex++)
                    {
                        // Line breaks go only between strings, so the entry does not end with one.
                        if (stringArrayIndex > 0)
                        {
                            rtxtCalibrationConsole.AppendText(string.Format("\r\n"));
                        }

                        rtxtCalibrationConsole.SelectionColor = selectionColor;

                        // When appDictionary has entries, each string is treated as a key,
                        // optionally followed by a colon and further text, and the key is looked
                        // up in appDictionary.
                        if (appDictionary.Count > 0)
                        {
                            string[] textArray = stringArray[stringArrayIndex].Split(':');
                            string text;
                            // Only the text between the first and second colon is kept after the
                            // looked-up value. For "Exception Message: x", the result is the
                            // dictionary's value for "Exception Message" followed by " x".
                            // Anything after a second colon is not written.
                            if (textArray.Length > 1)
                            {
                                text = appDictionary[textArray[0]] + textArray[1];
                            }
                            else
                            {
                                // A string with no colon is replaced entirely by its looked-up
                                // value.
                                text = appDictionary[textArray[0]];
                            }
                            rtxtCalibrationConsole.AppendText(string.Format("{0}", text));
                        }
                        else
                        {
                            // With an empty dictionary, the strings are written exactly as given.
                            rtxtCalibrationConsole.AppendText(string.Format("{0}", stringArray[stringArrayIndex]));
                        }
                    }

                    // Places the caret at the end of the text before the box is passed to
                    // RichTextBoxUtilities.ScrollToBottom.
                    rtxtCalibrationConsole.SelectionStart = rtxtCalibrationConsole.Text.Length;

                    RichTextBoxUtilities.ScrollToBottom(rtxtCalibrationConsole);
                }));
            }
            catch (Exception exception)
            {
                // If Invoke fails, the error goes to AppendExceptionMessage, which itself calls
                // Invoke again. When the form's handle is gone (the window is closed), that call
                // would fail the same way without end, and there is no console left to show it.
                if (IsHandleCreated)
                {
                    txtCalibrationConsole_AppendExceptionMessage(exception);
                }
            }
        }

        /// <summary>
        /// White overload for the tracking console.
        /// </summary>
        private void txtTrackingConsole_SetText(params string[] stringArray)
        {
            txtTrackingConsole_SetText(Color.White, stringArray);
        }

        /// <summary>
        /// Replaces the tracking console's text rather than appending to it, and does so only on
        /// every trackingConsoleSetTextInterval-th call. The text is built on the calling thread,
        /// and only the assignment is marshalled through Invoke.
        /// </summary>
        private void txtTrackingConsole_SetText(Color selectionColor, params string[] stringArray)
        {
            try
            {
                // The tick counter is a field, so throttling spans calls. With an interval of 5,
                // calls 1 to 4 only increment the counter; call 5 writes the text and resets the
                // counter to 0.
                trackingConsoleSetTextTick++;

                if ((trackingConsoleSetTextTick % trackingConsoleSetTextInterval) == 0)
                {
                    trackingConsoleSetTextTick = 0;

                    // Strings are joined with CRLF between them and none at the end.
                    StringBuilder stringBuilder = new StringBuilder();

                    for (int stringArrayIndex = 0; stringArrayIndex < stringArray.Length; stringArrayIndex++)
                    {
                        if (stringArrayIndex > 0)
                        {
                            stringBuilder.Append(string.Format("\r\n"));
                        }

                        stringBuilder.Append(string.Format("{0}", stringArray[stringArrayIndex]));
                    }

                    Invoke(new MethodInvoker(() =>
                    {
                        // ForeColor colours the whole box, unlike the calibration console's
                        // per-entry colour.
                        rtxtTrackingConsole.ForeColor = selectionColor;
                        rtxtTrackingConsole.Text = stringBuilder.ToString();
                    }));
                }
            }
            catch (Exception exception)
            {
                // Failures, including those from Invoke, are logged to the calibration console.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        #endregion

        #region Events

        #region Devices Management

        /// <summary>
        /// Restarts the enabled device environments without blocking the UI for the whole sequence.
        /// The UI thread greys the action buttons and may sleep once. The stop and start work runs
        /// on a pool thread via Task.Run, and its finally block returns to the UI thread to restore
        /// the buttons.
        /// </summary>
        private void btnDevicesManagementRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // While the refresh button is grey600, as set below until the task finishes,
                // further clicks do nothing unless TabIndex is 11.
                if ((btnDevicesManagementRefresh.BackColor != grey600Color) || (btnDevicesManagementRefresh.TabIndex == 11))
                {
                    this.UseWaitCursor = true;

                    btnDevicesManagementRefresh.BackColor = grey600Color;
                    btnApplicationRestart.BackColor = grey600Color;
                    btnDataTransferUpdate.BackColor = grey600Color;
                    btnDataRecordUpdate.BackColor = grey600Color;
                    btnLensDistortionCalibrationAdd.BackColor = grey600Color;
                    btnLensAlignmentCalibrationAdd.BackColor = grey600Color;

                    // TabIndex changes from 11 to 12 so the extra wait happens only once.
                    // Thread.Sleep runs on the UI thread here, so the form stops responding for
                    // devicesManagementRefreshTimeout.
                    if (btnDevicesManagementRefresh.TabIndex == 11)
                    {
                        btnDevicesManagementRefresh.TabIndex = 12;
                        Thread.Sleep(devicesManagementRefreshTimeout);
                    }

                    // Task.Run returns immediately, so exceptions inside the task never reach the
                    // catch at the end of this handler.
                    Task.Run(() =>
                    {
                        try
                        {
                            // Every enabled device environment is stopped first. After the pause
                            // below, they are started again in the same order.
                            if (isGearEncoderEnvironmentEnabled == true)
                            {
                                gearEncoderEnvironment.Stop();
                            }

                            if (isServoEncoderEnvironmentEnabled == true)
                            {
                                servoEncoderEnvironment.Stop();
                            }

                            if (isAntilatencyEnvironmentEnabled == true)
                            {
                                antilatencyEnvironment.Stop();
                            }

                            if (isOptiTrackEnvironmentEnabled == true)
                            {
                                optiTrackEnvironment.Stop();
                            }

                            if (isOpenVREnvironmentEnabled == true)
                            {
                                openVREnvironment.Stop();
                            }

                            if (isURClientEnvironmentEnabled == true)
                            {
                                urClientEnvironment.Stop();
                            }

                            if (isHRClientEnvironmentEnabled == true)
                            {
                                hrClientEnvironment.Stop();
                            }

                            // Pauses between the stop pass and the start pass for
                            // deviceManagementStartTaskTimeout.
                            Thread.Sleep(deviceManagementStartTaskTimeout);

                            if (isGearEncoderEnvironmentEnabled == true)
                            {
                                gearEncoderEnvironment.Start();
                            }

                            if (isServoEncoderEnvironmentEnabled == true)
                            {
                                servoEncoderEnvironment.Start();
                            }

                            if (isAntilatencyEnvironmentEnabled == true)
                            {
                                antilatencyEnvironment.Start();
                            }

                            if (isOptiTrackEnvironmentEnabled == true)
                            {
                                optiTrackEnvironment.Start();
                            }

                            if (isOpenVREnvironmentEnabled == true)
                            {
                                openVREnvironment.Start();
                            }

                            if (isURClientEnvironmentEnabled == true)
                            {
                                urClientEnvironment.Start();
                            }

                            if (isHRClientEnvironmentEnabled == true)
                            {
                                hrClientEnvironment.Start();
                            }

                            // Network clients are not stopped above, and each is started only if
                            // it is not already running. Both FreeD clients start when any of the
                            // camera, zoom/focus or reference FreeD flags is set.
                            if ((isCameraFreeDClientEnvironmentEnabled == true) || (isZoomFocusFreeDClientEnvironmentEnabled == true) || (isReferenceFreeDClientEnvironmentEnabled == true))
                            {
                                if (freedClientEnvironment0.IsStarted == false)
                                {
                                    freedClientEnvironment0.Start();
                                }

                                if (freedClientEnvironment1.IsStarted == false)
                                {
                                    freedClientEnvironment1.Start();
                                }
                            }

                            if ((isCameraMoSysClientEnvironmentEnabled == true) || (isZoomFocusMoSysClientEnvironmentEnabled == true) || (isReferenceMoSysClientEnvironmentEnabled == true))
                            {
                                // Each later client starts only if its port differs from every
                                // client port checked before it. MoSys is checked against both
                                // FreeD ports, Stype also against MoSys, and so on down the chain.
                                if ((moSysClientEnvironment.IsStarted == false) && (MoSysClientPort != FreeDClientPort0) && (MoSysClientPort != FreeDClientPort1))
                                {
                                    moSysClientEnvironment.Start();
                                }
                            }

                            if ((isCameraStypeClientEnvironmentEnabled == true) || (isZoomFocusStypeClientEnvironmentEnabled == true) || (isReferenceStypeClientEnvironmentEnabled == true))
                            {
                                if ((stypeClientEnvironment.IsStarted == false) && (StypeClientPort != FreeDClientPort0) && (StypeClientPort != FreeDClientPort1) && (StypeClientPort != MoSysClientPort))
                                {
                                    stypeClientEnvironment.Start();
                                }
                            }

                            if ((isCameraOSCClientEnvironmentEnabled == true) || (isZoomFocusOSCClientEnvironmentEnabled == true))
                            {
                                // For example, if OSCClientPort equals StypeClientPort, the OSC
                                // client stays unstarted and no message is written.
                                if ((oscClientEnvironment.IsStarted == false) && (OSCClientPort != FreeDClientPort0) && (OSCClientPort != FreeDClientPort1) && (OSCClientPort != MoSysClientPort) && (OSCClientPort != StypeClientPort))
                                {
                                    oscClientEnvironment.Start();
                                }
                            }

                            if ((isCameraJSONClientEnvironmentEnabled == true) || (isZoomFocusJSONClientEnvironmentEnabled == true))
                            {
                                if ((jsonClientEnvironment.IsStarted == false) && (JSONClientPort != FreeDClientPort0) && (JSONClientPort != FreeDClientPort1) && (JSONClientPort != MoSysClientPort) && (JSONClientPort != StypeClientPort) && (JSONClientPort != OSCClientPort))
                                {
                                    jsonClientEnvironment.Start();
                                }
                            }

                            if ((isCameraXMLClientEnvironmentEnabled == true) || (isZoomFocusXMLClientEnvironmentEnabled == true))
                            {
                                if ((xmlClientEnvironment.IsStarted == false) && (XMLClientPort != FreeDClientPort0) && (XMLClientPort != FreeDClientPort1) && (XMLClientPort != MoSysClientPort) && (XMLClientPort != StypeClientPort) && (XMLClientPort != OSCClientPort) && (XMLClientPort != JSONClientPort))
                                {
                                    xmlClientEnvironment.Start();
                                }
                            }

                            // The shared emulator starts if any of its four uses is enabled.
                            if ((isCameraEmulatorEnvironmentEnabled == true) || (isZoomFocusEmulatorEnvironmentEnabled == true) || (isReferenceEmulatorEnvironmentEnabled == true) || (isVideoEmulatorEnvironmentEnabled == true))
                            {
                                if (emulatorEnvironment.IsStarted == false)
                                {
                                    emulatorEnvironment.Start();
                                }
                            }

                            // The capture card starts for any of its three SDI uses.
                            if ((isSDIVideoInputVideoEnabled == true) || (isSDIReferenceInputReferenceEnabled == true) || (isSDIVideoInputReferenceEnabled == true))
                            {
                                if (deckLinkCaptureCard.IsStarted == false)
                                {
                                    deckLinkCaptureCard.Start();
                                }
                            }

                            if ((isUWPVideoInputVideoEnabled == true) || (isUWPVideoInputReferenceEnabled == true))
                            {
                                if (uwpVideoInput.IsStarted == false)
                                {
                                    uwpVideoInput.Start();
                                }
                            }

                            if (isDSVideoInputVideoEnabled == true)
                            {
                                if (dsVideoInput.IsStarted == false)
                                {
                                    dsVideoInput.Start();
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Any exception from the stop and start sequence is discarded by the
                            // empty catch above, so it is never logged. This finally still runs,
                            // waiting deviceManagementInvokeTaskTimeout before restoring the UI.
                            Thread.Sleep(deviceManagementInvokeTaskTimeout);

                            // Invoke from the pool thread blocks it until the UI thread has reset
                            // the cursor and colours.
                            Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    this.UseWaitCursor = false;
                                    this.Cursor = Cursors.Default;

                                    // The transfer and record buttons return to red shades while
                                    // their stream or recording is active and to blue shades
                                    // otherwise. The other four buttons go back to blue700, which
                                    // lets the check at the top of this handler pass again.
                                    btnDataTransferUpdate.BackColor = isDataStreamActive == true ? red700Color : blue700Color;
                                    btnDataTransferUpdate.FlatAppearance.BorderColor = isDataStreamActive == true ? red700Color : blue700Color;
                                    btnDataTransferUpdate.FlatAppearance.MouseDownBackColor = isDataStreamActive == true ? red500Color : blue500Color;
                                    btnDataTransferUpdate.FlatAppearance.MouseOverBackColor = isDataStreamActive == true ? red600Color : blue600Color;

                                    btnDataRecordUpdate.BackColor = isDataRecordActive == true ? red700Color : blue700Color;
                                    btnDataRecordUpdate.FlatAppearance.BorderColor = isDataRecordActive == true ? red700Color : blue700Color;
                                    btnDataRecordUpdate.FlatAppearance.MouseDownBackColor = isDataRecordActive == true ? red500Color : blue500Color;
                                    btnDataRecordUpdate.FlatAppearance.MouseOverBackColor = isDataRecordActive == true ? red600Color : blue600Color;

                                    btnDevicesManagementRefresh.BackColor = blue700Color;
                                    btnApplicationRestart.BackColor = blue700Color;

                                    btnLensDistortionCalibrationAdd.BackColor = blue700Color;
                                    btnLensAlignmentCalibrationAdd.BackColor = blue700Color;
                                }
                                catch (Exception exception)
                                {
                                    txtCalibrationConsole_AppendExceptionMessage(exception);
                                }
                            }));
                        }
                    });
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Refreshes the zoom and focus encoder device lists and tab buttons on the UI thread;
        /// sender and e are not used. Because of Invoke, the event can be raised from any thread,
        /// and the raiser waits until the refresh is done.
        /// </summary>
        private void GearEncoderEnvironment_StateChanged(object sender, EventArgs e)
        {
            Invoke(new MethodInvoker(() =>
            {
                try
                {
                    cbZoomEncoderDevice_Refresh();
                    cbFocusEncoderDevice_Refresh();
                    btnZoomEncoderTab_Refresh();
                    btnFocusEncoderTab_Refresh();
                }
                catch (Exception exception)
                {
                    txtCalibrationConsole_AppendExceptionMessage(exception);
                }
            }));
        }

        private void ServoEncoderEnvironment_StateChanged(object sender, EventArgs e)
        {
            // Servo encoder state changes trigger exactly the same refresh as gear encoder ones.
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
        }

        #endregion

        #endregion
    }
}
