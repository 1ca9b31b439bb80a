// Stand-in for Emgu CV 2.x (not served by NuGet here): the few members LensCalibration calls (chessboard
// corners, sub-pixel refinement, camera calibration), handing the work on to OpenCV through OpenCvSharp4.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;

namespace Emgu.CV.Structure
{
    public struct Gray
    {
    }

    public struct MCvPoint3D32f
    {
        public float x;
        public float y;
        public float z;
    }

    public struct MCvTermCriteria
    {
        public int max_iter;
        public double epsilon;

        public MCvTermCriteria(int maxIteration, double epsilon)
        {
            max_iter = maxIteration;
            this.epsilon = epsilon;
        }

        internal Cv.TermCriteria ToTermCriteria()
        {
            return new Cv.TermCriteria(Cv.CriteriaTypes.Count | Cv.CriteriaTypes.Eps, max_iter, epsilon);
        }
    }
}

namespace Emgu.CV.CvEnum
{
    /// <summary>The OpenCV 2.x calibration flag bits that LensCalibrationType's values combine.</summary>
    [Flags]
    public enum CALIB_TYPE
    {
        CV_CALIB_FIX_ASPECT_RATIO = 2,
        CV_CALIB_FIX_PRINCIPAL_POINT = 4,
        CV_CALIB_ZERO_TANGENT_DIST = 8,
        CV_CALIB_FIX_K3 = 128,
        CV_CALIB_FIX_K4 = 2048
    }

    public enum CALIB_CB_TYPE
    {
        ADAPTIVE_THRESH = 1
    }
}

namespace Emgu.CV
{
    public class Matrix<TDepth> where TDepth : struct
    {
        public TDepth[,] Data { get; }

        public Matrix(int rows, int cols)
        {
            Data = new TDepth[rows, cols];
        }

        public int Rows => Data.GetLength(0);

        public TDepth this[int row, int col]
        {
            get { return Data[row, col]; }
            set { Data[row, col] = value; }
        }
    }

    public class IntrinsicCameraParameters
    {
        public Matrix<double> IntrinsicMatrix { get; } = new Matrix<double>(3, 3);
        public Matrix<double> DistortionCoeffs { get; }

        public IntrinsicCameraParameters(int numberOfDistortionCoefficients)
        {
            DistortionCoeffs = new Matrix<double>(numberOfDistortionCoefficients, 1);
        }
    }

    /// <summary>One view's board pose; LensCalibration reads none of it.</summary>
    public class ExtrinsicCameraParameters
    {
    }

    /// <summary>An 8-bit one-channel image held as an OpenCV Mat.</summary>
    public class Image<TColor, TDepth> where TColor : struct where TDepth : struct
    {
        internal Cv.Mat Mat { get; } = new Cv.Mat();

        /// <summary>
        /// Always converts to one gray channel whatever TColor is, unlike Emgu CV, whose Image
        /// keeps the channels that TColor names.
        /// </summary>
        public Image(Bitmap bitmap)
        {
            using (Bitmap argb = new Bitmap(bitmap))
            {
                BitmapData data = argb.LockBits(new Rectangle(0, 0, argb.Width, argb.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    using (Cv.Mat bgra = Cv.Mat.FromPixelData(data.Height, data.Width, Cv.MatType.CV_8UC4, data.Scan0, data.Stride))
                    {
                        Cv.Cv2.CvtColor(bgra, Mat, Cv.ColorConversionCodes.BGRA2GRAY);
                    }
                }
                finally
                {
                    argb.UnlockBits(data);
                }
            }
        }
    }

