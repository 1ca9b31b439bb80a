/*
 * Reacts to state changes, frames and sync pulses from the tracking, network and video devices,
 * and routes them into the form's shared capture state and controls. Device state handlers chain
 * into a few refresh routines. Most reach the Antilatency handler, which refreshes the
 * tracking-device controls, and sources that can also give frames or reference sync rerun the
 * DeckLink state handler, which picks the active video input and reference source by a fixed
 * priority. Frame handlers replace the shared videoCaptureBitmap under
 * videoCaptureBitmapLockObject, optionally after scaling and the capture filter set, then call
 * videoInput_FrameCapture outside the lock. Sync handlers call videoInput_ReferenceSync when their
 * source is active and isFrameSyncActive is clear, and exceptions go to the calibration console.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Windows.Forms;

using Garnoria.Data;
using Garnoria.Data.Filtering;

using Garnoria.Devices;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.URClient;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.UWP;
using Garnoria.Devices.DirectShow;

using Garnoria.Net;
using Garnoria.Net.FreeD;
using Garnoria.Net.MoSys;
using Garnoria.Net.Stype;
using Garnoria.Net.OSC;
using Garnoria.Net.JSON;
using Garnoria.Net.XML;

using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Form Functions

        /// <summary>
        /// Shared refresh that every tracking environment handler reaches; sender and e are
        /// ignored, which is why the other handlers pass null and EventArgs.Empty. Control.Invoke
        /// runs the delegate on the form's UI thread and waits for it, so the two control refreshes
        /// run there in this order whichever thread raised the event.
        /// </summary>
        private void AntilatencyEnvironment_StateChanged(object sender, EventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    cbCameraTrackingDevice_Refresh();
                    btnCameraTrackingTab_Refresh();
                }
                catch (Exception exception)
                {
                    // Exceptions from the refresh are written to the calibration console instead
                    // of propagating back through Invoke into the code that raised the device
                    // event.
                    txtCalibrationConsole_AppendExceptionMessage(exception);
                }
            });
        }

        /// <summary>
        /// OptiTrack state changes only need the shared tracking-device refresh.
        /// </summary>
        private void OptiTrackEnvironment_StateChanged(object sender, EventArgs e)
        {
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// OpenVR state changes only need the shared tracking-device refresh.
        /// </summary>
        private void OpenVREnvironment_StateChanged(object sender, EventArgs e)
        {
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// UR client state changes only need the shared tracking-device refresh.
        /// </summary>
        private void URClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        private void HRClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// FreeD can also be chosen as a reference source, so besides the encoder and tracking
        /// refreshes the video and reference selection is recomputed. The Antilatency and DeckLink
        /// handlers each do their own Invoke, so they run as separate UI-thread passes in this
        /// order.
        /// </summary>
        private void FreeDClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Same chain as FreeD, since Mo-Sys is also a selectable reference sync source.
        /// </summary>
        private void MoSysClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Same chain as FreeD, since Stype is also a selectable reference sync source.
        /// </summary>
        private void StypeClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// OSC is not among the video or reference sources checked by the DeckLink handler, so only
        /// the encoder and tracking refreshes run.
        /// </summary>
        private void OSCClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// JSON follows the OSC pattern: no video or reference recompute.
        /// </summary>
        private void JSONClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// XML follows the OSC pattern: no video or reference recompute.
        /// </summary>
        private void XMLClientEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// The emulator can supply both frames and reference sync, so its changes also rerun the
        /// video and reference selection.
        /// </summary>
        private void EmulatorEnvironment_StateChanged(object sender, EventArgs e)
        {
            GearEncoderEnvironment_StateChanged(null, EventArgs.Empty);
            AntilatencyEnvironment_StateChanged(null, EventArgs.Empty);
            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Recomputes which video input feeds frame capture and which source drives reference sync,
        /// from the is...Enabled flags and each device's live state, updating the label strings and
        /// isFrameCaptureEnabled. Video priority is SDI, UWP, DirectShow, emulator; reference
        /// priority is SDI reference, SDI video, UWP, FreeD, Mo-Sys, Stype, emulator. Only the
        /// first enabled flag in each chain is consulted, so if that source is set but inactive the
        /// result is "Unknown" even when a later source would work.
        /// </summary>
        private void DeckLinkCaptureCard_StateChanged(object sender, EventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    // Frame Capture

                    if(isSDIVideoInputVideoEnabled == true)
                    {
                        // The SDI input counts as present only once its detected display mode type
                        // is known; the mode's name is shown as the mode label.
                        if(deckLinkCaptureCard.FrameInputDisplayMode.Type != BMDDisplayModeType.Unknown)
                        {
                            videoCaptureVideoInputDevice = "SDI Video Input";
                            videoCaptureVideoInputMode = deckLinkCaptureCard.FrameInputDisplayMode.Name;

                            isFrameCaptureEnabled = true;
                        }
                        else
                        {
                            // Pattern repeated in every unavailable branch: unknown labels, the
                            // shared black frame swapped in under the same lock the frame handlers
                            // take, capture disabled, and videoInput_FrameCapture called once with
                            // that black frame in place.
                            videoCaptureVideoInputDevice = "Unknown video input";
                            videoCaptureVideoInputMode = "Unknown video mode";
                            lock (videoCaptureBitmapLockObject)
                            {
                                videoCaptureBitmap = black1920x1080Bitmap;
                            }

                            isFrameCaptureEnabled = false;

                            videoInput_FrameCapture();
                        }
                    }
                    else if (isUWPVideoInputVideoEnabled == true)
                    {
                        if(uwpVideoInput.IsActive == true)
                        {
                            videoCaptureVideoInputDevice = uwpVideoInput.DeviceName;
                            // The UWP and DirectShow branches show a fixed "HD1080" mode label
                            // rather than one read from the device.
                            videoCaptureVideoInputMode = "HD1080";

                            isFrameCaptureEnabled = true;
                        }
                        else
                        {
                            videoCaptureVideoInputDevice = "Unknown video input";
                            videoCaptureVideoInputMode = "Unknown video mode";
                            lock (videoCaptureBitmapLockObject)
                            {
                                videoCaptureBitmap = black1920x1080Bitmap;
                            }

                            isFrameCaptureEnabled = false;

                            videoInput_FrameCapture();
                        }
                    }
                    else if (isDSVideoInputVideoEnabled == true)
                    {
                        if (dsVideoInput.IsActive == true)
                        {
                            videoCaptureVideoInputDevice = dsVideoInput.DeviceName;
                            videoCaptureVideoInputMode = "HD1080";

                            isFrameCaptureEnabled = true;
                        }
                        else
                        {
                            videoCaptureVideoInputDevice = "Unknown video input";
                            videoCaptureVideoInputMode = "Unknown video mode";
                            lock (videoCaptureBitmapLockObject)
                            {
                                videoCaptureBitmap = black1920x1080Bitmap;
                            }

                            isFrameCaptureEnabled = false;

                            videoInput_FrameCapture();
                        }
                    }
                    else if (isVideoEmulatorEnvironmentEnabled == true)
                    {
                        // The emulator is treated as always available: capture is enabled at once,
                        // yet the black frame is installed and passed to videoInput_FrameCapture
                        // until EmulatorEnvironment_DataCapture supplies frames.
                        videoCaptureVideoInputDevice = "Emulator";
                        videoCaptureVideoInputMode = "1080p50";
                        lock (videoCaptureBitmapLockObject)
                        {
                            videoCaptureBitmap = black1920x1080Bitmap;
                        }

                        isFrameCaptureEnabled = true;

                        videoInput_FrameCapture();
                    }
                    else
                    {
                        videoCaptureVideoInputDevice = "Unknown video input";
                        videoCaptureVideoInputMode = "Unknown video mode";
                        lock (videoCaptureBitmapLockObject)
                        {
                            videoCaptureBitmap = black1920x1080Bitmap;
                        }

                        isFrameCaptureEnabled = false;

                        videoInput_FrameCapture();
                    }

                    // Reference Sync

                    if (isSDIReferenceInputReferenceEnabled == true)
                    {
                        // Reference from the dedicated SDI reference input, judged present by the
                        // same known-mode test as the video input.
                        if(deckLinkCaptureCard.ReferenceInputDisplayMode.Type != BMDDisplayModeType.Unknown)
                        {
                            videoCaptureReferenceInputDevice = "SDI Reference Input";
                            videoCaptureReferenceInputMode = deckLinkCaptureCard.ReferenceInputDisplayMode.Name;
                        }
                        else
                        {
                            videoCaptureReferenceInputDevice = "Unknown reference input";
                            videoCaptureReferenceInputMode = "Unknown reference mode";
                        }
                    }
                    else if (isSDIVideoInputReferenceEnabled == true)
                    {
                        // The SDI video input can itself act as the reference, reusing the frame
                        // input's display mode.
                        if (deckLinkCaptureCard.FrameInputDisplayMode.Type != BMDDisplayModeType.Unknown)
                        {
                            videoCaptureReferenceInputDevice = "SDI Video Input";
                            videoCaptureReferenceInputMode = deckLinkCaptureCard.FrameInputDisplayMode.Name;
                        }
                        else
                        {
                            videoCaptureReferenceInputDevice = "Unknown reference input";
                            videoCaptureReferenceInputMode = "Unknown reference mode";
                        }
                    }
                    else if(isUWPVideoInputReferenceEnabled == true)
                    {
                        if(uwpVideoInput.IsActive == true)
                        {
                            // For UWP the reference labels come from the device's source info and
                            // frame format, not the fixed "HD1080" used for its video label.
                            videoCaptureReferenceInputDevice = uwpVideoInput.SourceInfo.Name;
                            videoCaptureReferenceInputMode = uwpVideoInput.FrameFormat.Name;
                        }
                        else
                        {
                            videoCaptureReferenceInputDevice = "Unknown reference input";
                            videoCaptureReferenceInputMode = "Unknown reference mode";
                        }
                    }
                    else if(isReferenceFreeDClientEnvironmentEnabled == true)
                    {
                        // The network clients' branches check only IsActive here, while their
                        // ReceivedSync handlers test IsReceiveSyncActive.
                        if (freedClientEnvironment0.IsActive == true)
                        {
                            videoCaptureReferenceInputDevice = "FreeD Client";
                            videoCaptureReferenceInputMode = "UDP Sync";
                        }
                        else
                        {
                            videoCaptureReferenceInputDevice = "Unknown reference input";
                            videoCaptureReferenceInputMode = "Unknown reference mode";
                        }
                    }
                    else if (isReferenceMoSysClientEnvironmentEnabled == true)
                    {
                        if (moSysClientEnvironment.IsActive == true)
                        {
                            videoCaptureReferenceInputDevice = "Mo-Sys Client";
                            videoCaptureReferenceInputMode = "UDP Sync";
                        }
                        else
                        {
                            videoCaptureReferenceInputDevice = "Unknown reference input";
                            videoCaptureReferenceInputMode = "Unknown reference mode";
                        }
                    }
                    else if (isReferenceStypeClientEnvironmentEnabled == true)
                    {
                        if (stypeClientEnvironment.IsActive == true)
                        {
                            videoCaptureReferenceInputDevice = "Stype Client";
                            videoCaptureReferenceInputMode = "UDP Sync";
                        }
                        else
                        {
                            videoCaptureReferenceInputDevice = "Unknown reference input";
                            videoCaptureReferenceInputMode = "Unknown reference mode";
                        }
                    }
                    else if(isReferenceEmulatorEnvironmentEnabled == true)
                    {
                        videoCaptureReferenceInputDevice = "Emulator";
                        // The SyncMode enum value is cast to int and used as an index into
                        // SyncModeNameArray, so the array must follow the enum's order; a SyncMode
                        // with underlying value 2 shows SyncModeNameArray[2]. An out-of-range
                        // value throws and lands in the catch below.
                        videoCaptureReferenceInputMode = emulatorEnvironment.SyncModeNameArray[(int)emulatorEnvironment.SyncMode];
                    }
                    else
                    {
                        videoCaptureReferenceInputDevice = "Unknown reference input";
                        videoCaptureReferenceInputMode = "Unknown reference mode";
                    }
                }
                catch (Exception exception)
                {
                    txtCalibrationConsole_AppendExceptionMessage(exception);
                }
            });
        }

        /// <summary>
        /// Rebuilds the UWP camera list on the UI thread: index 0 is the "-" placeholder and is
        /// selected first, then each device name is appended and selected if it equals
        /// uwpVideoInputName. With names ["A","B"] and a saved name "B", the items are "-","A","B"
        /// and index 2 ends selected; if the saved name repeats, the last match wins, and with no
        /// match "-" stays selected.
        /// </summary>
        private void UWPVideoInput_StateChanged(object sender, EventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    cbUWPCameraDevice.Items.Clear();
                    cbUWPCameraDevice.Items.Add("-");
                    cbUWPCameraDevice.SelectedIndex = 0;

                    for(var dindex = 0; dindex < uwpVideoInput.DeviceNameList.Count; dindex+=1)
                    {
                        cbUWPCameraDevice.Items.Add(uwpVideoInput.DeviceNameList[dindex]);

                        if (uwpVideoInput.DeviceNameList[dindex] == uwpVideoInputName)
                        {
                            cbUWPCameraDevice.SelectedIndex = cbUWPCameraDevice.Items.Count - 1;
                        }
                    }
                }
                catch (Exception exception)
                {
                    txtCalibrationConsole_AppendExceptionMessage(exception);
                }
            });

            // Runs after Invoke returns, and Invoke waits for its delegate, so the list is already
            // rebuilt when the video and reference labels are recomputed.
            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Same rebuild as the UWP handler, for the DirectShow camera list and dsVideoInputName,
        /// followed by the same video and reference recompute.
        /// </summary>
        private void DirectShowVideoInput_StateChanged(object sender, EventArgs e)
        {
            Invoke((MethodInvoker)delegate
            {
                try
                {
                    cbDSCameraDevice.Items.Clear();
                    cbDSCameraDevice.Items.Add("-");
                    cbDSCameraDevice.SelectedIndex = 0;

                    for (var dindex = 0; dindex < dsVideoInput.DeviceNameList.Count; dindex += 1)
                    {
                        cbDSCameraDevice.Items.Add(dsVideoInput.DeviceNameList[dindex]);

                        if (dsVideoInput.DeviceNameList[dindex] == dsVideoInputName)
                        {
                            cbDSCameraDevice.SelectedIndex = cbDSCameraDevice.Items.Count - 1;
                        }
                    }
                }
                catch (Exception exception)
                {
                    txtCalibrationConsole_AppendExceptionMessage(exception);
                }
            });

            DeckLinkCaptureCard_StateChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Handles each DeckLink frame without Invoke, so the shared videoCaptureBitmap is replaced
        /// under videoCaptureBitmapLockObject, the lock the state handler also takes. A frame is
        /// skipped while a data stream is active, when the frame input is inactive, while
        /// isFrameCaptureActive is set, or when the event carries no bitmap.
        /// </summary>
        private void DeckLinkCaptureCard_FrameCapture(object sender, DeckLinkFrameCaptureEventArgs args)
        {
            try
            {
                if ((isDataStreamActive == false) && (deckLinkCaptureCard.IsFrameInputActive) && (isFrameCaptureActive == false) && (args.Bitmap != null))
                {
                    lock (videoCaptureBitmapLockObject)
                    {
                        // Any scale other than exactly 1.0 on either axis sends the frame through
                        // videoInput_FrameScale before the filter set; at 1.0 on both the incoming
                        // bitmap goes straight to the filters.
                        if (frameScaleHorizontal != 1.0f || frameScaleVertical != 1.0f)
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(videoInput_FrameScale(args.Bitmap));
                        }
                        else
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(args.Bitmap);
                        }
                    }
                    // Called after the lock is released, so the lock is held only for the bitmap
                    // swap.
                    videoInput_FrameCapture();
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Same guarded swap as the DeckLink handler, gated on uwpVideoInput.IsActive instead of
        /// the DeckLink frame input.
        /// </summary>
        private void UWPCaptureDevice_FrameCapture(object sender, UWPVideoInputEventArgs args)
        {
            try
            {
                if ((isDataStreamActive == false) && (uwpVideoInput.IsActive == true) && (isFrameCaptureActive == false) && (args.Bitmap != null))
                {
                    lock (videoCaptureBitmapLockObject)
                    {
                        if (frameScaleHorizontal != 1.0f || frameScaleVertical != 1.0f)
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(videoInput_FrameScale(args.Bitmap));
                        }
                        else
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(args.Bitmap);
                        }
                    }
                    videoInput_FrameCapture();
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Same guarded swap, gated on dsVideoInput.IsActive.
        /// </summary>
        private void DirectShowCaptureDevice_FrameCapture(object sender, DirectShowVideoInputEventArgs args)
        {
            try
            {
                if ((isDataStreamActive == false) && (dsVideoInput.IsActive == true) && (isFrameCaptureActive == false) && (args.Bitmap != null))
                {
                    lock (videoCaptureBitmapLockObject)
                    {
                        if (frameScaleHorizontal != 1.0f || frameScaleVertical != 1.0f)
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(videoInput_FrameScale(args.Bitmap));
                        }
                        else
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(args.Bitmap);
                        }
                    }
                    videoInput_FrameCapture();
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Same guards as the other frame handlers, except that the emulator's own
        /// IsDataCaptureActive flag gates it.
        /// </summary>
        private void EmulatorEnvironment_DataCapture(object sender, EmulatorEventArgs args)
        {
            try
            {
                if ((isDataStreamActive == false) && (emulatorEnvironment.IsDataCaptureActive == true) && (isFrameCaptureActive == false) && (args.Bitmap != null))
                {
                    lock (videoCaptureBitmapLockObject)
                    {
                        // Each emulator frame is a clone made for this handler. The frame it
                        // replaces is disposed, unless it is the shared black frame or the delay
                        // filter still holds it.
                        Bitmap replacedBitmap = videoCaptureBitmap;

                        if (frameScaleHorizontal != 1.0f || frameScaleVertical != 1.0f)
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(videoInput_FrameScale(args.Bitmap));
                            // Scaling has drawn the emulator's bitmap into the new bitmap from
                            // videoInput_FrameScale, so the original is no longer needed; in the
                            // unscaled path it is passed on to the filter set instead.
                            args.Bitmap.Dispose();
                        }
                        else
                        {
                            videoCaptureBitmap = videoInputFrameCaptureFilterSet.Apply(args.Bitmap);
                        }

                        // The previous frame is disposed only if it exists, is not the object just
                        // stored, is not the shared black frame and is not queued in the delay
                        // filter. The check casts the first filter to DelayDataFilter<Bitmap>, so
                        // that filter must be first in the set; otherwise the cast throws and is
                        // reported through the catch.
                        if ((replacedBitmap != null) && (replacedBitmap != videoCaptureBitmap) && (replacedBitmap != black1920x1080Bitmap) && (((DelayDataFilter<Bitmap>)videoInputFrameCaptureFilterSet[0]).delayDataQueue.Contains(replacedBitmap) == false))
                        {
                            replacedBitmap.Dispose();
                        }
                    }
                    videoInput_FrameCapture();
                }
                else
                {
                    // A frame that is not taken is disposed at once.
                    args.Bitmap?.Dispose();
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }

        /// <summary>
        /// Returns a new bitmap the size of the input, with the input drawn centred at
        /// frameScaleHorizontal by frameScaleVertical of that size over black. For 1920x1080 and a
        /// horizontal scale of 0.5 the image lands at x 480 with width 960, leaving black bars; at
        /// 1.25 it lands at x -240 with width 2400, so the edges are cropped. The caller owns the
        /// returned bitmap.
        /// </summary>
        private Bitmap videoInput_FrameScale(Bitmap argsBitmap)
        {
            var width = argsBitmap.Width;
            var height = argsBitmap.Height;

            var bitmap = new Bitmap(width, height);

            using (var graphics = Graphics.FromImage(bitmap))
            {
                // Nearest-neighbour and high-speed settings favour speed over smoothness, as this
                // runs on every scaled frame.
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.SmoothingMode = SmoothingMode.HighSpeed;
                graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                graphics.CompositingQuality = CompositingQuality.HighSpeed;

                graphics.Clear(Color.Black);

                // SourceCopy writes the source pixels, alpha included, over the black fill instead
                // of blending with it.
                graphics.CompositingMode = CompositingMode.SourceCopy;
                // The source rectangle uses the new bitmap's width and height, which equal the
                // input's, so the whole input frame is the source.
                graphics.DrawImage(argsBitmap, new RectangleF(bitmap.Width * (1.0f - frameScaleHorizontal) / 2.0f, bitmap.Height * (1.0f - frameScaleVertical) / 2.0f, bitmap.Width * frameScaleHorizontal, bitmap.Height * frameScaleVertical), new RectangleF(0.0f, 0.0f, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
                graphics.CompositingMode = CompositingMode.SourceOver;
            }

            return bitmap;
        }

        /// <summary>
        /// DeckLink reference pulses call videoInput_ReferenceSync only while the reference input
        /// is active, and are skipped while isFrameSyncActive is set.
        /// </summary>
        private void DeckLinkCaptureCard_ReferenceSync(object sender, EventArgs args)
        {
            if ((deckLinkCaptureCard.IsReferenceInputActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        /// <summary>
        /// Frame sync events from the card use the same test as reference sync,
        /// IsReferenceInputActive, not the frame input's state.
        /// </summary>
        private void DeckLinkCaptureCard_FrameSync(object sender, EventArgs args)
        {
            if ((deckLinkCaptureCard.IsReferenceInputActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        /// <summary>
        /// UWP frame sync depends only on the device being active.
        /// </summary>
        private void UWPVideoInput_FrameSync(object sender, EventArgs args)
        {
            if ((uwpVideoInput.IsActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        /// <summary>
        /// Network clients forward a sync only while IsReceiveSyncActive is set on that client.
        /// </summary>
        private void FreeDClientEnvironment_ReceivedSync(object sender, EventArgs args)
        {
            if ((freedClientEnvironment0.IsReceiveSyncActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        private void MoSysClientEnvironment_ReceivedSync(object sender, EventArgs args)
        {
            if ((moSysClientEnvironment.IsReceiveSyncActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        private void StypeClientEnvironment_ReceivedSync(object sender, EventArgs args)
        {
            if ((stypeClientEnvironment.IsReceiveSyncActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        /// <summary>
        /// Emulator sync is gated on IsDataSyncActive, separate from the IsDataCaptureActive flag
        /// that gates its frames.
        /// </summary>
        private void EmulatorEnvironment_DataSync(object sender, EventArgs args)
        {
            if ((emulatorEnvironment.IsDataSyncActive) && (isFrameSyncActive == false))
            {
                videoInput_ReferenceSync();
            }
        }

        /// <summary>
        /// Maps an axis-mode index to one position component: 0, 1 and 2 pick X, Y and Z, and 3, 4
        /// and 5 pick the same components negated. For position (1, 2, 3), mode 4 returns -2. Any
        /// other mode, such as -1 or 6, falls out of the switch and returns 0.
        /// </summary>
        private float cbDataTransformAxesPosition_GetAxisValue(Vector3 position, int axesMode)
        {
            try
            {
                switch (axesMode)
                {
                    case 0: return position.X;
                    case 1: return position.Y;
                    case 2: return position.Z;
                    case 3: return -(position.X);
                    case 4: return -(position.Y);
                    case 5: return -(position.Z);
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
            return 0.0f;
        }

        /// <summary>
        /// Same mapping as the position version, applied to rotation: mode 3 on rotation (10, 20,
        /// 30) returns -10, and modes outside 0 to 5 return 0.
        /// </summary>
        private float cbDataTransformAxesRotation_GetAxisValue(Vector3 rotation, int axesMode)
        {
            try
            {
                switch (axesMode)
                {
                    case 0: return rotation.X;
                    case 1: return rotation.Y;
                    case 2: return rotation.Z;
                    case 3: return -(rotation.X);
                    case 4: return -(rotation.Y);
                    case 5: return -(rotation.Z);
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
            return 0.0f;
        }

        #endregion
    }
}
