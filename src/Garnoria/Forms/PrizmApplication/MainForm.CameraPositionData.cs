using Garnoria.Net.JSON;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
	{
		/// <summary>
		/// Rebuilds the selected row's entry in the three camera position curves from the edit
		/// boxes, then writes the cleaned values back to the boxes. It does nothing when no row is
		/// selected. A null sender skips the graph redraw but still updates the data, the tab state
		/// and the console.
		/// </summary>
		private void btnCameraPositionCalibrationValueUpdate_Click(object sender, EventArgs e)
		{
			try
			{
				if (dgvCameraPositionCalibrationData.SelectedRows.Count > 0)
				{
					// Text that fails to parse becomes 0, so an empty or mistyped box stores 0
					// instead of stopping the update.
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValueZoom.Text, out float zoom)) { zoom = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValueFocus.Text, out float focus)) { focus = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValuePositionX.Text, out float x)) { x = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValuePositionY.Text, out float y)) { y = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValuePositionZ.Text, out float z)) { z = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValueRotationX.Text, out float rx)) { rx = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValueRotationY.Text, out float ry)) { ry = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValueRotationZ.Text, out float rz)) { rz = 0.0f; }
					if (!Garnoria.Utilities.StringUtilities.TryParseFloat(txtCameraPositionCalibrationValueHFOV.Text, out float hfov)) { hfov = 0.0f; }

					System.Numerics.Vector3 position = new System.Numerics.Vector3(x, y, z);
					System.Numerics.Quaternion rotation = Garnoria.Utilities.QuaternionUtilities.Euler(rx, ry, rz);
					// The rotation is stored as a quaternion and shown as the Euler angles read
					// back from it. The boxes can therefore show different but equivalent angles
					// from those typed.
					System.Numerics.Vector3 euler = Garnoria.Utilities.QuaternionUtilities.EulerAngles(rotation);

					// Only zoom, focus and HFOV are clamped. Position and rotation are stored as
					// typed. Clamping runs before rounding, so the rounding only ever sees values
					// in range.
					zoom = Math.Min(Math.Max(zoom, 0.0f), 1.0f);
					focus = Math.Min(Math.Max(focus, 0.0f), 1.0f);
					hfov = Math.Min(Math.Max(hfov, 0.0f), 360.0f);

					// The rounded zoom and focus become the keys of all three new entries and are
					// also written back to the boxes, so the boxes show the stored keys.
					zoom = zoomFocusRound(zoom);
					focus = zoomFocusRound(focus);

					txtCameraPositionCalibrationValueZoom.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(zoom);
					txtCameraPositionCalibrationValueFocus.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(focus);
					txtCameraPositionCalibrationValuePositionX.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(x);
					txtCameraPositionCalibrationValuePositionY.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(y);
					txtCameraPositionCalibrationValuePositionZ.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(z);
					txtCameraPositionCalibrationValueRotationX.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(euler.X);
					txtCameraPositionCalibrationValueRotationY.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(euler.Y);
					txtCameraPositionCalibrationValueRotationZ.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(euler.Z);
					txtCameraPositionCalibrationValueHFOV.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(hfov);

					// One row index addresses all three lists, so they must stay the same length
					// and order as the grid rows. The entry is replaced in place, so the row count
					// does not change.
					cameraCalibration.CalibrationData.CameraPosition.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index] = new Garnoria.Utilities.BiaxialData<System.Numerics.Vector3>(zoom, focus, position);
					cameraCalibration.CalibrationData.CameraRotation.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index] = new Garnoria.Utilities.BiaxialData<System.Numerics.Quaternion>(zoom, focus, rotation);
					cameraCalibration.CalibrationData.CameraHFOV.DataList[dgvCameraPositionCalibrationData.SelectedRows[0].Index] = new Garnoria.Utilities.BiaxialData<float>(zoom, focus, hfov);

					// Update runs on each curve only after all three lists hold the replaced
					// entry.
					cameraCalibration.CalibrationData.CameraPosition.Update();
					cameraCalibration.CalibrationData.CameraRotation.Update();
					cameraCalibration.CalibrationData.CameraHFOV.Update();

					// The selected row is read before Refresh rebuilds the grid, so the selection
					// can be restored afterwards. This works because the row count is unchanged.
					int selectedRowIndex = dgvCameraPositionCalibrationData.Rows.GetFirstRow(DataGridViewElementStates.Selected);

					// The grid rows come from the HFOV list alone, showing zoom, focus and HFOV to
					// four decimals. The position and rotation lists are assumed to follow the
					// same order.
					DataGridViewUtilities.Refresh(dgvCameraPositionCalibrationData, cameraCalibration.CalibrationData.CameraHFOV.DataList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Value)).ToArray());

					dgvCameraPositionCalibrationData.Rows[selectedRowIndex].Selected = true;

					// The arrow-key handlers pass a null sender and skip the redraw. Return and
					// the button pass a sender, so the graph is drawn.
					if (sender != null)
					{
						dgvCameraPositionCalibrationData_Graph();
					}
					// The tab state is refreshed after every edit because a changed zoom or focus
					// key can create or remove a near-duplicate.
					btnCameraPositionTab_Refresh();

					txtCalibrationConsole_AppendText(
					string.Format("Camera position HFOV: {0:F4}", hfov),
					string.Format("Camera position Position: {0:F4}    {1:F4}    {2:F4}", position.X, position.Y, position.Z),
					string.Format("Camera position Rotation: {0:F4}    {1:F4}    {2:F4}", euler.X, euler.Y, euler.Z)
					);
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Lists the tracking positions as "01    x    y    z", numbered from 1 with two digits.
		/// When there are none, a "-" placeholder keeps SelectedIndex = 0 valid.
		/// </summary>
		private void cbCameraPositionLayoutNearestPoint_Refresh()
		{
			try
			{
				int index = 1;

				cbCameraPositionLayoutNearestPoint.Items.Clear();

				if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
				{
					cbCameraPositionLayoutNearestPoint.Items.Add("-");
				}

				// index is incremented inside the Select lambda. This numbers the items correctly
				// only because ToArray runs the lambda once per item, in order.
				cbCameraPositionLayoutNearestPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0}    {1:F4}    {2:F4}    {3:F4}", index++.ToString("D2"), t.X, t.Y, t.Z)).ToArray());

				cbCameraPositionLayoutNearestPoint.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Same list as the nearest-point box, with the same numbering and the same "-"
		/// placeholder, for the distant-point box.
		/// </summary>
		private void cbCameraPositionLayoutDistantPoint_Refresh()
		{
			try
			{
				int index = 1;

				cbCameraPositionLayoutDistantPoint.Items.Clear();

				if (cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
				{
					cbCameraPositionLayoutDistantPoint.Items.Add("-");
				}

				cbCameraPositionLayoutDistantPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0}    {1:F4}    {2:F4}    {3:F4}", index++.ToString("D2"), t.X, t.Y, t.Z)).ToArray());

				cbCameraPositionLayoutDistantPoint.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Up and Down step a position box by zoomFocusTickSpread and save at once. Return saves
		/// and redraws the graph. No clamp is applied here, and position values are not clamped by
		/// the update either.
		/// </summary>
		private void txtCameraPositionCalibrationValuePosition_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (sender is TextBox)
				{
					TextBox thisTextBox = (TextBox)sender;

					if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
					{
						// Leaving Handled false lets the text box still process the arrow key
						// itself.
						e.Handled = false;

						if (!Garnoria.Utilities.StringUtilities.TryParseFloat(thisTextBox.Text, out float value)) { value = 0.0f; }

						if (e.KeyCode == Keys.Up)
						{
							value += zoomFocusTickSpread;
						}
						else
						{
							value -= zoomFocusTickSpread;
						}
						// The new text is written before the update runs, because the update reads
						// every value back from the boxes.
						thisTextBox.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(value);

						// A null sender stores the value without redrawing the graph on every
						// step.
						btnCameraPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
					}

					if (e.KeyCode == Keys.Return)
					{
						// Passing the button as sender makes the update redraw the graph.
						btnCameraPositionCalibrationValueUpdate_Click(btnCameraPositionCalibrationValueUpdate, EventArgs.Empty);

						e.Handled = true;
						// SuppressKeyPress stops the KeyPress, so the text box does not beep or
						// insert the key.
						e.SuppressKeyPress = true;
					}
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Same stepping as the position boxes, but by zoomFocusProximateDelta. The step is applied
		/// to the Euler angle in the box, which the update then normalizes through a quaternion.
		/// </summary>
		private void txtCameraPositionCalibrationValueRotation_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (sender is TextBox)
				{
					TextBox thisTextBox = (TextBox)sender;

					if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
					{
						e.Handled = false;

						if (!Garnoria.Utilities.StringUtilities.TryParseFloat(thisTextBox.Text, out float value)) { value = 0.0f; }

						if (e.KeyCode == Keys.Up)
						{
							value += zoomFocusProximateDelta;
						}
						else
						{
							value -= zoomFocusProximateDelta;
						}
						thisTextBox.Text = Garnoria.Utilities.SingleUtilities.ToFloatString(value);

						btnCameraPositionCalibrationValueUpdate_Click(null, EventArgs.Empty);
					}

					if (e.KeyCode == Keys.Return)
					{
						btnCameraPositionCalibrationValueUpdate_Click(btnCameraPositionCalibrationValueUpdate, EventArgs.Empty);

						e.Handled = true;
						e.SuppressKeyPress = true;
					}
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Delete runs the same handler as the delete button, with a null sender, and is suppressed
		/// so the grid does not act on the key as well.
		/// </summary>
		private void dgvCameraPositionCalibrationData_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.Delete)
				{
					btnCameraPositionCalibrationDataDelete_Click(null, EventArgs.Empty);

					e.Handled = true;
					e.SuppressKeyPress = true;
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Derives the tracker-to-camera rotation, the position offset and the HFOV from four
		/// target points, each recorded with its own tracker pose. Every point is first carried
		/// into the pose of another point as target minus tracker position, rotated by that pose
		/// times the inverse of its own pose, plus the other tracker position.
		/// </summary>
		private void dgvCameraPositionCalibrationData_GetCalibrationDataValue(System.Numerics.Vector3 cameraPositionTargetPoint0, System.Numerics.Vector3 cameraPositionTargetPoint1, System.Numerics.Vector3 cameraPositionTargetPoint2, System.Numerics.Vector3 cameraPositionTargetPoint3, System.Numerics.Vector3 cameraPositionTrackerPosition0, System.Numerics.Vector3 cameraPositionTrackerPosition1, System.Numerics.Vector3 cameraPositionTrackerPosition2, System.Numerics.Vector3 cameraPositionTrackerPosition3, System.Numerics.Quaternion cameraPositionTrackerRotation0, System.Numerics.Quaternion cameraPositionTrackerRotation1, System.Numerics.Quaternion cameraPositionTrackerRotation2, System.Numerics.Quaternion cameraPositionTrackerRotation3, out System.Numerics.Quaternion trackerToCameraRotationRight, out System.Numerics.Vector3 trackerToCameraPositionRight, out float cameraHFOVRight)
		{
			// t1 is target 1 carried into pose 0, minus target 0.
			System.Numerics.Quaternion rotationDiff = cameraPositionTrackerRotation0 * System.Numerics.Quaternion.Inverse(cameraPositionTrackerRotation1);
			System.Numerics.Vector3 t1 = (Garnoria.Utilities.QuaternionUtilities.Rotate(cameraPositionTargetPoint1 - cameraPositionTrackerPosition1, rotationDiff) + cameraPositionTrackerPosition0) - cameraPositionTargetPoint0;
			// This first rotation maps local Z onto t1 expressed in tracker 0's local frame. Its
			// spin about Z is still undetermined and is fixed below.
			System.Numerics.Quaternion oldTrackerToCameraRotationLeft = Garnoria.Utilities.QuaternionUtilities.FromToRotation(System.Numerics.Vector3.UnitZ, Garnoria.Utilities.QuaternionUtilities.Rotate(t1, System.Numerics.Quaternion.Inverse(cameraPositionTrackerRotation0)));

			rotationDiff = cameraPositionTrackerRotation0 * System.Numerics.Quaternion.Inverse(cameraPositionTrackerRotation3);
			System.Numerics.Vector3 t2 = (Garnoria.Utilities.QuaternionUtilities.Rotate(cameraPositionTargetPoint3 - cameraPositionTrackerPosition3, rotationDiff) + cameraPositionTrackerPosition0) - cameraPositionTargetPoint0;
			// The vector part of a quaternion lies along its rotation axis. axis is therefore
			// taken from the turn between t1 and t2.
			System.Numerics.Quaternion t = Garnoria.Utilities.QuaternionUtilities.FromToRotation(t1, t2);
			System.Numerics.Vector3 axis = new System.Numerics.Vector3(t.X, t.Y, t.Z);

			System.Numerics.Vector3 v1 = Garnoria.Utilities.QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitY, cameraPositionTrackerRotation0 * oldTrackerToCameraRotationLeft);
			// Angle returns degrees here, which are converted to radians for CreateFromAxisAngle.
			// Both signs are built because the angle carries no direction.
			System.Numerics.Quaternion spin1 = System.Numerics.Quaternion.CreateFromAxisAngle(System.Numerics.Vector3.UnitZ, Garnoria.Utilities.QuaternionUtilities.Angle(axis, v1) * 0.017453292f);
			System.Numerics.Quaternion spin2 = System.Numerics.Quaternion.CreateFromAxisAngle(System.Numerics.Vector3.UnitZ, -Garnoria.Utilities.QuaternionUtilities.Angle(axis, v1) * 0.017453292f);

			System.Numerics.Vector3 v2 = Garnoria.Utilities.QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitY, cameraPositionTrackerRotation0 * oldTrackerToCameraRotationLeft * spin1);
			System.Numerics.Vector3 v3 = Garnoria.Utilities.QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitY, cameraPositionTrackerRotation0 * oldTrackerToCameraRotationLeft * spin2);

			// The spin that leaves local Y closer to axis wins. On a tie, spin1 is kept.
			System.Numerics.Quaternion spin = Garnoria.Utilities.QuaternionUtilities.Angle(axis, v3) < Garnoria.Utilities.QuaternionUtilities.Angle(axis, v2) ? spin2 : spin1;

			rotationDiff = cameraPositionTrackerRotation2 * System.Numerics.Quaternion.Inverse(cameraPositionTrackerRotation3);
			// u is target 3 carried into pose 2. v2Diff runs from target 2 to that point.
			System.Numerics.Vector3 u = Garnoria.Utilities.QuaternionUtilities.Rotate(cameraPositionTargetPoint3 - cameraPositionTrackerPosition3, rotationDiff) + cameraPositionTrackerPosition2;
			System.Numerics.Vector3 v = cameraPositionTargetPoint2;
			System.Numerics.Vector3 v2Diff = u - cameraPositionTargetPoint2;

			rotationDiff = cameraPositionTrackerRotation2 * System.Numerics.Quaternion.Inverse(cameraPositionTrackerRotation0);
			System.Numerics.Vector3 w = (Garnoria.Utilities.QuaternionUtilities.Rotate(cameraPositionTargetPoint0 - cameraPositionTrackerPosition0, rotationDiff) + cameraPositionTrackerPosition2);
			// w is target 0 carried into pose 2. w2 is the local Z axis at pose 2 after the full
			// rotation, left times spin.
			System.Numerics.Vector3 w2 = Garnoria.Utilities.QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitZ, cameraPositionTrackerRotation2 * oldTrackerToCameraRotationLeft * spin);

			// These dot products set up the closest approach of two lines: A(f) = w + f·w2 and
			// B(s) = v + s·v2Diff. gLeft and gRight are (v − w)·v2Diff and (v − w)·w2.
			float gLeft = ((v.X - w.X) * v2Diff.X) + ((v.Y - w.Y) * v2Diff.Y) + ((v.Z - w.Z) * v2Diff.Z);
			float gRight = ((v.X - w.X) * w2.X) + ((v.Y - w.Y) * w2.Y) + ((v.Z - w.Z) * w2.Z);

			float uLeft = (v2Diff.X * v2Diff.X) + (v2Diff.Y * v2Diff.Y) + (v2Diff.Z * v2Diff.Z);
			float uRight = (v2Diff.X * w2.X) + (v2Diff.Y * w2.Y) + (v2Diff.Z * w2.Z);

			float vLeft = (w2.X * v2Diff.X) + (w2.Y * v2Diff.Y) + (w2.Z * v2Diff.Z);
			float vRight = (w2.X * w2.X) + (w2.Y * w2.Y) + (w2.Z * w2.Z);

			// Solving the pair of normal equations gives f = (gL·uR − gR·uL)/(vL·uR − vR·uL). When
			// w2 is parallel to v2Diff, the denominator is zero and f is not finite.
			float f = ((gLeft * uRight) - (gRight * uLeft)) / ((vLeft * uRight) - (vRight * uLeft));
			System.Numerics.Vector3 t3 = new System.Numerics.Vector3(w.X + (f * w2.X), w.Y + (f * w2.Y), w.Z + (f * w2.Z));
			// t3 is the point on line A nearest line B. tp is that point relative to tracker 2, in
			// tracker 2's local frame.
			System.Numerics.Vector3 tp = Garnoria.Utilities.QuaternionUtilities.Rotate(t3 - cameraPositionTrackerPosition2, System.Numerics.Quaternion.Inverse(cameraPositionTrackerRotation2));

			trackerToCameraRotationRight = oldTrackerToCameraRotationLeft * spin;
			// The offset is expressed in the camera frame by undoing the output rotation. Callers
			// rotate it back with the same rotation.
			trackerToCameraPositionRight = Garnoria.Utilities.QuaternionUtilities.Rotate(tp, System.Numerics.Quaternion.Inverse(trackerToCameraRotationRight));
			// A NaN offset, such as from 0/0 in f, is replaced by zero so the result can still be
			// stored.
			if (Garnoria.Utilities.Vector3Utilities.IsNaN(trackerToCameraPositionRight)) { trackerToCameraPositionRight = System.Numerics.Vector3.Zero; }

			// HFOV = 2·atan(tan(angle)/(1 − 2·frameCrosshairOffset)), where angle is between
			// v2Diff and w2. Example: 30° and offset 0.25 give 2·atan(0.577/0.5) ≈ 98.2°, while
			// offset 0 gives 60°. At offset 0.5 the divisor is zero.
			cameraHFOVRight = (float)(2.0 * Math.Atan(Math.Tan(Garnoria.Utilities.QuaternionUtilities.Angle(v2Diff, w2) * 0.017453292f) / (1.0f - (2.0f * frameCrosshairOffset))) * 57.29578f);
		}

		/// <summary>
		/// Marks a row red when another entry lies within zoomFocusProximateDelta of its zoom and
		/// focus, measured as |dx| + |dy|. The tab Tag is null with no entries, true when none are
		/// marked, and false otherwise.
		/// </summary>
		private void btnCameraPositionTab_Refresh()
		{
			try
			{
				int flagCount = 0;

				for (int i = 0; i < cameraCalibration.CalibrationData.CameraPosition.DataList.Count; i++)
				{
					double x = cameraCalibration.CalibrationData.CameraPosition.DataList[i].X;
					double y = cameraCalibration.CalibrationData.CameraPosition.DataList[i].Y;

					// The count includes the entry itself, hence > 1. Example: with delta 0.01,
					// (0.500, 0.500) and (0.505, 0.503) are 0.008 apart, so both are marked. Each
					// row scans the whole list, so the cost grows with the square of the count.
					if (cameraCalibration.CalibrationData.CameraPosition.DataList.Count(t => (Math.Abs(t.X - x) + Math.Abs(t.Y - y)) < zoomFocusProximateDelta) > 1)
					{
						dgvCameraPositionCalibrationData.Rows[i].Tag = true;
						DataGridViewUtilities.SetForeColor(dgvCameraPositionCalibrationData.Rows[i], red700Color, red300Color);
						flagCount++;
					}
				}

				if (cameraCalibration.CalibrationData.CameraPosition.DataList.Count == 0)
				{
					btnCameraPositionTab.Tag = null;
				}
				else if (flagCount == 0)
				{
					btnCameraPositionTab.Tag = true;
				}
				else
				{
					btnCameraPositionTab.Tag = false;
				}

				dgvCameraPositionCalibrationData.Invalidate();
				btnCameraPositionTab.Invalidate();
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Plots zoom on X and focus on Y, both 0..1, inside margins of 32 px left, 12 px right, 12
		/// px top and 24 px bottom. Invoke runs the drawing on the UI thread. Example: with a width
		/// of 244 the plot is 200 px wide, so zoom 0.5 lands at x = 132.
		/// </summary>
		private void dgvCameraPositionCalibrationData_Graph()
		{
			this.Invoke((MethodInvoker)delegate ()
			{
				try
				{
					int w = pbCameraPositionCalibrationData.Width;
					int h = pbCameraPositionCalibrationData.Height;
					Bitmap bitmap = new Bitmap(w, h);

					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
						graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
						graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
						graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

						graphics.Clear(grey800Color);

						// Eleven vertical lines give ticks 0.0 to 1.0 in steps of 0.1, each
						// labelled under the axis.
						for (int i = 0; i < 11; i++)
						{
							graphics.DrawLine(pbGrey300Alpha192Pen1, 32.0f + (((w - 32 - 12) * i) / 10.0f), h - 24, 32.0f + (((w - 32 - 12) * i) / 10.0f), 12);
							graphics.DrawString(string.Format("{0:F1}", i / 10.0f), MSS675RFont, grey300Alpha128Brush, 32.0f + (((w - 32 - 12) * i) / 10.0f), (h - 24) + 12, centerCenterAlignmentStringFormat);
						}
						// Three horizontal lines give 0.0, 0.5 and 1.0, with labels right-aligned
						// at x = 24.
						for (int i = 0; i < 3; i++)
						{
							graphics.DrawLine(pbGrey300Alpha192Pen1, 32.0f, h - 24 - (((h - 24 - 12) * i) / 2.0f), w - 12, h - 24 - (((h - 24 - 12) * i) / 2.0f));
							graphics.DrawString(string.Format("{0:F1}", i / 2.0f), MSS675RFont, grey300Alpha128Brush, 24.0f, h - 24 - (((h - 24 - 12) * i) / 2.0f), rightCenterAlignmentStringFormat);
						}
						// Each axis is drawn twice, one pixel apart, to make it two pixels thick.
						graphics.DrawLine(pbGrey300Pen1, 32, h - 24, 32, 12);
						graphics.DrawLine(pbGrey300Pen1, 32, h - 24, w - 12, h - 24);
						graphics.DrawLine(pbGrey300Pen1, 31, (h - 24) + 1, 31, 12);
						graphics.DrawLine(pbGrey300Pen1, 31, (h - 24) + 1, w - 12, (h - 24) + 1);

						for (int i = 0; i < cameraPositionCalibrationGraphPointArray.Length; i++)
						{
							// A 4 px dot inside an 8 px ring, both centred on the point, which is
							// why the offsets are 2 and 4.
							graphics.DrawEllipse(pbOrange600Pen4, 32.0f + (((w - 32 - 12) * cameraPositionCalibrationGraphPointArray[i].X)) - 2.0f, h - 24 - (((h - 24 - 12) * cameraPositionCalibrationGraphPointArray[i].Y)) - 2.0f, 4.0f, 4.0f);
							graphics.DrawEllipse(pbGrey300Pen1, 32.0f + (((w - 32 - 12) * cameraPositionCalibrationGraphPointArray[i].X)) - 4.0f, h - 24 - (((h - 24 - 12) * cameraPositionCalibrationGraphPointArray[i].Y)) - 4.0f, 8.0f, 8.0f);
						}
						for (int i = 0; i < cameraCalibration.CalibrationData.CameraHFOV.DataList.Count; i++)
						{
							// Stored entries are drawn in green from the HFOV list, whose X and Y
							// are the zoom and focus keys.
							graphics.DrawEllipse(pbGreen600Pen4, 32.0f + (((w - 32 - 12) * (float)cameraCalibration.CalibrationData.CameraHFOV.DataList[i].X)) - 2.0f, h - 24 - (((h - 24 - 12) * (float)cameraCalibration.CalibrationData.CameraHFOV.DataList[i].Y)) - 2.0f, 4.0f, 4.0f);
							graphics.DrawEllipse(pbGrey300Pen1, 32.0f + (((w - 32 - 12) * (float)cameraCalibration.CalibrationData.CameraHFOV.DataList[i].X)) - 4.0f, h - 24 - (((h - 24 - 12) * (float)cameraCalibration.CalibrationData.CameraHFOV.DataList[i].Y)) - 4.0f, 8.0f, 8.0f);
						}
					}

					pbCameraPositionCalibrationData.Image = bitmap;
				}
				catch (Exception ex)
				{
					txtCalibrationConsole_AppendExceptionMessage(ex);
				}
			});
		}

		/// <summary>
		/// Records the current tracker pose and one tracking point into the slot chosen in the
		/// position box. The ten slots form the pairs used when the calibration is added. Nothing
		/// is recorded unless tracking points exist and the nearest and distant choices differ.
		/// </summary>
		private void btnInitialPositionLayoutAdd_Click(object sender, EventArgs e)
		{
			try
			{
				if (cameraCalibration.CalibrationData.TrackingPosition.Count > 0 && cbInitialPositionLayoutNearestPoint.SelectedIndex != cbInitialPositionLayoutDistantPoint.SelectedIndex)
				{
					// Even slots take the nearest point and odd slots the distant point, so each
					// pair is one nearest and one distant reading.
					if (cbInitialPositionLayoutPosition.SelectedIndex == 0 || cbInitialPositionLayoutPosition.SelectedIndex == 2 || cbInitialPositionLayoutPosition.SelectedIndex == 4 || cbInitialPositionLayoutPosition.SelectedIndex == 6 || cbInitialPositionLayoutPosition.SelectedIndex == 8)
					{
						initialPositionTargetPointList[cbInitialPositionLayoutPosition.SelectedIndex] = cameraCalibration.CalibrationData.TrackingPosition[cbInitialPositionLayoutNearestPoint.SelectedIndex];
					}
					else
					{
						initialPositionTargetPointList[cbInitialPositionLayoutPosition.SelectedIndex] = cameraCalibration.CalibrationData.TrackingPosition[cbInitialPositionLayoutDistantPoint.SelectedIndex];
					}
					// The pose is read from the tracker objects at the moment of the click.
					initialPositionTrackerPositionList[cbInitialPositionLayoutPosition.SelectedIndex] = cameraTrackingPositionObject.Value;
					initialPositionTrackerRotationList[cbInitialPositionLayoutPosition.SelectedIndex] = cameraTrackingRotationObject.Value;

					// The grid shows only each slot's rotation, as Euler angles, one row per slot.
					DataGridViewUtilities.Refresh(dgvInitialPositionLayoutData, initialPositionTrackerRotationList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", Garnoria.Utilities.QuaternionUtilities.EulerAngles(t).X, Garnoria.Utilities.QuaternionUtilities.EulerAngles(t).Y, Garnoria.Utilities.QuaternionUtilities.EulerAngles(t).Z)).ToArray());

					// This relies on grid row i being slot i.
					dgvInitialPositionLayoutData.Rows[cbInitialPositionLayoutPosition.SelectedIndex].Selected = true;
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// A right click moves to the next slot and stops at index 9, so the slots can be filled in
		/// order without opening the box.
		/// </summary>
		private void btnInitialPositionLayoutAdd_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Right)
				{
					if (cbInitialPositionLayoutPosition.Items.Count > 0 && cbInitialPositionLayoutPosition.SelectedIndex < 9)
					{
						cbInitialPositionLayoutPosition.SelectedIndex += 1;
					}
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}

		/// <summary>
		/// Resets all ten slots to zero position and identity rotation, which the calibration add
		/// treats as empty.
		/// </summary>
		private void btnInitialPositionLayoutDataClear_Click(object sender, EventArgs e)
		{
			try
			{
				initialPositionTargetPointList.Clear();
				initialPositionTrackerPositionList.Clear();
				initialPositionTrackerRotationList.Clear();

				for (int i = 0; i < 10; i++)
				{
					initialPositionTargetPointList.Add(System.Numerics.Vector3.Zero);
					initialPositionTrackerPositionList.Add(System.Numerics.Vector3.Zero);
					initialPositionTrackerRotationList.Add(System.Numerics.Quaternion.Identity);
				}

				DataGridViewUtilities.Refresh(dgvInitialPositionLayoutData, initialPositionTrackerRotationList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", Garnoria.Utilities.QuaternionUtilities.EulerAngles(t).X, Garnoria.Utilities.QuaternionUtilities.EulerAngles(t).Y, Garnoria.Utilities.QuaternionUtilities.EulerAngles(t).Z)).ToArray());

				// Refresh has just produced ten rows, so row 0 exists.
				dgvInitialPositionLayoutData.Rows[0].Selected = true;

				if (cbInitialPositionLayoutPosition.Items.Count > 0)
				{
					cbInitialPositionLayoutPosition.SelectedIndex = 0;
				}
			}
			catch (Exception ex)
			{
				txtCalibrationConsole_AppendExceptionMessage(ex);
			}
		}
	}
}