    public static class CameraCalibration
    {
        /// <summary>The inner corners row by row, or null when the board is not found.</summary>
        public static PointF[] FindChessboardCorners(Image<Gray, Byte> image, Size patternSize, CALIB_CB_TYPE flags)
        {
            Cv.ChessboardFlags chessboardFlags = (flags & CALIB_CB_TYPE.ADAPTIVE_THRESH) != 0 ? Cv.ChessboardFlags.AdaptiveThresh : Cv.ChessboardFlags.None;
            Cv.Point2f[] corners;
            if (!Cv.Cv2.FindChessboardCorners(image.Mat, new Cv.Size(patternSize.Width, patternSize.Height), out corners, chessboardFlags))
            {
                return null;
            }
            return corners.Select(p => new PointF(p.X, p.Y)).ToArray();
        }

        /// <summary>Fills intrinsicParam (camera matrix, distortion coefficients) and returns the RMS reprojection error.</summary>
        public static double CalibrateCamera(MCvPoint3D32f[][] objectPoints, PointF[][] imagePoints, Size imageSize, IntrinsicCameraParameters intrinsicParam,
            CALIB_TYPE flags, MCvTermCriteria termCriteria, out ExtrinsicCameraParameters[] extrinsicParams)
        {
            Matrix<double> coeffs = intrinsicParam.DistortionCoeffs;
            double[] distortion = new double[coeffs.Rows];
            for (int i = 0; i < distortion.Length; i++)
            {
                distortion[i] = coeffs[i, 0];
            }

            double error = Cv.Cv2.CalibrateCamera(
                objectPoints.Select(view => view.Select(p => new Cv.Point3f(p.x, p.y, p.z))),
                imagePoints.Select(view => view.Select(p => new Cv.Point2f(p.X, p.Y))),
                new Cv.Size(imageSize.Width, imageSize.Height), intrinsicParam.IntrinsicMatrix.Data, distortion,
                out Cv.Vec3d[] rotations, out Cv.Vec3d[] translations, ToCalibrationFlags(flags), termCriteria.ToTermCriteria());

            for (int i = 0; i < distortion.Length; i++)
            {
                coeffs[i, 0] = distortion[i];
            }
            // Each view gets an empty ExtrinsicCameraParameters and the rotations and translations
            // OpenCV returns are dropped, unlike Emgu CV, whose objects hold each view's rotation
            // and translation vectors.
            extrinsicParams = rotations.Select(r => new ExtrinsicCameraParameters()).ToArray();
            return error;
        }

        private static Cv.CalibrationFlags ToCalibrationFlags(CALIB_TYPE flags)
        {
            Cv.CalibrationFlags result = Cv.CalibrationFlags.None;
            if ((flags & CALIB_TYPE.CV_CALIB_FIX_ASPECT_RATIO) != 0) result |= Cv.CalibrationFlags.FixAspectRatio;
            if ((flags & CALIB_TYPE.CV_CALIB_FIX_PRINCIPAL_POINT) != 0) result |= Cv.CalibrationFlags.FixPrincipalPoint;
            if ((flags & CALIB_TYPE.CV_CALIB_ZERO_TANGENT_DIST) != 0) result |= Cv.CalibrationFlags.ZeroTangentDist;
            if ((flags & CALIB_TYPE.CV_CALIB_FIX_K3) != 0) result |= Cv.CalibrationFlags.FixK3;
            if ((flags & CALIB_TYPE.CV_CALIB_FIX_K4) != 0) result |= Cv.CalibrationFlags.FixK4;
            return result;
        }
    }

    public static class CvInvoke
    {
        /// <summary>Refines the first count corners in place to sub-pixel accuracy.</summary>
        public static void cvFindCornerSubPix(Image<Gray, Byte> image, PointF[] corners, int count, Size win, Size zeroZone, MCvTermCriteria criteria)
        {
            Cv.Point2f[] refined = Cv.Cv2.CornerSubPix(image.Mat, corners.Take(count).Select(p => new Cv.Point2f(p.X, p.Y)),
                new Cv.Size(win.Width, win.Height), new Cv.Size(zeroZone.Width, zeroZone.Height), criteria.ToTermCriteria());
            for (int i = 0; i < refined.Length; i++)
            {
                corners[i] = new PointF(refined[i].X, refined[i].Y);
            }
        }
    }
}
