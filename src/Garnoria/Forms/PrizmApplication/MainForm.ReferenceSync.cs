/*
 * Turns each reference sync pulse into streamed camera data. videoInput_ReferenceSync times the
 * pulse, reads zoom and focus, and interpolates the calibration into a camera pose, HFOV, lens
 * distortion and focus distance. It filters these values and stores them in the dataStream fields.
 * dataStreamEnvironment_Update stores the stage origin the same way. dataStreamObjectArray_Get
 * then expresses the camera relative to that origin for each of four clients, using
 * dataStreamImageCrop and dataStreamObjectArray_GetAxes for each client's expansion, axes and
 * scale. Clients 0 to 2 get UDP packets, client 3 feeds the recording list, and the tracking
 * console shows the result.
 */
using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Numerics;
using System.Threading;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        #region Data Stream

        /// <summary>
        /// One sync pulse: tracking tick, calibration at the live zoom and focus, one packet per
        /// streaming client and one JSON frame for the recording. isFrameSyncActive stays set while
        /// the pulse is handled, so the sync events drop pulses that arrive meanwhile.
        /// </summary>
        private void videoInput_ReferenceSync()
        {
            // Set before any work and cleared in the finally block, so a throw anywhere below does
            // not block the pulses that follow.
            isFrameSyncActive = true;
            try
            {
                // Interval between two pulses in ticks (100 ns).
                dataStreamStopwatch.Start();
                // Start does nothing once the stopwatch is running, so Elapsed keeps growing
                // across pulses and the difference between two readings is the interval: about
                // 400000 ticks at 25 Hz.
                dataStreamTicks1 = dataStreamStopwatch.Elapsed.Ticks;
                dataStreamInterval = dataStreamTicks1 - dataStreamTicks0;
                dataStreamTicks0 = dataStreamTicks1;

                // Reference input delay filter: the tracking is read this many ms after the pulse.
                if (trackingFrameSyncTimeout > 0)
                {
                    // The sleep blocks this handler, so each pulse takes longer by this delay and
                    // so does the window in which later pulses are dropped.
                    Thread.Sleep(trackingFrameSyncTimeout);
                }

                // The linear filter calibration collects the raw encoder values.
                if (isZoomLinearFilterCollectActive)
                {
                    // Fed from the provider's raw value before DataThreadDelegate_Update runs,
                    // whereas the zoom and focus used below are read from the numeric objects
                    // after it.
                    ZoomEncoderLinearFilterUpdate(zoomEncoderNumericProvider.DataObject.Value);
                }
                if (isFocusLinearFilterCollectActive)
                {
                    FocusEncoderLinearFilterUpdate(focusEncoderNumericProvider.DataObject.Value);
                }

                DataThreadDelegate_Update();

                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;
                // Interpolate takes zoom and focus as the two axes of each calibration table. Most
                // tables are checked for entries first, and an empty one gives zero, identity or
                // Distortion.Empty instead.
                CalibrationData data = cameraCalibration.CalibrationData;

                // Camera offset and HFOV at zoom and focus, moved by the first reposition entry, as
                // in cameraCalibrationSerializeUlens.
                bool hasCamera = data.CameraPosition.DataList.Count > 0;
                Vector3 cameraPosition = hasCamera ? data.CameraPosition.Interpolate(zoom, focus) : Vector3.Zero;
                Quaternion cameraRotation = hasCamera ? data.CameraRotation.Interpolate(zoom, focus) : Quaternion.Identity;
                float cameraHFOV = hasCamera ? data.CameraHFOV.Interpolate(zoom, focus) : 0f;
                if (data.CameraRepositionPosition.DataList.Count > 0)
                {
                    // The first reposition entry keeps its zoom in X and its focus in Y. The
                    // calibration is interpolated again at that lens state so the stored
                    // reposition pose can replace it.
                    float repositionZoom = (float)data.CameraRepositionPosition.DataList[0].X;
                    float repositionFocus = (float)data.CameraRepositionPosition.DataList[0].Y;
                    Vector3 repositionDataPosition = data.CameraPosition.Interpolate(repositionZoom, repositionFocus);
                    Quaternion repositionDataRotation = data.CameraRotation.Interpolate(repositionZoom, repositionFocus);
                    float repositionDataHFOV = data.CameraHFOV.Interpolate(repositionZoom, repositionFocus);
                    Quaternion repositionRotation = data.CameraRepositionRotation.DataList[0].Value;
                    float repositionHFOV = data.CameraRepositionHFOV.DataList[0].Value;
                    // At the reposition zoom and focus the difference is zero, so the position
                    // becomes exactly the stored reposition position. Elsewhere the offset from
                    // that point is turned by the rotation that maps the calibrated rotation onto
                    // the stored one.
                    cameraPosition = QuaternionUtilities.Rotate(cameraPosition - repositionDataPosition, repositionRotation * Quaternion.Inverse(repositionDataRotation)) + data.CameraRepositionPosition.DataList[0].Value;
                    // Likewise, at the reposition zoom and focus this reduces to
                    // repositionRotation itself.
                    cameraRotation = repositionRotation * (Quaternion.Inverse(repositionDataRotation) * cameraRotation);
                    if (cameraHFOV > 0f && repositionDataHFOV > 0f && repositionHFOV > 0f)
                    {
                        // Adds cotangents of the half angles: cot(h/2) + cot(hr/2) - cot(hd/2).
                        // When cameraHFOV equals repositionDataHFOV the result is repositionHFOV,
                        // so 60 and 60 with a stored 50 give 50. This only runs when all three
                        // angles are positive, and a zero sum gives 0 instead of a division.
                        double tangent = 1d / Math.Tan(0.5f * cameraHFOV * 0.017453292f) + 1d / Math.Tan(0.5f * repositionHFOV * 0.017453292f) - 1d / Math.Tan(0.5f * repositionDataHFOV * 0.017453292f);
                        cameraHFOV = (tangent == 0d) ? 0f : (float)(2d * Math.Atan(1d / tangent) * 57.29578f);
                    }
                }

                bool hasAlignment = data.CameraAlignmentPosition.DataList.Count > 0;
                bool hasAdjustment = data.CameraAdjustmentPosition.DataList.Count > 0;

                // Tracker, then camera offset, alignment, adjustment and the camera settings offset;
                // each position is turned by the rotation built so far.
                Vector3 position = cameraTrackingPositionObject.Value + QuaternionUtilities.Rotate(cameraPosition, cameraTrackingRotationObject.Value);
                Quaternion rotation = cameraTrackingRotationObject.Value * cameraRotation;
                position += QuaternionUtilities.Rotate(hasAlignment ? data.CameraAlignmentPosition.Interpolate(zoom, focus) : Vector3.Zero, rotation);
                rotation *= hasAlignment ? data.CameraAlignmentRotation.Interpolate(zoom, focus) : Quaternion.Identity;
                cameraHFOV += hasAlignment ? data.CameraAlignmentHFOV.Interpolate(zoom, focus) : 0f;
                position += QuaternionUtilities.Rotate(hasAdjustment ? data.CameraAdjustmentPosition.Interpolate(zoom, focus) : Vector3.Zero, rotation);
                rotation *= hasAdjustment ? data.CameraAdjustmentRotation.Interpolate(zoom, focus) : Quaternion.Identity;
                cameraHFOV += hasAdjustment ? data.CameraAdjustmentHFOV.Interpolate(zoom, focus) : 0f;
                position += QuaternionUtilities.Rotate(cameraSettingsOffsetPosition, rotation);
                rotation *= cameraSettingsOffsetRotation;

                // Lens distortion, then alignment and adjustment distortion on top.
                Distortion lensDistortion = (data.LensDistortion.DataList.Count > 0) ? data.LensDistortion.Interpolate(zoom, focus) : Distortion.Empty;
                lensDistortion = lensDistortion.Append((data.LensAlignmentDistortion.DataList.Count > 0) ? data.LensAlignmentDistortion.Interpolate(zoom, focus) : Distortion.Empty);
                lensDistortion = lensDistortion.Append((data.LensAdjustmentDistortion.DataList.Count > 0) ? data.LensAdjustmentDistortion.Interpolate(zoom, focus) : Distortion.Empty);

                // Sum of the base and adjustment focus tables; a table with no entries counts as
                // 0.
                float focusDistance = ((data.FocusDistance.DataList.Count > 0) ? data.FocusDistance.Interpolate(zoom, focus) : 0f)
                                    + ((data.FocusAdjustmentDistance.DataList.Count > 0) ? data.FocusAdjustmentDistance.Interpolate(zoom, focus) : 0f);

                // Camera, zoom and focus settings filters (average, lerp).
                position = cameraSettingsPositionFilterSet.Apply(position);
                rotation = cameraSettingsRotationFilterSet.Apply(rotation);
                cameraHFOV = zoomSettingsNumericFilterSet.Apply(cameraHFOV);
                lensDistortion = zoomSettingsDistortionFilterSet.Apply(lensDistortion);
                focusDistance = focusSettingsNumericFilterSet.Apply(focusDistance);

                // The crop applies to the filtered values; an imageCropFactor of 1, 0 or below
                // leaves them unchanged.
                dataStreamImageCrop(ref lensDistortion, ref cameraHFOV, imageCropFactor);

                // NaN from any step above is replaced with zero, identity or Distortion.Empty, so
                // the stored fields the clients read are never NaN.
                dataStreamCameraPosition = Vector3Utilities.IsNaN(position) ? Vector3.Zero : position;
                dataStreamCameraRotation = QuaternionUtilities.IsNaN(rotation) ? Quaternion.Identity : rotation;
                dataStreamCameraHFOV = SingleUtilities.IsNaN(cameraHFOV) ? 0f : cameraHFOV;
                dataStreamLensDistortion = lensDistortion.IsNaN() ? Distortion.Empty : lensDistortion;
                focusDistance = SingleUtilities.IsNaN(focusDistance) ? 0f : focusDistance;
                // Must run before the client arrays are built, because they read
                // dataStreamEnvironmentPosition and dataStreamEnvironmentRotation. It takes the
                // raw tracker position, not the composed camera position.
                dataStreamEnvironment_Update(data, cameraTrackingPositionObject.Value);

                // Frames are counted within the second at the measured sync rate.
                DateTime now = DateTime.Now;
                // The frame rate is 10000000 ticks per second over the interval. At 400000 ticks
                // (25 Hz), a time at 520 ms gives frame 520 * 25 / 1000 = 13, written as :13. An
                // interval of zero or less gives frame 00.
                double frameRate = (dataStreamInterval > 0) ? (10000000d / dataStreamInterval) : 0d;
                string frameTimecode = string.Format("{0:HH:mm:ss}:{1:D2}", now, (int)(now.Millisecond * frameRate / 1000d));

                // Each call also returns the client's distortion, camera pose, HFOV and
                // environment pose through its out parameters. For clients 0 to 2 these are kept
                // in the dataAlignment fields.
                dataStreamObjectArray[0] = dataStreamObjectArray_Get(0, zoom, focus, focusDistance, frameTimecode, out dataAlignment0LensDistortion, out dataAlignment0CameraPosition, out dataAlignment0CameraRotation, out dataAlignment0CameraHFOV, out dataAlignment0EnvironmentPosition, out dataAlignment0EnvironmentRotation);
                dataStreamObjectArray[1] = dataStreamObjectArray_Get(1, zoom, focus, focusDistance, frameTimecode, out dataAlignment1LensDistortion, out dataAlignment1CameraPosition, out dataAlignment1CameraRotation, out dataAlignment1CameraHFOV, out dataAlignment1EnvironmentPosition, out dataAlignment1EnvironmentRotation);
                dataStreamObjectArray[2] = dataStreamObjectArray_Get(2, zoom, focus, focusDistance, frameTimecode, out dataAlignment2LensDistortion, out dataAlignment2CameraPosition, out dataAlignment2CameraRotation, out dataAlignment2CameraHFOV, out dataAlignment2EnvironmentPosition, out dataAlignment2EnvironmentRotation);
                // Client 3 is the recording client.
                dataStreamObjectArray[3] = dataStreamObjectArray_Get(3, zoom, focus, focusDistance, frameTimecode, out _, out _, out _, out _, out _, out _);

                if (isDataStreamActive)
                {
                    // Demo version: after appDemoVersionDataStreamActiveCount frames,
                    // appDemoVersionDataStreamBreakCount frames are not sent, and so on.
                    if (appProductType == ApplicationProductType.D)
                    {
                        appDemoVersionDataStreamCount++;
                        // With an active count of 3 and a break count of 2, pulses 1 to 3 are
                        // sent. The 4th pulse flips to the break with the counter at 1, pulses 4
                        // and 5 are skipped, and the 6th flips back, so the cycle sends 3 and
                        // skips 2.
                        if (appDemoVersionDataStreamCount > (isAppDemoVersionDataStreamActive ? appDemoVersionDataStreamActiveCount : appDemoVersionDataStreamBreakCount))
                        {
                            isAppDemoVersionDataStreamActive = !isAppDemoVersionDataStreamActive;
                            appDemoVersionDataStreamCount = 1;
                        }
                    }

                    // Sends happen only while this flag is set, whatever the product type.
                    if (isAppDemoVersionDataStreamActive)
                    {
                        // Each client is serialized with its own protocol mode from
                        // clientProtocolModeArray.
                        client0UDPserver.Send(dataStreamObjectArraySerialize(clientProtocolModeArray[0], dataStreamObjectArray[0]));
                        client1UDPserver.Send(dataStreamObjectArraySerialize(clientProtocolModeArray[1], dataStreamObjectArray[1]));
                        client2UDPserver.Send(dataStreamObjectArraySerialize(clientProtocolModeArray[2], dataStreamObjectArray[2]));

                        // Recorded frames are JSON, as btnDataRecordUpdate_Click reads them.
                        if (isDataRecordActive)
                        {
                            dataStreamByteArrayList.Add(dataStreamObjectArraySerialize(1, dataStreamObjectArray[3]));
                        }
                    }
                }

                // Incremented after the arrays are built, so the index inside this pulse's packets
                // is one less than the frame shown on the console.
                dataStreamFrameIndex++;

                Vector3 angles = QuaternionUtilities.EulerAngles(dataStreamCameraRotation);
                // The interval is shown in seconds: 400000 ticks shows as 0.0400.
                txtTrackingConsole_SetText(string.Format("Position: {0:F4}    {1:F4}    {2:F4}", dataStreamCameraPosition.X, dataStreamCameraPosition.Y, dataStreamCameraPosition.Z),
                                           string.Format("Rotation: {0:F4}    {1:F4}    {2:F4}", angles.X, angles.Y, angles.Z),
                                           string.Format("HFOV: {0:F4}    Zoom: {1:F4}    Focus: {2:F4}", dataStreamCameraHFOV, zoom, focus),
                                           string.Format("Timecode: {0}    Frame: {1}    Interval: {2:F4}", frameTimecode, dataStreamFrameIndex, dataStreamInterval / 10000000d));
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so a failing pulse is skipped and
                // streaming carries on.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
            finally
            {
                isFrameSyncActive = false;
            }
        }

        /// <summary>
        /// Re-expresses distortion and HFOV for an image scaled by the crop factor, as
        /// cameraCalibrationSerializeUlens does (a factor below 1 widens the image).
        /// </summary>
        private void dataStreamImageCrop(ref Distortion distortion, ref float hfov, float cropFactor)
        {
            // A factor of 1 does nothing, and zero or negative factors are ignored, leaving
            // distortion and HFOV unchanged.
            if (cropFactor != 1f && cropFactor > 0f)
            {
                float cropSquareSize = cropFactor * cropFactor;
                // Radial terms divide by factor^2, ^4 and ^6, and tangential terms by the factor.
                // With 0.5, K1 grows 4 times, K2 16 times, K3 64 times, and P1 and P2 2 times.
                distortion.K1 /= cropSquareSize;
                distortion.K2 /= cropSquareSize * cropSquareSize;
                distortion.K3 /= cropSquareSize * cropSquareSize * cropSquareSize;
                distortion.P1 /= cropFactor;
                distortion.P2 /= cropFactor;
                // The principal point moves toward the centre by the factor: Cx 0.6 with 0.5
                // becomes 0.55. Fx and Fy are left as they are.
                distortion.Cx = 0.5f + (distortion.Cx - 0.5f) * cropFactor;
                distortion.Cy = 0.5f + (distortion.Cy - 0.5f) * cropFactor;
                // The tangent of the half angle is divided by the factor: 90 degrees with 0.5
                // gives 2 * atan(2), about 126.87 degrees.
                hfov = (float)(2d * Math.Atan(Math.Tan(0.5f * hfov * 0.017453292f) / cropFactor) * 57.29578f);
            }
        }

        /// <summary>
        /// Environment (stage) origin in tracking space: space position, the reposition entries,
        /// then alignment and adjustment at the tracker position, as
        /// dgvTargetPointsData_GetSpacePositionValue undoes them.
        /// </summary>
        private void dataStreamEnvironment_Update(CalibrationData data, Vector3 trackingPosition)
        {
            // Starts from the first stored space pose, or from the origin with identity rotation
            // when there is none.
            Vector3 position = (data.SpacePositionPosition.Count > 0) ? data.SpacePositionPosition[0] : Vector3.Zero;
            Quaternion rotation = (data.SpacePositionPosition.Count > 0) ? data.SpacePositionRotation[0] : Quaternion.Identity;
            // Every reposition entry is chained in list order, each offset turned by the rotation
            // built so far.
            for (int i = 0; i < data.SpaceRepositionPosition.Count; i++)
            {
                position += QuaternionUtilities.Rotate(data.SpaceRepositionPosition[i], rotation);
                rotation *= data.SpaceRepositionRotation[i];
            }
            if (data.SpaceAlignmentPosition.DataList.Count > 0)
            {
                // Alignment and adjustment are interpolated over the three tracker coordinates
                // instead of zoom and focus, so the stage origin changes with where the tracker
                // is.
                position += QuaternionUtilities.Rotate(data.SpaceAlignmentPosition.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z), rotation);
                rotation *= data.SpaceAlignmentRotation.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
            }
            if (data.SpaceAdjustmentPosition.DataList.Count > 0)
            {
                position += QuaternionUtilities.Rotate(data.SpaceAdjustmentPosition.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z), rotation);
                rotation *= data.SpaceAdjustmentRotation.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z);
            }
            // Same NaN fallback as the camera fields, so the Get calls never read NaN here.
            dataStreamEnvironmentPosition = Vector3Utilities.IsNaN(position) ? Vector3.Zero : position;
            dataStreamEnvironmentRotation = QuaternionUtilities.IsNaN(rotation) ? Quaternion.Identity : rotation;
        }

        /// <summary>
        /// The stream data as one client sees it (camera in environment space, the client's axes,
        /// scale, image expansion and lens distortion mode), in the slot order that
        /// dataStreamObjectArraySerialize reads.
        /// </summary>
        private object[] dataStreamObjectArray_Get(int client, float zoom, float focus, float focusDistance, string frameTimecode, out Distortion lensDistortion, out Vector3 cameraPosition, out Quaternion cameraRotation, out float cameraHFOV, out Vector3 environmentPosition, out Quaternion environmentRotation)
        {
            // The camera is made relative to the stage: its offset from the environment origin is
            // turned back by the inverse environment rotation, and its rotation is pre-multiplied
            // by that inverse. The environment pose itself is passed to the axes mapping as it is.
            Quaternion inverseEnvironmentRotation = Quaternion.Inverse(dataStreamEnvironmentRotation);
            Vector3 cameraAngles = dataStreamObjectArray_GetAxes(client, QuaternionUtilities.Rotate(dataStreamCameraPosition - dataStreamEnvironmentPosition, inverseEnvironmentRotation), inverseEnvironmentRotation * dataStreamCameraRotation, out cameraPosition, out cameraRotation);
            Vector3 environmentAngles = dataStreamObjectArray_GetAxes(client, dataStreamEnvironmentPosition, dataStreamEnvironmentRotation, out environmentPosition, out environmentRotation);

            lensDistortion = dataStreamLensDistortion;
            cameraHFOV = dataStreamCameraHFOV;
            // The factor is 1 / (1 + expand): an expand of 0.25 gives 0.8, which widens the HFOV
            // and scales the distortion, and an expand of 0 gives 1, which changes nothing.
            dataStreamImageCrop(ref lensDistortion, ref cameraHFOV, 1f / (1f + clientImageExpandFactorArray[client]));
            // Lens distortion mode: 0 none, 1 distortion, 2 undistortion (the inverse series of the
            // radial terms, as the MoSys and Stype conversions use for K1 and K2).
            float k1 = lensDistortion.K1, k2 = lensDistortion.K2, k3 = lensDistortion.K3;
            // The radial terms are saved first because the mode 2 branch overwrites them while
            // still reading them. Mode 0 clears K and P but keeps Cx, Cy, Fx and Fy. Any other
            // mode passes the values through unchanged.
            if (clientLensDistortionModeArray[client] == 0)
            {
                lensDistortion.K1 = lensDistortion.K2 = lensDistortion.K3 = lensDistortion.P1 = lensDistortion.P2 = 0f;
            }
            else if (clientLensDistortionModeArray[client] == 2)
            {
                // With K1 at 0.1 and K2 and K3 at 0, the result is K1 -0.1, K2 0.03 and K3 -0.012.
                // The tangential terms only change sign.
                lensDistortion.K1 = -k1;
                lensDistortion.K2 = 3f * k1 * k1 - k2;
                lensDistortion.K3 = -12f * k1 * k1 * k1 + 8f * k1 * k2 - k3;
                lensDistortion.P1 = -lensDistortion.P1;
                lensDistortion.P2 = -lensDistortion.P2;
            }

            // VFOV uses the pixel aspect ratio: 90 degrees HFOV at 1920 by 1080 gives 2 * atan(1 *
            // 0.5625), about 58.72 degrees. The focal length is half the sensor width over the
            // same tangent, so 18 for a width of 36. Both are 0 when the HFOV is not positive.
            float tangent = (float)Math.Tan(0.5f * cameraHFOV * 0.017453292f);
            float cameraVFOV = (cameraHFOV > 0f && sensorPixelWidth > 0) ? (float)(2d * Math.Atan(tangent * sensorPixelHeight / sensorPixelWidth) * 57.29578f) : 0f;
            float cameraFocalLength = (cameraHFOV > 0f) ? 0.5f * sensorMatrixWidth / tangent : 0f;

            // Both aspect ratios give 0 instead of dividing by a zero height, and the frame index
            // is the value before this pulse's increment.
            return new object[]
            {
                clientCameraIdArray[client],
                lensDistortion.K1, lensDistortion.K2, lensDistortion.K3, lensDistortion.P1, lensDistortion.P2,
                lensDistortion.Cx, lensDistortion.Cy, lensDistortion.Fx, lensDistortion.Fy,
                cameraPosition.X, cameraPosition.Y, cameraPosition.Z,
                cameraAngles.X, cameraAngles.Y, cameraAngles.Z,
                cameraHFOV, cameraVFOV, cameraFocalLength, focusDistance,
                sensorPixelWidth, sensorPixelHeight, (sensorPixelHeight > 0) ? (float)sensorPixelWidth / sensorPixelHeight : 0f,
                sensorMatrixWidth, sensorMatrixHeight, (sensorMatrixHeight > 0f) ? sensorMatrixWidth / sensorMatrixHeight : 0f,
                cameraISO, cameraAperture, cameraShutterSpeed, cameraDiaphragmBladeCount,
                imageCropFactor, clientImageExpandFactorArray[client],
                environmentPosition.X, environmentPosition.Y, environmentPosition.Z,
                environmentAngles.X, environmentAngles.Y, environmentAngles.Z,
                zoom, focus, frameTimecode, dataStreamFrameIndex
            };
        }

        /// <summary>
        /// The client's axes and scale, as DataThreadDelegate_Update applies the tracking ones.
        /// Returns the mapped Euler angles.
        /// </summary>
        private Vector3 dataStreamObjectArray_GetAxes(int client, Vector3 position, Quaternion rotation, out Vector3 clientPosition, out Quaternion clientRotation)
        {
            // Angles are read from the incoming rotation first. Each output axis then takes one
            // source axis chosen by its mode and multiplies it by that axis' scale, the same way
            // for position and for angles.
            Vector3 angles = QuaternionUtilities.EulerAngles(rotation);
            clientPosition = new Vector3(cbDataTransformAxesPosition_GetAxisValue(position, clientAxesPositionXModeArray[client]) * clientScalePositionXArray[client],
                                         cbDataTransformAxesPosition_GetAxisValue(position, clientAxesPositionYModeArray[client]) * clientScalePositionYArray[client],
                                         cbDataTransformAxesPosition_GetAxisValue(position, clientAxesPositionZModeArray[client]) * clientScalePositionZArray[client]);
            angles = new Vector3(cbDataTransformAxesRotation_GetAxisValue(angles, clientAxesRotationXModeArray[client]) * clientScaleRotationXArray[client],
                                 cbDataTransformAxesRotation_GetAxisValue(angles, clientAxesRotationYModeArray[client]) * clientScaleRotationYArray[client],
                                 cbDataTransformAxesRotation_GetAxisValue(angles, clientAxesRotationZModeArray[client]) * clientScaleRotationZArray[client]);
            // The rotation is rebuilt from the remapped angles, so it and the returned angles
            // describe the same mapped orientation.
            clientRotation = QuaternionUtilities.Euler(angles);
            return angles;
        }

        #endregion
    }
}
