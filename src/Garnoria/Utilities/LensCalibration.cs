/*
 * Estimates lens intrinsics and distortion from photos of a chessboard, then checks the result by
 * measuring how straight the corner rows and columns become after undistortion. Calibrate sends
 * each photo through FindChessboardCorners, collects the detected corner arrays alongside a
 * matching flat grid of model points, and passes them to the Emgu CV camera calibration. The
 * fitted coefficients are packed into a Distortion, normalized to the image size, and scored. The
 * static termCriteria drives both the sub-pixel corner refinement and the calibration solver.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Garnoria.Data;

namespace Garnoria.Utilities
{
	/// <summary>
	/// Each value is cast unchanged to Emgu's CALIB_TYPE and passed as the calibration flags.
	/// </summary>
	public enum LensCalibrationType
	{
		K1_K2 = 142,
		K1_K2_K3_P1_P2 = 2054,
		K1_K2_K3_P1_P2_Cx_Cy_Fx_Fy = 2048,
		K1_K2_K3 = 2062,
		K1_K2_K3_P1_P2_Cx_Cy = 2050,
		DynamicSquareSize = 0
	}

	public static class LensCalibration
	{
		/// <summary>
		/// 100 iterations or a change below 0.0001, whichever comes first, for both corner
		/// refinement and calibration.
		/// </summary>
		private static MCvTermCriteria termCriteria = new MCvTermCriteria(100, 0.0001);

		/// <summary>
		/// chessboardSize counts squares, so an 8x6 board yields 7x5 = 35 inner corners per photo.
		/// recognizedBitmapIndexList gets one entry per input bitmap, including null ones, in input
		/// order. On any failure or exception, the result is Distortion.Empty and all four
		/// statistics are zero.
		/// </summary>
		public static Distortion Calibrate(List<Bitmap> bitmapList, Size chessboardSize, LensCalibrationType calibrationType, bool normalize, 
			out List<bool> recognizedBitmapIndexList, out double reprojectionAverageDistance, out double reprojectionMinDistance, 
			out double reprojectionMaxDistance, out double reprojectionError)
		{
			try
			{
				Size patternSize = new Size(chessboardSize.Width - 1, chessboardSize.Height - 1);
				IntrinsicCameraParameters intrinsicCameraParameters = new IntrinsicCameraParameters(5);

				if (bitmapList.Count > 0)
				{
					recognizedBitmapIndexList = new List<bool>();

					// Every photo is assumed to share the first non-null photo's size.
					Bitmap firstBitmap = bitmapList.Find(b => b != null);
					Size imageSize = firstBitmap != null ? new Size(firstBitmap.Width, firstBitmap.Height) : Size.Empty;

					List<MCvPoint3D32f[]> objectPointsList = new List<MCvPoint3D32f[]>();
					List<PointF[]> pointsList = new List<PointF[]>();

					for (int bitmapListIndex = 0; bitmapListIndex < bitmapList.Count; bitmapListIndex++)
					{
						if (bitmapList[bitmapListIndex] != null)
						{
							PointF[] chessboardCornerPointArray;
							if (FindChessboardCorners(bitmapList[bitmapListIndex], chessboardSize, out chessboardCornerPointArray))
							{
								// Only photos whose corners were found add a model-point array, so
								// objectPointsList and pointsList stay index-aligned.
								objectPointsList.Add(new MCvPoint3D32f[patternSize.Width * patternSize.Height]);
								pointsList.Add(chessboardCornerPointArray);
								recognizedBitmapIndexList.Add(true);
							}
							else
							{
								recognizedBitmapIndexList.Add(false);
							}

							// Runs after every non-null photo, whether or not corners were found.
							GC.Collect();
						}
						else
						{
							recognizedBitmapIndexList.Add(false);
						}
					}

					if (objectPointsList.Count > 0)
					{
						for (int i = 0; i < objectPointsList.Count; i++)
						{
							for (int j = 0; j < patternSize.Height; j++)
							{
								for (int k = 0; k < patternSize.Width; k++)
								{
									// The model grid uses one unit per square at z = 0, so corner
									// (k, j) sits at (k, j, 0), matching the row-major order of
									// the detected corners.
									objectPointsList[i][j * patternSize.Width + k].x = k;
									objectPointsList[i][j * patternSize.Width + k].y = j;
									objectPointsList[i][j * patternSize.Width + k].z = 0.0f;
								}
							}
						}

						ExtrinsicCameraParameters[] extrinsicCameraParametersArray = new ExtrinsicCameraParameters[objectPointsList.Count];

						// Focal lengths are seeded at 1 before the solver refines them.
						intrinsicCameraParameters.IntrinsicMatrix[0, 0] = 1;
						intrinsicCameraParameters.IntrinsicMatrix[1, 1] = 1;
						reprojectionError = Emgu.CV.CameraCalibration.CalibrateCamera(objectPointsList.ToArray(), pointsList.ToArray(), imageSize, intrinsicCameraParameters,
							(Emgu.CV.CvEnum.CALIB_TYPE)calibrationType, termCriteria, out extrinsicCameraParametersArray);

						// Emgu returns coefficients in the order k1, k2, p1, p2, k3, so indices 4,
						// 2 and 3 reorder them as k3, p1, p2 for the constructor.
						Distortion distortion = new Distortion(
							(float)intrinsicCameraParameters.IntrinsicMatrix[0, 0],
							(float)intrinsicCameraParameters.IntrinsicMatrix[1, 1],
							(float)intrinsicCameraParameters.IntrinsicMatrix[0, 2],
							(float)intrinsicCameraParameters.IntrinsicMatrix[1, 2],
							(float)intrinsicCameraParameters.DistortionCoeffs[0, 0],
							(float)intrinsicCameraParameters.DistortionCoeffs[1, 0],
							(float)intrinsicCameraParameters.DistortionCoeffs[4, 0],
							(float)intrinsicCameraParameters.DistortionCoeffs[2, 0],
							(float)intrinsicCameraParameters.DistortionCoeffs[3, 0]
						);

						distortion = distortion.Normalize(imageSize);

						if (pointsList.Count > 0)
						{
							reprojectionMinDistance = double.MaxValue;
							reprojectionMaxDistance = double.MinValue;
							double distanceSum = 0.0d;

							// Only the first recognized photo is scored. For each corner row, a
							// line is drawn through its first and last undistorted corners, and
							// the perpendicular distance of every corner in that row to the line
							// is measured.
							for (int j = 0; j < chessboardSize.Height - 1; j++)
							{
								// u is the last corner of row j and v is the first; in a 7-wide
								// pattern, row 1 gives indices 13 and 7.
								PointF u = Distortion.Undistort(pointsList[0][(j + 1) * (chessboardSize.Width - 1) - 1], imageSize, distortion);
								PointF v = Distortion.Undistort(pointsList[0][j * (chessboardSize.Width - 1)], imageSize, distortion);
								float ux = u.Y;
								float vx = v.Y;
								float uy = u.X;
								float vy = v.X;
								float xn = ux - vx;
								float yn = vy - uy;
								float c = vx * uy - ux * vy;

								for (int k = 0; k < chessboardSize.Width - 1; k++)
								{
									PointF w = Distortion.Undistort(pointsList[0][j * (chessboardSize.Width - 1) + k], imageSize, distortion);
									float x = w.Y;
									float y = w.X;
									// X and Y are swapped for all three points alike, so the value
									// equals the ordinary point-to-line distance. The endpoints
									// themselves add 0. The 0.0001 divisor only applies when u and
									// v coincide.
									double d = Math.Abs(xn * y + yn * x + c) / (xn == 0 && yn == 0 ? 0.0001d : Math.Sqrt(xn * xn + yn * yn));

									distanceSum += d;
									reprojectionMinDistance = Math.Min(reprojectionMinDistance, d);
									reprojectionMaxDistance = Math.Max(reprojectionMaxDistance, d);
								}
							}

							// Same measure for columns. u is the corner in the last pattern row of
							// column i, and v is the one in the first row.
							for (int i = 0; i < chessboardSize.Width - 1; i++)
							{
								PointF u = Distortion.Undistort(pointsList[0][i + (chessboardSize.Height - 2) * (chessboardSize.Width - 1)], imageSize, distortion);
								PointF v = Distortion.Undistort(pointsList[0][i], imageSize, distortion);
								float ux = u.Y;
								float vx = v.Y;
								float uy = u.X;
								float vy = v.X;
								float xn = ux - vx;
								float yn = vy - uy;
								float c = vx * uy - ux * vy;

								for (int k = 0; k < chessboardSize.Height - 1; k++)
								{
									PointF w = Distortion.Undistort(pointsList[0][i + k * (chessboardSize.Width - 1)], imageSize, distortion);
									float x = w.Y;
									float y = w.X;
									double d = Math.Abs(xn * y + yn * x + c) / (xn == 0 && yn == 0 ? 0.0001d : Math.Sqrt(xn * xn + yn * yn));

									distanceSum += d;
									reprojectionMinDistance = Math.Min(reprojectionMinDistance, d);
									reprojectionMaxDistance = Math.Max(reprojectionMaxDistance, d);
								}
							}

							// The divisor counts every measured point once per pass. For a 7x5
							// pattern, 5 rows of 7 plus 7 columns of 5 gives 70 = 2*7*5.
							reprojectionAverageDistance = distanceSum / (2 * (chessboardSize.Width - 1) * (chessboardSize.Height - 1));

							// Scoring above always uses the normalized distortion. Denormalizing
							// here only changes what is returned.
							if (!normalize)
							{
								distortion = distortion.Denormalize(imageSize, (float)intrinsicCameraParameters.IntrinsicMatrix[0, 0]);
							}

							// A NaN in any statistic discards the whole result, even though
							// recognizedBitmapIndexList keeps its entries.
							if (double.IsNaN(reprojectionAverageDistance) || double.IsNaN(reprojectionMinDistance) || double.IsNaN(reprojectionMaxDistance) || double.IsNaN(reprojectionError))
							{
								reprojectionAverageDistance = 0.0d;
								reprojectionMinDistance = 0.0d;
								reprojectionMaxDistance = 0.0d;
								reprojectionError = 0.0d;

								return Distortion.Empty;
							}
							else
							{
								return distortion;
							}
						}
						else
						{
							reprojectionAverageDistance = 0.0d;
							reprojectionMinDistance = 0.0d;
							reprojectionMaxDistance = 0.0d;
							reprojectionError = 0.0d;

							return Distortion.Empty;
						}
					}
					else
					{
						reprojectionAverageDistance = 0.0d;
						reprojectionMinDistance = 0.0d;
						reprojectionMaxDistance = 0.0d;
						reprojectionError = 0.0d;

						return Distortion.Empty;
					}
				}
				else
				{
					reprojectionAverageDistance = 0.0d;
					reprojectionMinDistance = 0.0d;
					reprojectionMaxDistance = 0.0d;
					reprojectionError = 0.0d;

					recognizedBitmapIndexList = new List<bool>();

					return Distortion.Empty;
				}
			}
			catch
			{
				// The recognition list is replaced with an empty one, so entries gathered before
				// the exception are lost.
				reprojectionAverageDistance = 0.0d;
				reprojectionMinDistance = 0.0d;
				reprojectionMaxDistance = 0.0d;
				reprojectionError = 0.0d;

				recognizedBitmapIndexList = new List<bool>();

				return Distortion.Empty;
			}
		}

		public static bool FindChessboardCorners(Bitmap bitmap, Size chessboardSize, out PointF[] chessboardCornerPointArray)
		{
			Size patternSize = new Size(chessboardSize.Width - 1, chessboardSize.Height - 1);
			// Corner detection works on a grayscale copy of the bitmap.
			Image<Gray, Byte> image = new Image<Gray, Byte>(bitmap);

			// Returns null when the full pattern is not found, and this method then reports false.
			chessboardCornerPointArray = Emgu.CV.CameraCalibration.FindChessboardCorners(image, patternSize, CALIB_CB_TYPE.ADAPTIVE_THRESH);

			if (chessboardCornerPointArray == null)
			{
				return false;
			}

			// Refines the corners in place to sub-pixel accuracy with an 11x11 window and no dead
			// zone, stopping on termCriteria.
			CvInvoke.cvFindCornerSubPix(image, chessboardCornerPointArray, patternSize.Width * patternSize.Height, new Size(11, 11), new Size(-1, -1), termCriteria);

			return true;
		}
	}
}
