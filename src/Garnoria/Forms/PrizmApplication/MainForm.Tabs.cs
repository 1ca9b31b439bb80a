/*
 * Switches between tabbed pages of MainForm, where each page is a panel and each tab is a button.
 * The handlers fall into three independent groups: a top-level group of three pages (devices,
 * calibration, tracking), a group of six pages, and a group of nineteen pages. Each handler writes
 * the back colour of every button in its own group and the Visible flag of every panel in that
 * group. Its own button gets grey700Color and its own panel true, and the rest get grey800Color
 * and false. No separate field records the current page, so as far as these handlers go, the
 * selected page is simply the panel in each group last set visible, and the handlers can be called
 * in any order.
 */
using System;
using System.Windows.Forms;
using System.Numerics;

using Garnoria;
using Garnoria.Forms;
using Garnoria.Net.XML;

using Garnoria.Devices.Emulator;
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.UWP;

using Garnoria.Devices.DirectShow;

using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.ServoEncoder;

using Garnoria.Devices.Antilatency;
using Garnoria.Devices.OptiTrack;
using Garnoria.Devices.OpenVR;

using Garnoria.Devices.URClient;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Data;


using Garnoria.Forms.PrizmApplication;


namespace Garnoria.Forms.PrizmApplication {
    public partial class MainForm : System.Windows.Forms.Form {

        #region TABS

        /// <summary>
        /// Selects the devices page of the top-level group. Neither sender nor e is read, so the
        /// result is the same whatever raised the click, and the method can also be called
        /// directly. Calling it while the page is already selected rewrites the same values and
        /// leaves the display as it was.
        /// </summary>
        private void btnDevicesTab_Click(object sender, EventArgs e) {
            // All three button colours are written every time, so exactly one button in the group
            // carries grey700Color after the call, whichever button had it before. For example,
            // coming from the tracking page, btnTrackingTab drops from grey700Color to
            // grey800Color here while btnDevicesTab rises to grey700Color.
            btnDevicesTab.BackColor = grey700Color;
            btnCalibrationTab.BackColor = grey800Color;
            btnTrackingTab.BackColor = grey800Color;

            // All three panels are set, not only the one being shown, because nothing here
            // remembers which panel was visible before. Hiding the other two is what keeps exactly
            // one top-level page visible; leaving one out would let an earlier page stay visible
            // alongside this one.
            pnlDevices.Visible = true;
            pnlCalibration.Visible = false;
            pnlTracking.Visible = false;
        }

        /// <summary>
        /// Selects the calibration page; it has the same shape as the devices handler, differing
        /// only in which button gets grey700Color and which panel gets true. A fourth top-level
        /// page would need a colour line and a panel line in this handler and both of its siblings,
        /// or its button and panel would keep whatever state they last had.
        /// </summary>
        private void btnCalibrationTab_Click(object sender, EventArgs e) {
            btnDevicesTab.BackColor = grey800Color;
            btnCalibrationTab.BackColor = grey700Color;
            btnTrackingTab.BackColor = grey800Color;

            // Trace from the devices page: pnlDevices goes from true to false, pnlCalibration from
            // false to true, and pnlTracking is rewritten as false, the value it already had.
            pnlDevices.Visible = false;
            pnlCalibration.Visible = true;
            pnlTracking.Visible = false;
        }

        /// <summary>
        /// Selects the tracking page, the last of the three top-level handlers. The selected values
        /// sit in the third position of both the colour block and the panel block, matching the
        /// order devices, calibration, tracking that all three handlers use.
        /// </summary>
        private void btnTrackingTab_Click(object sender, EventArgs e) {
            btnDevicesTab.BackColor = grey800Color;
            btnCalibrationTab.BackColor = grey800Color;
            btnTrackingTab.BackColor = grey700Color;

            // Once these lines run, only pnlTracking is visible among the three top-level panels,
            // whatever mix of Visible values they held beforehand.
            pnlDevices.Visible = false;
            pnlCalibration.Visible = false;
            pnlTracking.Visible = true;
        }

