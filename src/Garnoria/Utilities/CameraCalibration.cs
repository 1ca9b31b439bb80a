/*
 * Holds descriptive metadata for a camera and lens together with one CalibrationData object, and
 * converts the whole record to and from JSON text using Newtonsoft's JObject model. Serialize
 * walks the calibration groups in a fixed order and writes each one as an object keyed by name:
 * mode enums become integers, and samples become arrays of objects with Zoom/Focus or X/Y/Z keys
 * plus a Value. Deserialize reads the same literal keys back section by section, and each section
 * sits in its own try, so one damaged section does not stop the others. The constructor must
 * create CalibrationData before calling Clear, and Clear seeds a single focus-distance sample, so
 * a fresh instance starts with that one sample. Deserialize ends with CalibrationData.Update; if
 * parsing or that update throws, it falls back to Clear and returns false.
 */
using Garnoria.Data;
using System;
using System.Linq;
using System.Numerics;

namespace Garnoria.Utilities
{
    /// <summary>
    /// 表示一个光学设备镜头的模型
    /// </summary>
    public class CameraCalibration
    {
        /// <summary>
        /// 获取或设置文件版本
        /// </summary>
        public string FileVersion { get; set; }

        /// <summary>
        /// 获取或设置创建日期和时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 获取或设置文件描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取或设置相机的制造厂商
        /// </summary>
        public string CameraManufacturer { get; set; }

        /// <summary>
        /// 获取或设置相机的型号
        /// </summary>
        public string CameraModel { get; set; }

        /// <summary>
        /// 获取或设置相机的设备编号
        /// </summary>
        public string CameraSerialNumber { get; set; }

        /// <summary>
        /// 获取或设置镜头的制造厂商
        /// </summary>
        public string LensManufacturer { get; set; }

        /// <summary>
        /// 获取或设置镜头的型号
        /// </summary>
        public string LensModel { get; set; }

        /// <summary>
        /// 获取或设置镜头的设备编号
        /// </summary>
        public string LensSerialNumber { get; set; }

        /// <summary>
        /// 获取标定数据
        /// </summary>
        public CalibrationData CalibrationData { get; internal set; }

        /// <summary>
        /// 构造一个实例
        /// </summary>
        public CameraCalibration()
        {
            // CalibrationData must exist before Clear runs, because Clear calls
            // CalibrationData.Clear and writes into CalibrationData.FocusDistance. Swapping these
            // two lines would throw a NullReferenceException. Within this class the property is
            // assigned only here; Clear and Deserialize empty and refill the same object rather
            // than replacing it.
            CalibrationData = new CalibrationData();
            // Clear gives every metadata string an empty or default value instead of null and
            // stamps CreateDateTime with the construction moment in UTC. It also leaves one
            // default focus-distance sample in CalibrationData.
            Clear();
        }

