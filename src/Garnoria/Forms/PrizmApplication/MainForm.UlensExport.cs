/*
 * Builds a lens-file JSON string from the form's camera calibration, and handles three buttons
 * that add tracking points to that calibration. The serializer samples the calibration curves on a
 * grid of 1001 zoom by 3 focus positions. For each sample it layers the reposition, alignment,
 * adjustment and settings-offset corrections onto the pose and distortion, rescales for image crop
 * and field of view, and writes a text row into four parameter tables; a 101-row focus table and
 * an empty iris table follow. The button handlers parse, round and echo text-box values, add the
 * resulting points to TrackingPosition under targetPointListLockObject, then refresh the point
 * grid and the controls built from it and log to the calibration console.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Garnoria.Data;
using Garnoria.Net.JSON;
using Garnoria.Utilities;
using CmxUtilities = Garnoria.Utilities;
using Vector3 = System.Numerics.Vector3;
using Quaternion = System.Numerics.Quaternion;

namespace Garnoria
{
	namespace Forms
	{
		namespace PrizmApplication
		{
			public partial class MainForm : Form
			{
				#region Custom Methods
				#region Data

				/// <summary>
				/// Returns the whole lens file as one JSON string and does not modify the
				/// calibration data. It reads cameraCalibration, the sensor size fields,
				/// imageCropFactor and the settings offset pose from the form, so those must be set
				/// before it is called. Calibration curves with no entries are replaced by neutral
				/// values: zero position, identity rotation, zero HFOV and Distortion.Empty. NaN
				/// results are reset the same way, so every row is still written.
				/// </summary>
				private string cameraCalibrationSerializeUlens()
                { 
                    // Each SetValue call takes the value first and then the path of keys under the
                    // root object. For example, ("OpenCV", "metadata",
                    // "nodalOffsetCoordinateSystem") nests the value two levels deep.
                    JSONMessage messageJson = new JSONMessage();
                    messageJson.SetValue("LensFile", "metadata", "type");
                    messageJson.SetValue("0.0.0", "metadata", "version");
                    messageJson.SetValue("None", "metadata", "lensInfo", "serialNumber");
                    messageJson.SetValue("None", "metadata", "lensInfo", "modelName");
                    messageJson.SetValue("Spherical", "metadata", "lensInfo", "distortionModel");
                    messageJson.SetValue("", "metadata", "name");
                    messageJson.SetValue("OpenCV", "metadata", "nodalOffsetCoordinateSystem");
                    messageJson.SetValue("Normalized", "metadata", "fxFyUnits");
                    messageJson.SetValue("Normalized", "metadata", "cxCyUnits");
                    messageJson.SetValue(new JSONMessage[] { }, "metadata", "userMetadata");

                    // The sensor matrix size is multiplied by 1000 before it is written with the
                    // "Millimeters" unit. A stored width of 0.036 therefore becomes 36.
                    messageJson.SetValue(sensorMatrixWidth * 1000f, "sensorDimensions", "width");
                    messageJson.SetValue(sensorMatrixHeight * 1000f, "sensorDimensions", "height");
                    messageJson.SetValue("Millimeters", "sensorDimensions", "units");
                    // The image dimensions are written in pixels, unscaled.
                    messageJson.SetValue(sensorPixelWidth, "imageDimensions", "width");
                    messageJson.SetValue(sensorPixelHeight, "imageDimensions", "height");

                    // These are interval counts, not sample counts. Zoom is sampled at 1001 points
                    // spaced 0.001 apart, and focus at 3 points.
                    int countDataZoomEncoder = 1000;
                    int countDataFocusEncoder = 2;
                    // Each table has one row per zoom and focus sample: (1000 + 1) * (2 + 1) =
                    // 3003 rows. Row index is zoom index * 3 + focus index, so a row comes at
                    // least once for every focus step of one zoom step before the next zoom step
                    // begins.
                    string[] dataFocalLength = new string[(countDataZoomEncoder + 1) * (countDataFocusEncoder + 1)];
                    string[] dataDistortion = new string[(countDataZoomEncoder + 1) * (countDataFocusEncoder + 1)];
                    string[] dataNodalOffset = new string[(countDataZoomEncoder + 1) * (countDataFocusEncoder + 1)];
                    string[] dataImageCenter = new string[(countDataZoomEncoder + 1) * (countDataFocusEncoder + 1)];
                    // The zoom loop includes its upper bound, so the last zoom sample is exactly
                    // 1.
                    for (int indexDataZoomEncoder = 0; indexDataZoomEncoder <= countDataZoomEncoder; indexDataZoomEncoder++)
                    {
                        // Math.Max keeps the divisor at least 1, so a count of zero would give a
                        // single sample at 0 instead of dividing by zero. Index 250 gives 250 /
                        // 1000 = 0.25.
                        float normalizedDataZoomEncoder = (float)indexDataZoomEncoder / Math.Max(countDataZoomEncoder, 1);
                        for (int indexDataFocusEncoder = 0; indexDataFocusEncoder <= countDataFocusEncoder; indexDataFocusEncoder++)
                        {
                            // With 2 intervals, focus is sampled at 0, 0.5 and 1.
                            float normalizedDataFocusEncoder = (float)indexDataFocusEncoder / Math.Max(countDataFocusEncoder, 1);

                            // The base pose and HFOV are sampled from the calibrated curves at
                            // this zoom and focus position.
                            Vector3 cameraPosition;
                            Quaternion cameraRotation;
                            float cameraHFOV;
                            // Only the position list is checked. When it has entries, the rotation
                            // and HFOV curves are interpolated as well.
                            if (cameraCalibration.CalibrationData.CameraPosition.DataList.Count > 0)
                            {
                                cameraPosition = cameraCalibration.CalibrationData.CameraPosition.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                                cameraRotation = cameraCalibration.CalibrationData.CameraRotation.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                                cameraHFOV = cameraCalibration.CalibrationData.CameraHFOV.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                            }
                            else
                            {
                                cameraPosition = Vector3.Zero;
                                cameraRotation = Quaternion.Identity;
                                cameraHFOV = 0f;
                            }

                            // These values are assigned only when a reposition entry exists. They
                            // exist only to move the sampled pose into the reposition frame.
                            Vector3 cameraRepositionPosition;
                            Quaternion cameraRepositionRotation;
                            float cameraRepositionHFOV;
                            if (cameraCalibration.CalibrationData.CameraRepositionPosition.DataList.Count > 0)
                            {
                                // The first reposition entry stores, in X and Y, the zoom and
                                // focus encoder values at which the reposition pose was captured.
                                // The calibrated curves are sampled at that same point so that the
                                // difference can be measured.
                                float normalizedCameraRepositionDataZoomEncoder = (float)cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].X;
                                float normalizedCameraRepositionDataFocusEncoder = (float)cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].Y;
                                // This is the calibrated pose at the capture point. Subtracting it
                                // isolates how far the current sample lies from that point.
                                Vector3 cameraRepositionDataPosition = cameraCalibration.CalibrationData.CameraPosition.Interpolate(normalizedCameraRepositionDataZoomEncoder, normalizedCameraRepositionDataFocusEncoder);
                                Quaternion cameraRepositionDataRotation = cameraCalibration.CalibrationData.CameraRotation.Interpolate(normalizedCameraRepositionDataZoomEncoder, normalizedCameraRepositionDataFocusEncoder);
                                float cameraRepositionDataHFOV = cameraCalibration.CalibrationData.CameraHFOV.Interpolate(normalizedCameraRepositionDataZoomEncoder, normalizedCameraRepositionDataFocusEncoder);
                                cameraRepositionPosition = cameraCalibration.CalibrationData.CameraRepositionPosition.DataList[0].Value;
                                cameraRepositionRotation = cameraCalibration.CalibrationData.CameraRepositionRotation.DataList[0].Value;
                                cameraRepositionHFOV = cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList[0].Value;
                                // The relative rotation from the capture-point rotation to the
                                // sampled rotation. It is applied after the reposition rotation,
                                // so a sample taken at the capture point itself ends up with
                                // exactly the reposition rotation.
                                Quaternion deltaCameraRotation = Quaternion.Inverse(cameraRepositionDataRotation) * cameraRotation;
                                // The positional offset from the capture point is re-oriented by
                                // the same frame change, reposition rotation times inverse capture
                                // rotation, and then added to the reposition position. At the
                                // capture point the delta is zero, so the result is the reposition
                                // position.
                                Vector3 deltaCameraPosition = cameraPosition - cameraRepositionDataPosition;
                                cameraRotation = cameraRepositionRotation * deltaCameraRotation;
                                cameraPosition = QuaternionUtilities.Rotate(deltaCameraPosition, cameraRepositionRotation * Quaternion.Inverse(cameraRepositionDataRotation)) + cameraRepositionPosition;
                                // The HFOV correction runs only when all three angles are
                                // positive. Otherwise the sampled HFOV is kept unchanged.
                                if (cameraHFOV > 0f && cameraRepositionDataHFOV > 0f && cameraRepositionHFOV > 0f)
                                {
                                    // The degree HFOV is halved and converted to radians. Its
                                    // inverse tangent is proportional to focal length, so the
                                    // correction is applied additively in focal-length space
                                    // rather than in angle space.
                                    double cameraFieldOfViewTangent = 1d / Math.Tan(0.5f * cameraHFOV * 0.017453292f);
                                    double cameraRepositionDataFieldOfViewTangent = 1d / Math.Tan(0.5f * cameraRepositionDataHFOV * 0.017453292f);
                                    double cameraRepositionFieldOfViewTangent = 1d / Math.Tan(0.5f * cameraRepositionHFOV * 0.017453292f);
                                    // Worked example: sample 90°, capture-point 90° and reposition
                                    // 60° give 1 + 1.732 − 1 = 1.732. Then 2·atan(1/1.732) gives
                                    // 60°, so at the capture point the reposition HFOV is
                                    // reproduced.
                                    double deltaCameraFieldOfViewTangent = cameraFieldOfViewTangent + cameraRepositionFieldOfViewTangent - cameraRepositionDataFieldOfViewTangent;
                                    // A zero sum would divide by zero, so the HFOV becomes 0
                                    // instead. The result is converted back to degrees.
                                    cameraHFOV = (deltaCameraFieldOfViewTangent == 0d) ? 0f : (float)(2d * Math.Atan(1d / deltaCameraFieldOfViewTangent) * 57.29578f);
                                }
                            }

                            // The alignment layer is sampled on the same zoom and focus grid. An
                            // empty list gives a neutral layer, which leaves the pose unchanged
                            // when it is applied below.
                            Vector3 cameraAlignmentPosition;
                            Quaternion cameraAlignmentRotation;
                            float cameraAlignmentHFOV;
                            if (cameraCalibration.CalibrationData.CameraAlignmentPosition.DataList.Count > 0)
                            {
                                cameraAlignmentPosition = cameraCalibration.CalibrationData.CameraAlignmentPosition.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                                cameraAlignmentRotation = cameraCalibration.CalibrationData.CameraAlignmentRotation.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                                cameraAlignmentHFOV = cameraCalibration.CalibrationData.CameraAlignmentHFOV.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                            }
                            else
                            {
                                cameraAlignmentPosition = Vector3.Zero;
                                cameraAlignmentRotation = Quaternion.Identity;
                                cameraAlignmentHFOV = 0f;
                            }

                            // The adjustment layer follows the same pattern as alignment and is
                            // applied after it.
                            Vector3 cameraAdjustmentPosition;
                            Quaternion cameraAdjustmentRotation;
                            float cameraAdjustmentHFOV;
                            if (cameraCalibration.CalibrationData.CameraAdjustmentPosition.DataList.Count > 0)
                            {
                                cameraAdjustmentPosition = cameraCalibration.CalibrationData.CameraAdjustmentPosition.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                                cameraAdjustmentRotation = cameraCalibration.CalibrationData.CameraAdjustmentRotation.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                                cameraAdjustmentHFOV = cameraCalibration.CalibrationData.CameraAdjustmentHFOV.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                            }
                            else
                            {
                                cameraAdjustmentPosition = Vector3.Zero;
                                cameraAdjustmentRotation = Quaternion.Identity;
                                cameraAdjustmentHFOV = 0f;
                            }

                            // These three distortion sets (base, alignment, adjustment) are each
                            // interpolated at the same grid point. An empty list yields
                            // Distortion.Empty.
                            Distortion lensCalibration;
                            if (cameraCalibration.CalibrationData.LensDistortion.DataList.Count > 0)
                            {
                                lensCalibration = cameraCalibration.CalibrationData.LensDistortion.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                            }
                            else
                            {
                                lensCalibration = Distortion.Empty;
                            }

                            Distortion lensAlignmentCalibration;
                            if (cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Count > 0)
                            {
                                lensAlignmentCalibration = cameraCalibration.CalibrationData.LensAlignmentDistortion.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                            }
                            else
                            {
                                lensAlignmentCalibration = Distortion.Empty;
                            }

                            Distortion lensAdjustmentCalibration;
                            if (cameraCalibration.CalibrationData.LensAdjustmentDistortion.DataList.Count > 0)
                            {
                                lensAdjustmentCalibration = cameraCalibration.CalibrationData.LensAdjustmentDistortion.Interpolate(normalizedDataZoomEncoder, normalizedDataFocusEncoder);
                            }
                            else
                            {
                                lensAdjustmentCalibration = Distortion.Empty;
                            }

                            // Alignment is appended before adjustment, matching the order in which
                            // the pose layers are applied below.
                            lensCalibration = lensCalibration.Append(lensAlignmentCalibration);
                            lensCalibration = lensCalibration.Append(lensAdjustmentCalibration);

                            // Each layer's offset is rotated by the rotation accumulated so far,
                            // and only then is that layer's rotation multiplied in. This makes
                            // every layer local to the frame left by the previous one, so
                            // reordering these lines changes the result. The HFOV offsets are
                            // plain additions in degrees.
                            Vector3 position = cameraPosition;
                            Quaternion rotation = cameraRotation;
                            position += QuaternionUtilities.Rotate(cameraAlignmentPosition, rotation);
                            rotation *= cameraAlignmentRotation;
                            cameraHFOV += cameraAlignmentHFOV;
                            position += QuaternionUtilities.Rotate(cameraAdjustmentPosition, rotation);
                            rotation *= cameraAdjustmentRotation;
                            cameraHFOV += cameraAdjustmentHFOV;
                            // The form's settings offset is applied last and has no HFOV term.
                            position += QuaternionUtilities.Rotate(cameraSettingsOffsetPosition, rotation);
                            rotation *= cameraSettingsOffsetRotation;

                            // The crop rescale is skipped when the factor is exactly 1. In that
                            // case the distortion and HFOV pass through unchanged.
                            if (imageCropFactor != 1f)
                            {
                                // The radial terms are divided by the crop factor raised to 2, 4
                                // and 6, and the tangential terms by the factor itself. With a
                                // factor of 2, K1 is divided by 4, K2 by 16, K3 by 64, and P1 and
                                // P2 by 2.
                                float cropSquareSize = imageCropFactor * imageCropFactor;
                                float k1 = lensCalibration.K1 / cropSquareSize;
                                float k2 = lensCalibration.K2 / (cropSquareSize * cropSquareSize);
                                float k3 = lensCalibration.K3 / (cropSquareSize * cropSquareSize * cropSquareSize);
                                float p1 = lensCalibration.P1 / imageCropFactor;
                                float p2 = lensCalibration.P2 / imageCropFactor;
                                // The principal point's offset from the image centre 0.5 is
                                // stretched by the crop factor. With a factor of 2, Cx 0.6 becomes
                                // 0.5 + 0.1·2 = 0.7.
                                float cx = 0.5f + (lensCalibration.Cx - 0.5f) * imageCropFactor;
                                float cy = 0.5f + (lensCalibration.Cy - 0.5f) * imageCropFactor;
                                float fx = lensCalibration.Fx;
                                float fy = lensCalibration.Fy;
                                lensCalibration.K1 = k1;
                                lensCalibration.K2 = k2;
                                lensCalibration.K3 = k3;
                                lensCalibration.P1 = p1;
                                lensCalibration.P2 = p2;
                                lensCalibration.Cx = cx;
                                lensCalibration.Cy = cy;
                                lensCalibration.Fx = fx;
                                lensCalibration.Fy = fy;
                                // The half-angle tangent is divided by the crop factor. With a
                                // factor of 2, 90° gives tan 45° = 1, then atan(0.5) = 26.57°, so
                                // the new HFOV is 53.13°.
                                cameraHFOV = (float)(2d * Math.Atan(Math.Tan(0.5f * cameraHFOV * 0.017453292f) / imageCropFactor) * 57.29578f);
                            }

                            // The scale is the focal length in image-width units, 0.5 /
                            // tan(HFOV/2). A 90° HFOV gives 0.5. A non-positive HFOV gives 0,
                            // which later zeroes Fx, Fy and all distortion terms.
                            float fovoerScale;
                            if (cameraHFOV > 0f)
                            {
                                fovoerScale = (float)(0.5f / Math.Tan(0.5f * cameraHFOV * 0.017453292f));
                            }
                            else
                            {
                                fovoerScale = 0f;
                            }
                            // Any component that became NaN during the layering is reset to its
                            // neutral value, so no NaN reaches the output rows.
                            if (Vector3Utilities.IsNaN(position))
                            {
                                position = Vector3.Zero;
                            }
                            if (QuaternionUtilities.IsNaN(rotation))
                            {
                                rotation = Quaternion.Identity;
                            }
                            if (CmxUtilities.SingleUtilities.IsNaN(cameraHFOV))
                            {
                                cameraHFOV = 0f;
                            }
                            if (lensCalibration.IsNaN())
                            {
                                lensCalibration = Distortion.Empty;
                            }
                            if (CmxUtilities.SingleUtilities.IsNaN(fovoerScale))
                            {
                                fovoerScale = 0f;
                            }
                            // The position is multiplied by 100 and its Y axis is flipped for the
                            // output coordinate system. The NaN check is repeated after the
                            // scaling.
                            position = new Vector3(
                                position.X * 100f,
                                -position.Y * 100f,
                                position.Z * 100f);
                            if (Vector3Utilities.IsNaN(position))
                            {
                                position = Vector3.Zero;
                            }
                            // The rotation is round-tripped through Euler angles so its X and Z
                            // angles can be negated to match the Y flip. A NaN at either step
                            // falls back to zero angles or the identity rotation.
                            Vector3 angles = QuaternionUtilities.EulerAngles(rotation);
                            if (Vector3Utilities.IsNaN(angles))
                            {
                                angles = Vector3.Zero;
                            }
                            angles = new Vector3(
                                -angles.X,
                                angles.Y,
                                -angles.Z);
                            rotation = QuaternionUtilities.Euler(angles);
                            if (QuaternionUtilities.IsNaN(rotation))
                            {
                                rotation = Quaternion.Identity;
                            }

                            // Distortion terms are multiplied by the scale to the same powers used
                            // for the crop. With a scale of 0.5, K1 is multiplied by 0.25, K2 by
                            // 0.0625, K3 by 0.015625, and P1 and P2 by 0.5.
                            lensCalibration.K1 = (float)(lensCalibration.K1 * Math.Pow(fovoerScale, 2));
                            lensCalibration.K2 = (float)(lensCalibration.K2 * Math.Pow(fovoerScale, 4));
                            lensCalibration.K3 = (float)(lensCalibration.K3 * Math.Pow(fovoerScale, 6));
                            lensCalibration.P1 = (float)(lensCalibration.P1 * Math.Pow(fovoerScale, 1));
                            lensCalibration.P2 = (float)(lensCalibration.P2 * Math.Pow(fovoerScale, 1));
                            // Cx and Cy are multiplied by 1, so the principal point is written as
                            // already computed.
                            lensCalibration.Cx *= 1f;
                            lensCalibration.Cy *= 1f;
                            // Fx and Fy are multiplied by the field-of-view scale. With a scale of
                            // 0.5, an Fx of 1 becomes 0.5.
                            lensCalibration.Fx *= fovoerScale;
                            lensCalibration.Fy *= fovoerScale;

                            // Each row lists the focus value first and the zoom value second,
                            // matching the table headers, then the table's values. The rotation is
                            // written as X, Y, Z, W followed by the translation.
                            dataFocalLength[indexDataZoomEncoder * (countDataFocusEncoder + 1) + indexDataFocusEncoder] = $"{normalizedDataFocusEncoder}, {normalizedDataZoomEncoder}, {lensCalibration.Fx}, {lensCalibration.Fy}";
                            dataDistortion[indexDataZoomEncoder * (countDataFocusEncoder + 1) + indexDataFocusEncoder] = $"{normalizedDataFocusEncoder}, {normalizedDataZoomEncoder}, {lensCalibration.K1}, {lensCalibration.K2}, {lensCalibration.K3}, {lensCalibration.P1}, {lensCalibration.P2}";
                            dataNodalOffset[indexDataZoomEncoder * (countDataFocusEncoder + 1) + indexDataFocusEncoder] = $"{normalizedDataFocusEncoder}, {normalizedDataZoomEncoder}, {rotation.X}, {rotation.Y}, {rotation.Z}, {rotation.W}, {position.X}, {position.Y}, {position.Z}";
                            dataImageCenter[indexDataZoomEncoder * (countDataFocusEncoder + 1) + indexDataFocusEncoder] = $"{normalizedDataFocusEncoder}, {normalizedDataZoomEncoder}, {lensCalibration.Cx}, {lensCalibration.Cy}";
                        }
                    }

                    // The focus table has 101 rows, one per 0.01 step of the normalized focus from
                    // 0 to 1 inclusive.
                    int countDataFocus = 100;
                    string[] dataFocus = new string[countDataFocus + 1];
                    for (int indexDataFocus = 0; indexDataFocus <= countDataFocus; indexDataFocus++)
                    {
                        float normalizedDataFocus = (float)indexDataFocus / Math.Max(countDataFocus, 1);
                        float cameraFocusDistance;
                        if (cameraCalibration.CalibrationData.FocusDistance.DataList.Count > 0)
                        {
                            // The focus curves are always sampled with the first argument fixed at
                            // 1 and the focus fraction as the second, so a single curve slice is
                            // exported.
                            cameraFocusDistance = cameraCalibration.CalibrationData.FocusDistance.Interpolate(1f, normalizedDataFocus);
                        }
                        else
                        {
                            cameraFocusDistance = 0f;
                        }
                        float cameraFocusAdjustmentDistance;
                        if (cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Count > 0)
                        {
                            cameraFocusAdjustmentDistance = cameraCalibration.CalibrationData.FocusAdjustmentDistance.Interpolate(1f, normalizedDataFocus);
                        }
                        else
                        {
                            cameraFocusAdjustmentDistance = 0f;
                        }
                        // The base and adjustment distances are added. A NaN sum becomes 0, and
                        // the result is multiplied by 100 to fill the FocusCM column.
                        float distance = cameraFocusDistance + cameraFocusAdjustmentDistance;
                        if (CmxUtilities.SingleUtilities.IsNaN(distance))
                        {
                            distance = 0f;
                        }
                        distance *= 100f;
                        dataFocus[indexDataFocus] = $"{normalizedDataFocus}, {distance}";
                    }

                    // Every table object holds a name, a comma-separated header and a data string
                    // whose rows follow that header's column order.
                    JSONMessage cameraParameterTableFocalLength = new JSONMessage();
                    JSONMessage cameraParameterTableDistortion = new JSONMessage();
                    JSONMessage cameraParameterTableNodalOffset = new JSONMessage();
                    JSONMessage cameraParameterTableImageCenter = new JSONMessage();
                    JSONMessage encoderTableFocus = new JSONMessage();
                    JSONMessage encoderTableIris = new JSONMessage();
                    cameraParameterTableFocalLength.SetValue("FocalLengthTable", "parameterName");
                    cameraParameterTableFocalLength.SetValue("FocusEncoder, ZoomEncoder, Fx, Fy", "header");
                    // The rows are joined with semicolons into one string, so the table is stored
                    // as a single JSON string value and not as an array.
                    cameraParameterTableFocalLength.SetValue(string.Join(";", dataFocalLength), "data");
                    cameraParameterTableDistortion.SetValue("DistortionTable", "parameterName");
                    cameraParameterTableDistortion.SetValue("FocusEncoder, ZoomEncoder, K1, K2, K3, P1, P2", "header");
                    cameraParameterTableDistortion.SetValue(string.Join(";", dataDistortion), "data");
                    cameraParameterTableNodalOffset.SetValue("NodalOffsetTable", "parameterName");
                    cameraParameterTableNodalOffset.SetValue("FocusEncoder, ZoomEncoder, Qx, Qy, Qz, Qw, Tx, Ty, Tz", "header");
                    cameraParameterTableNodalOffset.SetValue(string.Join(";", dataNodalOffset), "data");
                    cameraParameterTableImageCenter.SetValue("ImageCenterTable", "parameterName");
                    cameraParameterTableImageCenter.SetValue("FocusEncoder, ZoomEncoder, Cx, Cy", "header");
                    cameraParameterTableImageCenter.SetValue(string.Join(";", dataImageCenter), "data");
                    encoderTableFocus.SetValue("Focus", "parameterName");
                    encoderTableFocus.SetValue("FocusEncoder, FocusCM", "header");
                    encoderTableFocus.SetValue(string.Join(";", dataFocus), "data");
                    encoderTableIris.SetValue("Iris", "parameterName");
                    encoderTableIris.SetValue("IrisEncoder, IrisFstop", "header");
                    // The iris table is written with a header but an empty data string.
                    encoderTableIris.SetValue(string.Empty, "data");
                    // The four camera parameter tables and the two encoder tables are stored as
                    // two arrays on the root object.
                    messageJson.SetValue(new JSONMessage[] { cameraParameterTableFocalLength, cameraParameterTableDistortion, cameraParameterTableNodalOffset, cameraParameterTableImageCenter }, "cameraParameterTables");
                    messageJson.SetValue(new JSONMessage[] { encoderTableFocus, encoderTableIris }, "encoderTables");
                    // The serialized JSON of the whole root object is returned to the caller.
                    return messageJson.ToString();
                }

                #endregion
                #region Events

                /// <summary>
                /// Adds one tracking point typed into the target position boxes. Any exception is
                /// caught and written to the calibration console, so a failure never leaves the
                /// handler.
                /// </summary>
                private void btnTargetPointsTargetUpdate_Click(object sender, EventArgs e)
                {
                    try
                    {
                        // Text that fails to parse counts as 0 rather than aborting, so partially
                        // filled boxes still add a point.
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetPositionX.Text, out float localPositionX))
                        {
                            localPositionX = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetPositionY.Text, out float localPositionY))
                        {
                            localPositionY = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetPositionZ.Text, out float localPositionZ))
                        {
                            localPositionZ = 0f;
                        }

                        // Values are rounded to 6 and written back to the boxes, so the text shows
                        // exactly the value that gets stored.
                        localPositionX = CmxUtilities.SingleUtilities.Round(localPositionX, 6);
                        localPositionY = CmxUtilities.SingleUtilities.Round(localPositionY, 6);
                        localPositionZ = CmxUtilities.SingleUtilities.Round(localPositionZ, 6);

                        txtTargetPointsTargetPositionX.Text = CmxUtilities.SingleUtilities.ToFloatString(localPositionX);
                        txtTargetPointsTargetPositionY.Text = CmxUtilities.SingleUtilities.ToFloatString(localPositionY);
                        txtTargetPointsTargetPositionZ.Text = CmxUtilities.SingleUtilities.ToFloatString(localPositionZ);

                        Vector3 localPosition = new Vector3(localPositionX, localPositionY, localPositionZ);

                        // The list is changed only while holding targetPointListLockObject.
                        lock (targetPointListLockObject)
                        {
                            cameraCalibration.CalibrationData.TrackingPosition.Add(localPosition);
                        }

                        // After the add, the grid is rebuilt from the whole TrackingPosition list,
                        // one row per point with each coordinate at four decimals.
                        dgvTargetPointsData_SetTargetConnectedPointList();
                        DataGridViewUtilities.Refresh(
                            dgvTargetPointsData,
                            cameraCalibration.CalibrationData.TrackingPosition.Select(
                                t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)
                                ).ToArray()
                                );

                        // Update
                        cbTrackingToolLayoutPoint_Refresh();
                        // These refresh calls run after the point is stored, so any of them that
                        // reads TrackingPosition sees the new entry.
                        cbCameraPositionLayoutNearestPoint_Refresh();
                        cbCameraPositionLayoutDistantPoint_Refresh();
                        cbInitialPositionLayoutNearestPoint_Refresh();
                        cbInitialPositionLayoutDistantPoint_Refresh();
                        cbEnvironmentPositionLayoutZeroPoint_Refresh();
                        cbEnvironmentPositionLayoutForwardPoint_Refresh();
                        cbEnvironmentPositionLayoutRightPoint_Refresh();
                        cbFocusPositionLayoutPoint_Refresh();
                        btnTargetPointsTab_Refresh();


                        // Log
                        txtCalibrationConsole_AppendText($"Tracking point: {localPosition.X:F4}    {localPosition.Y:F4}    {localPosition.Z:F4}");
                    }
                    catch (Exception ex)
                    {
                        // The exception is reported to the console and not rethrown, so a point
                        // may already have been added when a later refresh step fails.
                        txtCalibrationConsole_AppendExceptionMessage(ex);
                    }
                }

                /// <summary>
                /// Works like the target handler, except the typed position is passed through
                /// dgvSpacePointsData_GetTargetPositionValue. Its result, not the typed value, is
                /// stored and logged.
                /// </summary>
                private void btnTargetPointsSpaceUpdate_Click(object sender, EventArgs e)
                {
                    try
                    {
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsSpacePositionX.Text, out float localPositionX))
                        {
                            localPositionX = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsSpacePositionY.Text, out float localPositionY))
                        {
                            localPositionY = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsSpacePositionZ.Text, out float localPositionZ))
                        {
                            localPositionZ = 0f;
                        }

                        localPositionX = CmxUtilities.SingleUtilities.Round(localPositionX, 6);
                        localPositionY = CmxUtilities.SingleUtilities.Round(localPositionY, 6);
                        localPositionZ = CmxUtilities.SingleUtilities.Round(localPositionZ, 6);

                        txtTargetPointsSpacePositionX.Text = CmxUtilities.SingleUtilities.ToFloatString(localPositionX);
                        txtTargetPointsSpacePositionY.Text = CmxUtilities.SingleUtilities.ToFloatString(localPositionY);
                        txtTargetPointsSpacePositionZ.Text = CmxUtilities.SingleUtilities.ToFloatString(localPositionZ);

                        // The rounded text values are converted here, and the returned vector is
                        // what gets stored and logged.
                        Vector3 localPositionValue = dgvSpacePointsData_GetTargetPositionValue(new Vector3(localPositionX, localPositionY, localPositionZ));

                        lock (targetPointListLockObject)
                        {
                            cameraCalibration.CalibrationData.TrackingPosition.Add(localPositionValue);
                        }

                        dgvTargetPointsData_SetTargetConnectedPointList();
                        DataGridViewUtilities.Refresh(
                            dgvTargetPointsData,
                            cameraCalibration.CalibrationData.TrackingPosition.Select(
                                t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)
                                ).ToArray()
                                );

                        // Update
                        cbTrackingToolLayoutPoint_Refresh();
                        cbCameraPositionLayoutNearestPoint_Refresh();
                        cbCameraPositionLayoutDistantPoint_Refresh();
                        cbInitialPositionLayoutNearestPoint_Refresh();
                        cbInitialPositionLayoutDistantPoint_Refresh();
                        cbEnvironmentPositionLayoutZeroPoint_Refresh();
                        cbEnvironmentPositionLayoutForwardPoint_Refresh();
                        cbEnvironmentPositionLayoutRightPoint_Refresh();
                        cbFocusPositionLayoutPoint_Refresh();
                        btnTargetPointsTab_Refresh();

                        // Log
                        txtCalibrationConsole_AppendText($"Tracking point: {localPositionValue.X:F4}    {localPositionValue.Y:F4}    {localPositionValue.Z:F4}");
                    }
                    catch (Exception ex)
                    {
                        txtCalibrationConsole_AppendExceptionMessage(ex);
                    }
                }

                /// <summary>
                /// Adds a grid of tracking points between a start and an end position, with a count
                /// per axis. Text that fails to parse counts as 0.
                /// </summary>
                private void btnTargetPointsTargetArrayPositionUpdate_Click(object sender, EventArgs e)
                {
                    try
                    {
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetStartPositionX.Text, out float localStartPositionX))
                        {
                            localStartPositionX = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetStartPositionY.Text, out float localStartPositionY))
                        {
                            localStartPositionY = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetStartPositionZ.Text, out float localStartPositionZ))
                        {
                            localStartPositionZ = 0f;
                        }

                        localStartPositionX = CmxUtilities.SingleUtilities.Round(localStartPositionX, 6);
                        localStartPositionY = CmxUtilities.SingleUtilities.Round(localStartPositionY, 6);
                        localStartPositionZ = CmxUtilities.SingleUtilities.Round(localStartPositionZ, 6);

                        txtTargetPointsTargetStartPositionX.Text = CmxUtilities.SingleUtilities.ToFloatString(localStartPositionX);
                        txtTargetPointsTargetStartPositionY.Text = CmxUtilities.SingleUtilities.ToFloatString(localStartPositionY);
                        txtTargetPointsTargetStartPositionZ.Text = CmxUtilities.SingleUtilities.ToFloatString(localStartPositionZ);

                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetEndPositionX.Text, out float localEndPositionX))
                        {
                            localEndPositionX = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetEndPositionY.Text, out float localEndPositionY))
                        {
                            localEndPositionY = 0f;
                        }
                        if (!CmxUtilities.StringUtilities.TryParseFloat(txtTargetPointsTargetEndPositionZ.Text, out float localEndPositionZ))
                        {
                            localEndPositionZ = 0f;
                        }

                        localEndPositionX = CmxUtilities.SingleUtilities.Round(localEndPositionX, 6);
                        localEndPositionY = CmxUtilities.SingleUtilities.Round(localEndPositionY, 6);
                        localEndPositionZ = CmxUtilities.SingleUtilities.Round(localEndPositionZ, 6);

                        txtTargetPointsTargetEndPositionX.Text = CmxUtilities.SingleUtilities.ToFloatString(localEndPositionX);
                        txtTargetPointsTargetEndPositionY.Text = CmxUtilities.SingleUtilities.ToFloatString(localEndPositionY);
                        txtTargetPointsTargetEndPositionZ.Text = CmxUtilities.SingleUtilities.ToFloatString(localEndPositionZ);

                        // Counts are parsed as whole numbers. Text that is not an integer counts
                        // as 0.
                        if (!int.TryParse(txtTargetPointsTargetCountPositionX.Text, out int localCountPositionX))
                        {
                            localCountPositionX = 0;
                        }
                        if (!int.TryParse(txtTargetPointsTargetCountPositionY.Text, out int localCountPositionY))
                        {
                            localCountPositionY = 0;
                        }
                        if (!int.TryParse(txtTargetPointsTargetCountPositionZ.Text, out int localCountPositionZ))
                        {
                            localCountPositionZ = 0;
                        }

                        // Each count is clamped to 0–100 and echoed back. A count of 250 shows as
                        // 100, and −3 shows as 0.
                        localCountPositionX = Math.Min(Math.Max(localCountPositionX, 0), 100);
                        localCountPositionY = Math.Min(Math.Max(localCountPositionY, 0), 100);
                        localCountPositionZ = Math.Min(Math.Max(localCountPositionZ, 0), 100);

                        txtTargetPointsTargetCountPositionX.Text = localCountPositionX.ToString();
                        txtTargetPointsTargetCountPositionY.Text = localCountPositionY.ToString();
                        txtTargetPointsTargetCountPositionZ.Text = localCountPositionZ.ToString();

                        Vector3 localStartPosition = new Vector3(localStartPositionX, localStartPositionY, localStartPositionZ);
                        Vector3 localEndPosition = new Vector3(localEndPositionX, localEndPositionY, localEndPositionZ);
                        // Counts are held as floats so the interpolation below divides in floating
                        // point.
                        Vector3 localCountPosition = new Vector3(localCountPositionX, localCountPositionY, localCountPositionZ);

                        // The counter records how many points this click adds, for the log line.
                        int counter = 0;
                        // Indices run from 1 to count − 1, so only interior points are added and
                        // the start and end are left out. Counts 5, 5 and 1 add 4·4·1 = 16 points.
                        // A count of 0 or 1 still runs once with index 1.
                        for (int localIndexPositionX = 1; localIndexPositionX < Math.Max(localCountPosition.X, 2); localIndexPositionX++)
                        {
                            for (int localIndexPositionY = 1; localIndexPositionY < Math.Max(localCountPosition.Y, 2); localIndexPositionY++)
                            {
                                for (int localIndexPositionZ = 1; localIndexPositionZ < Math.Max(localCountPosition.Z, 2); localIndexPositionZ++)
                                {
                                    // With start 0, end 10 and count 5 on an axis, indices 1–4
                                    // give 2, 4, 6 and 8. With a count of 0 or 1 the divisor
                                    // becomes 1, so index 1 lands on the end value.
                                    Vector3 localPosition = new Vector3(
                                        localStartPosition.X + ((localEndPosition.X - localStartPosition.X) * localIndexPositionX / Math.Max(localCountPosition.X, 1)),
                                        localStartPosition.Y + ((localEndPosition.Y - localStartPosition.Y) * localIndexPositionY / Math.Max(localCountPosition.Y, 1)),
                                        localStartPosition.Z + ((localEndPosition.Z - localStartPosition.Z) * localIndexPositionZ / Math.Max(localCountPosition.Z, 1)));

                                    // The lock is taken once per added point rather than once
                                    // around the whole loop.
                                    lock (targetPointListLockObject)
                                    {
                                        cameraCalibration.CalibrationData.TrackingPosition.Add(localPosition);
                                    }
                                    counter++;
                                }
                            }
                        }

                        // The grid and dependent controls are refreshed once, after all points are
                        // added.
                        dgvTargetPointsData_SetTargetConnectedPointList();
                        DataGridViewUtilities.Refresh(
                            dgvTargetPointsData,
                            cameraCalibration.CalibrationData.TrackingPosition.Select(
                                t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)
                                ).ToArray()
                                );

                        // Update
                        cbTrackingToolLayoutPoint_Refresh();
                        cbCameraPositionLayoutNearestPoint_Refresh();
                        cbCameraPositionLayoutDistantPoint_Refresh();
                        cbInitialPositionLayoutNearestPoint_Refresh();
                        cbInitialPositionLayoutDistantPoint_Refresh();
                        cbEnvironmentPositionLayoutZeroPoint_Refresh();
                        cbEnvironmentPositionLayoutForwardPoint_Refresh();
                        cbEnvironmentPositionLayoutRightPoint_Refresh();
                        cbFocusPositionLayoutPoint_Refresh();
                        btnTargetPointsTab_Refresh();


                        // Log
                        txtCalibrationConsole_AppendText($"Tracking points added count: {counter}");
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and not rethrown, so points added before it are
                        // kept.
                        txtCalibrationConsole_AppendExceptionMessage(ex);
                    }
                }

                #endregion
                #endregion
			}
		}
	}
}
