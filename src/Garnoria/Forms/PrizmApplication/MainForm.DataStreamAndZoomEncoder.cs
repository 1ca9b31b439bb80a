/*
 * Turns one array of camera tracking values into a network packet in one of six formats, and runs
 * the zoom encoder settings on the calibration tab. The serializer picks a format from
 * protocolMode and reads fixed array positions, so every caller must fill the same slot layout.
 * The zoom handlers share one filter chain in zoomEncoderNumericFilterSet, where each handler
 * reaches its filter by position (0 linear, 1 clamp, 2 median, 3 Kalman). Each one parses or reads
 * a value, applies it to that filter, writes it to appConfig under Devices/ZoomEncoder, saves, and
 * logs to the calibration console. Exceptions are caught and logged rather than thrown. Linear
 * calibration takes two clicks on one button: the first clears the sample lists and sets
 * isZoomLinearFilterCollectActive, and the second clears the flag and fits a lookup table from the
 * samples ZoomEncoderLinearFilterUpdate recorded in between.
 */
namespace Garnoria.Forms.PrizmApplication
{
    using Garnoria.Data;
    using Garnoria.Data.Filtering;
    using Garnoria.Net.FreeD;
    using Garnoria.Net.JSON;
    using Garnoria.Net.MoSys;
    using Garnoria.Net.OSC;
    using Garnoria.Net.Stype;
    using Garnoria.Net.XML;
    using Garnoria.Utilities;
    using System;
    using System.Threading;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Chooses the output by protocolMode: 1 is JSON as UTF-8 bytes, 2 is XML, 3 is FreeD D1, 4
        /// is MoSys F4, and 5 is Stype HF. Any other value, including 0 or a negative number, falls
        /// through to the OSC bundle at the end. Each branch unboxes fixed slots with explicit
        /// casts, so a slot must hold exactly a boxed float where (float) is used and a boxed int
        /// where (int) is used. Otherwise an InvalidCastException escapes, because this method has
        /// no try block. Slots 32 to 37 are never read by any branch.
        /// </summary>
        private byte[] dataStreamObjectArraySerialize(int protocolMode, object[] objectDataArray)
        {
            switch (protocolMode)
            {
                // JSON branch: every field goes under a top-level "Garnoria" node, and the extra
                // path parts nest it further, such as LensDistortion/K1. The XML branch below
                // repeats the same paths and slot numbers, so the two must be changed together.
                case 1:
                    {
                        JSONMessage message1 = new JSONMessage();
                        message1.SetValue(objectDataArray[0], "Garnoria", "CameraId");
                        message1.SetValue(objectDataArray[1], "Garnoria", "LensDistortion", "K1");
                        message1.SetValue(objectDataArray[2], "Garnoria", "LensDistortion", "K2");
                        message1.SetValue(objectDataArray[3], "Garnoria", "LensDistortion", "K3");
                        message1.SetValue(objectDataArray[4], "Garnoria", "LensDistortion", "P1");
                        message1.SetValue(objectDataArray[5], "Garnoria", "LensDistortion", "P2");
                        message1.SetValue(objectDataArray[6], "Garnoria", "LensDistortion", "Cx");
                        message1.SetValue(objectDataArray[7], "Garnoria", "LensDistortion", "Cy");
                        message1.SetValue(objectDataArray[8], "Garnoria", "LensDistortion", "Fx");
                        message1.SetValue(objectDataArray[9], "Garnoria", "LensDistortion", "Fy");
                        message1.SetValue(objectDataArray[10], "Garnoria", "CameraPosition", "X");
                        message1.SetValue(objectDataArray[11], "Garnoria", "CameraPosition", "Y");
                        message1.SetValue(objectDataArray[12], "Garnoria", "CameraPosition", "Z");
                        message1.SetValue(objectDataArray[13], "Garnoria", "CameraRotation", "X");
                        message1.SetValue(objectDataArray[14], "Garnoria", "CameraRotation", "Y");
                        message1.SetValue(objectDataArray[15], "Garnoria", "CameraRotation", "Z");
                        message1.SetValue(objectDataArray[16], "Garnoria", "CameraHFOV");
                        message1.SetValue(objectDataArray[17], "Garnoria", "CameraVFOV");
                        message1.SetValue(objectDataArray[18], "Garnoria", "CameraFocalLength");
                        message1.SetValue(objectDataArray[19], "Garnoria", "CameraFocusPlaneDistance");
                        message1.SetValue(objectDataArray[20], "Garnoria", "CameraPixelSize", "Width");
                        message1.SetValue(objectDataArray[21], "Garnoria", "CameraPixelSize", "Height");
                        message1.SetValue(objectDataArray[22], "Garnoria", "CameraPixelSize", "Aspect");
                        message1.SetValue(objectDataArray[23], "Garnoria", "CameraMatrixSize", "Width");
                        message1.SetValue(objectDataArray[24], "Garnoria", "CameraMatrixSize", "Height");
                        message1.SetValue(objectDataArray[25], "Garnoria", "CameraMatrixSize", "Aspect");
                        message1.SetValue(objectDataArray[26], "Garnoria", "CameraISO");
                        message1.SetValue(objectDataArray[27], "Garnoria", "CameraAperture");
                        message1.SetValue(objectDataArray[28], "Garnoria", "CameraShutterSpeed");
                        message1.SetValue(objectDataArray[29], "Garnoria", "CameraDiaphragmBladeCount");
                        message1.SetValue(objectDataArray[30], "Garnoria", "ImageCropFactor");
                        message1.SetValue(objectDataArray[31], "Garnoria", "ImageExpandFactor");
                        // The slot number jumps from 31 to 38 here: zoom, focus, timecode and
                        // frame index sit in slots 38 to 41, and the XML and OSC outputs use the
                        // same gap.
                        message1.SetValue(objectDataArray[38], "Garnoria", "Zoom");
                        message1.SetValue(objectDataArray[39], "Garnoria", "Focus");
                        message1.SetValue(objectDataArray[40], "Garnoria", "FrameTimecode");
                        message1.SetValue(objectDataArray[41], "Garnoria", "FrameIndex");
                        // Only the JSON path passes an explicit encoding, UTF-8; the XML message
                        // is serialized with its own default.
                        return message1.Serialize(System.Text.Encoding.UTF8);
                    }
                case 2:
                    {
                        XMLMessage message2 = new XMLMessage();
                        message2.SetValue(objectDataArray[0], "Garnoria", "CameraId");
                        message2.SetValue(objectDataArray[1], "Garnoria", "LensDistortion", "K1");
                        message2.SetValue(objectDataArray[2], "Garnoria", "LensDistortion", "K2");
                        message2.SetValue(objectDataArray[3], "Garnoria", "LensDistortion", "K3");
                        message2.SetValue(objectDataArray[4], "Garnoria", "LensDistortion", "P1");
                        message2.SetValue(objectDataArray[5], "Garnoria", "LensDistortion", "P2");
                        message2.SetValue(objectDataArray[6], "Garnoria", "LensDistortion", "Cx");
                        message2.SetValue(objectDataArray[7], "Garnoria", "LensDistortion", "Cy");
                        message2.SetValue(objectDataArray[8], "Garnoria", "LensDistortion", "Fx");
                        message2.SetValue(objectDataArray[9], "Garnoria", "LensDistortion", "Fy");
                        message2.SetValue(objectDataArray[10], "Garnoria", "CameraPosition", "X");
                        message2.SetValue(objectDataArray[11], "Garnoria", "CameraPosition", "Y");
                        message2.SetValue(objectDataArray[12], "Garnoria", "CameraPosition", "Z");
                        message2.SetValue(objectDataArray[13], "Garnoria", "CameraRotation", "X");
                        message2.SetValue(objectDataArray[14], "Garnoria", "CameraRotation", "Y");
                        message2.SetValue(objectDataArray[15], "Garnoria", "CameraRotation", "Z");
                        message2.SetValue(objectDataArray[16], "Garnoria", "CameraHFOV");
                        message2.SetValue(objectDataArray[17], "Garnoria", "CameraVFOV");
                        message2.SetValue(objectDataArray[18], "Garnoria", "CameraFocalLength");
                        message2.SetValue(objectDataArray[19], "Garnoria", "CameraFocusPlaneDistance");
                        message2.SetValue(objectDataArray[20], "Garnoria", "CameraPixelSize", "Width");
                        message2.SetValue(objectDataArray[21], "Garnoria", "CameraPixelSize", "Height");
                        message2.SetValue(objectDataArray[22], "Garnoria", "CameraPixelSize", "Aspect");
                        message2.SetValue(objectDataArray[23], "Garnoria", "CameraMatrixSize", "Width");
                        message2.SetValue(objectDataArray[24], "Garnoria", "CameraMatrixSize", "Height");
                        message2.SetValue(objectDataArray[25], "Garnoria", "CameraMatrixSize", "Aspect");
                        message2.SetValue(objectDataArray[26], "Garnoria", "CameraISO");
                        message2.SetValue(objectDataArray[27], "Garnoria", "CameraAperture");
                        message2.SetValue(objectDataArray[28], "Garnoria", "CameraShutterSpeed");
                        message2.SetValue(objectDataArray[29], "Garnoria", "CameraDiaphragmBladeCount");
                        message2.SetValue(objectDataArray[30], "Garnoria", "ImageCropFactor");
                        message2.SetValue(objectDataArray[31], "Garnoria", "ImageExpandFactor");
                        message2.SetValue(objectDataArray[38], "Garnoria", "Zoom");
                        message2.SetValue(objectDataArray[39], "Garnoria", "Focus");
                        message2.SetValue(objectDataArray[40], "Garnoria", "FrameTimecode");
                        message2.SetValue(objectDataArray[41], "Garnoria", "FrameIndex");
                        return message2.Serialize();
                    }
                // FreeD branch. The camera id is unboxed as int and then truncated to a byte, so
                // 300 becomes 44.
                case 3:
                    // Rotations go in the order slot 14, negated slot 13, negated slot 15, each
                    // run through NormalizeEulerAngle with -180 and scaled by 32768, so 1.5
                    // becomes 49152. Positions go in the order slot 10, slot 12, slot 11, scaled
                    // by 64000, so 1.5 becomes 96000. Zoom and focus are scaled by 524288, so 0.5
                    // becomes 262144. The int casts truncate toward zero. A position beyond about
                    // ±33554 no longer fits an int after scaling, and an unchecked conversion then
                    // gives an unspecified value.
                    return new FreeDD1Message((byte) (int) objectDataArray[0], (int) (QuaternionUtilities.NormalizeEulerAngle((float) objectDataArray[14], -180f) * 32768f), (int) (QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[13]), -180f) * 32768f), (int) (QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[15]), -180f) * 32768f), (int) (((float) objectDataArray[10]) * 64000f), (int) (((float) objectDataArray[12]) * 64000f), (int) (((float) objectDataArray[11]) * 64000f), (int) (((float) objectDataArray[38]) * 524288f), (int) (((float) objectDataArray[39]) * 524288f)).Serialize();

                // MoSys branch. It first rescales the focal length and the distortion terms to a
                // 1920 by 1080 pixel frame, then resets NaN values to zero before packing.
                case 4:
                    {
                        // Converts the focal length in slot 18 to pixels across a 1920-wide image,
                        // using the matrix width in slot 23 as the sensor width in the same unit.
                        // For example, 35 with 36 gives 35 × 1920 / 36 ≈ 1866.67. A zero width
                        // gives infinity, or NaN when both are zero.
                        float correctedFocalLength = (((float) objectDataArray[18]) * 1920f) / ((float) objectDataArray[23]);
                        // Holds the raw value of slot 19 until it is replaced by its reciprocal
                        // further down, after the focal length has been corrected.
                        float inverseFocusDistance = (float) objectDataArray[19];
                        // Keeps the uncorrected pixel focal length, because the packet carries it
                        // next to the distortion-corrected value.
                        float focalLength = correctedFocalLength;
                        // Rescales K1 and K2 from normalized units to pixel units by dividing by
                        // (1920/f)² and (1920/f)⁴. If focalLength is zero, the ratio is infinite and
                        // the result becomes zero or NaN, which the NaN checks below reset.
                        float lensDistortionK1 = (float) (((float) objectDataArray[1]) / Math.Pow((double) (1920f / focalLength), 2.0));
                        float lensDistortionK2 = (float) (((float) objectDataArray[2]) / Math.Pow((double) (1920f / focalLength), 4.0));
                        // Turns the normalized optical centre into a pixel offset from the frame
                        // centre, with the sign flipped: Cx = (0.5 − cx) × 1920 and Cy = (0.5 −
                        // cy) × 1080. For example, cx = 0.52 gives −38.4 px.
                        float lensDistortionCx = -(((float) objectDataArray[6]) - 0.5f) * 1920f;
                        float lensDistortionCy = -(((float) objectDataArray[7]) - 0.5f) * 1080f;
                        // Order matters here: lensDistortionK2 is recomputed from the still-positive
                        // lensDistortionK1 before lensDistortionK1 is negated. Swapping the two lines
                        // changes the result, because 3·lensDistortionK1² is the same but the
                        // negation would then be applied first.
                        lensDistortionK2 = (3f * lensDistortionK1) * lensDistortionK1 - lensDistortionK2;
                        lensDistortionK1 = -lensDistortionK1;
                        // This divides the focal length by the radial distortion term at the
                        // image's horizontal edge (r = 960 px). Both lensDistortionK1 and
                        // lensDistortionK2 must already be converted and sign-flipped by this
                        // point, so this line has to stay after those two.
                        correctedFocalLength = (float) (correctedFocalLength / ((1.0 + (Math.Pow((double) ((1920f / 2f) / correctedFocalLength), 2.0) * lensDistortionK1)) + (Math.Pow((double) ((1920f / 2f) / correctedFocalLength), 4.0) * lensDistortionK2)));
                        // Takes the reciprocal of the focus-plane value. An input of 0 gives
                        // positive infinity, which the IsNaN checks below leave as it is; NaN only
                        // comes through if the input was NaN.
                        inverseFocusDistance = 1f / inverseFocusDistance;
                        // These resets run after every value is computed, so a NaN in K1 has
                        // already spread into K2 and the corrected focal length before any of them
                        // is zeroed.
                        if (SingleUtilities.IsNaN(lensDistortionK1))
                        {
                            lensDistortionK1 = 0f;
                        }
                        if (SingleUtilities.IsNaN(lensDistortionK2))
                        {
                            lensDistortionK2 = 0f;
                        }
                        if (SingleUtilities.IsNaN(correctedFocalLength))
                        {
                            correctedFocalLength = 0f;
                        }
                        if (SingleUtilities.IsNaN(inverseFocusDistance))
                        {
                            inverseFocusDistance = 0f;
                        }
                        // Frame index modulo 256 fills the second byte, so 1000 becomes 232. A
                        // negative index gives a negative remainder, which the unchecked byte cast
                        // wraps, so −1 becomes 255. Rotations are negated slot 14, 13 and 15,
                        // scaled by 1000, so 12.345 becomes 12345. Positions go in the order slot
                        // 10, slot 12, slot 11, scaled by 100000. Zoom and focus are scaled by
                        // 65535. A constant 0 sits between focus and K1. The last three values are
                        // the uncorrected focal length, the corrected one and the inverse focus
                        // distance.
                        return new MoSysF4Message((byte) (int) objectDataArray[0], (byte) (((int) objectDataArray[41]) % 0x100), (int) (QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[14]), -180f) * 1000f), (int) (QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[13]), -180f) * 1000f), (int) (QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[15]), -180f) * 1000f), (int) (((float) objectDataArray[10]) * 100000f), (int) (((float) objectDataArray[12]) * 100000f), (int) (((float) objectDataArray[11]) * 100000f), (int) (((float) objectDataArray[38]) * 65535f), (int) (((float) objectDataArray[39]) * 65535f), 0f, lensDistortionK1, lensDistortionK2, lensDistortionCx, lensDistortionCy, focalLength, correctedFocalLength, inverseFocusDistance).Serialize();
                    }
                // Stype branch. Its unit is the matrix width × 1000, not a fixed 1920-pixel frame,
                // and unlike the MoSys branch it sends no camera id.
                case 5:
                    {
                        // Index 16 is sent in the packet's FOV slot, named hFOV here.
                        float hFOV = (float) objectDataArray[16];
                        // The aspect ratio is taken as Fy/Fx. If Fx is zero this is infinite, or
                        // NaN when both are zero; only NaN is reset below, and ocy is computed
                        // from aspect before that check runs.
                        float aspect = ((float) objectDataArray[9]) / ((float) objectDataArray[8]);
                        // Scale used for both distortion terms and both optical-centre offsets,
                        // and sent as the last field of the packet. For example, a width of 36
                        // gives 36000.
                        float cameraMatrixSizeWidth = ((float) objectDataArray[23]) * 1000f;
                        // Divides K1 by width² and K2 by width⁴. With 36000 that is 1.296e9 and
                        // about 1.68e18, so the results are very small floats. A width of 0 gives
                        // a division by zero, which yields infinity, or NaN for a zero
                        // coefficient.
                        float lensDistortionK1 = (float) (((float) objectDataArray[1]) / Math.Pow((double) cameraMatrixSizeWidth, 2.0));
                        float lensDistortionK2 = (float) (((float) objectDataArray[2]) / Math.Pow((double) cameraMatrixSizeWidth, 4.0));
                        // The two offsets have opposite sign rules: ocx = (0.5 − cx) × width,
                        // while ocy = (cy − 0.5) × width / aspect. For example, cx = 0.52 and
                        // width 36000 give ocx = −720; cy = 0.52 with aspect 1 gives ocy = +720.
                        float ocx = -(((float) objectDataArray[6]) - 0.5f) * cameraMatrixSizeWidth;
                        float ocy = (((float) objectDataArray[7]) - 0.5f) * cameraMatrixSizeWidth / aspect;
                        // Uses the same K2 = 3·K1² − K2 recombination as the MoSys branch, with K2
                        // again computed before K1 is negated.
                        lensDistortionK2 = (3f * lensDistortionK1) * lensDistortionK1 - lensDistortionK2;
                        lensDistortionK1 = -lensDistortionK1;
                        // Only NaN is zeroed here; an infinite aspect or infinite coefficients
                        // pass into the packet unchanged.
                        if (SingleUtilities.IsNaN(aspect))
                        {
                            aspect = 0f;
                        }
                        if (SingleUtilities.IsNaN(lensDistortionK1))
                        {
                            lensDistortionK1 = 0f;
                        }
                        if (SingleUtilities.IsNaN(lensDistortionK2))
                        {
                            lensDistortionK2 = 0f;
                        }
                        // Fields in order: frame index modulo 256 as a byte, then positions slot
                        // 10, slot 11 and negated slot 12 as unscaled floats, then rotations slot
                        // 14, negated 13 and negated 15, normalized but not scaled. Next come FOV
                        // and aspect. Focus (slot 39) comes before zoom (slot 38), the reverse of
                        // the FreeD and MoSys order. Last are K1, K2, ocx, ocy and the scaled
                        // width.
                        return new StypeHFMessage((byte) (((int) objectDataArray[41]) % 0x100), (float) objectDataArray[10], (float) objectDataArray[11], -((float) objectDataArray[12]), QuaternionUtilities.NormalizeEulerAngle((float) objectDataArray[14], -180f), QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[13]), -180f), QuaternionUtilities.NormalizeEulerAngle(-((float) objectDataArray[15]), -180f), hFOV, aspect, (float) objectDataArray[39], (float) objectDataArray[38], lensDistortionK1, lensDistortionK2, ocx, ocy, cameraMatrixSizeWidth).Serialize();
                    }
            }
            // Default branch: an OSC bundle stamped with DateTime.UtcNow holding 36 messages, one
            // per slot read by the JSON and XML branches. Each address is the lower-case form of
            // the matching JSON path. Values are passed as the boxed objects without casts, so no
            // branch-specific type rule applies here.
            return new OSCBundle(DateTime.UtcNow, new OSCMessage[] { new OSCMessage("/garnoria/cameraid", objectDataArray[0]), new OSCMessage("/garnoria/lensdistortion/k1", objectDataArray[1]), new OSCMessage("/garnoria/lensdistortion/k2", objectDataArray[2]), new OSCMessage("/garnoria/lensdistortion/k3", objectDataArray[3]), new OSCMessage("/garnoria/lensdistortion/p1", objectDataArray[4]), new OSCMessage("/garnoria/lensdistortion/p2", objectDataArray[5]), new OSCMessage("/garnoria/lensdistortion/cx", objectDataArray[6]), new OSCMessage("/garnoria/lensdistortion/cy", objectDataArray[7]), new OSCMessage("/garnoria/lensdistortion/fx", objectDataArray[8]), new OSCMessage("/garnoria/lensdistortion/fy", objectDataArray[9]), new OSCMessage("/garnoria/cameraposition/x", objectDataArray[10]), new OSCMessage("/garnoria/cameraposition/y", objectDataArray[11]), new OSCMessage("/garnoria/cameraposition/z", objectDataArray[12]), new OSCMessage("/garnoria/camerarotation/x", objectDataArray[13]), new OSCMessage("/garnoria/camerarotation/y", objectDataArray[14]), new OSCMessage("/garnoria/camerarotation/z", objectDataArray[15]), new OSCMessage("/garnoria/camerahfov", objectDataArray[16]), new OSCMessage("/garnoria/cameravfov", objectDataArray[17]), new OSCMessage("/garnoria/camerafocallength", objectDataArray[18]), new OSCMessage("/garnoria/camerafocusplanedistance", objectDataArray[19]), new OSCMessage("/garnoria/camerapixelsize/width", objectDataArray[20]), new OSCMessage("/garnoria/camerapixelsize/height", objectDataArray[21]), new OSCMessage("/garnoria/camerapixelsize/aspect", objectDataArray[22]), new OSCMessage("/garnoria/cameramatrixsize/width", objectDataArray[23]), new OSCMessage("/garnoria/cameramatrixsize/height", objectDataArray[24]), new OSCMessage("/garnoria/cameramatrixsize/aspect", objectDataArray[25]), new OSCMessage("/garnoria/cameraiso", objectDataArray[26]), new OSCMessage("/garnoria/cameraaperture", objectDataArray[27]), new OSCMessage("/garnoria/camerashutterspeed", objectDataArray[28]), new OSCMessage("/garnoria/cameradiaphragmbladecount", objectDataArray[29]), new OSCMessage("/garnoria/imagecropfactor", objectDataArray[30]), new OSCMessage("/garnoria/imageexpandfactor", objectDataArray[31]), new OSCMessage("/garnoria/zoom", objectDataArray[38]), new OSCMessage("/garnoria/focus", objectDataArray[39]), new OSCMessage("/garnoria/frametimecode", objectDataArray[40]), new OSCMessage("/garnoria/frameindex", objectDataArray[41]) }).Serialize();
        }
        /// <summary>
        /// Applies the device chosen in cbZoomEncoderDevice. The order of steps is: store its Id,
        /// refresh the combo box, persist the Id, save, refresh the tab, and log. If nothing is
        /// selected, the cast gives null and reading Id throws a NullReferenceException, which the
        /// catch logs; zoomEncoderDeviceId is not changed in that case.
        /// </summary>
        void btnZoomEncoderDeviceUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                this.zoomEncoderDeviceId = ((IDataProvider) this.cbZoomEncoderDevice.SelectedItem).Id;
                this.cbZoomEncoderDevice_Refresh();
                this.appConfig.SetValue(this.zoomEncoderDeviceId, new string[] { "Devices", "ZoomEncoder", "Device", "DeviceId" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                // The log line is blue when the stored Id is Guid.Empty and green otherwise; the
                // name comes from zoomEncoderNumericProvider.
                this.txtCalibrationConsole_AppendText((this.zoomEncoderDeviceId == Guid.Empty) ? this.blue500Color : this.green500Color, new string[] { string.Format("Zoom tracking Device: {0}", this.zoomEncoderNumericProvider.Name) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Records one encoder sample with its UTC tick timestamp while calibration runs. Both
        /// lists grow together so their indices stay paired. Collection stops at 100000 samples
        /// (zoomLinearFilterValueListMaxCount) to cap memory.
        /// </summary>
        public void ZoomEncoderLinearFilterUpdate(float data)
        {
            // The limit is checked only against the value list. Both lists grow in the same call,
            // so their counts stay equal, which the fitting code checks before it pairs timestamps
            // with values.
            if (this.zoomLinearFilterValueList.Count < zoomLinearFilterValueListMaxCount)
            {
                this.zoomLinearFilterTicksList.Add(DateTime.UtcNow.Ticks);
                this.zoomLinearFilterValueList.Add(data);
            }
        }
        /// <summary>
        /// Clears the linear lookup table, but only while no collection run is active; during a run
        /// the click does nothing. It installs an empty array in the linear filter, shows and logs
        /// 0 as both minimum and maximum, and persists the empty array.
        /// </summary>
        void btnZoomEncoderLinearFilterReset_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.isZoomLinearFilterCollectActive)
                {
                    float[] dataArray = new float[0];
                    float minimum = 0f;
                    float maximum = 0f;
                    ((LinearNumericFilter) this.zoomEncoderNumericFilterSet[0]).DataArray = dataArray;
                    minimum = (dataArray.Length > 0) ? dataArray[0] : 0f;
                    maximum = (dataArray.Length > 0) ? dataArray[dataArray.Length - 1] : 0f;
                    this.txtZoomEncoderLinearFilterMinimum.Text = minimum.ToFloatString();
                    this.txtZoomEncoderLinearFilterMaximum.Text = maximum.ToFloatString();
                    this.appConfig.SetValue(dataArray, new string[] { "Devices", "ZoomEncoder", "LinearFilter", "Data" });
                    this.appConfig.Save();
                    this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Linear filter Minimum: {0:F4}", minimum), string.Format("Zoom tracking Linear filter Maximum: {0:F4}", maximum) });
                }
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Start/stop toggle for linear calibration. When no run is active, it clears the samples
        /// and starts one. When a run is active, it stops it and fits the collected sweep. The fit
        /// then becomes the linear filter table, and its ends become the clamp filter limits.
        /// </summary>
        void btnZoomEncoderLinearFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.isZoomLinearFilterCollectActive)
                {
                    // The flag is cleared before the sleep, and the lists are read only after
                    // viewThreadTimeout has passed. The sleep blocks the UI thread for that time.
                    this.isZoomLinearFilterCollectActive = false;
                    Thread.Sleep(viewThreadTimeout);
                    float[] dataArray = new float[0];
                    float minimum = 0f;
                    float maximum = 0f;
                    // Needs at least two samples and equal counts in both lists. Otherwise
                    // dataArray stays empty, and the filter, the text boxes and the config all get
                    // the empty or zero result.
                    if ((this.zoomLinearFilterTicksList.Count > 1) && (this.zoomLinearFilterTicksList.Count == this.zoomLinearFilterValueList.Count))
                    {
                        // The fit starts at the middle sample, index Count/2, and grows outward in
                        // both directions for as long as the values stay strictly monotonic.
                        float beginPointValue = this.zoomLinearFilterValueList[this.zoomLinearFilterValueList.Count / 2];
                        int beginPointIndex = this.zoomLinearFilterValueList.Count / 2;
                        float endPointValue = this.zoomLinearFilterValueList[this.zoomLinearFilterValueList.Count / 2];
                        int endPointIndex = this.zoomLinearFilterValueList.Count / 2;
                        // Sweep direction comes from comparing the first and last samples: if the
                        // first is smaller, the segment must rise; otherwise, including when they
                        // are equal, it must fall. Example with a rising sweep [5,1,2,3,4,4,9]:
                        // the middle is index 3 (value 3). Going back, 2 and 1 keep falling and 5
                        // stops, so the segment starts at index 1. Going forward, 4 rises and the
                        // second 4 stops, so it ends at index 4.
                        if (this.zoomLinearFilterValueList[0] < this.zoomLinearFilterValueList[this.zoomLinearFilterValueList.Count - 1])
                        {
                            for (int i = (this.zoomLinearFilterValueList.Count / 2) - 1; i >= 0; i--)
                            {
                                // A value equal to its neighbour also stops the walk, so any
                                // plateau or reversal ends the segment on that side.
                                if (!(this.zoomLinearFilterValueList[i] < beginPointValue))
                                {
                                    break;
                                }
                                beginPointValue = this.zoomLinearFilterValueList[i];
                                beginPointIndex = i;
                            }
                            for (int j = (this.zoomLinearFilterValueList.Count / 2) + 1; j < this.zoomLinearFilterValueList.Count; j++)
                            {
                                if (!(this.zoomLinearFilterValueList[j] > endPointValue))
                                {
                                    break;
                                }
                                endPointValue = this.zoomLinearFilterValueList[j];
                                endPointIndex = j;
                            }
                        }
                        else
                        {
                            for (int k = (this.zoomLinearFilterValueList.Count / 2) - 1; k >= 0; k--)
                            {
                                if (!(this.zoomLinearFilterValueList[k] > beginPointValue))
                                {
                                    break;
                                }
                                beginPointValue = this.zoomLinearFilterValueList[k];
                                beginPointIndex = k;
                            }
                            for (int m = (this.zoomLinearFilterValueList.Count / 2) + 1; m < this.zoomLinearFilterValueList.Count; m++)
                            {
                                if (!(this.zoomLinearFilterValueList[m] < endPointValue))
                                {
                                    break;
                                }
                                endPointValue = this.zoomLinearFilterValueList[m];
                                endPointIndex = m;
                            }
                        }
                        // If neither side extended past the middle, the begin and end indices are
                        // equal, nothing is fitted and the table stays empty.
                        if (endPointIndex > beginPointIndex)
                        {
                            double[] timeArray = new double[(endPointIndex - beginPointIndex) + 1];
                            float[] valueArray = new float[(endPointIndex - beginPointIndex) + 1];
                            for (int n = 0; n < ((endPointIndex - beginPointIndex) + 1); n++)
                            {
                                // Maps each sample's timestamp to a 0..1 position between the
                                // first and last timestamps of the segment, clamped to that range.
                                // For example, ticks 100, 150 and 300 map to 0, 0.25 and 1.
                                timeArray[n] = Math.Min(Math.Max(((double) (this.zoomLinearFilterTicksList[n + beginPointIndex] - this.zoomLinearFilterTicksList[beginPointIndex])) / ((double) (this.zoomLinearFilterTicksList[endPointIndex] - this.zoomLinearFilterTicksList[beginPointIndex])), 0.0), 1.0);
                                valueArray[n] = this.zoomLinearFilterValueList[n + beginPointIndex];
                            }
                            if (timeArray.Length > 0)
                            {
                                // The interpolated values (Item2) become the table. A null result,
                                // or one with fewer than two entries, is replaced by an empty
                                // array.
                                float[] inputValueArray = LinearNumericInterpolation.Instance.Interpolate(timeArray, valueArray, 0x3e9).Item2;
                                dataArray = ((inputValueArray == null) || (inputValueArray.Length < 2)) ? new float[0] : inputValueArray;
                            }
                        }
                    }
                    ((LinearNumericFilter) this.zoomEncoderNumericFilterSet[0]).DataArray = dataArray;
                    // The shown minimum and maximum are the first and last table entries, not a
                    // search of the table, so for a falling sweep the "minimum" is the larger
                    // value.
                    minimum = (dataArray.Length > 0) ? dataArray[0] : 0f;
                    maximum = (dataArray.Length > 0) ? dataArray[dataArray.Length - 1] : 0f;
                    this.txtZoomEncoderLinearFilterMinimum.Text = minimum.ToFloatString();
                    this.txtZoomEncoderLinearFilterMaximum.Text = maximum.ToFloatString();
                    // The button caption comes from appDictionary using the padded key exactly as
                    // written.
                    this.btnZoomEncoderLinearFilterUpdate.Text = this.appDictionary["     Start"];
                    this.appConfig.SetValue(dataArray, new string[] { "Devices", "ZoomEncoder", "LinearFilter", "Data" });
                    this.appConfig.Save();
                    this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Linear filter calibration stopped!", new object[0]) });
                    this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Linear filter Minimum: {0:F4}", minimum), string.Format("Zoom tracking Linear filter Maximum: {0:F4}", maximum) });
                    // Copies the table ends into the clamp text boxes and calls the two Set
                    // handlers directly with a null sender. Each of those parses the text, rounds
                    // it, applies it to the clamp filter, and saves the config again.
                    this.txtZoomEncoderClampFilterMinimum.Text = minimum.ToFloatString();
                    this.txtZoomEncoderClampFilterMaximum.Text = maximum.ToFloatString();
                    this.btnZoomEncoderClampFilterMinimumSet_Click(null, EventArgs.Empty);
                    this.btnZoomEncoderClampFilterMaximumSet_Click(null, EventArgs.Empty);
                }
                else
                {
                    // Both lists are cleared before the flag turns on, so samples from an earlier
                    // run cannot mix into the new sweep.
                    this.zoomLinearFilterTicksList.Clear();
                    this.zoomLinearFilterValueList.Clear();
                    this.btnZoomEncoderLinearFilterUpdate.Text = this.appDictionary["     Stop"];
                    this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Linear filter calibration started!", new object[0]) });
                    this.isZoomLinearFilterCollectActive = true;
                }
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Captures the encoder's current reading, not the text box, as the clamp minimum. It
        /// rounds the value to six decimals, shows it, applies it to the clamp filter in slot 1,
        /// and persists it.
        /// </summary>
        void btnZoomEncoderClampFilterMinimumUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                float dataObjectValue = this.zoomEncoderNumericProvider.DataObject.Value;
                dataObjectValue = dataObjectValue.Round(6);
                this.txtZoomEncoderClampFilterMinimum.Text = dataObjectValue.ToFloatString();
                ((ClampNumericFilter) this.zoomEncoderNumericFilterSet[1]).Minimum = dataObjectValue;
                this.appConfig.SetValue(dataObjectValue, new string[] { "Devices", "ZoomEncoder", "ClampFilter", "Minimum" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Clamp filter Minimum: {0:F4}", dataObjectValue) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Maximum counterpart of the handler above. None of the clamp handlers checks that the
        /// minimum stays below the maximum.
        /// </summary>
        void btnZoomEncoderClampFilterMaximumUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                float dataObjectValue = this.zoomEncoderNumericProvider.DataObject.Value;
                dataObjectValue = dataObjectValue.Round(6);
                this.txtZoomEncoderClampFilterMaximum.Text = dataObjectValue.ToFloatString();
                ((ClampNumericFilter) this.zoomEncoderNumericFilterSet[1]).Maximum = dataObjectValue;
                this.appConfig.SetValue(dataObjectValue, new string[] { "Devices", "ZoomEncoder", "ClampFilter", "Maximum" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Clamp filter Maximum: {0:F4}", dataObjectValue) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Applies the minimum typed in the text box. Text that fails TryParseFloat becomes 0. The
        /// value is rounded to six decimals and written back to the box, so the box always shows
        /// what was applied.
        /// </summary>
        void btnZoomEncoderClampFilterMinimumSet_Click(object sender, EventArgs e)
        {
            try
            {
                float minimum;
                if (!this.txtZoomEncoderClampFilterMinimum.Text.TryParseFloat(out minimum))
                {
                    minimum = 0f;
                }
                minimum = minimum.Round(6);
                this.txtZoomEncoderClampFilterMinimum.Text = minimum.ToFloatString();
                ((ClampNumericFilter) this.zoomEncoderNumericFilterSet[1]).Minimum = minimum;
                this.appConfig.SetValue(minimum, new string[] { "Devices", "ZoomEncoder", "ClampFilter", "Minimum" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Clamp filter Minimum: {0:F4}", minimum) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Maximum counterpart of the text-based handler above, with the same rule that unparsable
        /// text becomes 0.
        /// </summary>
        void btnZoomEncoderClampFilterMaximumSet_Click(object sender, EventArgs e)
        {
            try
            {
                float maximum;
                if (!this.txtZoomEncoderClampFilterMaximum.Text.TryParseFloat(out maximum))
                {
                    maximum = 0f;
                }
                maximum = maximum.Round(6);
                this.txtZoomEncoderClampFilterMaximum.Text = maximum.ToFloatString();
                ((ClampNumericFilter) this.zoomEncoderNumericFilterSet[1]).Maximum = maximum;
                this.appConfig.SetValue(maximum, new string[] { "Devices", "ZoomEncoder", "ClampFilter", "Maximum" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Clamp filter Maximum: {0:F4}", maximum) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Sets the median filter in slot 2 from the text box. Unparsable text becomes 0, and the
        /// value is clamped to 0..100, so "250" becomes 100 and "-3" becomes 0. The clamped value
        /// is written back to the box before it is applied.
        /// </summary>
        void btnZoomEncoderMedianFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                int amount;
                if (!int.TryParse(this.txtZoomEncoderMedianFilter.Text, out amount))
                {
                    amount = 0;
                }
                amount = Math.Min(Math.Max(amount, 0x00), 100);
                this.txtZoomEncoderMedianFilter.Text = amount.ToString();
                ((MedianNumericFilter) this.zoomEncoderNumericFilterSet[2]).Amount = amount;
                this.appConfig.SetValue(amount, new string[] { "Devices", "ZoomEncoder", "MedianFilter", "Amount" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Median filter: {0}", amount) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Parses Kalman Q and R independently, with unparsable text becoming 0. It clamps each to
        /// 0..1 and then rounds to six decimals, so "1.5" becomes 1 and "0.12345678" becomes
        /// 0.123457. Both values are set on the slot 3 filter before a single Save stores both
        /// keys.
        /// </summary>
        void btnZoomEncoderKalmanFilterUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                float kalmanFilterQ;
                float kalmanFilterR;
                if (!this.txtZoomEncoderKalmanFilterQ.Text.TryParseFloat(out kalmanFilterQ))
                {
                    kalmanFilterQ = 0f;
                }
                if (!this.txtZoomEncoderKalmanFilterR.Text.TryParseFloat(out kalmanFilterR))
                {
                    kalmanFilterR = 0f;
                }
                kalmanFilterQ = Math.Min(Math.Max(kalmanFilterQ, 0f), 1f);
                kalmanFilterR = Math.Min(Math.Max(kalmanFilterR, 0f), 1f);
                kalmanFilterQ = kalmanFilterQ.Round(6);
                kalmanFilterR = kalmanFilterR.Round(6);
                this.txtZoomEncoderKalmanFilterQ.Text = kalmanFilterQ.ToFloatString();
                this.txtZoomEncoderKalmanFilterR.Text = kalmanFilterR.ToFloatString();
                ((KalmanNumericFilter) this.zoomEncoderNumericFilterSet[3]).Q = kalmanFilterQ;
                ((KalmanNumericFilter) this.zoomEncoderNumericFilterSet[3]).R = kalmanFilterR;
                this.appConfig.SetValue(kalmanFilterQ, new string[] { "Devices", "ZoomEncoder", "KalmanFilter", "Q" });
                this.appConfig.SetValue(kalmanFilterR, new string[] { "Devices", "ZoomEncoder", "KalmanFilter", "R" });
                this.appConfig.Save();
                this.btnZoomEncoderTab_Refresh();
                this.txtCalibrationConsole_AppendText(new string[] { string.Format("Zoom tracking Kalman filter: {0:F4}    {1:F4}", kalmanFilterQ, kalmanFilterR) });
            }
            catch (Exception exception)
            {
                this.txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
    }
}