        /// <summary>
        /// Starts the group of six pages. These handlers touch only their own six buttons and six
        /// panels and never the top-level ones, and the top-level handlers never touch these.
        /// Selecting a page here therefore leaves the top-level selection alone, and switching
        /// top-level pages leaves the selection in this group as it was.
        /// </summary>
        private void btnCameraTrackingTab_Click(object sender, EventArgs e) {
            // The colour block lists the six buttons in a fixed order: zoom encoder, focus
            // encoder, camera tracking, video input, reference input, configuration. Camera
            // tracking is third, so grey700Color sits in the third line here.
            btnZoomEncoderTab.BackColor = grey800Color;
            btnFocusEncoderTab.BackColor = grey800Color;
            btnCameraTrackingTab.BackColor = grey700Color;
            btnVideoInputTab.BackColor = grey800Color;
            btnReferenceInputTab.BackColor = grey800Color;
            btnConfigurationTab.BackColor = grey800Color;

            // Only pnlCameraTracking is made visible and the other five are hidden. After this
            // call the group shows the camera tracking page no matter which of the six was showing
            // before, including when it was already showing.
            pnlZoomEncoder.Visible = false;
            pnlFocusEncoder.Visible = false;
            pnlCameraTracking.Visible = true;
            pnlVideoInput.Visible = false;
            pnlReferenceInput.Visible = false;
            pnlConfiguration.Visible = false;
        }

        /// <summary>
        /// Selects the zoom encoder page, which comes first in the order every handler of this
        /// group writes. Because that order is shared, each handler can be checked by eye for
        /// exactly one grey700Color line and one true line in matching positions.
        /// </summary>
        private void btnZoomEncoderTab_Click(object sender, EventArgs e) {
            btnZoomEncoderTab.BackColor = grey700Color;
            btnFocusEncoderTab.BackColor = grey800Color;
            btnCameraTrackingTab.BackColor = grey800Color;
            btnVideoInputTab.BackColor = grey800Color;
            btnReferenceInputTab.BackColor = grey800Color;
            btnConfigurationTab.BackColor = grey800Color;

            // pnlZoomEncoder is shown and the other five panels of the group are hidden. If the
            // button line above and this panel line pointed at different positions, the
            // highlighted tab and the shown page would disagree.
            pnlZoomEncoder.Visible = true;
            pnlFocusEncoder.Visible = false;
            pnlCameraTracking.Visible = false;
            pnlVideoInput.Visible = false;
            pnlReferenceInput.Visible = false;
            pnlConfiguration.Visible = false;
        }

        /// <summary>
        /// Selects the focus encoder page. Starting from the configuration page,
        /// btnConfigurationTab becomes grey800Color and pnlConfiguration false, while
        /// btnFocusEncoderTab becomes grey700Color and pnlFocusEncoder true. The other four button
        /// and panel pairs are reassigned the values they already had.
        /// </summary>
        private void btnFocusEncoderTab_Click(object sender, EventArgs e) {
            btnZoomEncoderTab.BackColor = grey800Color;
            btnFocusEncoderTab.BackColor = grey700Color;
            btnCameraTrackingTab.BackColor = grey800Color;
            btnVideoInputTab.BackColor = grey800Color;
            btnReferenceInputTab.BackColor = grey800Color;
            btnConfigurationTab.BackColor = grey800Color;

            // The second panel line is the one set to true, matching the second colour line above
            // that gave btnFocusEncoderTab grey700Color.
            pnlZoomEncoder.Visible = false;
            pnlFocusEncoder.Visible = true;
            pnlCameraTracking.Visible = false;
            pnlVideoInput.Visible = false;
            pnlReferenceInput.Visible = false;
            pnlConfiguration.Visible = false;
        }

        /// <summary>
        /// Selects the video input page. The handler changes only colours and visibility, so
        /// nothing on the page is refreshed or reloaded by this method; the controls show whatever
        /// state they held when the page was last hidden.
        /// </summary>
        private void btnVideoInputTab_Click(object sender, EventArgs e) {
            btnZoomEncoderTab.BackColor = grey800Color;
            btnFocusEncoderTab.BackColor = grey800Color;
            btnCameraTrackingTab.BackColor = grey800Color;
            btnVideoInputTab.BackColor = grey700Color;
            btnReferenceInputTab.BackColor = grey800Color;
            btnConfigurationTab.BackColor = grey800Color;

            // Hidden panels are only set invisible, not removed or cleared, so values entered on
            // another page of this group stay in its controls and reappear when that page is
            // selected again.
            pnlZoomEncoder.Visible = false;
            pnlFocusEncoder.Visible = false;
            pnlCameraTracking.Visible = false;
            pnlVideoInput.Visible = true;
            pnlReferenceInput.Visible = false;
            pnlConfiguration.Visible = false;
        }

