/*
 * Holds one calibration set as a group of sample containers: plain lists of vectors and rotations,
 * two-axis interpolators for lens, camera and focus values, and three-axis interpolators for space
 * alignment and adjustment. The constructor builds every container with its interpolation
 * strategies and then runs Clear. Callers fill the containers through their own APIs. Update then
 * calls Update on each interpolator, and Clear resets every container, lists included. The plain
 * lists are never passed to Update, so they only hold raw samples.
 */
using System.Collections.Generic;
using Garnoria.Data;
using System.Numerics;

namespace Garnoria.Utilities
{
    /// <summary>
    /// Setters are internal, so code outside the assembly can read and fill the containers but
    /// cannot replace one. Update and Clear always act on whatever instance each property holds at
    /// the time of the call.
    /// </summary>
    public class CalibrationData
    {
        // Tracking Info
        public List<Vector3> TrackingPosition { get; internal set; }
        /// <summary>
        /// SpacePosition sits beside TrackingPosition as a second plain list. Nothing here ties
        /// their lengths together, so any pairing by index is up to the code that fills them.
        /// </summary>
        public List<Vector3> SpacePosition { get; internal set; }

        // Lens
        public BiaxialDataInterpolation<Distortion> LensDistortion { get; internal set; }

        // Camera 
        public BiaxialDataInterpolation<Distortion> LensAlignmentDistortion { get; internal set; }
        public BiaxialDataInterpolation<Distortion> LensAdjustmentDistortion { get; internal set; }
        /// <summary>
        /// Each camera quantity comes as a position, rotation and HFOV triple, repeated for the
        /// base, reposition, alignment and adjustment stages. All three members of a stage share
        /// the same modes.
        /// </summary>
        public BiaxialDataInterpolation<Vector3> CameraPosition { get; internal set; }
        public BiaxialDataInterpolation<Quaternion> CameraRotation { get; internal set; }
        public BiaxialDataInterpolation<float> CameraHFOV { get; internal set; }
        /// <summary>
        /// Unlike the other camera stages, the reposition triple is built with usage mode Never and
        /// no strategies.
        /// </summary>
        public BiaxialDataInterpolation<Vector3> CameraRepositionPosition { get; internal set; }
        public BiaxialDataInterpolation<Quaternion> CameraRepositionRotation { get; internal set; }
        public BiaxialDataInterpolation<float> CameraRepositionHFOV { get; internal set; }
        public BiaxialDataInterpolation<Vector3> CameraAlignmentPosition { get; internal set; }
        public BiaxialDataInterpolation<Quaternion> CameraAlignmentRotation { get; internal set; }
        public BiaxialDataInterpolation<float> CameraAlignmentHFOV { get; internal set; }
        public BiaxialDataInterpolation<Vector3> CameraAdjustmentPosition { get; internal set; }
        public BiaxialDataInterpolation<Quaternion> CameraAdjustmentRotation { get; internal set; }
        public BiaxialDataInterpolation<float> CameraAdjustmentHFOV { get; internal set; }

        // Focus
        public BiaxialDataInterpolation<float> FocusDistance { get; internal set; }
        public BiaxialDataInterpolation<float> FocusAdjustmentDistance { get; internal set; }

        // Tracking Stage To End
        public List<Vector3> SpacePositionPosition { get; internal set; }
        public List<Quaternion> SpacePositionRotation { get; internal set; }
        public List<Vector3> SpaceRepositionPosition { get; internal set; }
        public List<Quaternion> SpaceRepositionRotation { get; internal set; }
        /// <summary>
        /// Space alignment and adjustment use three-axis interpolators with one linear strategy
        /// each. The position and reposition stages above stay plain lists.
        /// </summary>
        public TriaxialDataInterpolation<Vector3> SpaceAlignmentPosition { get; internal set; }
        public TriaxialDataInterpolation<Quaternion> SpaceAlignmentRotation { get; internal set; }        
        public TriaxialDataInterpolation<Vector3> SpaceAdjustmentPosition { get; internal set; }
        public TriaxialDataInterpolation<Quaternion> SpaceAdjustmentRotation { get; internal set; }

