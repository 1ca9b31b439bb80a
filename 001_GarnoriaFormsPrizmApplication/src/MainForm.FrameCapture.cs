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
    /// the lens alignment marker search, the camera alignment correction found from its markers,
    /// and the live view.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Video Capture

        /// <summary>
        /// Runs after each captured frame (capture thread) or once when a source drops to black (UI
        /// thread). The tracking points are projected with the pose, HFOV and lens distortion the
        /// stream sends; around each one the search colour is looked for. The pairs are what
        /// btnLensAlignmentCalibrationAdd_Click fits, in 0..1 frame coordinates, (0, 0) for a point
        /// not seen. The frame, with the points and the found markers drawn on it, goes to
        /// pbMainForm21.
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

                List<PointF> streamTargetPointList = targetPointList.Select(t => videoInput_GetStreamPoint(t, w, h)).ToList();
                List<PointF> bitmapPointList = streamTargetPointList.Select(t => PointF.Empty).ToList();

                // The search runs only when the lens alignment could use it, as its Add button
                // requires.
                if (targetPointList.Count >= lensAlignmentSearchPositionMinCount && targetPointList.Count <= lensAlignmentSearchPositionMaxCount
                 && lensAlignmentSearchAreaFrameWidth < 1f && lensAlignmentSearchAreaSquareWidth > 0f && targetPointList.Count > 0)
                {
                    BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    int[] pixelArray = new int[w * h];
                    for (int y = 0; y < h; y++)
                    {
                        Marshal.Copy(bitmapData.Scan0 + y * bitmapData.Stride, pixelArray, y * w, w);
                    }
                    bitmap.UnlockBits(bitmapData);

                    for (int i = 0; i < streamTargetPointList.Count; i++)
                    {
                        bitmapPointList[i] = videoInput_SearchColorPoint(pixelArray, w, h, streamTargetPointList[i]);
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

                videoInput_SetCameraAlignment(streamTargetPointList, bitmapPointList, w, h);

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
        /// The correction btnCameraAlignmentCalibrationAdd_Click stores, from the same pairs of
        /// projected points and found markers (the alignment search settings are shared): the
        /// rotation that, applied after the stream camera's rotation, turns the seen directions
        /// onto the found ones (mean direction, then roll about it), and the HFOV change that
        /// matches their spread. Identity and 0 while fewer than two markers are found.
        /// </summary>
        private void videoInput_SetCameraAlignment(List<PointF> streamPointList, List<PointF> bitmapPointList, int width, int height)
        {
            float focal = (float)(0.5 / Math.Tan(dataStreamCameraHFOV * Math.PI / 360.0));
            Func<PointF, Vector3> ray = t =>
            {
                PointF point = Distortion.Undistort(t, new Size(1, 1), dataStreamLensDistortion);
                return new Vector3((point.X - 0.5f) / focal, -(point.Y - 0.5f) * height / (focal * width), 1f);
            };

            List<int> indexList = Enumerable.Range(0, streamPointList.Count).Where(i => !streamPointList[i].IsEmpty && !bitmapPointList[i].IsEmpty).ToList();

            Quaternion rotation = Quaternion.Identity;
            float hfov = 0f;

            if (indexList.Count > 1 && dataStreamCameraHFOV > 0f && dataStreamCameraHFOV < 180f)
            {
                List<Vector3> streamRayList = indexList.Select(i => ray(streamPointList[i])).ToList();
                List<Vector3> bitmapRayList = indexList.Select(i => ray(bitmapPointList[i])).ToList();
                Vector3 streamRay = streamRayList.Aggregate(Vector3.Zero, (a, t) => a + t) / indexList.Count;
                Vector3 bitmapRay = bitmapRayList.Aggregate(Vector3.Zero, (a, t) => a + t) / indexList.Count;

                rotation = QuaternionUtilities.FromToRotation(bitmapRay, streamRay);

                Vector3 axis = Vector3.Normalize(streamRay);
                double roll = 0d;
                for (int i = 0; i < indexList.Count; i++)
                {
                    Vector3 b = QuaternionUtilities.Rotate(bitmapRayList[i], rotation);
                    b -= Vector3.Dot(b, axis) * axis;
                    Vector3 s = streamRayList[i] - Vector3.Dot(streamRayList[i], axis) * axis;
                    roll += Math.Atan2(Vector3.Dot(axis, Vector3.Cross(b, s)), Vector3.Dot(b, s));
                }
                rotation = Quaternion.CreateFromAxisAngle(axis, (float)(roll / indexList.Count)) * rotation;

                double streamSpread = streamRayList.Average(t => new Vector2(t.X - streamRay.X, t.Y - streamRay.Y).Length());
                double bitmapSpread = bitmapRayList.Average(t => new Vector2(t.X - bitmapRay.X, t.Y - bitmapRay.Y).Length());
                if (streamSpread > 0d && bitmapSpread > 0d)
                {
                    hfov = (float)(2.0 * Math.Atan(Math.Tan(dataStreamCameraHFOV * Math.PI / 360.0) * streamSpread / bitmapSpread) * 180.0 / Math.PI) - dataStreamCameraHFOV;
                }
            }

            cameraAlignmentPosition = Vector3.Zero;
            cameraAlignmentRotation = QuaternionUtilities.IsNaN(rotation) ? Quaternion.Identity : rotation;
            cameraAlignmentHFOV = float.IsNaN(hfov) ? 0f : hfov;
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
        /// the frame border or no pixel matches.
        /// </summary>
        private PointF videoInput_SearchColorPoint(int[] pixelArray, int width, int height, PointF streamPoint)
        {
            float frame = lensAlignmentSearchAreaFrameWidth / 2f;

            if (streamPoint.X < frame || streamPoint.X > 1f - frame || streamPoint.Y < frame || streamPoint.Y > 1f - frame)
            {
                return PointF.Empty;
            }

            int half = Math.Max((int)(lensAlignmentSearchAreaSquareWidth * width / 2f), 1);
            int cx = (int)(streamPoint.X * width);
            int cy = (int)(streamPoint.Y * height);

            float searchHue = lensAlignmentSearchColor.GetHue();
            float searchSaturation = lensAlignmentSearchColor.GetSaturation();
            float searchValue = Math.Max(lensAlignmentSearchColor.R, Math.Max(lensAlignmentSearchColor.G, lensAlignmentSearchColor.B)) / 255f;

            double sumX = 0d;
            double sumY = 0d;
            int count = 0;

            for (int y = Math.Max(cy - half, 0); y < Math.Min(cy + half, height); y++)
            {
                for (int x = Math.Max(cx - half, 0); x < Math.Min(cx + half, width); x++)
                {
                    Color color = Color.FromArgb(pixelArray[y * width + x]);
                    float hue = Math.Abs(color.GetHue() - searchHue);

                    if (Math.Min(hue, 360f - hue) <= lensAlignmentSpreadColorHue
                     && Math.Abs(color.GetSaturation() - searchSaturation) <= lensAlignmentSpreadColorSaturation
                     && Math.Abs(Math.Max(color.R, Math.Max(color.G, color.B)) / 255f - searchValue) <= lensAlignmentSpreadColorValue)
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