        /// <summary>
        /// Selects the reference input page, the fifth in the shared order. Repeated clicks on this
        /// button are harmless, since every assignment is an absolute value rather than a toggle,
        /// so the end state never depends on how many times the button was pressed.
        /// </summary>
        private void btnReferenceInputTab_Click(object sender, EventArgs e) {
            btnZoomEncoderTab.BackColor = grey800Color;
            btnFocusEncoderTab.BackColor = grey800Color;
            btnCameraTrackingTab.BackColor = grey800Color;
            btnVideoInputTab.BackColor = grey800Color;
            btnReferenceInputTab.BackColor = grey700Color;
            btnConfigurationTab.BackColor = grey800Color;

            // pnlReferenceInput is the only panel of the six left visible. The earlier visible
            // panel, whichever it was, is hidden by one of the false lines.
            pnlZoomEncoder.Visible = false;
            pnlFocusEncoder.Visible = false;
            pnlCameraTracking.Visible = false;
            pnlVideoInput.Visible = false;
            pnlReferenceInput.Visible = true;
            pnlConfiguration.Visible = false;
        }

        /// <summary>
        /// Selects the configuration page, the last of the six. A seventh page in this group would
        /// need a button line and a panel line in each of the six handlers, plus a new handler of
        /// the same shape. Missing any one would leave a panel that never hides or a button that
        /// keeps grey700Color.
        /// </summary>
        private void btnConfigurationTab_Click(object sender, EventArgs e) {
            btnZoomEncoderTab.BackColor = grey800Color;
            btnFocusEncoderTab.BackColor = grey800Color;
            btnCameraTrackingTab.BackColor = grey800Color;
            btnVideoInputTab.BackColor = grey800Color;
            btnReferenceInputTab.BackColor = grey800Color;
            btnConfigurationTab.BackColor = grey700Color;

            // Five false lines and one true line; the true one is last, matching
            // btnConfigurationTab as the last colour line above.
            pnlZoomEncoder.Visible = false;
            pnlFocusEncoder.Visible = false;
            pnlCameraTracking.Visible = false;
            pnlVideoInput.Visible = false;
            pnlReferenceInput.Visible = false;
            pnlConfiguration.Visible = true;
        }

