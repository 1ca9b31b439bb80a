/*
 * Calibrates two offsets on the main form: the camera tracking-tool offset and the camera tracking
 * offset. Each flow keeps four measurement slots in parallel lists, which a clear handler resets
 * to zero positions and identity rotations. Other handlers fill the slots, derive an offset from
 * them, and write it as position and Euler-angle text into the offset text boxes. They then invoke
 * the matching update click handler with a null sender. The tracking-tool rotation can also come
 * from typed PTZ offset and distance readings. Every handler catches its own exceptions and
 * appends them to the calibration console, so none escapes the UI event.
 */
using Garnoria.Data;
using Garnoria.Data.Filtering;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.OpenVR;
using Garnoria.Forms;
using Garnoria.Net.FreeD;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Puts the three tracking-tool lists back to four empty slots. The calibration handler
        /// reads indexes 0 to 3 directly, so fewer entries would make it throw.
        /// </summary>
        private void btnTrackingToolLayoutDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                trackingToolTargetPointList.Clear();
                trackingToolTrackerPositionList.Clear();
                trackingToolTrackerRotationList.Clear();
                // A zero position with identity rotation is the marker the calibration handler
                // treats as "not measured", so every slot starts skipped.
                for (int i = 0; i < 4; i++)
                {
                    trackingToolTargetPointList.Add(Vector3.Zero);
                    trackingToolTrackerPositionList.Add(Vector3.Zero);
                    trackingToolTrackerRotationList.Add(Quaternion.Identity);
                }
                // The grid shows each slot's rotation as Euler angles to four decimals; after a
                // reset every row reads zero.
                DataGridViewUtilities.Refresh(dgvTrackingToolLayoutData, trackingToolTrackerRotationList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", QuaternionUtilities.EulerAngles(t).X, QuaternionUtilities.EulerAngles(t).Y, QuaternionUtilities.EulerAngles(t).Z)).ToArray());
                dgvTrackingToolLayoutData.Rows[0].Selected = true;
                // Setting SelectedIndex on an empty combo box throws, hence the item count check.
                if(cbTrackingToolLayoutMeasurement.Items.Count > 0)
                {
                    cbTrackingToolLayoutMeasurement.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Averages up to four measured slots into one tool rotation. The tool position is left as
        /// the current one.
        /// </summary>
        private void btnTrackingToolCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                int calibrationMeasurementCount = 0;
                Quaternion offsetRotation = Quaternion.Identity;
                Vector3 offsetPosition = Vector3.Zero;
                // A slot counts only if its tracker pose differs from the cleared state. A real
                // reading at exactly the origin with identity rotation would also be skipped.
                if (trackingToolTrackerRotationList[0] != Quaternion.Identity || trackingToolTrackerPositionList[0] != Vector3.Zero)
                {
                    // Tool tip in world space is the tracker position plus the current offset
                    // rotated by the tracker rotation. The difference runs from that tip to the
                    // slot's target point.
                    Vector3 trackingToolToPointOffset = trackingToolTargetPointList[0] - (trackingToolTrackerPositionList[0] + QuaternionUtilities.Rotate(cameraTrackingToolOffsetPosition, trackingToolTrackerRotationList[0]));
                    // Rotating the world vector by the inverse tracker rotation expresses it in
                    // the tracker's own frame. The result is the rotation that turns +Z onto it.
                    Quaternion newOffsetRotation = QuaternionUtilities.FromToRotation(Vector3.UnitZ, QuaternionUtilities.Rotate(trackingToolToPointOffset, Quaternion.Inverse(trackingToolTrackerRotationList[0])));
                    // Weight 1/(n+1) makes a running mean. The first slot uses t = 1, replacing
                    // identity outright. A second uses t = 1/2, landing midway between the two. A
                    // third uses 1/3, and so on.
                    offsetRotation = Quaternion.Slerp(offsetRotation, newOffsetRotation, 1.0f / (calibrationMeasurementCount + 1));
                    // Position is copied unchanged; only the rotation is derived here.
                    offsetPosition = cameraTrackingToolOffsetPosition;
                    calibrationMeasurementCount++;
                }
                if (trackingToolTrackerRotationList[1] != Quaternion.Identity || trackingToolTrackerPositionList[1] != Vector3.Zero)
                {
                    Vector3 trackingToolToPointOffset = trackingToolTargetPointList[1] - (trackingToolTrackerPositionList[1] + QuaternionUtilities.Rotate(cameraTrackingToolOffsetPosition, trackingToolTrackerRotationList[1]));
                    Quaternion newOffsetRotation = QuaternionUtilities.FromToRotation(Vector3.UnitZ, QuaternionUtilities.Rotate(trackingToolToPointOffset, Quaternion.Inverse(trackingToolTrackerRotationList[1])));
                    offsetRotation = Quaternion.Slerp(offsetRotation, newOffsetRotation, 1.0f / (calibrationMeasurementCount + 1));
                    offsetPosition = cameraTrackingToolOffsetPosition;
                    calibrationMeasurementCount++;
                }
                if (trackingToolTrackerRotationList[2] != Quaternion.Identity || trackingToolTrackerPositionList[2] != Vector3.Zero)
                {
                    Vector3 trackingToolToPointOffset = trackingToolTargetPointList[2] - (trackingToolTrackerPositionList[2] + QuaternionUtilities.Rotate(cameraTrackingToolOffsetPosition, trackingToolTrackerRotationList[2]));
                    Quaternion newOffsetRotation = QuaternionUtilities.FromToRotation(Vector3.UnitZ, QuaternionUtilities.Rotate(trackingToolToPointOffset, Quaternion.Inverse(trackingToolTrackerRotationList[2])));
                    offsetRotation = Quaternion.Slerp(offsetRotation, newOffsetRotation, 1.0f / (calibrationMeasurementCount + 1));
                    offsetPosition = cameraTrackingToolOffsetPosition;
                    calibrationMeasurementCount++;
                }
                if (trackingToolTrackerRotationList[3] != Quaternion.Identity || trackingToolTrackerPositionList[3] != Vector3.Zero)
                {
                    Vector3 trackingToolToPointOffset = trackingToolTargetPointList[3] - (trackingToolTrackerPositionList[3] + QuaternionUtilities.Rotate(cameraTrackingToolOffsetPosition, trackingToolTrackerRotationList[3]));
                    Quaternion newOffsetRotation = QuaternionUtilities.FromToRotation(Vector3.UnitZ, QuaternionUtilities.Rotate(trackingToolToPointOffset, Quaternion.Inverse(trackingToolTrackerRotationList[3])));
                    offsetRotation = Quaternion.Slerp(offsetRotation, newOffsetRotation, 1.0f / (calibrationMeasurementCount + 1));
                    offsetPosition = cameraTrackingToolOffsetPosition;
                    calibrationMeasurementCount++;
                }
                // With no measured slot the text boxes and the applied offset stay as they were.
                if (calibrationMeasurementCount > 0)
                {
                    Vector3 offsetEulerAngles = QuaternionUtilities.EulerAngles(offsetRotation);
                    txtCameraTrackingToolOffsetPositionX.Text = SingleUtilities.ToFloatString(offsetPosition.X);
                    txtCameraTrackingToolOffsetPositionY.Text = SingleUtilities.ToFloatString(offsetPosition.Y);
                    txtCameraTrackingToolOffsetPositionZ.Text = SingleUtilities.ToFloatString(offsetPosition.Z);
                    txtCameraTrackingToolOffsetRotationX.Text = SingleUtilities.ToFloatString(offsetEulerAngles.X);
                    txtCameraTrackingToolOffsetRotationY.Text = SingleUtilities.ToFloatString(offsetEulerAngles.Y);
                    txtCameraTrackingToolOffsetRotationZ.Text = SingleUtilities.ToFloatString(offsetEulerAngles.Z);
                    btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Rebuilds the point list from the calibration's tracking positions. Each item gets a
        /// two-digit 1-based label and the coordinates to four decimals, for example "01    0.1000
        /// 0.2000    0.3000".
        /// </summary>
        private void cbTrackingToolLayoutPoint_Refresh()
        {
            try
            {
                int pointIndex = 1;
                cbTrackingToolLayoutPoint.Items.Clear();
                // The "-" placeholder keeps SelectedIndex = 0 valid when there are no positions.
                if(cameraCalibration.CalibrationData.TrackingPosition.Count == 0)
                {
                    cbTrackingToolLayoutPoint.Items.Add("-");
                }
                // pointIndex is captured by the lambda and incremented as ToArray enumerates, so
                // labels follow list order. From 100 onward "D2" yields three digits.
                cbTrackingToolLayoutPoint.Items.AddRange(cameraCalibration.CalibrationData.TrackingPosition.Select(t => string.Format("{0}    {1:F4}    {2:F4}    {3:F4}", (pointIndex++).ToString("D2"), t.X, t.Y, t.Z)).ToArray());
                cbTrackingToolLayoutPoint.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Derives pan and tilt from three offset readings and three distances per axis. Text that
        /// fails to parse counts as zero.
        /// </summary>
        private void btnTrackingOffsetPTZCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                Quaternion offsetRotation = Quaternion.Identity;
                Vector3 offsetPosition = Vector3.Zero;
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationXOffsetA.Text, out float txr)) { txr = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationXOffsetB.Text, out float txt)) { txt = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationXOffsetC.Text, out float txl)) { txl = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationXDistanceA.Text, out float txrd)) { txrd = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationXDistanceB.Text, out float txtd)) { txtd = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationXDistanceC.Text, out float txld)) { txld = 0; }
                // Values are rounded to six decimals and written back, so the boxes show exactly
                // the numbers used.
                txr = SingleUtilities.Round(txr, 6);
                txt = SingleUtilities.Round(txt, 6);
                txl = SingleUtilities.Round(txl, 6);
                txrd = SingleUtilities.Round(txrd, 6);
                txtd = SingleUtilities.Round(txtd, 6);
                txld = SingleUtilities.Round(txld, 6);
                txtTrackingOffsetPTZCalibrationXOffsetA.Text = SingleUtilities.ToFloatString(txr);
                txtTrackingOffsetPTZCalibrationXOffsetB.Text = SingleUtilities.ToFloatString(txt);
                txtTrackingOffsetPTZCalibrationXOffsetC.Text = SingleUtilities.ToFloatString(txl);
                txtTrackingOffsetPTZCalibrationXDistanceA.Text = SingleUtilities.ToFloatString(txrd);
                txtTrackingOffsetPTZCalibrationXDistanceB.Text = SingleUtilities.ToFloatString(txtd);
                txtTrackingOffsetPTZCalibrationXDistanceC.Text = SingleUtilities.ToFloatString(txld);
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationYOffsetA.Text, out float tyb)) { tyb = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationYOffsetB.Text, out float tyt)) { tyt = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationYOffsetC.Text, out float tyto)) { tyto = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationYDistanceA.Text, out float tybd)) { tybd = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationYDistanceB.Text, out float tytd)) { tytd = 0; }
                if (!StringUtilities.TryParseFloat(txtTrackingOffsetPTZCalibrationYDistanceC.Text, out float tyod)) { tyod = 0; }
                tyb = SingleUtilities.Round(tyb, 6);
                tyt = SingleUtilities.Round(tyt, 6);
                tyto = SingleUtilities.Round(tyto, 6);
                tybd = SingleUtilities.Round(tybd, 6);
                tytd = SingleUtilities.Round(tytd, 6);
                tyod = SingleUtilities.Round(tyod, 6);
                txtTrackingOffsetPTZCalibrationYOffsetA.Text = SingleUtilities.ToFloatString(tyb);
                txtTrackingOffsetPTZCalibrationYOffsetB.Text = SingleUtilities.ToFloatString(tyt);
                txtTrackingOffsetPTZCalibrationYOffsetC.Text = SingleUtilities.ToFloatString(tyto);
                txtTrackingOffsetPTZCalibrationYDistanceA.Text = SingleUtilities.ToFloatString(tybd);
                txtTrackingOffsetPTZCalibrationYDistanceB.Text = SingleUtilities.ToFloatString(tytd);
                txtTrackingOffsetPTZCalibrationYDistanceC.Text = SingleUtilities.ToFloatString(tyod);
                // Every distance must be positive, or nothing changes. The denominators below can
                // still be zero when the A and C distances sum to twice B. Float division then
                // gives infinity, which Atan maps to ±90 degrees.
                if (txrd > 0 && txtd > 0 && txld > 0 && tybd > 0 && tytd > 0 && tyod > 0)
                {
                    // Angle = atan((A + C − 2B) / (dA + dC − 2dB)), converted from radians by
                    // 57.29578 (180/π). Pan is negated; tilt is not. Example: offsets 0.10, 0.05,
                    // 0.02 and distances 2, 1, 1 give atan(0.02/1) ≈ 1.1458°, so pan ≈ −1.1458.
                    float pan = -(float)(Math.Atan((txr + txl - 2f * txt) / (txrd + txld - 2f * txtd)) * 57.29578f);
                    float tilt = (float)(Math.Atan((tyb + tyto - 2f * tyt) / (tybd + tyod - 2f * tytd)) * 57.29578f);
                    offsetRotation = QuaternionUtilities.Euler(pan, tilt, 0.0f);
                    // Roll is fixed at zero, and the position stays the current tool offset
                    // position.
                    offsetPosition = cameraTrackingToolOffsetPosition;
                    Vector3 offsetEulerAngles = QuaternionUtilities.EulerAngles(offsetRotation);
                    txtCameraTrackingToolOffsetPositionX.Text = SingleUtilities.ToFloatString(offsetPosition.X);
                    txtCameraTrackingToolOffsetPositionY.Text = SingleUtilities.ToFloatString(offsetPosition.Y);
                    txtCameraTrackingToolOffsetPositionZ.Text = SingleUtilities.ToFloatString(offsetPosition.Z);
                    txtCameraTrackingToolOffsetRotationX.Text = SingleUtilities.ToFloatString(offsetEulerAngles.X);
                    txtCameraTrackingToolOffsetRotationY.Text = SingleUtilities.ToFloatString(offsetEulerAngles.Y);
                    txtCameraTrackingToolOffsetRotationZ.Text = SingleUtilities.ToFloatString(offsetEulerAngles.Z);
                    btnCameraTrackingToolOffsetUpdate_Click(null, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Stores the live camera tracking pose in the slot chosen by the measurement combo box.
        /// With no selection, SelectedIndex is −1 and the list indexer throws, which the catch
        /// logs.
        /// </summary>
        private void btnTrackingOffsetLayoutAdd_Click(object sender, EventArgs e)
        {
            try
            {
                trackingOffsetTrackerPositionList[cbTrackingOffsetLayoutMeasurement.SelectedIndex] = cameraTrackingPositionObject.Value;
                trackingOffsetTrackerRotationList[cbTrackingOffsetLayoutMeasurement.SelectedIndex] = cameraTrackingRotationObject.Value;
                // This grid lists positions, not rotations as in the tracking-tool grid.
                DataGridViewUtilities.Refresh(dgvTrackingOffsetLayoutData, trackingOffsetTrackerPositionList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                dgvTrackingOffsetLayoutData.Rows[cbTrackingOffsetLayoutMeasurement.SelectedIndex].Selected = true;
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Resets the four tracking-offset slots. The calibration handler reads indexes 0 to 3, so
        /// all four must exist.
        /// </summary>
        private void btnTrackingOffsetLayoutDataClear_Click(object sender, EventArgs e)
        {
            try
            {
                trackingOffsetTrackerPositionList.Clear();
                trackingOffsetTrackerRotationList.Clear();
                for (int i = 0; i < 4; i++)
                {
                    trackingOffsetTrackerPositionList.Add(Vector3.Zero);
                    trackingOffsetTrackerRotationList.Add(Quaternion.Identity);
                }
                DataGridViewUtilities.Refresh(dgvTrackingOffsetLayoutData, trackingOffsetTrackerPositionList.Select(t => string.Format("{0:F4}    {1:F4}    {2:F4}", t.X, t.Y, t.Z)).ToArray());
                dgvTrackingOffsetLayoutData.Rows[0].Selected = true;
                if (cbTrackingOffsetLayoutMeasurement.Items.Count > 0)
                {
                    cbTrackingOffsetLayoutMeasurement.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Sets only X and Z of the camera tracking offset from the four slots. Y and the rotation
        /// keep their current values and are just redisplayed.
        /// </summary>
        private void btnTrackingOffsetCalibrationAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Slots 0 and 2, and slots 1 and 3, are used as opposite pairs. The X difference
                // of the first pair and the Z difference of the second add up, and dividing by
                // four gives the mean of the two half-differences. Example: p0 = (−0.1, 0, 0), p1
                // = (0, 0, 0.1), p2 = (0.1, 0, 0), p3 = (0, 0, −0.1) give X = (0.2 + 0.2) / 4 =
                // 0.1.
                cameraTrackingOffsetPosition.X = (trackingOffsetTrackerPositionList[2].X - trackingOffsetTrackerPositionList[0].X + trackingOffsetTrackerPositionList[1].Z - trackingOffsetTrackerPositionList[3].Z) / 4.0f;
                // Same pairing with the axes swapped and signs mirrored. The example above gives Z
                // = (0 + 0) / 4 = 0.
                cameraTrackingOffsetPosition.Z = (trackingOffsetTrackerPositionList[2].Z - trackingOffsetTrackerPositionList[0].Z + trackingOffsetTrackerPositionList[3].X - trackingOffsetTrackerPositionList[1].X) / 4.0f;
                txtCameraTrackingOffsetPositionX.Text = SingleUtilities.ToFloatString(cameraTrackingOffsetPosition.X);
                txtCameraTrackingOffsetPositionY.Text = SingleUtilities.ToFloatString(cameraTrackingOffsetPosition.Y);
                txtCameraTrackingOffsetPositionZ.Text = SingleUtilities.ToFloatString(cameraTrackingOffsetPosition.Z);
                Vector3 offsetEulerAngles = QuaternionUtilities.EulerAngles(cameraTrackingOffsetRotation);
                txtCameraTrackingOffsetRotationX.Text = SingleUtilities.ToFloatString(offsetEulerAngles.X);
                txtCameraTrackingOffsetRotationY.Text = SingleUtilities.ToFloatString(offsetEulerAngles.Y);
                txtCameraTrackingOffsetRotationZ.Text = SingleUtilities.ToFloatString(offsetEulerAngles.Z);
                btnCameraTrackingOffsetUpdate_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                txtCalibrationConsole_AppendExceptionMessage(ex);
            }
        }
    }
}
