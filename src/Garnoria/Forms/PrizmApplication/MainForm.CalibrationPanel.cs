/*
 * Copies the current contents of the cameraCalibration object into the controls of the calibration
 * panel, and supplies a small helper that snaps zoom and focus floats to their end values. The
 * refresh method reads cameraCalibration.CalibrationData and fills the controls in this order:
 * data grids, graphs, usage and interpolation combo boxes, layout point pickers, tab buttons, and
 * finally the file, camera and lens text boxes. zoomFocusRound reads only its argument and the
 * zoomFocusProximateDelta field.
 */
using Garnoria.Net;
using Garnoria.Net.JSON;
using Garnoria.Utilities;
using System;
using System.Linq;
using System.Media;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
	public partial class MainForm : Form
	{
		#region Calibration

		/// <summary>
		/// 테이블 데이터를 갱신합니다.
		/// </summary>
		private void pnlCalibration_Refresh()
		{
			// Every step shares this one try block, so the first exception skips all the steps
			// after it, not just the step that failed. The tables are refilled first, so the
			// graph, layout and tab steps below run after the grid rows have been rebuilt.
			try
			{
				#region Table

				// Each row is one string of three numbers with four decimals, separated by four
				// spaces. For example, the point (1.5, -2, 0.25) becomes "1.5000    -2.0000
				// 0.2500". No format provider is passed, so the decimal separator follows the
				// current culture.
				DataGridViewUtilities.Refresh(dgvTargetPointsData, cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
				DataGridViewUtilities.Refresh(dgvSpacePointsData, cameraCalibration.CalibrationData.SpacePosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
				// In the three lens tables the third column is the K1 coefficient of each entry's
				// Value, not a Z coordinate.
				DataGridViewUtilities.Refresh(dgvLensDistortionCalibrationData, cameraCalibration.CalibrationData.LensDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
				DataGridViewUtilities.Refresh(dgvLensAlignmentCalibrationData, cameraCalibration.CalibrationData.LensAlignmentDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
				DataGridViewUtilities.Refresh(dgvLensAdjustmentCalibrationData, cameraCalibration.CalibrationData.LensAdjustmentDistortion.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value.K1)).ToArray());
				// The HFOV tables show each entry's X, Y and its scalar Value.
				DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
				DataGridViewUtilities.Refresh(dgvInitialPositionCalibrationData, cameraCalibration.CalibrationData.CameraRepositionHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
				DataGridViewUtilities.Refresh(dgvCameraAlignmentCalibrationData, cameraCalibration.CalibrationData.CameraAlignmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
				DataGridViewUtilities.Refresh(dgvEnvironmentPositionCalibrationData, cameraCalibration.CalibrationData.SpacePositionPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
				DataGridViewUtilities.Refresh(dgvFocusPositionCalibrationData, cameraCalibration.CalibrationData.FocusDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
				DataGridViewUtilities.Refresh(dgvCameraAdjustmentCalibrationData, cameraCalibration.CalibrationData.CameraAdjustmentHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());
				DataGridViewUtilities.Refresh(dgvFocusAdjustmentCalibrationData, cameraCalibration.CalibrationData.FocusAdjustmentDistance.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.Y, t.X, t.Value)).ToArray());
				DataGridViewUtilities.Refresh(dgvEnvironmentAdjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceRepositionPosition.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
				// These two environment tables enumerate the DataList of their data, while the
				// other environment and point tables enumerate their position collections
				// directly.
				DataGridViewUtilities.Refresh(dgvEnvironmentAlignmentCalibrationData, cameraCalibration.CalibrationData.SpaceAlignmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
				DataGridViewUtilities.Refresh(dgvEnvironmentReadjustmentCalibrationData, cameraCalibration.CalibrationData.SpaceAdjustmentPosition.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());

				// The graphs are redrawn only after every grid holds its new rows.
				dgvLensDistortionCalibrationData_Graph();
				dgvLensAlignmentCalibrationData_Graph();
				dgvLensAdjustmentCalibrationData_Graph();
				dgvCameraPositionCalibrationData_Graph();
				dgvInitialPositionCalibrationData_Graph();
				dgvCameraAlignmentCalibrationData_Graph();
				dgvCameraAdjustmentCalibrationData_Graph();
				dgvFocusPositionCalibrationData_Graph();
				dgvFocusAdjustmentCalibrationData_Graph();

				#endregion

				#region Combo Box

				// SelectedIndex is set from the enum value cast to int, so each combo box must
				// list its items in the same order as the enum members. A value past the last item
				// throws ArgumentOutOfRangeException, which ends the refresh through the catch
				// below.
				cbLensDistortionUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.LensDistortion.UsageMode;
				cbLensAlignmentUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.LensAlignmentDistortion.UsageMode;
				cbLensAdjustmentUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.LensAdjustmentDistortion.UsageMode;
				cbCameraPositionUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.CameraPosition.UsageMode;
				cbCameraAlignmentUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.CameraAlignmentPosition.UsageMode;
				cbCameraAdjustmentUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.CameraAdjustmentPosition.UsageMode;
				cbFocusPositionUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.FocusDistance.UsageMode;
				cbFocusAdjustmentUsageMode.SelectedIndex = (int)cameraCalibration.CalibrationData.FocusAdjustmentDistance.UsageMode;
				// The interpolation boxes follow the same rule: the item order must match the enum
				// order.
				cbLensDistortionInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.LensDistortion.InterpolationMode;
				cbLensAlignmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.LensAlignmentDistortion.InterpolationMode;
				cbLensAdjustmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.LensAdjustmentDistortion.InterpolationMode;
				cbCameraPositionInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.CameraPosition.InterpolationMode;
				cbCameraAlignmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.CameraAlignmentPosition.InterpolationMode;
				cbCameraAdjustmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.CameraAdjustmentPosition.InterpolationMode;
				cbFocusPositionInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.FocusDistance.InterpolationMode;
				cbFocusAdjustmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.FocusAdjustmentDistance.InterpolationMode;
				// Only the alignment and readjustment environment data get an interpolation box
				// here; neither has a usage-mode box.
				cbEnvironmentAlignmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.SpaceAlignmentPosition.InterpolationMode;
				cbEnvironmentReadjustmentInterpolationMode.SelectedIndex = (int)cameraCalibration.CalibrationData.SpaceAdjustmentPosition.InterpolationMode;

				#endregion

				#region Layout

				// The selection handlers are called directly, with a null sender and empty
				// arguments, so whatever they show follows the rows that were just rebuilt.
				dgvTargetPointsData_SelectionChanged(null, EventArgs.Empty);
				dgvSpacePointsData_SelectionChanged(null, EventArgs.Empty);

				// The connected point lists are rebuilt before the layout pickers below are
				// refreshed.
				dgvTargetPointsData_SetTargetConnectedPointList();
				dgvSpacePointsData_SetSpaceConnectedPointList();

				// The layout pickers are refreshed after the point tables and connected point
				// lists have been reloaded.
				cbTrackingToolLayoutPoint_Refresh();
				cbCameraPositionLayoutNearestPoint_Refresh();
				cbCameraPositionLayoutDistantPoint_Refresh();
				cbInitialPositionLayoutNearestPoint_Refresh();
				cbInitialPositionLayoutDistantPoint_Refresh();
				cbEnvironmentPositionLayoutZeroPoint_Refresh();
				cbEnvironmentPositionLayoutForwardPoint_Refresh();
				cbEnvironmentPositionLayoutRightPoint_Refresh();
				cbFocusPositionLayoutPoint_Refresh();

				#endregion

				#region Tab

				// The tab buttons are refreshed after all table, combo box and layout steps.
				btnTargetPointsTab_Refresh();
				btnSpacePointsTab_Refresh();
				btnLensDistortionTab_Refresh();
				btnLensAlignmentTab_Refresh();
				btnLensAdjustmentTab_Refresh();
				btnCameraPositionTab_Refresh();
				btnCameraRepositionTab_Refresh();
				btnCameraAlignmentTab_Refresh();
				btnCameraAdjustmentTab_Refresh();
				btnFocusPositionTab_Refresh();
				btnFocusAdjustmentTab_Refresh();
				btnEnvironmentPositionTab_Refresh();
				btnEnvironmentAdjustmentTab_Refresh();
				btnEnvironmentAlignmentTab_Refresh();
				btnEnvironmentReadjustmentTab_Refresh();

				#endregion

				#region Information

				// 파일 버전
				txtFileInfoFilePropertiesFileVersion.Text = cameraCalibration.FileVersion;

				// 생성 일시
				txtFileInfoFilePropertiesCreateDateTime.Text = cameraCalibration.CreateDateTime.ToString("dd.MM.yyyy HH:mm:ss");

				// 파일 설명
				txtFileInfoFilePropertiesDescription.Text = cameraCalibration.Description;

				// 카메라 제조사
				txtFileInfoCameraPropertiesManufacturer.Text = cameraCalibration.CameraManufacturer;

				// 카메라 모델명
				txtFileInfoCameraPropertiesModel.Text = cameraCalibration.CameraModel;

				// 카메라 시리얼번호
				txtFileInfoCameraPropertiesSerialNumber.Text = cameraCalibration.CameraSerialNumber;

				// 렌즈 제조사
				txtFileInfoLensPropertiesManufacturer.Text = cameraCalibration.LensManufacturer;

				// 렌즈 모델명
				txtFileInfoLensPropertiesModel.Text = cameraCalibration.LensModel;

				// 렌즈 시리얼번호
				txtFileInfoLensPropertiesSerialNumber.Text = cameraCalibration.LensSerialNumber;

				#endregion
			}
			catch (Exception ex)
			{
				// The exception is written to the calibration console and is not rethrown.
				// Controls updated before the failure keep their new values, and the rest keep
				// whatever they showed before.
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Zoom / Focus 부동 소수점 보정.
		/// </summary>
		private float zoomFocusRound(float data)
		{
			// The upper check runs first, so a value within zoomFocusProximateDelta of 1, or any
			// value above 1, returns 1. Failing that, a value within the delta of 0, or below 0,
			// returns 0. For example, with a delta of 0.001: 0.9995 becomes 1, 0.0004 becomes 0,
			// and 0.5 is returned unchanged. A NaN fails both comparisons and passes through
			// unchanged.
			if (data + zoomFocusProximateDelta > 1) return 1;
			else if (data - zoomFocusProximateDelta < 0) return 0;
			else return data;
		}
		#endregion
	}
}