        /// <summary>
        /// Starts the group of nineteen pages. Each handler of this group writes all thirty-eight
        /// properties, nineteen back colours and nineteen Visible flags, so the work done is the
        /// same whichever page was selected before.
        /// </summary>
        private void btnTargetPointsTab_Click(object sender, EventArgs e) {
            // Button colours come first, in a fixed order shared by every handler of this group:
            // target points, space points, the three lens tabs, the three camera position,
            // reposition and adjustment tabs, the two focus tabs, the four environment tabs, file
            // info, tracking tool, tracking offset, camera alignment, and calibration charts.
            btnTargetPointsTab.BackColor = grey700Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // Panels follow in the same order as the buttons, so the single true line lines up
            // with the single grey700Color line above. Here both are first, for target points.
            pnlTargetPoints.Visible = true;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the space points page. Coming from the target points page, the net effect is two
        /// colour swaps and two visibility swaps; the other seventeen button and panel pairs are
        /// reassigned grey800Color and false unchanged.
        /// </summary>
        private void btnSpacePointsTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey700Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // pnlTargetPoints is hidden and pnlSpacePoints, second in the order, is shown.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = true;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the lens distortion page, third in the shared order, so the third colour line
        /// and the third panel line carry the selected values.
        /// </summary>
        private void btnLensDistortionTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey700Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // Only pnlLensDistortion is set true. The other eighteen panels of the group are all
            // set false, so no earlier selection can remain on screen with it.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = true;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the page whose button is btnLensAlignmentTab and whose panel is
        /// pnlLensAlignment, fourth in the shared order.
        /// </summary>
        private void btnLensAligntmentTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey700Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // The true value sits on pnlLensAlignment, the fourth panel line, matching
            // btnLensAlignmentTab as the fourth colour line above.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = true;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the lens adjustment page, fifth in the order. If the grey700Color line and the
        /// true line ever pointed at different positions, the highlighted tab would name one page
        /// while another was shown, so the two positions must be kept in step when editing.
        /// </summary>
        private void btnLensAdjustmentTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey700Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = true;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the camera position page, sixth in the order. From the lens adjustment page,
        /// btnLensAdjustmentTab and pnlLensAdjustment are turned off and btnCameraPositionTab and
        /// pnlCameraPosition turned on; the remaining seventeen pairs keep grey800Color and false.
        /// </summary>
        private void btnCameraPositionTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey700Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // Panels are listed in the same order as the buttons, so pnlCameraPosition is the
            // sixth line and the only true one.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = true;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the camera reposition page, seventh in the order. The handler sets everything
        /// absolutely, so calling it twice in a row gives the same state as calling it once.
        /// </summary>
        private void btnCameraRepositionTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey700Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // pnlCameraReposition is shown and pnlCameraPosition, its neighbour in the order, is
            // hidden along with the rest.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = true;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the camera alignment page. Its selected values are in the eighteenth position of
        /// each list, not beside the camera position and reposition lines. Every handler keeps the
        /// same shared order, even where the handlers themselves sit in a different sequence in
        /// this file.
        /// </summary>
        private void btnCameraAlignmentTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            // btnCameraAlignmentTab gets grey700Color in the eighteenth colour line;
            // btnCalibrationChartsTab, the nineteenth, stays grey800Color.
            btnCameraAlignmentTab.BackColor = grey700Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // The true value is on pnlCameraAlignment, the eighteenth panel line, matching the
            // button above.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = true;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the camera adjustment page, eighth in the order, right after camera reposition.
        /// </summary>
        private void btnCameraAdjustmentTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey700Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // Only pnlCameraAdjustment is visible after this block. Starting from camera
            // alignment, pnlCameraAlignment goes from true to false, and pnlCameraAdjustment goes
            // from false to true.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = true;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the focus position page, ninth in the order. As with every handler in this
        /// group, the previously selected page does not need to be known, because all nineteen
        /// pairs are overwritten.
        /// </summary>
        private void btnFocusPositionTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey700Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // pnlFocusPosition, ninth in the panel list, is the one set to true.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = true;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the focus adjustment page, tenth in the order. From focus position, the only
        /// real changes are between the two focus buttons and between pnlFocusPosition and
        /// pnlFocusAdjustment.
        /// </summary>
        private void btnFocusAdjustmentTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey700Color;
            btnEnvironmentPositionTab.BackColor = grey800Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // The tenth panel line is the true one; the rest of the group, including
            // pnlFocusPosition just before it, is set false.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = true;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Selects the environment position page, eleventh in the order. Selecting it hides all
        /// eighteen other panels of the group, including those later in the order such as
        /// pnlFileInfo and pnlCalibrationCharts.
        /// </summary>
        private void btnEnvironmentPositionTab_Click(object sender, EventArgs e) {
            btnTargetPointsTab.BackColor = grey800Color;
            btnSpacePointsTab.BackColor = grey800Color;
            btnLensDistortionTab.BackColor = grey800Color;
            btnLensAlignmentTab.BackColor = grey800Color;
            btnLensAdjustmentTab.BackColor = grey800Color;
            btnCameraPositionTab.BackColor = grey800Color;
            btnCameraRepositionTab.BackColor = grey800Color;
            btnCameraAdjustmentTab.BackColor = grey800Color;
            btnFocusPositionTab.BackColor = grey800Color;
            btnFocusAdjustmentTab.BackColor = grey800Color;
            // grey700Color goes to btnEnvironmentPositionTab, the eleventh colour line; the three
            // environment buttons after it are set to grey800Color like the rest.
            btnEnvironmentPositionTab.BackColor = grey700Color;
            btnEnvironmentAdjustmentTab.BackColor = grey800Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // pnlEnvironmentPosition, the eleventh panel line, is the only one set true. The other
            // environment panels are hidden here, so at most one environment page shows after this
            // call.
            pnlTargetPoints.Visible = false;
            pnlSpacePoints.Visible = false;
            pnlLensDistortion.Visible = false;
            pnlLensAlignment.Visible = false;
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = true;
            pnlEnvironmentAdjustment.Visible = false;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }


        #endregion
    }
}
