using Garnoria.Data;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    /// <summary>
    /// Processing of each captured video frame: the centre pixel colour for the colour pick,
    /// the lens alignment marker search, the camera and environment alignments found from their
    /// markers, and the live view.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Video Capture

        /// <summary>
        /// Runs after each captured frame (capture thread) or once when a source drops to black (UI
        /// thread). The tracking points are projected with the pose, HFOV and lens distortion the
        /// stream sends; around each one the search colour is looked for. The pairs are what
        /// btnLensAlignmentCalibrationAdd_Click fits, in 0..1 frame coordinates, (0, 0) for a point
        /// not seen. The space points, placed by the stream's environment, are searched the same
        /// way with the environment alignment's settings. The frame, with the tracking points and
        /// their found markers drawn on it, goes to pbMainForm21.
        /// </summary>
        private void videoInput_FrameCapture()
        {
            isFrameCaptureActive = true;

            try
            {
                Bitmap bitmap;

                lock (videoCaptureBitmapLockObject)
                {
                    if (videoCaptureBitmap == null)
                    {
                        return;
                    }

                    bitmap = new Bitmap(videoCaptureBitmap);
                }

                int w = bitmap.Width;
                int h = bitmap.Height;

                videoCaptureBitmapCenterPixelColor = bitmap.GetPixel(w / 2, h / 2);

                List<Vector3> targetPointList;

                lock (targetPointListLockObject)
                {
                    targetPointList = cameraCalibration.CalibrationData.TrackingPosition.ToList();
                }

                List<Vector3> spacePointList;

                lock (targetPointListLockObject)
                {
                    spacePointList = cameraCalibration.CalibrationData.SpacePosition.ToList();
                }

                // The space points where the stream's environment puts them in tracking space.
                List<Vector3> spaceTrackingPointList = spacePointList.Select(t => dataStreamEnvironmentPosition + QuaternionUtilities.Rotate(t, dataStreamEnvironmentRotation)).ToList();

                List<PointF> streamTargetPointList = targetPointList.Select(t => videoInput_GetStreamPoint(t, w, h)).ToList();
                List<PointF> bitmapPointList = streamTargetPointList.Select(t => PointF.Empty).ToList();
                List<PointF> streamSpacePointList = spaceTrackingPointList.Select(t => videoInput_GetStreamPoint(t, w, h)).ToList();
                List<PointF> bitmapSpacePointList = streamSpacePointList.Select(t => PointF.Empty).ToList();

                // Each search runs only when its alignment could use it, as its Add button
                // requires.
                bool isLensAlignmentSearch = targetPointList.Count >= lensAlignmentSearchPositionMinCount && targetPointList.Count <= lensAlignmentSearchPositionMaxCount
                 && lensAlignmentSearchAreaFrameWidth < 1f && lensAlignmentSearchAreaSquareWidth > 0f && targetPointList.Count > 0;
                bool isEnvironmentAlignmentSearch = spacePointList.Count >= environmentAlignmentSearchPositionMinCount && spacePointList.Count <= environmentAlignmentSearchPositionMaxCount
                 && environmentAlignmentSearchAreaFrameWidth < 1f && environmentAlignmentSearchAreaSquareWidth > 0f && spacePointList.Count > 0;

                if (isLensAlignmentSearch || isEnvironmentAlignmentSearch)
                {
                    BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    int[] pixelArray = new int[w * h];
                    for (int y = 0; y < h; y++)
                    {
                        Marshal.Copy(bitmapData.Scan0 + y * bitmapData.Stride, pixelArray, y * w, w);
                    }
                    bitmap.UnlockBits(bitmapData);

                    for (int i = 0; isLensAlignmentSearch && i < streamTargetPointList.Count; i++)
                    {
                        bitmapPointList[i] = videoInput_SearchColorPoint(pixelArray, w, h, streamTargetPointList[i], lensAlignmentSearchColor, lensAlignmentSpreadColorHue, lensAlignmentSpreadColorSaturation, lensAlignmentSpreadColorValue, lensAlignmentSearchAreaFrameWidth, lensAlignmentSearchAreaSquareWidth);
                    }
                    for (int i = 0; isEnvironmentAlignmentSearch && i < streamSpacePointList.Count; i++)
                    {
                        bitmapSpacePointList[i] = videoInput_SearchColorPoint(pixelArray, w, h, streamSpacePointList[i], environmentAlignmentSearchColor, environmentAlignmentSpreadColorHue, environmentAlignmentSpreadColorSaturation, environmentAlignmentSpreadColorValue, environmentAlignmentSearchAreaFrameWidth, environmentAlignmentSearchAreaSquareWidth);
                    }
                }

                lock (lensAlignmentStreamTargetPointList)
                {
                    lensAlignmentStreamTargetPointList.Clear();
                    lensAlignmentStreamTargetPointList.AddRange(streamTargetPointList);
                    lensAlignmentBitmapPointList.Clear();
                    lensAlignmentBitmapPointList.AddRange(bitmapPointList);
                    lensAlignmentBitmapPointListCount = bitmapPointList.Count(t => t.X > 0f && t.Y > 0f);
                }

                videoInput_SetCameraAlignment(targetPointList, streamTargetPointList, bitmapPointList, w, h);
                videoInput_SetEnvironmentAlignment(spaceTrackingPointList, streamSpacePointList, bitmapSpacePointList, w, h);

                // Live view: the grid lines of the tracking points, each point as a cross, each
                // found marker as a ring, and the centre crosshair.
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    List<List<Vector3>> connectedPointList;

                    lock (targetConnectedPointListLockObject)
                    {
                        connectedPointList = targetConnectedPointList;
                    }

                    foreach (List<Vector3> line in connectedPointList)
                    {
                        PointF[] linePointArray = line.Select(t => videoInput_GetStreamPoint(t, w, h)).ToArray();

                        for (int i = 1; i < linePointArray.Length; i++)
                        {
                            if (!linePointArray[i - 1].IsEmpty && !linePointArray[i].IsEmpty)
                            {
                                graphics.DrawLine(grey300Alpha128Pen1, linePointArray[i - 1].X * w, linePointArray[i - 1].Y * h, linePointArray[i].X * w, linePointArray[i].Y * h);
                            }
                        }
                    }

                    for (int i = 0; i < streamTargetPointList.Count; i++)
                    {
                        if (!streamTargetPointList[i].IsEmpty)
                        {
                            float x = streamTargetPointList[i].X * w;
                            float y = streamTargetPointList[i].Y * h;

                            graphics.DrawLine(red600Pen2, x - videoCaptureCrossSize / 2, y, x + videoCaptureCrossSize / 2, y);
                            graphics.DrawLine(red600Pen2, x, y - videoCaptureCrossSize / 2, x, y + videoCaptureCrossSize / 2);
                        }
                        if (!bitmapPointList[i].IsEmpty)
                        {
                            graphics.DrawEllipse(green600Pen2, bitmapPointList[i].X * w - videoCaptureCrossSize / 2, bitmapPointList[i].Y * h - videoCaptureCrossSize / 2, videoCaptureCrossSize, videoCaptureCrossSize);
                        }
                    }

                    graphics.DrawLine(grey300Pen1, w / 2 - videoCaptureCrossSize, h / 2, w / 2 + videoCaptureCrossSize, h / 2);
                    graphics.DrawLine(grey300Pen1, w / 2, h / 2 - videoCaptureCrossSize, w / 2, h / 2 + videoCaptureCrossSize);
                }

                // Zoom buttons: 1 centre, 2 right, 3 left, 4 up, 5 down show that half-size part.
                Bitmap preview = bitmap;

                if (videoCaptureZoomMode > 0 && videoCaptureZoomMode <= 5)
                {
                    float[] zoomX = new float[] { 0.25f, 0.5f, 0.0f, 0.25f, 0.25f };
                    float[] zoomY = new float[] { 0.25f, 0.25f, 0.25f, 0.0f, 0.5f };

                    preview = bitmap.Clone(new RectangleF(w * zoomX[videoCaptureZoomMode - 1], h * zoomY[videoCaptureZoomMode - 1], w / 2, h / 2), bitmap.PixelFormat);
                    bitmap.Dispose();
                }

                if (pbMainForm21.IsHandleCreated)
                {
                    pbMainForm21.BeginInvoke((MethodInvoker)(() =>
                    {
                        Image image = pbMainForm21.Image;
                        pbMainForm21.Image = preview;
                        if (image != null)
                        {
                            image.Dispose();
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
            finally
            {
                isFrameCaptureActive = false;
            }
        }

        /// <summary>
        /// The whole camera alignment that btnCameraAlignmentCalibrationAdd_Click stores, from the
        /// same pairs of tracking points and found markers (the alignment search settings are
        /// shared): the fit moves the stream camera (position only from four markers on) and
        /// changes its HFOV until it sees the points on the markers, and that correction is
        /// composed with the alignment the stream applied at the live zoom and focus, inside the
        /// adjustment and settings offset that follow it. Identity and 0 while fewer than two
        /// markers are found.
        /// </summary>
        private void videoInput_SetCameraAlignment(List<Vector3> targetPointList, List<PointF> streamPointList, List<PointF> bitmapPointList, int width, int height)
        {
            List<int> indexList = Enumerable.Range(0, streamPointList.Count).Where(i => !streamPointList[i].IsEmpty && !bitmapPointList[i].IsEmpty).ToList();

            Vector3 position = Vector3.Zero;
            Quaternion rotation = Quaternion.Identity;
            float hfov = 0f;

            if (indexList.Count > 1 && dataStreamCameraHFOV > 0f && dataStreamCameraHFOV < 180f)
            {
                float focal = (float)(0.5 / Math.Tan(dataStreamCameraHFOV * Math.PI / 360.0));
                Matrix4x4 camera = videoInput_GetPose(dataStreamCameraPosition, dataStreamCameraRotation);
                Matrix4x4.Invert(camera, out Matrix4x4 view);
                Matrix4x4 motion = videoInput_FitAlignment(indexList.Select(i => Vector3.Transform(targetPointList[i], view)).ToList(), indexList.Select(i => videoInput_GetImagePoint(bitmapPointList[i], width, height)).ToList(), indexList.Count > 3, true, ref focal);

                // The camera moves against the points; the stream has alignment, adjustment and
                // settings offset in this order at the live zoom and focus.
                CalibrationData data = cameraCalibration.CalibrationData;
                float zoom = zoomEncoderNumericObject.Value;
                float focus = focusEncoderNumericObject.Value;
                bool hasAlignment = data.CameraAlignmentPosition.DataList.Count > 0;
                bool hasAdjustment = data.CameraAdjustmentPosition.DataList.Count > 0;
                Matrix4x4 alignment = hasAlignment ? videoInput_GetPose(data.CameraAlignmentPosition.Interpolate(zoom, focus), data.CameraAlignmentRotation.Interpolate(zoom, focus)) : Matrix4x4.Identity;
                Matrix4x4 offset = videoInput_GetPose(cameraSettingsOffsetPosition, cameraSettingsOffsetRotation)
                                 * (hasAdjustment ? videoInput_GetPose(data.CameraAdjustmentPosition.Interpolate(zoom, focus), data.CameraAdjustmentRotation.Interpolate(zoom, focus)) : Matrix4x4.Identity);
                Matrix4x4.Invert(offset, out Matrix4x4 inverseOffset);
                Matrix4x4.Invert(motion, out Matrix4x4 correction);
                Matrix4x4.Decompose(inverseOffset * correction * offset * alignment, out _, out rotation, out position);

                hfov = (float)(360.0 / Math.PI * Math.Atan(0.5 / focal)) - dataStreamCameraHFOV + (hasAlignment ? data.CameraAlignmentHFOV.Interpolate(zoom, focus) : 0f);
            }

            cameraAlignmentPosition = Vector3Utilities.IsNaN(position) ? Vector3.Zero : position;
            cameraAlignmentRotation = QuaternionUtilities.IsNaN(rotation) ? Quaternion.Identity : rotation;
            cameraAlignmentHFOV = float.IsNaN(hfov) ? 0f : hfov;
        }

        /// <summary>
        /// The whole environment alignment that btnEnvironmentAlignmentCalibrationAdd_Click
        /// stores: the fit shifts and turns the space points (in tracking space, as the stream
        /// places them) until the stream camera sees them on the found markers, and that motion
        /// of the space is composed with the alignment the stream applied at the live tracker
        /// position, inside the adjustment that follows it. Identity and zero while fewer than
        /// three markers are found.
        /// </summary>
        private void videoInput_SetEnvironmentAlignment(List<Vector3> spacePointList, List<PointF> streamPointList, List<PointF> bitmapPointList, int width, int height)
        {
            List<int> indexList = Enumerable.Range(0, streamPointList.Count).Where(i => !streamPointList[i].IsEmpty && !bitmapPointList[i].IsEmpty).ToList();

            Vector3 position = Vector3.Zero;
            Quaternion rotation = Quaternion.Identity;

            if (indexList.Count > 2 && dataStreamCameraHFOV > 0f && dataStreamCameraHFOV < 180f)
            {
                float focal = (float)(0.5 / Math.Tan(dataStreamCameraHFOV * Math.PI / 360.0));
                Matrix4x4 camera = videoInput_GetPose(dataStreamCameraPosition, dataStreamCameraRotation);
                Matrix4x4.Invert(camera, out Matrix4x4 view);
                Matrix4x4 motion = videoInput_FitAlignment(indexList.Select(i => Vector3.Transform(spacePointList[i], view)).ToList(), indexList.Select(i => videoInput_GetImagePoint(bitmapPointList[i], width, height)).ToList(), true, false, ref focal);

                // The motion in camera space, seen from the environment; the stream has alignment
                // and adjustment in this order at the live tracker position.
                CalibrationData data = cameraCalibration.CalibrationData;
                Vector3 trackingPosition = cameraTrackingPositionObject.Value;
                bool hasAlignment = data.SpaceAlignmentPosition.DataList.Count > 0;
                bool hasAdjustment = data.SpaceAdjustmentPosition.DataList.Count > 0;
                Matrix4x4 alignment = hasAlignment ? videoInput_GetPose(data.SpaceAlignmentPosition.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z), data.SpaceAlignmentRotation.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z)) : Matrix4x4.Identity;
                Matrix4x4 adjustment = hasAdjustment ? videoInput_GetPose(data.SpaceAdjustmentPosition.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z), data.SpaceAdjustmentRotation.Interpolate(trackingPosition.X, trackingPosition.Y, trackingPosition.Z)) : Matrix4x4.Identity;
                Matrix4x4 environment = videoInput_GetPose(dataStreamEnvironmentPosition, dataStreamEnvironmentRotation);
                Matrix4x4.Invert(environment, out Matrix4x4 inverseEnvironment);
                Matrix4x4.Invert(adjustment, out Matrix4x4 inverseAdjustment);
                Matrix4x4 correction = environment * view * motion * camera * inverseEnvironment;
                Matrix4x4.Decompose(inverseAdjustment * correction * adjustment * alignment, out _, out rotation, out position);
            }

            environmentAlignmentPosition = Vector3Utilities.IsNaN(position) ? Vector3.Zero : position;
            environmentAlignmentRotation = QuaternionUtilities.IsNaN(rotation) ? Quaternion.Identity : rotation;
        }

        /// <summary>
        /// A pose as the matrix that carries its local points into the parent space (row vectors,
        /// so a product applies its left factor first).
        /// </summary>
        private static Matrix4x4 videoInput_GetPose(Vector3 position, Quaternion rotation)
        {
            return Matrix4x4.CreateFromQuaternion(rotation) * Matrix4x4.CreateTranslation(position);
        }

        /// <summary>
        /// A found marker without the stream's lens distortion, as the camera's pinhole sees it: x
        /// right and y up from the frame centre, in frame widths.
        /// </summary>
        private Vector2 videoInput_GetImagePoint(PointF bitmapPoint, int width, int height)
        {
            PointF point = Distortion.Undistort(bitmapPoint, new Size(1, 1), dataStreamLensDistortion);
            return new Vector2(point.X - 0.5f, (0.5f - point.Y) * height / width);
        }

        /// <summary>
        /// Least-squares fit (Levenberg-Marquardt) of a turn, a shift (when asked) and the focal
        /// length (when asked, in frame widths) that bring the pinhole images of points given in
        /// camera space (looking along +Z with +Y up) onto the image points. Returns the motion of
        /// the points; focal is left at the fitted value.
        /// </summary>
        private static Matrix4x4 videoInput_FitAlignment(List<Vector3> pointList, List<Vector2> imagePointList, bool isPositionFit, bool isFocalFit, ref float focal)
        {
            // Parameters: turn as an axis times its angle (0-2), shift (3-5), focal (6).
            double[] parameter = { 0d, 0d, 0d, 0d, 0d, 0d, focal };
            int[] activeArray = Enumerable.Range(0, 7).Where(i => i < 3 || (i < 6 ? isPositionFit : isFocalFit)).ToArray();
            Func<double[], double[]> residual = p =>
            {
                double angle = Math.Sqrt(p[0] * p[0] + p[1] * p[1] + p[2] * p[2]);
                double[] k = angle > 0d ? new[] { p[0] / angle, p[1] / angle, p[2] / angle } : new double[3];
                double cos = Math.Cos(angle), sin = Math.Sin(angle);
                double[] r = new double[pointList.Count * 2];
                for (int i = 0; i < pointList.Count; i++)
                {
                    // Rodrigues' rotation, then the shift.
                    double[] v = { pointList[i].X, pointList[i].Y, pointList[i].Z };
                    double dot = (k[0] * v[0] + k[1] * v[1] + k[2] * v[2]) * (1d - cos);
                    double x = v[0] * cos + (k[1] * v[2] - k[2] * v[1]) * sin + k[0] * dot + p[3];
                    double y = v[1] * cos + (k[2] * v[0] - k[0] * v[2]) * sin + k[1] * dot + p[4];
                    double z = v[2] * cos + (k[0] * v[1] - k[1] * v[0]) * sin + k[2] * dot + p[5];
                    r[2 * i] = p[6] * x / z - imagePointList[i].X;
                    r[2 * i + 1] = p[6] * y / z - imagePointList[i].Y;
                }
                return r;
            };

            double[] error = residual(parameter);
            double cost = error.Sum(t => t * t);
            double lambda = 1e-3;
            int n = activeArray.Length;

            for (int iteration = 0; iteration < 200 && lambda < 1e12; iteration++)
            {
                double[][] jacobian = activeArray.Select(j =>
                {
                    double[] p = (double[])parameter.Clone();
                    p[j] += 1e-7;
                    return residual(p).Select((t, i) => (t - error[i]) / 1e-7).ToArray();
                }).ToArray();

                // Damped normal equations, solved by Gaussian elimination with partial pivoting.
                double[,] a = new double[n, n + 1];
                for (int j = 0; j < n; j++)
                {
                    for (int l = 0; l < n; l++)
                    {
                        a[j, l] = jacobian[j].Select((t, i) => t * jacobian[l][i]).Sum() * (j == l ? 1d + lambda : 1d);
                    }
                    a[j, n] = -jacobian[j].Select((t, i) => t * error[i]).Sum();
                }
                for (int j = 0; j < n; j++)
                {
                    int pivot = Enumerable.Range(j, n - j).OrderByDescending(t => Math.Abs(a[t, j])).First();
                    for (int l = 0; l <= n; l++)
                    {
                        double swap = a[j, l]; a[j, l] = a[pivot, l]; a[pivot, l] = swap;
                    }
                    for (int t = j + 1; t < n; t++)
                    {
                        double factor = a[t, j] / a[j, j];
                        for (int l = j; l <= n; l++)
                        {
                            a[t, l] -= factor * a[j, l];
                        }
                    }
                }
                double[] candidate = (double[])parameter.Clone();
                double[] step = new double[n];
                for (int j = n - 1; j >= 0; j--)
                {
                    step[j] = (a[j, n] - Enumerable.Range(j + 1, n - j - 1).Sum(l => a[j, l] * step[l])) / a[j, j];
                    candidate[activeArray[j]] += step[j];
                }

                double[] candidateError = residual(candidate);
                double candidateCost = candidateError.Sum(t => t * t);
                if (candidateCost < cost)
                {
                    parameter = candidate;
                    error = candidateError;
                    cost = candidateCost;
                    lambda /= 10d;
                    if (step.All(t => Math.Abs(t) < 1e-10))
                    {
                        break;
                    }
                }
                else
                {
                    lambda *= 10d;
                }
            }

            focal = (float)parameter[6];
            double turn = Math.Sqrt(parameter[0] * parameter[0] + parameter[1] * parameter[1] + parameter[2] * parameter[2]);
            Quaternion rotation = turn > 0d ? Quaternion.CreateFromAxisAngle(new Vector3((float)(parameter[0] / turn), (float)(parameter[1] / turn), (float)(parameter[2] / turn)), (float)turn) : Quaternion.Identity;
            return videoInput_GetPose(new Vector3((float)parameter[3], (float)parameter[4], (float)parameter[5]), rotation);
        }

        /// <summary>
        /// Where the stream's camera sees a tracking point, in 0..1 frame coordinates with y down,
        /// distorted by the stream's lens distortion (the inverse of Distortion.Undistort with the
        /// same defaults); PointF.Empty behind the camera or outside the frame. The camera looks
        /// along +Z with +Y up.
        /// </summary>
        private PointF videoInput_GetStreamPoint(Vector3 targetPoint, int width, int height)
        {
            Vector3 cameraPoint = QuaternionUtilities.Rotate(targetPoint - dataStreamCameraPosition, Quaternion.Inverse(dataStreamCameraRotation));

            if (cameraPoint.Z <= 0f || dataStreamCameraHFOV <= 0f || dataStreamCameraHFOV >= 180f)
            {
                return PointF.Empty;
            }

            float focal = (float)(0.5 / Math.Tan(dataStreamCameraHFOV * Math.PI / 360.0));
            float u = 0.5f + focal * cameraPoint.X / cameraPoint.Z;
            float v = 0.5f - focal * width / height * cameraPoint.Y / cameraPoint.Z;

            Distortion lens = dataStreamLensDistortion;
            float fx = lens.Fx != 0f ? lens.Fx : 1f;
            float fy = lens.Fy != 0f ? lens.Fy : 1f;
            float cx = lens.Cx != 0f ? lens.Cx : 0.5f;
            float cy = lens.Cy != 0f ? lens.Cy : 0.5f;

            double x = (u - cx) / fx;
            double y = (v - cy) / fy;
            double r2 = x * x + y * y;
            double radial = 1d + r2 * (lens.K1 + r2 * (lens.K2 + r2 * lens.K3));

            PointF point = new PointF(
                (float)((x * radial + 2d * lens.P1 * x * y + lens.P2 * (r2 + 2d * x * x)) * fx + cx),
                (float)((y * radial + lens.P1 * (r2 + 2d * y * y) + 2d * lens.P2 * x * y) * fy + cy));

            return point.X > 0f && point.X < 1f && point.Y > 0f && point.Y < 1f ? point : PointF.Empty;
        }

        /// <summary>
        /// The centre of the pixels of the search colour (within the HSV spread) in the search
        /// square around a point, in 0..1 frame coordinates; PointF.Empty when the point lies in
        /// the frame border or no pixel matches. Each alignment gives its own search settings.
        /// </summary>
        private PointF videoInput_SearchColorPoint(int[] pixelArray, int width, int height, PointF streamPoint, Color searchColor, float spreadColorHue, float spreadColorSaturation, float spreadColorValue, float searchAreaFrameWidth, float searchAreaSquareWidth)
        {
            float frame = searchAreaFrameWidth / 2f;

            if (streamPoint.X < frame || streamPoint.X > 1f - frame || streamPoint.Y < frame || streamPoint.Y > 1f - frame)
            {
                return PointF.Empty;
            }

            int half = Math.Max((int)(searchAreaSquareWidth * width / 2f), 1);
            int cx = (int)(streamPoint.X * width);
            int cy = (int)(streamPoint.Y * height);

            float searchHue = searchColor.GetHue();
            float searchSaturation = searchColor.GetSaturation();
            float searchValue = Math.Max(searchColor.R, Math.Max(searchColor.G, searchColor.B)) / 255f;

            double sumX = 0d;
            double sumY = 0d;
            int count = 0;

            for (int y = Math.Max(cy - half, 0); y < Math.Min(cy + half, height); y++)
            {
                for (int x = Math.Max(cx - half, 0); x < Math.Min(cx + half, width); x++)
                {
                    Color color = Color.FromArgb(pixelArray[y * width + x]);
                    float hue = Math.Abs(color.GetHue() - searchHue);

                    if (Math.Min(hue, 360f - hue) <= spreadColorHue
                     && Math.Abs(color.GetSaturation() - searchSaturation) <= spreadColorSaturation
                     && Math.Abs(Math.Max(color.R, Math.Max(color.G, color.B)) / 255f - searchValue) <= spreadColorValue)
                    {
                        sumX += x + 0.5d;
                        sumY += y + 0.5d;
                        count++;
                    }
                }
            }

            return count > 0 ? new PointF((float)(sumX / count / width), (float)(sumY / count / height)) : PointF.Empty;
        }

        #endregion
    }
}