        /// <summary>
        /// Every container must be assigned before Clear runs at the end. Clear dereferences each
        /// property, so one left unassigned would still be null and throw NullReferenceException.
        /// </summary>
        public CalibrationData()
        {
            TrackingPosition = new List<Vector3>();
            SpacePosition = new List<Vector3>();

            // Lens distortion, camera data and their alignment and adjustment stages share one
            // setup: usage mode Focus, interpolation mode Super, fragmentation Shared, and five
            // strategies of the matching type. The strategies come in the order linear, average,
            // spline, polynomial, linear, so the first and fifth slots get the same linear
            // Instance.
            LensDistortion = new BiaxialDataInterpolation<Distortion>(
                BiaxialDataUsageMode.Focus, 
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearDistortionInterpolation.Instance,
                AverageDistortionInterpolation.Instance,
                SplineDistortionInterpolation.Instance,
                PolynomiaDistortionInterpolation.Instance,
                LinearDistortionInterpolation.Instance);
            LensAlignmentDistortion = new BiaxialDataInterpolation<Distortion>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearDistortionInterpolation.Instance,
                AverageDistortionInterpolation.Instance,
                SplineDistortionInterpolation.Instance,
                PolynomiaDistortionInterpolation.Instance,
                LinearDistortionInterpolation.Instance);
            LensAdjustmentDistortion = new BiaxialDataInterpolation<Distortion>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearDistortionInterpolation.Instance,
                AverageDistortionInterpolation.Instance,
                SplineDistortionInterpolation.Instance,
                PolynomiaDistortionInterpolation.Instance,
                LinearDistortionInterpolation.Instance);
            // The generic type argument and the strategy family must match. Vector3 goes with the
            // Position strategies, Quaternion with Rotation, float with Numeric, and Distortion
            // with Distortion.
            CameraPosition = new BiaxialDataInterpolation<Vector3>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearPositionInterpolation.Instance,
                AveragePositionInterpolation.Instance,
                SplinePositionInterpolation.Instance,
                PolynomiaPositionInterpolation.Instance,
                LinearPositionInterpolation.Instance);
            CameraRotation = new BiaxialDataInterpolation<Quaternion>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearRotationInterpolation.Instance,
                AverageRotationInterpolation.Instance,
                SplineRotationInterpolation.Instance,
                PolynomiaRotationInterpolation.Instance,
                LinearRotationInterpolation.Instance);
            // The HFOV interpolator uses the Numeric strategies, whose polynomial class is spelled
            // PolynomialNumericInterpolation rather than Polynomia.
            CameraHFOV = new BiaxialDataInterpolation<float>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearNumericInterpolation.Instance,
                AverageNumericInterpolation.Instance,
                SplineNumericInterpolation.Instance,
                PolynomialNumericInterpolation.Instance,
                LinearNumericInterpolation.Instance);
            
            // The reposition interpolators get usage mode Never, the default value of the other
            // two enums, and null in all five strategy slots. They are still created because
            // Update and Clear call them without a null check.
            CameraRepositionPosition = new BiaxialDataInterpolation<Vector3>(BiaxialDataUsageMode.Never, default(BiaxialDataInterpolationMode), default(BiaxialDataFragmentationMode), null, null, null, null, null);
            CameraRepositionRotation = new BiaxialDataInterpolation<Quaternion>(BiaxialDataUsageMode.Never, default(BiaxialDataInterpolationMode), default(BiaxialDataFragmentationMode), null, null, null, null, null);
            CameraRepositionHFOV = new BiaxialDataInterpolation<float>(BiaxialDataUsageMode.Never, default(BiaxialDataInterpolationMode), default(BiaxialDataFragmentationMode), null, null, null, null, null);
            // The alignment triple repeats the base camera setup exactly.
            CameraAlignmentPosition = new BiaxialDataInterpolation<Vector3>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearPositionInterpolation.Instance,
                AveragePositionInterpolation.Instance,
                SplinePositionInterpolation.Instance,
                PolynomiaPositionInterpolation.Instance,
                LinearPositionInterpolation.Instance);
            CameraAlignmentRotation = new BiaxialDataInterpolation<Quaternion>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearRotationInterpolation.Instance,
                AverageRotationInterpolation.Instance,
                SplineRotationInterpolation.Instance,
                PolynomiaRotationInterpolation.Instance,
                LinearRotationInterpolation.Instance);
            CameraAlignmentHFOV = new BiaxialDataInterpolation<float>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearNumericInterpolation.Instance,
                AverageNumericInterpolation.Instance,
                SplineNumericInterpolation.Instance,
                PolynomialNumericInterpolation.Instance,
                LinearNumericInterpolation.Instance);
            // The adjustment triple again uses Focus, Super and Shared with the full strategy set.
            CameraAdjustmentPosition = new BiaxialDataInterpolation<Vector3>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearPositionInterpolation.Instance,
                AveragePositionInterpolation.Instance,
                SplinePositionInterpolation.Instance,
                PolynomiaPositionInterpolation.Instance,
                LinearPositionInterpolation.Instance);
            CameraAdjustmentRotation = new BiaxialDataInterpolation<Quaternion>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearRotationInterpolation.Instance,
                AverageRotationInterpolation.Instance,
                SplineRotationInterpolation.Instance,
                PolynomiaRotationInterpolation.Instance,
                LinearRotationInterpolation.Instance);
            CameraAdjustmentHFOV = new BiaxialDataInterpolation<float>(
                BiaxialDataUsageMode.Focus,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Shared,
                LinearNumericInterpolation.Instance,
                AverageNumericInterpolation.Instance,
                SplineNumericInterpolation.Instance,
                PolynomialNumericInterpolation.Instance,
                LinearNumericInterpolation.Instance);
            // Focus distances use a different pairing from lens and camera data: usage mode Lens
            // and fragmentation Lens instead of Focus and Shared. The numeric strategy list is the
            // same as for HFOV.
            FocusDistance = new BiaxialDataInterpolation<float>(
                BiaxialDataUsageMode.Lens,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Lens,
                LinearNumericInterpolation.Instance,
                AverageNumericInterpolation.Instance,
                SplineNumericInterpolation.Instance,
                PolynomialNumericInterpolation.Instance,
                LinearNumericInterpolation.Instance);
            // FocusAdjustmentDistance copies the FocusDistance setup, including the Lens
            // fragmentation.
            FocusAdjustmentDistance = new BiaxialDataInterpolation<float>(
                BiaxialDataUsageMode.Lens,
                BiaxialDataInterpolationMode.Super,
                BiaxialDataFragmentationMode.Lens,
                LinearNumericInterpolation.Instance,
                AverageNumericInterpolation.Instance,
                SplineNumericInterpolation.Instance,
                PolynomialNumericInterpolation.Instance,
                LinearNumericInterpolation.Instance);

            // The space position and reposition stages are plain lists, so they get no strategies
            // and are skipped by Update.
            SpacePositionPosition = new List<Vector3>();
            SpacePositionRotation = new List<Quaternion>();
            SpaceRepositionPosition = new List<Vector3>();
            SpaceRepositionRotation = new List<Quaternion>();
            // Each three-axis interpolator gets mode Linear and only the linear strategy for its
            // value type, with no average, spline or polynomial fallback.
            SpaceAlignmentPosition = new TriaxialDataInterpolation<Vector3>(TriaxialDataInterpolationMode.Linear, LinearPositionInterpolation.Instance);
            SpaceAlignmentRotation = new TriaxialDataInterpolation<Quaternion>(TriaxialDataInterpolationMode.Linear, LinearRotationInterpolation.Instance);
            SpaceAdjustmentPosition = new TriaxialDataInterpolation<Vector3>(TriaxialDataInterpolationMode.Linear, LinearPositionInterpolation.Instance);
            SpaceAdjustmentRotation = new TriaxialDataInterpolation<Quaternion>(TriaxialDataInterpolationMode.Linear, LinearRotationInterpolation.Instance);


            // Clear runs last, after every property is assigned, so a new object passes through
            // the same reset that a later Clear call would apply.
            Clear();
        }

        /// <summary>
        /// Calls Update on each of the 21 interpolators: first the 17 two-axis ones in declaration
        /// order, then the four three-axis ones. The six plain lists have no such step and are not
        /// touched.
        /// </summary>
        public void Update()
        {
            LensDistortion.Update();
            LensAlignmentDistortion.Update();
            LensAdjustmentDistortion.Update();
            CameraPosition.Update();
            CameraRotation.Update();
            CameraHFOV.Update();
            // The reposition interpolators, built with Never and null strategies, are updated like
            // the rest. How they respond depends on BiaxialDataInterpolation.
            CameraRepositionPosition.Update();
            CameraRepositionRotation.Update();
            CameraRepositionHFOV.Update();
            CameraAlignmentPosition.Update();
            CameraAlignmentRotation.Update();
            CameraAlignmentHFOV.Update();
            CameraAdjustmentPosition.Update();
            CameraAdjustmentRotation.Update();
            CameraAdjustmentHFOV.Update();
            FocusDistance.Update();
            FocusAdjustmentDistance.Update();

            // The three-axis interpolators are updated after all two-axis ones.
            SpaceAlignmentPosition.Update();
            SpaceAlignmentRotation.Update();
            SpaceAdjustmentPosition.Update();
            SpaceAdjustmentRotation.Update();
        }

        /// <summary>
        /// Empties all 27 containers, both lists and interpolators. The container objects
        /// themselves are kept, so a reference a caller holds to a property still points at the
        /// container in use.
        /// </summary>
        public void Clear()
        {
            // List.Clear drops the samples but keeps each list's capacity, so refilling after a
            // reset does not reallocate until the old size is exceeded.
            TrackingPosition.Clear();
            SpacePosition.Clear();

            // The interpolators are cleared in the same order as in Update: lens, camera stages,
            // then focus.
            LensDistortion.Clear();
            LensAlignmentDistortion.Clear();
            LensAdjustmentDistortion.Clear();
            CameraPosition.Clear();
            CameraRotation.Clear();
            CameraHFOV.Clear();
            CameraRepositionPosition.Clear();
            CameraRepositionRotation.Clear();
            CameraRepositionHFOV.Clear();
            CameraAlignmentPosition.Clear();
            CameraAlignmentRotation.Clear();
            CameraAlignmentHFOV.Clear();
            CameraAdjustmentPosition.Clear();
            CameraAdjustmentRotation.Clear();
            CameraAdjustmentHFOV.Clear();
            FocusDistance.Clear();
            FocusAdjustmentDistance.Clear();

            // The plain space lists are reset here even though Update skips them. Clearing them
            // last, after the two-axis data, mirrors their declaration order.
            SpacePositionPosition.Clear();
            SpacePositionRotation.Clear();
            SpaceRepositionPosition.Clear();
            SpaceRepositionRotation.Clear();
            SpaceAlignmentPosition.Clear();
            SpaceAlignmentRotation.Clear();
            SpaceAdjustmentPosition.Clear();
            SpaceAdjustmentRotation.Clear();
        }
    }
}
