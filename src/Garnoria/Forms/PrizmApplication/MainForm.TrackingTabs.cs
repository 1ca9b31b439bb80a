/*
 * Switches which page of MainForm is on screen when a tab button is clicked, by recoloring tab
 * buttons and toggling panel visibility. The handlers fall into two independent groups: nineteen
 * tracking tab buttons with nineteen matching panels, and seven network and settings tab buttons
 * with seven matching panels. Every handler assigns every button and panel of its own group,
 * painting the clicked button grey700Color and the rest grey800Color, then showing the matching
 * panel and hiding the others, so the result never depends on which tab was active before. Neither
 * group touches the other, so one panel from each group can be visible at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using colors = System.Drawing.Color;
using namesp = Garnoria.Forms.PrizmApplication;
using namespS = Garnoria.Utilities;


namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        
        //Use in lock statement to synchronize access to shared
        //var instances.
        private static Object targetPointListLockObject = new Object();
        /// <summary>
        /// Because these fields are static, each lock object is a single instance shared by all
        /// MainForm instances. A lock on one of them therefore excludes every thread in the process
        /// that locks that same object, not just threads working with one form. Each field is a
        /// distinct object, so holding one of these locks does not block code that locks a
        /// different one.
        /// </summary>
        private static Object spacePointListLockObject = new Object();
        private static Object targetConnectedPointListLockObject = new Object();
        private static Object spaceConnectedPointListLockObject = new Object();
        private static Object calibrationChartListLockObject = new Object();
        private static Object videoCaptureBitmapLockObject = new Object();

        /// <summary>
        /// Shows the environment adjustment page of the tracking group. Like every handler here, it
        /// ignores sender and e, so it gives the same result whichever control raised the event,
        /// and it can be called directly to select this tab.
        /// </summary>
        private void btnEnvironmentAdjustmentTab_Click(object sender, EventArgs e)
        {
            // All nineteen tracking tab buttons are assigned, not just the one that was active
            // before, so no record of the current tab is needed. Any button added to this group
            // must also be reset here and in each sibling handler, or it keeps its grey700Color
            // highlight after another tab is chosen.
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
            btnEnvironmentAdjustmentTab.BackColor = grey700Color;
            btnEnvironmentAlignmentTab.BackColor = grey800Color;
            btnEnvironmentReadjustmentTab.BackColor = grey800Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

            // Exactly one of the nineteen tracking panels ends up visible. Hiding a Panel also
            // hides its child controls, so only the contents of pnlEnvironmentAdjustment remain on
            // screen. A panel added to the group must be hidden in every sibling handler, or two
            // pages would show together.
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
            pnlEnvironmentAdjustment.Visible = true;
            pnlEnvironmentAlignment.Visible = false;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Shows the environment alignment page. For example, if Environment Adjustment was active,
        /// this call turns btnEnvironmentAdjustmentTab back to grey800Color and hides
        /// pnlEnvironmentAdjustment, while btnEnvironmentAlignmentTab becomes grey700Color and
        /// pnlEnvironmentAlignment appears.
        /// </summary>
        private void btnEnvironmentAlignmentTab_Click(object sender, EventArgs e)
        {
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
            // This line is the only button assignment in this handler that differs from its
            // siblings; every other button gets grey800Color.
            btnEnvironmentAlignmentTab.BackColor = grey700Color;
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
            pnlLensAdjustment.Visible = false;
            pnlCameraPosition.Visible = false;
            pnlCameraReposition.Visible = false;
            pnlCameraAdjustment.Visible = false;
            pnlFocusPosition.Visible = false;
            pnlFocusAdjustment.Visible = false;
            pnlEnvironmentPosition.Visible = false;
            pnlEnvironmentAdjustment.Visible = false;
            // The visible panel must match the highlighted button set above, or the tab strip and
            // the page shown would disagree.
            pnlEnvironmentAlignment.Visible = true;
            pnlEnvironmentReadjustment.Visible = false;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Shows the environment readjustment page. Clicking it again while it is already active
        /// repeats the same assignments and leaves the display unchanged.
        /// </summary>
        private void btnEnvironmentReadjustmentTab_Click(object sender, EventArgs e)
        {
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
            // Highlight for the clicked tab; the other eighteen buttons are reset to grey800Color.
            btnEnvironmentReadjustmentTab.BackColor = grey700Color;
            btnFileInfoTab.BackColor = grey800Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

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
            // Only pnlEnvironmentReadjustment is left visible among the tracking panels; the
            // network and settings panels are not touched.
            pnlEnvironmentReadjustment.Visible = true;
            pnlFileInfo.Visible = false;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Shows the tracking tool page. For example, coming from File Info, btnFileInfoTab returns
        /// to grey800Color and pnlFileInfo is hidden, while btnTrackingToolTab takes grey700Color
        /// and pnlTrackingTool is shown.
        /// </summary>
        private void btnTrackingToolTab_Click(object sender, EventArgs e)
        {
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
            // The selected tab takes grey700Color; grey800Color marks every unselected tracking
            // tab.
            btnTrackingToolTab.BackColor = grey700Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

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
            // Only pnlTrackingTool stays visible; the other eighteen tracking panels are hidden.
            pnlTrackingTool.Visible = true;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }

        /// <summary>
        /// Shows the tracking offset page, using the same full reset of the tracking group as its
        /// siblings.
        /// </summary>
        private void btnTrackingOffsetTab_Click(object sender, EventArgs e)
        {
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
            // The selected tab is highlighted with grey700Color, and the other eighteen tracking
            // buttons get grey800Color.
            btnTrackingOffsetTab.BackColor = grey700Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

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
            // pnlTrackingOffset becomes the only visible tracking panel.
            pnlTrackingOffset.Visible = true;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;

        }

        /// <summary>
        /// Shows the calibration charts page. It does not touch the network or settings panels, so
        /// a settings page selected earlier stays visible alongside it.
        /// </summary>
        private void btnCalibrationChartsTab_Click(object sender, EventArgs e)
        {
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
            btnCameraAlignmentTab.BackColor = grey800Color;
            // The calibration charts button is the last one in the list and the only one given
            // grey700Color here.
            btnCalibrationChartsTab.BackColor = grey700Color;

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
            pnlCameraAlignment.Visible = false;
            // The panel is shown by the same assignment order used in the other handlers, so
            // comparing handlers line by line shows which single entry differs.
            pnlCalibrationCharts.Visible = true;

        }
        /// <summary>
        /// Shows the file info page, resetting all nineteen tracking buttons and panels before
        /// selecting its own.
        /// </summary>
        private void btnFileInfoTab_Click(object sender, EventArgs e)
        {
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
            // The file info button takes the highlight; the other eighteen tracking buttons are
            // reset to grey800Color.
            btnFileInfoTab.BackColor = grey700Color;
            btnTrackingToolTab.BackColor = grey800Color;
            btnTrackingOffsetTab.BackColor = grey800Color;
            btnCameraAlignmentTab.BackColor = grey800Color;
            btnCalibrationChartsTab.BackColor = grey800Color;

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
            // Only pnlFileInfo is left visible among the tracking panels.
            pnlFileInfo.Visible = true;
            pnlTrackingTool.Visible = false;
            pnlTrackingOffset.Visible = false;
            pnlCameraAlignment.Visible = false;
            pnlCalibrationCharts.Visible = false;
        }
        /// <summary>
        /// Starts the second group: four network tabs and three settings tabs share one strip of
        /// seven buttons and one set of seven panels. Selecting network 0 hides any camera, zoom or
        /// focus settings page as well as the other network pages.
        /// </summary>
        private void btnNetwork0Tab_Click(object sender, EventArgs e)
        {
            // Exactly one of the seven buttons in this group gets grey700Color; here it is the
            // first network tab.
            btnNetwork0Tab.BackColor = grey700Color;
            btnNetwork1Tab.BackColor = grey800Color;
            btnNetwork2Tab.BackColor = grey800Color;
            btnNetwork3Tab.BackColor = grey800Color;

            // The camera, zoom and focus settings buttons are reset too, because they are part of
            // the same selection group as the network tabs, not a separate strip.
            btnCameraSettingsTab.BackColor = grey800Color;
            btnZoomSettingsTab.BackColor = grey800Color;
            btnFocusSettingsTab.BackColor = grey800Color;

            // Of the seven panels in this group, only pnlNetwork0 ends up visible.
            pnlNetwork0.Visible = true;
            pnlNetwork1.Visible = false;
            pnlNetwork2.Visible = false;
            pnlNetwork3.Visible = false;

            // The settings panels are hidden here too, so moving from a settings tab to a network
            // tab does not leave two pages visible at once.
            pnlCameraSettings.Visible = false;
            pnlZoomSettings.Visible = false;
            pnlFocusSettings.Visible = false;
        }
        /// <summary>
        /// Shows the network 1 page. For example, coming from network 0, btnNetwork0Tab returns to
        /// grey800Color and pnlNetwork0 is hidden, while btnNetwork1Tab becomes grey700Color and
        /// pnlNetwork1 is shown.
        /// </summary>
        private void btnNetwork1Tab_Click(object sender, EventArgs e)
        {
            btnNetwork0Tab.BackColor = grey800Color;
            // Highlight for the clicked network tab; the other six buttons in the group get
            // grey800Color.
            btnNetwork1Tab.BackColor = grey700Color;
            btnNetwork2Tab.BackColor = grey800Color;
            btnNetwork3Tab.BackColor = grey800Color;

            btnCameraSettingsTab.BackColor = grey800Color;
            btnZoomSettingsTab.BackColor = grey800Color;
            btnFocusSettingsTab.BackColor = grey800Color;

            pnlNetwork0.Visible = false;
            // Only pnlNetwork1 stays visible among the seven panels of this group.
            pnlNetwork1.Visible = true;
            pnlNetwork2.Visible = false;
            pnlNetwork3.Visible = false;

            pnlCameraSettings.Visible = false;
            pnlZoomSettings.Visible = false;
            pnlFocusSettings.Visible = false;
        }
        /// <summary>
        /// Shows the network 2 page, applying the same full reset of all seven buttons and panels.
        /// </summary>
        private void btnNetwork2Tab_Click(object sender, EventArgs e)
        {
            btnNetwork0Tab.BackColor = grey800Color;
            btnNetwork1Tab.BackColor = grey800Color;
            btnNetwork2Tab.BackColor = grey700Color;
            btnNetwork3Tab.BackColor = grey800Color;

            btnCameraSettingsTab.BackColor = grey800Color;
            btnZoomSettingsTab.BackColor = grey800Color;
            btnFocusSettingsTab.BackColor = grey800Color;

            pnlNetwork0.Visible = false;
            pnlNetwork1.Visible = false;
            // pnlNetwork2 is the only panel in this group left visible.
            pnlNetwork2.Visible = true;
            pnlNetwork3.Visible = false;

            pnlCameraSettings.Visible = false;
            pnlZoomSettings.Visible = false;
            pnlFocusSettings.Visible = false;
        }
        /// <summary>
        /// Shows the network 3 page. A network tab added to this strip must be reset in all seven
        /// handlers of the group, including the settings ones.
        /// </summary>
        private void btnNetwork3Tab_Click(object sender, EventArgs e)
        {
            btnNetwork0Tab.BackColor = grey800Color;
            btnNetwork1Tab.BackColor = grey800Color;
            btnNetwork2Tab.BackColor = grey800Color;
            btnNetwork3Tab.BackColor = grey700Color;

            btnCameraSettingsTab.BackColor = grey800Color;
            btnZoomSettingsTab.BackColor = grey800Color;
            btnFocusSettingsTab.BackColor = grey800Color;

            pnlNetwork0.Visible = false;
            pnlNetwork1.Visible = false;
            pnlNetwork2.Visible = false;
            // pnlNetwork3 is the only panel in this group left visible.
            pnlNetwork3.Visible = true;

            pnlCameraSettings.Visible = false;
            pnlZoomSettings.Visible = false;
            pnlFocusSettings.Visible = false;
        }

        /// <summary>
        /// Shows the camera settings page and hides all four network pages, because the settings
        /// tabs and the network tabs share one selection.
        /// </summary>
        private void btnCameraSettingsTab_Click(object sender, EventArgs e)
        {
            btnNetwork0Tab.BackColor = grey800Color;
            btnNetwork1Tab.BackColor = grey800Color;
            btnNetwork2Tab.BackColor = grey800Color;
            btnNetwork3Tab.BackColor = grey800Color;

            // The camera settings button takes grey700Color; the other six buttons in the group,
            // including all network tabs, get grey800Color.
            btnCameraSettingsTab.BackColor = grey700Color;
            btnZoomSettingsTab.BackColor = grey800Color;
            btnFocusSettingsTab.BackColor = grey800Color;

            pnlNetwork0.Visible = false;
            pnlNetwork1.Visible = false;
            pnlNetwork2.Visible = false;
            pnlNetwork3.Visible = false;

            // Only pnlCameraSettings stays visible among the seven panels of this group.
            pnlCameraSettings.Visible = true;
            pnlZoomSettings.Visible = false;
            pnlFocusSettings.Visible = false;
        }

        /// <summary>
        /// Shows the zoom settings page. For example, coming from camera settings,
        /// btnCameraSettingsTab returns to grey800Color and pnlCameraSettings is hidden, while
        /// btnZoomSettingsTab is highlighted and pnlZoomSettings is shown.
        /// </summary>
        private void btnZoomSettingsTab_Click(object sender, EventArgs e)
        {
            btnNetwork0Tab.BackColor = grey800Color;
            btnNetwork1Tab.BackColor = grey800Color;
            btnNetwork2Tab.BackColor = grey800Color;
            btnNetwork3Tab.BackColor = grey800Color;

            btnCameraSettingsTab.BackColor = grey800Color;
            btnZoomSettingsTab.BackColor = grey700Color;
            btnFocusSettingsTab.BackColor = grey800Color;

            pnlNetwork0.Visible = false;
            pnlNetwork1.Visible = false;
            pnlNetwork2.Visible = false;
            pnlNetwork3.Visible = false;

            pnlCameraSettings.Visible = false;
            // Only pnlZoomSettings stays visible among the seven panels of this group.
            pnlZoomSettings.Visible = true;
            pnlFocusSettings.Visible = false;
        }

        /// <summary>
        /// Shows the focus settings page, the last handler of the second group, using the same
        /// seven-button, seven-panel reset as its siblings.
        /// </summary>
        private void btnFocusSettingsTab_Click(object sender, EventArgs e)
        {
            btnNetwork0Tab.BackColor = grey800Color;
            btnNetwork1Tab.BackColor = grey800Color;
            btnNetwork2Tab.BackColor = grey800Color;
            btnNetwork3Tab.BackColor = grey800Color;

            btnCameraSettingsTab.BackColor = grey800Color;
            btnZoomSettingsTab.BackColor = grey800Color;
            btnFocusSettingsTab.BackColor = grey700Color;

            pnlNetwork0.Visible = false;
            pnlNetwork1.Visible = false;
            pnlNetwork2.Visible = false;
            pnlNetwork3.Visible = false;

            pnlCameraSettings.Visible = false;
            pnlZoomSettings.Visible = false;
            // Only pnlFocusSettings is left visible; the tracking panels keep whatever state the
            // tracking handlers last gave them.
            pnlFocusSettings.Visible = true;
        }
    }
}