        /// <summary>
        /// 序列化数据
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // The whole JSON tree is built inside this try. Any exception raised while building it
            // is swallowed by the empty catch, and the method returns string.Empty. Even a cleared
            // instance produces the metadata sections, so an empty result means the build failed
            // rather than that there was nothing to write.
            try
            {
                // Root object. Its top-level keys are FileInfo, CameraProperties and
                // LensProperties, then one key per calibration group. These keys form the file
                // format, and Deserialize looks them up by the same literal names. Renaming a key
                // on one side stops the other side from finding that section, and Deserialize
                // skips a missing section silently.
                var jsonData = new Newtonsoft.Json.Linq.JObject();
                // file info
                jsonData["FileInfo"] = new Newtonsoft.Json.Linq.JObject();
                // FileVersion is written as given. Deserialize reads it back, but nothing in this
                // class compares it or branches on it, so files are read the same way whatever
                // version string they carry.
                jsonData["FileInfo"]["FileVersion"] = FileVersion;
                // Stored through JToken's DateTime conversion and read back with an explicit
                // DateTime cast. Serialize does not refresh the timestamp, so the value is
                // whatever Clear, Deserialize or a caller last assigned.
                jsonData["FileInfo"]["CreateDateTime"] = CreateDateTime;
                // A null Description is turned into a null JSON token rather than an exception.
                // Clear replaces null with an empty string, so after construction this writes an
                // empty string.
                jsonData["FileInfo"]["Description"] = Description;
                // camera properties
                jsonData["CameraProperties"] = new Newtonsoft.Json.Linq.JObject();
                // The camera and lens sections use the same three child keys: Manufacturer, Model
                // and SerialNumber. Only the parent key, CameraProperties or LensProperties, tells
                // them apart, and Deserialize relies on that parent key.
                jsonData["CameraProperties"]["Manufacturer"] = CameraManufacturer;
                jsonData["CameraProperties"]["Model"] = CameraModel;
                jsonData["CameraProperties"]["SerialNumber"] = CameraSerialNumber;
                // lens properties
                jsonData["LensProperties"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["LensProperties"]["Manufacturer"] = LensManufacturer;
                jsonData["LensProperties"]["Model"] = LensModel;
                jsonData["LensProperties"]["SerialNumber"] = LensSerialNumber;
                // tracking position
                var dataArray1 = new Newtonsoft.Json.Linq.JArray();
                // TrackingPosition is a plain list of Vector3 with no mode values, so its section
                // holds only a CalibrationData array. Each element is an object whose Value is [X,
                // Y, Z]. For example, the point (0.5, 1, -2) is written as
                // {"Value":[0.5,1.0,-2.0]}.
                for (int i = 0; i < CalibrationData.TrackingPosition.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.TrackingPosition[i].X, CalibrationData.TrackingPosition[i].Y, CalibrationData.TrackingPosition[i].Z };
                    dataArray1.Add(obj);
                }
                // Every group is wrapped in its own object, even when it holds nothing but the
                // CalibrationData array. All sections therefore share the same two-level shape
                // that Deserialize indexes into, json[section]["CalibrationData"].
                jsonData["TrackingPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["TrackingPosition"]["CalibrationData"] = dataArray1;
                // virtual position
                var dataArray2 = new Newtonsoft.Json.Linq.JArray();
                // The SpacePosition list is written under the key VirtualPosition, not
                // SpacePosition. Deserialize reads VirtualPosition back into SpacePosition, so
                // this name mapping has to be kept on both sides for existing files to reload.
                for (int i = 0; i < CalibrationData.SpacePosition.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpacePosition[i].X, CalibrationData.SpacePosition[i].Y, CalibrationData.SpacePosition[i].Z };
                    dataArray2.Add(obj);
                }
                jsonData["VirtualPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["VirtualPosition"]["CalibrationData"] = dataArray2;
                // lens distortion
                var dataArray3 = new Newtonsoft.Json.Linq.JArray();
                // Biaxial groups store each sample's X coordinate as Zoom and its Y coordinate as
                // Focus. A loop over an empty DataList writes an empty array, which Deserialize
                // accepts and turns into an empty group.
                for (int i = 0; i < CalibrationData.LensDistortion.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.LensDistortion.DataList[i].X;
                    obj["Focus"] = CalibrationData.LensDistortion.DataList[i].Y;
                    // The Distortion value is flattened to nine numbers in the order Fx, Fy, Cx,
                    // Cy, K1, K2, K3, P1, P2. Deserialize passes indices 0 to 8 by position to the
                    // Distortion constructor, so that constructor's parameters must follow this
                    // same order for a save and reload to return the same coefficients.
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.LensDistortion.DataList[i].Value.Fx, CalibrationData.LensDistortion.DataList[i].Value.Fy, CalibrationData.LensDistortion.DataList[i].Value.Cx, CalibrationData.LensDistortion.DataList[i].Value.Cy, CalibrationData.LensDistortion.DataList[i].Value.K1, CalibrationData.LensDistortion.DataList[i].Value.K2, CalibrationData.LensDistortion.DataList[i].Value.K3, CalibrationData.LensDistortion.DataList[i].Value.P1, CalibrationData.LensDistortion.DataList[i].Value.P2 };
                    dataArray3.Add(obj);
                }
                jsonData["LensDistortion"] = new Newtonsoft.Json.Linq.JObject();
                // The mode enums are stored as their integer values, so renumbering or reordering
                // the members of BiaxialDataUsageMode, BiaxialDataInterpolationMode or
                // BiaxialDataFragmentationMode changes the meaning of files already written.
                // Deserialize casts the integer straight back to the enum and does not check that
                // it names a defined member.
                jsonData["LensDistortion"]["UsageMode"] = (int)CalibrationData.LensDistortion.UsageMode;
                jsonData["LensDistortion"]["InterpolationMode"] = (int)CalibrationData.LensDistortion.InterpolationMode;
                jsonData["LensDistortion"]["FragmentationMode"] = (int)CalibrationData.LensDistortion.FragmentationMode;
                jsonData["LensDistortion"]["CalibrationData"] = dataArray3;
                // lens alignment distortion
                var dataArray4 = new Newtonsoft.Json.Linq.JArray();
                // Same layout as LensDistortion: a Zoom/Focus pair plus the nine-number distortion
                // array, written under the key LensAlignmentDistortion.
                for (int i = 0; i < CalibrationData.LensAlignmentDistortion.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.LensAlignmentDistortion.DataList[i].X;
                    obj["Focus"] = CalibrationData.LensAlignmentDistortion.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.LensAlignmentDistortion.DataList[i].Value.Fx, CalibrationData.LensAlignmentDistortion.DataList[i].Value.Fy, CalibrationData.LensAlignmentDistortion.DataList[i].Value.Cx, CalibrationData.LensAlignmentDistortion.DataList[i].Value.Cy, CalibrationData.LensAlignmentDistortion.DataList[i].Value.K1, CalibrationData.LensAlignmentDistortion.DataList[i].Value.K2, CalibrationData.LensAlignmentDistortion.DataList[i].Value.K3, CalibrationData.LensAlignmentDistortion.DataList[i].Value.P1, CalibrationData.LensAlignmentDistortion.DataList[i].Value.P2 };
                    dataArray4.Add(obj);
                }
                jsonData["LensAlignmentDistortion"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["LensAlignmentDistortion"]["UsageMode"] = (int)CalibrationData.LensAlignmentDistortion.UsageMode;
                jsonData["LensAlignmentDistortion"]["InterpolationMode"] = (int)CalibrationData.LensAlignmentDistortion.InterpolationMode;
                jsonData["LensAlignmentDistortion"]["FragmentationMode"] = (int)CalibrationData.LensAlignmentDistortion.FragmentationMode;
                jsonData["LensAlignmentDistortion"]["CalibrationData"] = dataArray4;
                // lens adjustment distortion
                var dataArray5 = new Newtonsoft.Json.Linq.JArray();
                // The three distortion groups are written independently of one another. On load
                // each is read in its own try, so a damaged adjustment section leaves the other
                // two distortion groups as loaded.
                for (int i = 0; i < CalibrationData.LensAdjustmentDistortion.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.LensAdjustmentDistortion.DataList[i].X;
                    obj["Focus"] = CalibrationData.LensAdjustmentDistortion.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.LensAdjustmentDistortion.DataList[i].Value.Fx, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.Fy, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.Cx, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.Cy, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.K1, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.K2, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.K3, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.P1, CalibrationData.LensAdjustmentDistortion.DataList[i].Value.P2 };
                    dataArray5.Add(obj);
                }
                jsonData["LensAdjustmentDistortion"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["LensAdjustmentDistortion"]["UsageMode"] = (int)CalibrationData.LensAdjustmentDistortion.UsageMode;
                jsonData["LensAdjustmentDistortion"]["InterpolationMode"] = (int)CalibrationData.LensAdjustmentDistortion.InterpolationMode;
                jsonData["LensAdjustmentDistortion"]["FragmentationMode"] = (int)CalibrationData.LensAdjustmentDistortion.FragmentationMode;
                jsonData["LensAdjustmentDistortion"]["CalibrationData"] = dataArray5;
                // camera position
                var dataArray6 = new Newtonsoft.Json.Linq.JArray();
                // Camera position samples store a Vector3 as [X, Y, Z]. Position, rotation and
                // HFOV are written as three separate sections, but Deserialize loads them as a
                // unit and only when all three arrays have the same length. Code that edits one of
                // these lists must keep the other two the same length, or the trio reloads empty.
                for (int i = 0; i < CalibrationData.CameraPosition.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraPosition.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraPosition.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraPosition.DataList[i].Value.X, CalibrationData.CameraPosition.DataList[i].Value.Y, CalibrationData.CameraPosition.DataList[i].Value.Z };
                    dataArray6.Add(obj);
                }
                jsonData["CameraPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraPosition"]["UsageMode"] = (int)CalibrationData.CameraPosition.UsageMode;
                jsonData["CameraPosition"]["InterpolationMode"] = (int)CalibrationData.CameraPosition.InterpolationMode;
                jsonData["CameraPosition"]["FragmentationMode"] = (int)CalibrationData.CameraPosition.FragmentationMode;
                jsonData["CameraPosition"]["CalibrationData"] = dataArray6;
                // camera rotation
                var dataArray7 = new Newtonsoft.Json.Linq.JArray();
                // Rotation is a System.Numerics.Quaternion written as [X, Y, Z, W]. This is the
                // same argument order that the Quaternion(x, y, z, w) constructor takes when
                // Deserialize rebuilds it.
                for (int i = 0; i < CalibrationData.CameraRotation.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraRotation.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraRotation.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraRotation.DataList[i].Value.X, CalibrationData.CameraRotation.DataList[i].Value.Y, CalibrationData.CameraRotation.DataList[i].Value.Z, CalibrationData.CameraRotation.DataList[i].Value.W };
                    dataArray7.Add(obj);
                }
                jsonData["CameraRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraRotation"]["UsageMode"] = (int)CalibrationData.CameraRotation.UsageMode;
                jsonData["CameraRotation"]["InterpolationMode"] = (int)CalibrationData.CameraRotation.InterpolationMode;
                jsonData["CameraRotation"]["FragmentationMode"] = (int)CalibrationData.CameraRotation.FragmentationMode;
                jsonData["CameraRotation"]["CalibrationData"] = dataArray7;
                // camera HFOV
                var dataArray8 = new Newtonsoft.Json.Linq.JArray();
                // HFOV values are single floats, so Value is a scalar token rather than an array.
                // Deserialize reads it with a float cast, not by index.
                for (int i = 0; i < CalibrationData.CameraHFOV.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraHFOV.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraHFOV.DataList[i].Y;
                    obj["Value"] = CalibrationData.CameraHFOV.DataList[i].Value;
                    dataArray8.Add(obj);
                }
                jsonData["CameraHFOV"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraHFOV"]["UsageMode"] = (int)CalibrationData.CameraHFOV.UsageMode;
                jsonData["CameraHFOV"]["InterpolationMode"] = (int)CalibrationData.CameraHFOV.InterpolationMode;
                jsonData["CameraHFOV"]["FragmentationMode"] = (int)CalibrationData.CameraHFOV.FragmentationMode;
                jsonData["CameraHFOV"]["CalibrationData"] = dataArray8;
                // camera reposition position
                var dataArray9 = new Newtonsoft.Json.Linq.JArray();
                // Every entry of the reposition position list is written here. Deserialize,
                // however, reads at most the first entry of each reposition array, so a list of
                // three samples saved here reloads as one sample.
                for (int i = 0; i < CalibrationData.CameraRepositionPosition.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraRepositionPosition.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraRepositionPosition.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraRepositionPosition.DataList[i].Value.X, CalibrationData.CameraRepositionPosition.DataList[i].Value.Y, CalibrationData.CameraRepositionPosition.DataList[i].Value.Z };
                    dataArray9.Add(obj);
                }
                jsonData["CameraRepositionPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraRepositionPosition"]["UsageMode"] = (int)CalibrationData.CameraRepositionPosition.UsageMode;
                jsonData["CameraRepositionPosition"]["InterpolationMode"] = (int)CalibrationData.CameraRepositionPosition.InterpolationMode;
                jsonData["CameraRepositionPosition"]["FragmentationMode"] = (int)CalibrationData.CameraRepositionPosition.FragmentationMode;
                jsonData["CameraRepositionPosition"]["CalibrationData"] = dataArray9;
                // camera reposition rotation
                var dataArray10 = new Newtonsoft.Json.Linq.JArray();
                // The rotation counterpart of the reposition position list, in the same [X, Y, Z,
                // W] layout. On load it is subject to the same one-entry cap and the same
                // equal-length check against its position and HFOV arrays.
                for (int i = 0; i < CalibrationData.CameraRepositionRotation.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraRepositionRotation.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraRepositionRotation.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraRepositionRotation.DataList[i].Value.X, CalibrationData.CameraRepositionRotation.DataList[i].Value.Y, CalibrationData.CameraRepositionRotation.DataList[i].Value.Z, CalibrationData.CameraRepositionRotation.DataList[i].Value.W };
                    dataArray10.Add(obj);
                }
                jsonData["CameraRepositionRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraRepositionRotation"]["UsageMode"] = (int)CalibrationData.CameraRepositionRotation.UsageMode;
                jsonData["CameraRepositionRotation"]["InterpolationMode"] = (int)CalibrationData.CameraRepositionRotation.InterpolationMode;
                jsonData["CameraRepositionRotation"]["FragmentationMode"] = (int)CalibrationData.CameraRepositionRotation.FragmentationMode;
                jsonData["CameraRepositionRotation"]["CalibrationData"] = dataArray10;
                // camera reposition HFOV
                var dataArray11 = new Newtonsoft.Json.Linq.JArray();
                // The reposition HFOV is written as a scalar Value per sample. Its count takes
                // part in the reposition trio's equal-length check on load.
                for (int i = 0; i < CalibrationData.CameraRepositionHFOV.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraRepositionHFOV.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraRepositionHFOV.DataList[i].Y;
                    obj["Value"] = CalibrationData.CameraRepositionHFOV.DataList[i].Value;
                    dataArray11.Add(obj);
                }
                jsonData["CameraRepositionHFOV"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraRepositionHFOV"]["UsageMode"] = (int)CalibrationData.CameraRepositionHFOV.UsageMode;
                jsonData["CameraRepositionHFOV"]["InterpolationMode"] = (int)CalibrationData.CameraRepositionHFOV.InterpolationMode;
                jsonData["CameraRepositionHFOV"]["FragmentationMode"] = (int)CalibrationData.CameraRepositionHFOV.FragmentationMode;
                jsonData["CameraRepositionHFOV"]["CalibrationData"] = dataArray11;
                // camera alignment position
                var dataArray12 = new Newtonsoft.Json.Linq.JArray();
                // Alignment camera groups use the same Zoom/Focus layout as the camera trio. They
                // must also have equal lengths across position, rotation and HFOV to reload.
                // Unlike the reposition groups, every entry is read back.
                for (int i = 0; i < CalibrationData.CameraAlignmentPosition.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraAlignmentPosition.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraAlignmentPosition.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraAlignmentPosition.DataList[i].Value.X, CalibrationData.CameraAlignmentPosition.DataList[i].Value.Y, CalibrationData.CameraAlignmentPosition.DataList[i].Value.Z };
                    dataArray12.Add(obj);
                }
                jsonData["CameraAlignmentPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraAlignmentPosition"]["UsageMode"] = (int)CalibrationData.CameraAlignmentPosition.UsageMode;
                jsonData["CameraAlignmentPosition"]["InterpolationMode"] = (int)CalibrationData.CameraAlignmentPosition.InterpolationMode;
                jsonData["CameraAlignmentPosition"]["FragmentationMode"] = (int)CalibrationData.CameraAlignmentPosition.FragmentationMode;
                jsonData["CameraAlignmentPosition"]["CalibrationData"] = dataArray12;
                // camera alignment rotation
                var dataArray13 = new Newtonsoft.Json.Linq.JArray();
                // Alignment rotations are written as [X, Y, Z, W] quaternion components, with no
                // normalisation applied on either write or read.
                for (int i = 0; i < CalibrationData.CameraAlignmentRotation.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraAlignmentRotation.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraAlignmentRotation.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraAlignmentRotation.DataList[i].Value.X, CalibrationData.CameraAlignmentRotation.DataList[i].Value.Y, CalibrationData.CameraAlignmentRotation.DataList[i].Value.Z, CalibrationData.CameraAlignmentRotation.DataList[i].Value.W };
                    dataArray13.Add(obj);
                }
                jsonData["CameraAlignmentRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraAlignmentRotation"]["UsageMode"] = (int)CalibrationData.CameraAlignmentRotation.UsageMode;
                jsonData["CameraAlignmentRotation"]["InterpolationMode"] = (int)CalibrationData.CameraAlignmentRotation.InterpolationMode;
                jsonData["CameraAlignmentRotation"]["FragmentationMode"] = (int)CalibrationData.CameraAlignmentRotation.FragmentationMode;
                jsonData["CameraAlignmentRotation"]["CalibrationData"] = dataArray13;
                // camera alignment HFOV
                var dataArray14 = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < CalibrationData.CameraAlignmentHFOV.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraAlignmentHFOV.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraAlignmentHFOV.DataList[i].Y;
                    obj["Value"] = CalibrationData.CameraAlignmentHFOV.DataList[i].Value;
                    dataArray14.Add(obj);
                }
                jsonData["CameraAlignmentHFOV"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraAlignmentHFOV"]["UsageMode"] = (int)CalibrationData.CameraAlignmentHFOV.UsageMode;
                jsonData["CameraAlignmentHFOV"]["InterpolationMode"] = (int)CalibrationData.CameraAlignmentHFOV.InterpolationMode;
                jsonData["CameraAlignmentHFOV"]["FragmentationMode"] = (int)CalibrationData.CameraAlignmentHFOV.FragmentationMode;
                jsonData["CameraAlignmentHFOV"]["CalibrationData"] = dataArray14;
                // camera adjustment position
                var dataArray15 = new Newtonsoft.Json.Linq.JArray();
                // The adjustment trio follows the same rules as the alignment trio: separate
                // sections on write, and on load all three keys must exist and all three arrays
                // must have equal lengths.
                for (int i = 0; i < CalibrationData.CameraAdjustmentPosition.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraAdjustmentPosition.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraAdjustmentPosition.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraAdjustmentPosition.DataList[i].Value.X, CalibrationData.CameraAdjustmentPosition.DataList[i].Value.Y, CalibrationData.CameraAdjustmentPosition.DataList[i].Value.Z };
                    dataArray15.Add(obj);
                }
                jsonData["CameraAdjustmentPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraAdjustmentPosition"]["UsageMode"] = (int)CalibrationData.CameraAdjustmentPosition.UsageMode;
                jsonData["CameraAdjustmentPosition"]["InterpolationMode"] = (int)CalibrationData.CameraAdjustmentPosition.InterpolationMode;
                jsonData["CameraAdjustmentPosition"]["FragmentationMode"] = (int)CalibrationData.CameraAdjustmentPosition.FragmentationMode;
                jsonData["CameraAdjustmentPosition"]["CalibrationData"] = dataArray15;
                // camera adjustment rotation
                var dataArray16 = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < CalibrationData.CameraAdjustmentRotation.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraAdjustmentRotation.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraAdjustmentRotation.DataList[i].Y;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.CameraAdjustmentRotation.DataList[i].Value.X, CalibrationData.CameraAdjustmentRotation.DataList[i].Value.Y, CalibrationData.CameraAdjustmentRotation.DataList[i].Value.Z, CalibrationData.CameraAdjustmentRotation.DataList[i].Value.W };
                    dataArray16.Add(obj);
                }
                jsonData["CameraAdjustmentRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraAdjustmentRotation"]["UsageMode"] = (int)CalibrationData.CameraAdjustmentRotation.UsageMode;
                jsonData["CameraAdjustmentRotation"]["InterpolationMode"] = (int)CalibrationData.CameraAdjustmentRotation.InterpolationMode;
                jsonData["CameraAdjustmentRotation"]["FragmentationMode"] = (int)CalibrationData.CameraAdjustmentRotation.FragmentationMode;
                jsonData["CameraAdjustmentRotation"]["CalibrationData"] = dataArray16;
                // camera adjustment HFOV
                var dataArray17 = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < CalibrationData.CameraAdjustmentHFOV.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.CameraAdjustmentHFOV.DataList[i].X;
                    obj["Focus"] = CalibrationData.CameraAdjustmentHFOV.DataList[i].Y;
                    obj["Value"] = CalibrationData.CameraAdjustmentHFOV.DataList[i].Value;
                    dataArray17.Add(obj);
                }
                jsonData["CameraAdjustmentHFOV"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["CameraAdjustmentHFOV"]["UsageMode"] = (int)CalibrationData.CameraAdjustmentHFOV.UsageMode;
                jsonData["CameraAdjustmentHFOV"]["InterpolationMode"] = (int)CalibrationData.CameraAdjustmentHFOV.InterpolationMode;
                jsonData["CameraAdjustmentHFOV"]["FragmentationMode"] = (int)CalibrationData.CameraAdjustmentHFOV.FragmentationMode;
                jsonData["CameraAdjustmentHFOV"]["CalibrationData"] = dataArray17;
                // focus distance
                var dataArray18 = new Newtonsoft.Json.Linq.JArray();
                // Focus distance samples carry a float Value. A freshly cleared instance holds one
                // sample here, added by Clear, so this section is written with that sample even if
                // nothing else has been set.
                for (int i = 0; i < CalibrationData.FocusDistance.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.FocusDistance.DataList[i].X;
                    obj["Focus"] = CalibrationData.FocusDistance.DataList[i].Y;
                    obj["Value"] = CalibrationData.FocusDistance.DataList[i].Value;
                    dataArray18.Add(obj);
                }
                jsonData["FocusDistance"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["FocusDistance"]["UsageMode"] = (int)CalibrationData.FocusDistance.UsageMode;
                jsonData["FocusDistance"]["InterpolationMode"] = (int)CalibrationData.FocusDistance.InterpolationMode;
                jsonData["FocusDistance"]["FragmentationMode"] = (int)CalibrationData.FocusDistance.FragmentationMode;
                jsonData["FocusDistance"]["CalibrationData"] = dataArray18;
                // focus adjustment distance
                var dataArray19 = new Newtonsoft.Json.Linq.JArray();
                // FocusAdjustmentDistance is saved and loaded on its own. Its count is never
                // compared with FocusDistance.
                for (int i = 0; i < CalibrationData.FocusAdjustmentDistance.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Zoom"] = CalibrationData.FocusAdjustmentDistance.DataList[i].X;
                    obj["Focus"] = CalibrationData.FocusAdjustmentDistance.DataList[i].Y;
                    obj["Value"] = CalibrationData.FocusAdjustmentDistance.DataList[i].Value;
                    dataArray19.Add(obj);
                }
                jsonData["FocusAdjustmentDistance"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["FocusAdjustmentDistance"]["UsageMode"] = (int)CalibrationData.FocusAdjustmentDistance.UsageMode;
                jsonData["FocusAdjustmentDistance"]["InterpolationMode"] = (int)CalibrationData.FocusAdjustmentDistance.InterpolationMode;
                jsonData["FocusAdjustmentDistance"]["FragmentationMode"] = (int)CalibrationData.FocusAdjustmentDistance.FragmentationMode;
                jsonData["FocusAdjustmentDistance"]["CalibrationData"] = dataArray19;
                // space position position
                var dataArray20 = new Newtonsoft.Json.Linq.JArray();
                // SpacePositionPosition and SpacePositionRotation are plain lists with no modes or
                // coordinates. On load the two arrays must have equal counts, and then only the
                // first element of each is kept.
                for (int i = 0; i < CalibrationData.SpacePositionPosition.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpacePositionPosition[i].X, CalibrationData.SpacePositionPosition[i].Y, CalibrationData.SpacePositionPosition[i].Z };
                    dataArray20.Add(obj);
                }
                jsonData["SpacePositionPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpacePositionPosition"]["CalibrationData"] = dataArray20;
                // space position rotation
                var dataArray21 = new Newtonsoft.Json.Linq.JArray();
                // Space position rotations are written as [X, Y, Z, W] with no Zoom or Focus keys,
                // because the source list holds bare Quaternions.
                for (int i = 0; i < CalibrationData.SpacePositionRotation.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpacePositionRotation[i].X, CalibrationData.SpacePositionRotation[i].Y, CalibrationData.SpacePositionRotation[i].Z, CalibrationData.SpacePositionRotation[i].W };
                    dataArray21.Add(obj);
                }
                jsonData["SpacePositionRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpacePositionRotation"]["CalibrationData"] = dataArray21;
                // space reposition position
                var dataArray22 = new Newtonsoft.Json.Linq.JArray();
                // Space reposition lists are written like the space position lists. On load, every
                // entry is read back, provided the position and rotation counts match.
                for (int i = 0; i < CalibrationData.SpaceRepositionPosition.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpaceRepositionPosition[i].X, CalibrationData.SpaceRepositionPosition[i].Y, CalibrationData.SpaceRepositionPosition[i].Z };
                    dataArray22.Add(obj);
                }
                jsonData["SpaceRepositionPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpaceRepositionPosition"]["CalibrationData"] = dataArray22;
                // space reposition rotation
                var dataArray23 = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < CalibrationData.SpaceRepositionRotation.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpaceRepositionRotation[i].X, CalibrationData.SpaceRepositionRotation[i].Y, CalibrationData.SpaceRepositionRotation[i].Z, CalibrationData.SpaceRepositionRotation[i].W };
                    dataArray23.Add(obj);
                }
                jsonData["SpaceRepositionRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpaceRepositionRotation"]["CalibrationData"] = dataArray23;
                // space alignment position
                var dataArray24 = new Newtonsoft.Json.Linq.JArray();
                // Triaxial groups key each sample by X, Y and Z coordinates instead of Zoom and
                // Focus. These coordinate keys sit alongside Value in each element object.
                for (int i = 0; i < CalibrationData.SpaceAlignmentPosition.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["X"] = CalibrationData.SpaceAlignmentPosition.DataList[i].X;
                    obj["Y"] = CalibrationData.SpaceAlignmentPosition.DataList[i].Y;
                    obj["Z"] = CalibrationData.SpaceAlignmentPosition.DataList[i].Z;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpaceAlignmentPosition.DataList[i].Value.X, CalibrationData.SpaceAlignmentPosition.DataList[i].Value.Y, CalibrationData.SpaceAlignmentPosition.DataList[i].Value.Z };
                    dataArray24.Add(obj);
                }
                jsonData["SpaceAlignmentPosition"] = new Newtonsoft.Json.Linq.JObject();
                // Only InterpolationMode is written for triaxial groups. It is stored as the
                // integer of TriaxialDataInterpolationMode, so that enum's numbering is also part
                // of the file format. No usage or fragmentation mode exists in these sections.
                jsonData["SpaceAlignmentPosition"]["InterpolationMode"] = (int)CalibrationData.SpaceAlignmentPosition.InterpolationMode;
                jsonData["SpaceAlignmentPosition"]["CalibrationData"] = dataArray24;
                // space alignment rotation
                var dataArray25 = new Newtonsoft.Json.Linq.JArray();
                // Rotation samples of the alignment space grid use the same X/Y/Z keys as their
                // position counterpart. Deserialize requires the two arrays to have equal counts.
                for (int i = 0; i < CalibrationData.SpaceAlignmentRotation.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["X"] = CalibrationData.SpaceAlignmentRotation.DataList[i].X;
                    obj["Y"] = CalibrationData.SpaceAlignmentRotation.DataList[i].Y;
                    obj["Z"] = CalibrationData.SpaceAlignmentRotation.DataList[i].Z;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpaceAlignmentRotation.DataList[i].Value.X, CalibrationData.SpaceAlignmentRotation.DataList[i].Value.Y, CalibrationData.SpaceAlignmentRotation.DataList[i].Value.Z, CalibrationData.SpaceAlignmentRotation.DataList[i].Value.W };
                    dataArray25.Add(obj);
                }
                jsonData["SpaceAlignmentRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpaceAlignmentRotation"]["InterpolationMode"] = (int)CalibrationData.SpaceAlignmentRotation.InterpolationMode;
                jsonData["SpaceAlignmentRotation"]["CalibrationData"] = dataArray25;
                // space adjustment position
                var dataArray26 = new Newtonsoft.Json.Linq.JArray();
                // The space adjustment groups mirror the space alignment groups in layout: X, Y, Z
                // coordinates, a Value array, and only an interpolation mode.
                for (int i = 0; i < CalibrationData.SpaceAdjustmentPosition.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["X"] = CalibrationData.SpaceAdjustmentPosition.DataList[i].X;
                    obj["Y"] = CalibrationData.SpaceAdjustmentPosition.DataList[i].Y;
                    obj["Z"] = CalibrationData.SpaceAdjustmentPosition.DataList[i].Z;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpaceAdjustmentPosition.DataList[i].Value.X, CalibrationData.SpaceAdjustmentPosition.DataList[i].Value.Y, CalibrationData.SpaceAdjustmentPosition.DataList[i].Value.Z };
                    dataArray26.Add(obj);
                }
                jsonData["SpaceAdjustmentPosition"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpaceAdjustmentPosition"]["InterpolationMode"] = (int)CalibrationData.SpaceAdjustmentPosition.InterpolationMode;
                jsonData["SpaceAdjustmentPosition"]["CalibrationData"] = dataArray26;
                // space adjustment rotation
                var dataArray27 = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < CalibrationData.SpaceAdjustmentRotation.DataList.Count; i++)
                {
                    var obj = new Newtonsoft.Json.Linq.JObject();
                    obj["X"] = CalibrationData.SpaceAdjustmentRotation.DataList[i].X;
                    obj["Y"] = CalibrationData.SpaceAdjustmentRotation.DataList[i].Y;
                    obj["Z"] = CalibrationData.SpaceAdjustmentRotation.DataList[i].Z;
                    obj["Value"] = new Newtonsoft.Json.Linq.JArray() { CalibrationData.SpaceAdjustmentRotation.DataList[i].Value.X, CalibrationData.SpaceAdjustmentRotation.DataList[i].Value.Y, CalibrationData.SpaceAdjustmentRotation.DataList[i].Value.Z, CalibrationData.SpaceAdjustmentRotation.DataList[i].Value.W };
                    dataArray27.Add(obj);
                }
                jsonData["SpaceAdjustmentRotation"] = new Newtonsoft.Json.Linq.JObject();
                jsonData["SpaceAdjustmentRotation"]["InterpolationMode"] = (int)CalibrationData.SpaceAdjustmentRotation.InterpolationMode;
                jsonData["SpaceAdjustmentRotation"]["CalibrationData"] = dataArray27;
                // return result
                return jsonData.ToString();
            }
            catch { }
            // Reached only when an exception escapes the builder above. The exception itself is
            // discarded, and the caller gets no detail about which section failed.
            return string.Empty;
        }

        /// <summary>
        /// 反序列化数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Deserialize(string data)
        {
            // Parsing happens inside this outer try. If the text is not a JSON object, for example
            // a bare array or malformed text, JObject.Parse throws and the catch below resets the
            // instance and returns false. After parsing, each section has its own try, so most bad
            // content is skipped section by section and the method still returns true.
            try
            {
                // A missing top-level key yields null from the JObject indexer, which is why each
                // section tests its key before reading inside it. Nothing clears the instance
                // first, so sections absent from the text keep their previous values. For example,
                // loading a file without LensProperties leaves the earlier lens strings in place.
                var json = Newtonsoft.Json.Linq.JObject.Parse(data);
                // file info
                if (json["FileInfo"] != null)
                {
                    try
                    {
                        // Each metadata field is assigned only when its key exists. If one cast
                        // throws, the inner catch skips the remaining fields of this section, and
                        // the fields assigned before the failure keep their new values.
                        if (json["FileInfo"]["FileVersion"] != null)
                        {
                            FileVersion = (string)json["FileInfo"]["FileVersion"];
                        }
                        if (json["FileInfo"]["CreateDateTime"] != null)
                        {
                            // Uses JToken's explicit DateTime conversion. A token that cannot be
                            // converted throws, and the catch then also skips Description.
                            CreateDateTime = (DateTime)json["FileInfo"]["CreateDateTime"];
                        }
                        if (json["FileInfo"]["Description"] != null)
                        {
                            Description = (string)json["FileInfo"]["Description"];
                        }
                    }
                    catch { }
                }
                // camera properties
                if (json["CameraProperties"] != null)
                {
                    try
                    {
                        if (json["CameraProperties"]["Manufacturer"] != null)
                        {
                            // A string cast of a JSON null token gives a null reference, so a file
                            // with "Manufacturer": null sets CameraManufacturer to null rather
                            // than keeping the previous value.
                            CameraManufacturer = (string)json["CameraProperties"]["Manufacturer"];
                        }
                        if (json["CameraProperties"]["Model"] != null)
                        {
                            CameraModel = (string)json["CameraProperties"]["Model"];
                        }
                        if (json["CameraProperties"]["SerialNumber"] != null)
                        {
                            CameraSerialNumber = (string)json["CameraProperties"]["SerialNumber"];
                        }
                    }
                    catch { }
                }
                // lens properties
                if (json["LensProperties"] != null)
                {
                    try
                    {
                        if (json["LensProperties"]["Manufacturer"] != null)
                        {
                            LensManufacturer = (string)json["LensProperties"]["Manufacturer"];
                        }
                        if (json["LensProperties"]["Model"] != null)
                        {
                            LensModel = (string)json["LensProperties"]["Model"];
                        }
                        if (json["LensProperties"]["SerialNumber"] != null)
                        {
                            LensSerialNumber = (string)json["LensProperties"]["SerialNumber"];
                        }
                    }
                    catch { }
                }
                // tracking position
                if (json["TrackingPosition"] != null)
                {
                    try
                    {
                        // The cast to JArray gives null when CalibrationData is missing, and the
                        // check below handles that case. The list is cleared before that check, so
                        // a section with no array leaves TrackingPosition empty. A token that
                        // exists but is not an array makes the cast throw before Clear, so the
                        // list keeps its old contents.
                        var dataArray1 = (Newtonsoft.Json.Linq.JArray)json["TrackingPosition"]["CalibrationData"];
                        CalibrationData.TrackingPosition.Clear();
                        if (dataArray1 != null)
                        {
                            for (int i = 0; i < dataArray1.Count; i++)
                            {
                                // Each element must be an object whose Value array holds at least
                                // three numbers. A shorter array or a missing Value throws partway
                                // through. Because points are added one at a time, the list keeps
                                // the points read before the failure.
                                CalibrationData.TrackingPosition.Add(new Vector3((float)dataArray1[i]["Value"][0], (float)dataArray1[i]["Value"][1], (float)dataArray1[i]["Value"][2]));
                            }
                        }
                    }
                    catch { }
                }
                // virtual position
                if (json["VirtualPosition"] != null)
                {
                    try
                    {
                        // Reads the VirtualPosition key into SpacePosition, mirroring the key
                        // Serialize uses for that list.
                        var dataArray2 = (Newtonsoft.Json.Linq.JArray)json["VirtualPosition"]["CalibrationData"];
                        CalibrationData.SpacePosition.Clear();
                        if (dataArray2 != null)
                        {
                            for (int i = 0; i < dataArray2.Count; i++)
                            {
                                CalibrationData.SpacePosition.Add(new Vector3((float)dataArray2[i]["Value"][0], (float)dataArray2[i]["Value"][1], (float)dataArray2[i]["Value"][2]));
                            }
                        }
                    }
                    catch { }
                }
                // lens distortion
                if (json["LensDistortion"] != null)
                {
                    try
                    {
                        // The three mode integers are assigned before the sample array is read, so
                        // a file with valid modes but a damaged array still changes the modes. A
                        // missing mode key makes its integer cast throw, which skips everything
                        // after it in this section, including the Clear below, so the samples stay
                        // as they were.
                        CalibrationData.LensDistortion.UsageMode = (BiaxialDataUsageMode)(int)json["LensDistortion"]["UsageMode"];
                        CalibrationData.LensDistortion.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["LensDistortion"]["InterpolationMode"];
                        CalibrationData.LensDistortion.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["LensDistortion"]["FragmentationMode"];
                        var dataArray3 = (Newtonsoft.Json.Linq.JArray)json["LensDistortion"]["CalibrationData"];
                        CalibrationData.LensDistortion.Clear();
                        if (dataArray3 != null)
                        {
                            for (int i = 0; i < dataArray3.Count; i++)
                            {
                                // Zoom and Focus are read as doubles for the BiaxialData
                                // coordinates. The nine Value entries are read as floats by index
                                // 0 to 8, the order Serialize writes them. Samples are added
                                // directly to DataList, and no group-level Update runs until
                                // CalibrationData.Update after all sections.
                                CalibrationData.LensDistortion.DataList.Add(new BiaxialData<Garnoria.Data.Distortion>((double)dataArray3[i]["Zoom"], (double)dataArray3[i]["Focus"], new Garnoria.Data.Distortion((float)dataArray3[i]["Value"][0], (float)dataArray3[i]["Value"][1], (float)dataArray3[i]["Value"][2], (float)dataArray3[i]["Value"][3], (float)dataArray3[i]["Value"][4], (float)dataArray3[i]["Value"][5], (float)dataArray3[i]["Value"][6], (float)dataArray3[i]["Value"][7], (float)dataArray3[i]["Value"][8])));
                            }
                        }
                    }
                    catch { }
                }
                // lens alignment distortion
                if (json["LensAlignmentDistortion"] != null)
                {
                    try
                    {
                        // Same sequence as LensDistortion: modes first, then Clear, then samples,
                        // each inside this section's own try.
                        CalibrationData.LensAlignmentDistortion.UsageMode = (BiaxialDataUsageMode)(int)json["LensAlignmentDistortion"]["UsageMode"];
                        CalibrationData.LensAlignmentDistortion.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["LensAlignmentDistortion"]["InterpolationMode"];
                        CalibrationData.LensAlignmentDistortion.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["LensAlignmentDistortion"]["FragmentationMode"];
                        var dataArray4 = (Newtonsoft.Json.Linq.JArray)json["LensAlignmentDistortion"]["CalibrationData"];
                        CalibrationData.LensAlignmentDistortion.Clear();
                        if (dataArray4 != null)
                        {
                            for (int i = 0; i < dataArray4.Count; i++)
                            {
                                CalibrationData.LensAlignmentDistortion.DataList.Add(new BiaxialData<Garnoria.Data.Distortion>((double)dataArray4[i]["Zoom"], (double)dataArray4[i]["Focus"], new Garnoria.Data.Distortion((float)dataArray4[i]["Value"][0], (float)dataArray4[i]["Value"][1], (float)dataArray4[i]["Value"][2], (float)dataArray4[i]["Value"][3], (float)dataArray4[i]["Value"][4], (float)dataArray4[i]["Value"][5], (float)dataArray4[i]["Value"][6], (float)dataArray4[i]["Value"][7], (float)dataArray4[i]["Value"][8])));
                            }
                        }
                    }
                    catch { }
                }
                // lens adjustment distortion
                if (json["LensAdjustmentDistortion"] != null)
                {
                    try
                    {
                        // The adjustment distortion section is independent of the other two. A
                        // failure here still leaves the base and alignment distortion data as
                        // loaded.
                        CalibrationData.LensAdjustmentDistortion.UsageMode = (BiaxialDataUsageMode)(int)json["LensAdjustmentDistortion"]["UsageMode"];
                        CalibrationData.LensAdjustmentDistortion.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["LensAdjustmentDistortion"]["InterpolationMode"];
                        CalibrationData.LensAdjustmentDistortion.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["LensAdjustmentDistortion"]["FragmentationMode"];
                        var dataArray5 = (Newtonsoft.Json.Linq.JArray)json["LensAdjustmentDistortion"]["CalibrationData"];
                        CalibrationData.LensAdjustmentDistortion.Clear();
                        if (dataArray5 != null)
                        {
                            for (int i = 0; i < dataArray5.Count; i++)
                            {
                                CalibrationData.LensAdjustmentDistortion.DataList.Add(new BiaxialData<Garnoria.Data.Distortion>((double)dataArray5[i]["Zoom"], (double)dataArray5[i]["Focus"], new Garnoria.Data.Distortion((float)dataArray5[i]["Value"][0], (float)dataArray5[i]["Value"][1], (float)dataArray5[i]["Value"][2], (float)dataArray5[i]["Value"][3], (float)dataArray5[i]["Value"][4], (float)dataArray5[i]["Value"][5], (float)dataArray5[i]["Value"][6], (float)dataArray5[i]["Value"][7], (float)dataArray5[i]["Value"][8])));
                            }
                        }
                    }
                    catch { }
                }
                // camera
                if (json["CameraPosition"] != null && json["CameraRotation"] != null && json["CameraHFOV"] != null)
                {
                    // Position, rotation and HFOV are handled as one unit. The section runs only
                    // when all three keys exist, so a file missing any one of them leaves all
                    // three groups, including their modes, unchanged.
                    try
                    {
                        CalibrationData.CameraPosition.UsageMode = (BiaxialDataUsageMode)(int)json["CameraPosition"]["UsageMode"];
                        CalibrationData.CameraPosition.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraPosition"]["InterpolationMode"];
                        CalibrationData.CameraPosition.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraPosition"]["FragmentationMode"];
                        CalibrationData.CameraRotation.UsageMode = (BiaxialDataUsageMode)(int)json["CameraRotation"]["UsageMode"];
                        CalibrationData.CameraRotation.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraRotation"]["InterpolationMode"];
                        CalibrationData.CameraRotation.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraRotation"]["FragmentationMode"];
                        CalibrationData.CameraHFOV.UsageMode = (BiaxialDataUsageMode)(int)json["CameraHFOV"]["UsageMode"];
                        CalibrationData.CameraHFOV.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraHFOV"]["InterpolationMode"];
                        CalibrationData.CameraHFOV.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraHFOV"]["FragmentationMode"];
                        // Each group is cleared right after its array is fetched and before the
                        // length check. If the arrays differ in count, for example 4, 4 and 3, all
                        // three groups end up empty. If a later fetch throws because its token is
                        // not an array, the groups cleared before it stay empty while the rest
                        // keep their old samples.
                        var dataArray6 = (Newtonsoft.Json.Linq.JArray)json["CameraPosition"]["CalibrationData"];
                        CalibrationData.CameraPosition.Clear();
                        var dataArray7 = (Newtonsoft.Json.Linq.JArray)json["CameraRotation"]["CalibrationData"];
                        CalibrationData.CameraRotation.Clear();
                        var dataArray8 = (Newtonsoft.Json.Linq.JArray)json["CameraHFOV"]["CalibrationData"];
                        CalibrationData.CameraHFOV.Clear();
                        // Equal counts are required so that index i refers to the same sample in
                        // position, rotation and HFOV. Each loop then runs over its own array, and
                        // an empty trio of arrays passes the check and adds nothing.
                        if (dataArray6 != null && dataArray7 != null && dataArray8 != null && dataArray6.Count == dataArray7.Count && dataArray6.Count == dataArray8.Count)
                        {
                            for (int i = 0; i < dataArray6.Count; i++)
                            {
                                CalibrationData.CameraPosition.DataList.Add(new BiaxialData<Vector3>((double)dataArray6[i]["Zoom"], (double)dataArray6[i]["Focus"], new Vector3((float)dataArray6[i]["Value"][0], (float)dataArray6[i]["Value"][1], (float)dataArray6[i]["Value"][2])));
                            }
                            for (int i = 0; i < dataArray7.Count; i++)
                            {
                                // Quaternions are rebuilt from Value[0] to Value[3] as X, Y, Z, W,
                                // the order Serialize wrote them.
                                CalibrationData.CameraRotation.DataList.Add(new BiaxialData<Quaternion>((double)dataArray7[i]["Zoom"], (double)dataArray7[i]["Focus"], new Quaternion((float)dataArray7[i]["Value"][0], (float)dataArray7[i]["Value"][1], (float)dataArray7[i]["Value"][2], (float)dataArray7[i]["Value"][3])));
                            }
                            for (int i = 0; i < dataArray8.Count; i++)
                            {
                                // The HFOV Value is a scalar token cast to float. A token that is
                                // an array here throws, ending the section with position and
                                // rotation already filled.
                                CalibrationData.CameraHFOV.DataList.Add(new BiaxialData<float>((double)dataArray8[i]["Zoom"], (double)dataArray8[i]["Focus"], (float)dataArray8[i]["Value"]));
                            }
                        }
                    }
                    catch { }
                }
                // camera reposition
                if (json["CameraRepositionPosition"] != null && json["CameraRepositionRotation"] != null && json["CameraRepositionHFOV"] != null)
                {
                    // The reposition trio follows the same all-or-nothing rules as the camera
                    // trio: all three keys must exist and the arrays must have equal lengths. In
                    // addition, each loop below reads at most one element.
                    try
                    {
                        CalibrationData.CameraRepositionPosition.UsageMode = (BiaxialDataUsageMode)(int)json["CameraRepositionPosition"]["UsageMode"];
                        CalibrationData.CameraRepositionPosition.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraRepositionPosition"]["InterpolationMode"];
                        CalibrationData.CameraRepositionPosition.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraRepositionPosition"]["FragmentationMode"];
                        CalibrationData.CameraRepositionRotation.UsageMode = (BiaxialDataUsageMode)(int)json["CameraRepositionRotation"]["UsageMode"];
                        CalibrationData.CameraRepositionRotation.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraRepositionRotation"]["InterpolationMode"];
                        CalibrationData.CameraRepositionRotation.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraRepositionRotation"]["FragmentationMode"];
                        CalibrationData.CameraRepositionHFOV.UsageMode = (BiaxialDataUsageMode)(int)json["CameraRepositionHFOV"]["UsageMode"];
                        CalibrationData.CameraRepositionHFOV.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraRepositionHFOV"]["InterpolationMode"];
                        CalibrationData.CameraRepositionHFOV.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraRepositionHFOV"]["FragmentationMode"];
                        var dataArray9 = (Newtonsoft.Json.Linq.JArray)json["CameraRepositionPosition"]["CalibrationData"];
                        CalibrationData.CameraRepositionPosition.Clear();
                        var dataArray10 = (Newtonsoft.Json.Linq.JArray)json["CameraRepositionRotation"]["CalibrationData"];
                        CalibrationData.CameraRepositionRotation.Clear();
                        var dataArray11 = (Newtonsoft.Json.Linq.JArray)json["CameraRepositionHFOV"]["CalibrationData"];
                        CalibrationData.CameraRepositionHFOV.Clear();
                        if (dataArray9 != null && dataArray10 != null && dataArray11 != null && dataArray9.Count == dataArray10.Count && dataArray9.Count == dataArray11.Count)
                        {
                            // Math.Min(count, 1) caps this loop at one iteration. With 0 entries
                            // nothing is added, and with 5 entries only index 0 is read, so the
                            // group holds a single sample even if the file was written with more.
                            for (int i = 0; i < Math.Min(dataArray9.Count, 1); i++)
                            {
                                CalibrationData.CameraRepositionPosition.DataList.Add(new BiaxialData<Vector3>((double)dataArray9[i]["Zoom"], (double)dataArray9[i]["Focus"], new Vector3((float)dataArray9[i]["Value"][0], (float)dataArray9[i]["Value"][1], (float)dataArray9[i]["Value"][2])));
                            }
                            for (int i = 0; i < Math.Min(dataArray10.Count, 1); i++)
                            {
                                // Also capped at one entry. The equal-length check above still
                                // compares the full array counts, so mismatched full arrays empty
                                // all three reposition groups even though only the first element
                                // of each would be used.
                                CalibrationData.CameraRepositionRotation.DataList.Add(new BiaxialData<Quaternion>((double)dataArray10[i]["Zoom"], (double)dataArray10[i]["Focus"], new Quaternion((float)dataArray10[i]["Value"][0], (float)dataArray10[i]["Value"][1], (float)dataArray10[i]["Value"][2], (float)dataArray10[i]["Value"][3])));
                            }
                            for (int i = 0; i < Math.Min(dataArray11.Count, 1); i++)
                            {
                                CalibrationData.CameraRepositionHFOV.DataList.Add(new BiaxialData<float>((double)dataArray11[i]["Zoom"], (double)dataArray11[i]["Focus"], (float)dataArray11[i]["Value"]));
                            }
                        }
                    }
                    catch { }
                }
                // camera lens alignment
                if (json["CameraAlignmentPosition"] != null && json["CameraAlignmentRotation"] != null && json["CameraAlignmentHFOV"] != null)
                {
                    // The alignment trio uses the same all-or-nothing rules as the camera trio,
                    // and every entry is read back.
                    try
                    {
                        CalibrationData.CameraAlignmentPosition.UsageMode = (BiaxialDataUsageMode)(int)json["CameraAlignmentPosition"]["UsageMode"];
                        CalibrationData.CameraAlignmentPosition.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraAlignmentPosition"]["InterpolationMode"];
                        CalibrationData.CameraAlignmentPosition.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraAlignmentPosition"]["FragmentationMode"];
                        CalibrationData.CameraAlignmentRotation.UsageMode = (BiaxialDataUsageMode)(int)json["CameraAlignmentRotation"]["UsageMode"];
                        CalibrationData.CameraAlignmentRotation.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraAlignmentRotation"]["InterpolationMode"];
                        CalibrationData.CameraAlignmentRotation.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraAlignmentRotation"]["FragmentationMode"];
                        CalibrationData.CameraAlignmentHFOV.UsageMode = (BiaxialDataUsageMode)(int)json["CameraAlignmentHFOV"]["UsageMode"];
                        CalibrationData.CameraAlignmentHFOV.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraAlignmentHFOV"]["InterpolationMode"];
                        CalibrationData.CameraAlignmentHFOV.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraAlignmentHFOV"]["FragmentationMode"];
                        var dataArray12 = (Newtonsoft.Json.Linq.JArray)json["CameraAlignmentPosition"]["CalibrationData"];
                        CalibrationData.CameraAlignmentPosition.Clear();
                        var dataArray13 = (Newtonsoft.Json.Linq.JArray)json["CameraAlignmentRotation"]["CalibrationData"];
                        CalibrationData.CameraAlignmentRotation.Clear();
                        var dataArray14 = (Newtonsoft.Json.Linq.JArray)json["CameraAlignmentHFOV"]["CalibrationData"];
                        CalibrationData.CameraAlignmentHFOV.Clear();
                        if (dataArray12 != null && dataArray13 != null && dataArray14 != null && dataArray12.Count == dataArray13.Count && dataArray12.Count == dataArray14.Count)
                        {
                            for (int i = 0; i < dataArray12.Count; i++)
                            {
                                CalibrationData.CameraAlignmentPosition.DataList.Add(new BiaxialData<Vector3>((double)dataArray12[i]["Zoom"], (double)dataArray12[i]["Focus"], new Vector3((float)dataArray12[i]["Value"][0], (float)dataArray12[i]["Value"][1], (float)dataArray12[i]["Value"][2])));
                            }
                            for (int i = 0; i < dataArray13.Count; i++)
                            {
                                CalibrationData.CameraAlignmentRotation.DataList.Add(new BiaxialData<Quaternion>((double)dataArray13[i]["Zoom"], (double)dataArray13[i]["Focus"], new Quaternion((float)dataArray13[i]["Value"][0], (float)dataArray13[i]["Value"][1], (float)dataArray13[i]["Value"][2], (float)dataArray13[i]["Value"][3])));
                            }
                            for (int i = 0; i < dataArray14.Count; i++)
                            {
                                // Completes the alignment trio. Because the counts were checked
                                // beforehand, all three alignment groups hold the same number of
                                // samples after a clean load.
                                CalibrationData.CameraAlignmentHFOV.DataList.Add(new BiaxialData<float>((double)dataArray14[i]["Zoom"], (double)dataArray14[i]["Focus"], (float)dataArray14[i]["Value"]));
                            }
                        }
                    }
                    catch { }
                }
                // camera adjustment
                if (json["CameraAdjustmentPosition"] != null && json["CameraAdjustmentRotation"] != null && json["CameraAdjustmentHFOV"] != null)
                {
                    // The adjustment trio uses the same rules again: all three keys must be
                    // present and the arrays must have equal lengths. A failure inside this try
                    // leaves the earlier camera trios as loaded.
                    try
                    {
                        CalibrationData.CameraAdjustmentPosition.UsageMode = (BiaxialDataUsageMode)(int)json["CameraAdjustmentPosition"]["UsageMode"];
                        CalibrationData.CameraAdjustmentPosition.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraAdjustmentPosition"]["InterpolationMode"];
                        CalibrationData.CameraAdjustmentPosition.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraAdjustmentPosition"]["FragmentationMode"];
                        CalibrationData.CameraAdjustmentRotation.UsageMode = (BiaxialDataUsageMode)(int)json["CameraAdjustmentRotation"]["UsageMode"];
                        CalibrationData.CameraAdjustmentRotation.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraAdjustmentRotation"]["InterpolationMode"];
                        CalibrationData.CameraAdjustmentRotation.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraAdjustmentRotation"]["FragmentationMode"];
                        CalibrationData.CameraAdjustmentHFOV.UsageMode = (BiaxialDataUsageMode)(int)json["CameraAdjustmentHFOV"]["UsageMode"];
                        CalibrationData.CameraAdjustmentHFOV.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["CameraAdjustmentHFOV"]["InterpolationMode"];
                        CalibrationData.CameraAdjustmentHFOV.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["CameraAdjustmentHFOV"]["FragmentationMode"];
                        var dataArray15 = (Newtonsoft.Json.Linq.JArray)json["CameraAdjustmentPosition"]["CalibrationData"];
                        CalibrationData.CameraAdjustmentPosition.Clear();
                        var dataArray16 = (Newtonsoft.Json.Linq.JArray)json["CameraAdjustmentRotation"]["CalibrationData"];
                        CalibrationData.CameraAdjustmentRotation.Clear();
                        var dataArray17 = (Newtonsoft.Json.Linq.JArray)json["CameraAdjustmentHFOV"]["CalibrationData"];
                        CalibrationData.CameraAdjustmentHFOV.Clear();
                        if (dataArray15 != null && dataArray16 != null && dataArray17 != null && dataArray15.Count == dataArray16.Count && dataArray15.Count == dataArray17.Count)
                        {
                            for (int i = 0; i < dataArray15.Count; i++)
                            {
                                CalibrationData.CameraAdjustmentPosition.DataList.Add(new BiaxialData<Vector3>((double)dataArray15[i]["Zoom"], (double)dataArray15[i]["Focus"], new Vector3((float)dataArray15[i]["Value"][0], (float)dataArray15[i]["Value"][1], (float)dataArray15[i]["Value"][2])));
                            }
                            for (int i = 0; i < dataArray16.Count; i++)
                            {
                                CalibrationData.CameraAdjustmentRotation.DataList.Add(new BiaxialData<Quaternion>((double)dataArray16[i]["Zoom"], (double)dataArray16[i]["Focus"], new Quaternion((float)dataArray16[i]["Value"][0], (float)dataArray16[i]["Value"][1], (float)dataArray16[i]["Value"][2], (float)dataArray16[i]["Value"][3])));
                            }
                            for (int i = 0; i < dataArray17.Count; i++)
                            {
                                CalibrationData.CameraAdjustmentHFOV.DataList.Add(new BiaxialData<float>((double)dataArray17[i]["Zoom"], (double)dataArray17[i]["Focus"], (float)dataArray17[i]["Value"]));
                            }
                        }
                    }
                    catch { }
                }
                // focus distance
                if (json["FocusDistance"] != null)
                {
                    // When the FocusDistance key is absent, this block is skipped and the group
                    // keeps its current samples. For a fresh instance, that is the single default
                    // sample added by Clear.
                    try
                    {
                        CalibrationData.FocusDistance.UsageMode = (BiaxialDataUsageMode)(int)json["FocusDistance"]["UsageMode"];
                        CalibrationData.FocusDistance.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["FocusDistance"]["InterpolationMode"];
                        CalibrationData.FocusDistance.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["FocusDistance"]["FragmentationMode"];
                        var dataArray18 = (Newtonsoft.Json.Linq.JArray)json["FocusDistance"]["CalibrationData"];
                        CalibrationData.FocusDistance.Clear();
                        if (dataArray18 != null)
                        {
                            for (int i = 0; i < dataArray18.Count; i++)
                            {
                                // Each sample is read as Zoom and Focus doubles plus a scalar
                                // float Value, the same shape Clear uses for its default sample.
                                CalibrationData.FocusDistance.DataList.Add(new BiaxialData<float>((double)dataArray18[i]["Zoom"], (double)dataArray18[i]["Focus"], (float)dataArray18[i]["Value"]));
                            }
                        }
                    }
                    catch { }
                }
                // focus adjustment distance
                if (json["FocusAdjustmentDistance"] != null)
                {
                    // Loaded independently of FocusDistance. The two groups' counts are not
                    // compared, and either one may be absent.
                    try
                    {
                        CalibrationData.FocusAdjustmentDistance.UsageMode = (BiaxialDataUsageMode)(int)json["FocusAdjustmentDistance"]["UsageMode"];
                        CalibrationData.FocusAdjustmentDistance.InterpolationMode = (BiaxialDataInterpolationMode)(int)json["FocusAdjustmentDistance"]["InterpolationMode"];
                        CalibrationData.FocusAdjustmentDistance.FragmentationMode = (BiaxialDataFragmentationMode)(int)json["FocusAdjustmentDistance"]["FragmentationMode"];
                        var dataArray19 = (Newtonsoft.Json.Linq.JArray)json["FocusAdjustmentDistance"]["CalibrationData"];
                        CalibrationData.FocusAdjustmentDistance.Clear();
                        if (dataArray19 != null)
                        {
                            for (int i = 0; i < dataArray19.Count; i++)
                            {
                                CalibrationData.FocusAdjustmentDistance.DataList.Add(new BiaxialData<float>((double)dataArray19[i]["Zoom"], (double)dataArray19[i]["Focus"], (float)dataArray19[i]["Value"]));
                            }
                        }
                    }
                    catch { }
                }
                // space position
                if (json["SpacePositionPosition"] != null && json["SpacePositionRotation"] != null)
                {
                    // Both keys must be present and the two arrays must have equal counts. After
                    // that, only the first position and the first rotation are kept, using the
                    // same Math.Min(count, 1) cap as the camera reposition trio.
                    try
                    {
                        var dataArray20 = (Newtonsoft.Json.Linq.JArray)json["SpacePositionPosition"]["CalibrationData"];
                        CalibrationData.SpacePositionPosition.Clear();
                        var dataArray21 = (Newtonsoft.Json.Linq.JArray)json["SpacePositionRotation"]["CalibrationData"];
                        CalibrationData.SpacePositionRotation.Clear();
                        if (dataArray20 != null && dataArray21 != null && dataArray20.Count == dataArray21.Count)
                        {
                            // At most one iteration, so an array of two poses reloads as just the
                            // first one.
                            for (int i = 0; i < Math.Min(dataArray20.Count, 1); i++)
                            {
                                CalibrationData.SpacePositionPosition.Add(new Vector3((float)dataArray20[i]["Value"][0], (float)dataArray20[i]["Value"][1], (float)dataArray20[i]["Value"][2]));
                            }
                            for (int i = 0; i < Math.Min(dataArray21.Count, 1); i++)
                            {
                                CalibrationData.SpacePositionRotation.Add(new Quaternion((float)dataArray21[i]["Value"][0], (float)dataArray21[i]["Value"][1], (float)dataArray21[i]["Value"][2], (float)dataArray21[i]["Value"][3]));
                            }
                        }
                    }
                    catch { }
                }
                // space reposition position
                if (json["SpaceRepositionPosition"] != null && json["SpaceRepositionRotation"] != null)
                {
                    // Unlike the space position lists, every pair is read back here. Mismatched
                    // counts leave both lists empty, because both were cleared before the check.
                    try
                    {
                        var dataArray22 = (Newtonsoft.Json.Linq.JArray)json["SpaceRepositionPosition"]["CalibrationData"];
                        CalibrationData.SpaceRepositionPosition.Clear();
                        var dataArray23 = (Newtonsoft.Json.Linq.JArray)json["SpaceRepositionRotation"]["CalibrationData"];
                        CalibrationData.SpaceRepositionRotation.Clear();
                        if (dataArray22 != null && dataArray23 != null && dataArray22.Count == dataArray23.Count)
                        {
                            for (int i = 0; i < dataArray22.Count; i++)
                            {
                                CalibrationData.SpaceRepositionPosition.Add(new Vector3((float)dataArray22[i]["Value"][0], (float)dataArray22[i]["Value"][1], (float)dataArray22[i]["Value"][2]));
                            }
                            for (int i = 0; i < dataArray23.Count; i++)
                            {
                                CalibrationData.SpaceRepositionRotation.Add(new Quaternion((float)dataArray23[i]["Value"][0], (float)dataArray23[i]["Value"][1], (float)dataArray23[i]["Value"][2], (float)dataArray23[i]["Value"][3]));
                            }
                        }
                    }
                    catch { }
                }
                // space alignment
                if (json["SpaceAlignmentPosition"] != null && json["SpaceAlignmentRotation"] != null)
                {
                    try
                    {
                        // Only the interpolation mode is read for triaxial groups, matching
                        // Serialize. It is set on both groups before either array is fetched, so a
                        // bad array afterwards still leaves the new modes in place.
                        CalibrationData.SpaceAlignmentPosition.InterpolationMode = (TriaxialDataInterpolationMode)(int)json["SpaceAlignmentPosition"]["InterpolationMode"];
                        CalibrationData.SpaceAlignmentRotation.InterpolationMode = (TriaxialDataInterpolationMode)(int)json["SpaceAlignmentRotation"]["InterpolationMode"];
                        var dataArray24 = (Newtonsoft.Json.Linq.JArray)json["SpaceAlignmentPosition"]["CalibrationData"];
                        CalibrationData.SpaceAlignmentPosition.Clear();
                        var dataArray25 = (Newtonsoft.Json.Linq.JArray)json["SpaceAlignmentRotation"]["CalibrationData"];
                        CalibrationData.SpaceAlignmentRotation.Clear();
                        if (dataArray24 != null && dataArray25 != null && dataArray24.Count == dataArray25.Count)
                        {
                            for (int i = 0; i < dataArray24.Count; i++)
                            {
                                // Triaxial samples take X, Y and Z as doubles for their
                                // coordinates, followed by the Vector3 value. A missing coordinate
                                // key yields a null token whose double cast throws and ends this
                                // section.
                                CalibrationData.SpaceAlignmentPosition.DataList.Add(new TriaxialData<Vector3>((double)dataArray24[i]["X"], (double)dataArray24[i]["Y"], (double)dataArray24[i]["Z"], new Vector3((float)dataArray24[i]["Value"][0], (float)dataArray24[i]["Value"][1], (float)dataArray24[i]["Value"][2])));
                            }
                            for (int i = 0; i < dataArray25.Count; i++)
                            {
                                CalibrationData.SpaceAlignmentRotation.DataList.Add(new TriaxialData<Quaternion>((double)dataArray25[i]["X"], (double)dataArray25[i]["Y"], (double)dataArray25[i]["Z"], new Quaternion((float)dataArray25[i]["Value"][0], (float)dataArray25[i]["Value"][1], (float)dataArray25[i]["Value"][2], (float)dataArray25[i]["Value"][3])));
                            }
                        }
                    }
                    catch { }
                }
                // space adjustment
                if (json["SpaceAdjustmentPosition"] != null && json["SpaceAdjustmentRotation"] != null)
                {
                    try
                    {
                        // Space adjustment uses the same rules as space alignment: both keys
                        // present, interpolation modes set first, equal array counts, and every
                        // entry read.
                        CalibrationData.SpaceAdjustmentPosition.InterpolationMode = (TriaxialDataInterpolationMode)(int)json["SpaceAdjustmentPosition"]["InterpolationMode"];
                        CalibrationData.SpaceAdjustmentRotation.InterpolationMode = (TriaxialDataInterpolationMode)(int)json["SpaceAdjustmentRotation"]["InterpolationMode"];
                        var dataArray26 = (Newtonsoft.Json.Linq.JArray)json["SpaceAdjustmentPosition"]["CalibrationData"];
                        CalibrationData.SpaceAdjustmentPosition.Clear();
                        var dataArray27 = (Newtonsoft.Json.Linq.JArray)json["SpaceAdjustmentRotation"]["CalibrationData"];
                        CalibrationData.SpaceAdjustmentRotation.Clear();
                        if (dataArray26 != null && dataArray27 != null && dataArray26.Count == dataArray27.Count)
                        {
                            for (int i = 0; i < dataArray26.Count; i++)
                            {
                                CalibrationData.SpaceAdjustmentPosition.DataList.Add(new TriaxialData<Vector3>((double)dataArray26[i]["X"], (double)dataArray26[i]["Y"], (double)dataArray26[i]["Z"], new Vector3((float)dataArray26[i]["Value"][0], (float)dataArray26[i]["Value"][1], (float)dataArray26[i]["Value"][2])));
                            }
                            for (int i = 0; i < dataArray27.Count; i++)
                            {
                                CalibrationData.SpaceAdjustmentRotation.DataList.Add(new TriaxialData<Quaternion>((double)dataArray27[i]["X"], (double)dataArray27[i]["Y"], (double)dataArray27[i]["Z"], new Quaternion((float)dataArray27[i]["Value"][0], (float)dataArray27[i]["Value"][1], (float)dataArray27[i]["Value"][2], (float)dataArray27[i]["Value"][3])));
                            }
                        }
                    }
                    catch { }
                }
                // Update
                CalibrationData.Update();
                // CalibrationData.Update has just run on the combined result. True is returned
                // even when individual sections failed and were skipped, so it means only that the
                // text parsed as a JSON object and Update completed.
                return true;
            }
            catch
            {
                // Reached when JObject.Parse or the final Update throws. Clear then resets the
                // metadata and calibration groups to their defaults, discarding any sections
                // already loaded, and stamps CreateDateTime with the current UTC time.
                Clear();
            }
            // False comes only from this path, and always after the reset above.
            return false;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void Clear()
        {
            // Default metadata is version "1.0" plus empty strings rather than null for the
            // descriptive fields, so Serialize writes empty strings for them.
            FileVersion = "1.0";
            // Because Clear sets this value, both construction and a failed Deserialize leave
            // CreateDateTime at the current UTC time.
            CreateDateTime = DateTime.UtcNow;
            Description = string.Empty;
            CameraManufacturer = string.Empty;
            CameraModel = string.Empty;
            CameraSerialNumber = string.Empty;
            LensManufacturer = string.Empty;
            LensModel = string.Empty;
            LensSerialNumber = string.Empty;
            // CalibrationData.Clear runs before the default focus sample is added, so that sample
            // is not removed by this reset.
            CalibrationData.Clear();
            // Adds one FocusDistance sample at Zoom 1 and Focus 1 with value 1000f, written
            // straight into DataList. Serialize emits it as an element with Zoom 1, Focus 1 and
            // Value 1000.
            CalibrationData.FocusDistance.DataList.Add(new BiaxialData<float>(1, 1, 1000f));
            // Update is invoked on FocusDistance after its DataList was changed directly, in the
            // same way Deserialize finishes with CalibrationData.Update after filling lists
            // directly.
            CalibrationData.FocusDistance.Update();
        }
    }
}
