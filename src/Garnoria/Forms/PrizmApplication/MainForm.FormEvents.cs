/*
 * Handles the main window's lifecycle, its keyboard shortcuts and the layout of its collapsible
 * group-box sections. Closing goes through each enabled tracking, network, emulator and video
 * input and stops it, skipping network clients whose port an earlier client already uses, then
 * hides the window and exits. Key presses are routed by modifier, and by which page is visible, to
 * the same click handlers the buttons use. At load time a recursive control search feeds tooltip
 * setup, text translation and a layout pass that stacks group boxes and inserts separator strips.
 * Double-clicking a box collapses or expands it, re-lays out the panel through the reload pass and
 * stores the choice in the layout store.
 */
using Garnoria.Devices.DeckLink;
using Garnoria.Devices.DirectShow;
using Garnoria.Devices.Emulator;
using Garnoria.Devices.FreeDClient;
using Garnoria.Devices.GearEncoder;
using Garnoria.Devices.HRClient;
using Garnoria.Devices.JSONClient;
using Garnoria.Devices.MoSysClient;
using Garnoria.Devices.OSCClient;
using Garnoria.Devices.OpenVR;
using Garnoria.Devices.ServoEncoder;
using Garnoria.Devices.StypeClient;
using Garnoria.Devices.UWP;
using Garnoria.Devices.URClient;
using Garnoria.Devices.XMLClient;
using Garnoria.Net;
using Garnoria.Net.FreeD;
using Garnoria.Net.JSON;
using Garnoria.Net.MoSys;
using Garnoria.Net.OSC;
using Garnoria.Net.Stype;
using Garnoria.Net.XML;
using Garnoria.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Garnoria.Devices.Antilatency;
using Garnoria.Devices.OptiTrack;
using System.IO.Ports;
namespace Garnoria.Forms.PrizmApplication
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Select activates the form itself as the last step of loading, so the form is the focused
        /// control when input begins.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Select();
        }
        /// <summary>
        /// Only minimizes the window; nothing is stopped here, so all inputs keep running while it
        /// is minimized.
        /// </summary>
        private void btnStatusBarMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Shuts the application down from the custom status bar. Each environment is stopped only
        /// if its enabled flag is set, and most also check IsStarted, so disabled or never-started
        /// inputs are left alone. Network clients are handled in a fixed order: FreeD, MoSys,
        /// Stype, OSC, JSON, XML. Each later client is skipped when its port equals the port of any
        /// client before it in that list.
        /// </summary>
        private void btnStatusBarClose_Click(object sender, EventArgs e)
        {
            // The first seven environments are stopped on their enabled flag alone, with no
            // IsStarted check.
            if (isGearEncoderEnvironmentEnabled)
            {
                gearEncoderEnvironment.Stop();
            }
            if (isServoEncoderEnvironmentEnabled)
            {
                servoEncoderEnvironment.Stop();
            }
            if (isAntilatencyEnvironmentEnabled)
            {
                antilatencyEnvironment.Stop();
            }
            if (isOptiTrackEnvironmentEnabled)
            {
                optiTrackEnvironment.Stop();
            }
            if (isOpenVREnvironmentEnabled)
            {
                openVREnvironment.Stop();
            }
            if (isURClientEnvironmentEnabled)
            {
                urClientEnvironment.Stop();
            }
            if (isHRClientEnvironmentEnabled)
            {
                hrClientEnvironment.Stop();
            }
            // Any of the camera, zoom/focus or reference roles using FreeD leads to both FreeD
            // environments being considered, and each is stopped only if it was actually started.
            if (isCameraFreeDClientEnvironmentEnabled || isZoomFocusFreeDClientEnvironmentEnabled || isReferenceFreeDClientEnvironmentEnabled)
            {
                if (freedClientEnvironment0.IsStarted)
                {
                    freedClientEnvironment0.Stop();
                }
                if (freedClientEnvironment1.IsStarted)
                {
                    freedClientEnvironment1.Stop();
                }
            }
            if (isCameraMoSysClientEnvironmentEnabled || isZoomFocusMoSysClientEnvironmentEnabled || isReferenceMoSysClientEnvironmentEnabled)
            {
                if (moSysClientEnvironment.IsStarted)
                {
                    // Skipped when the MoSys port equals either FreeD port. For example, with
                    // FreeD ports 6301 and 6302 and MoSys on 6302, this call is not made and the
                    // MoSys environment is left as it is when the application exits.
                    if (MoSysClientPort != FreeDClientPort0 && MoSysClientPort != FreeDClientPort1)
                    {
                        moSysClientEnvironment.Stop();
                    }
                }
            }
            if (isCameraStypeClientEnvironmentEnabled || isZoomFocusStypeClientEnvironmentEnabled || isReferenceStypeClientEnvironmentEnabled)
            {
                if (stypeClientEnvironment.IsStarted)
                {
                    // Stype is skipped when it shares a port with either FreeD client or with
                    // MoSys.
                    if (StypeClientPort != FreeDClientPort0 && StypeClientPort != FreeDClientPort1 && StypeClientPort != MoSysClientPort)
                    {
                        stypeClientEnvironment.Stop();
                    }
                }
            }
            if (isCameraOSCClientEnvironmentEnabled || isZoomFocusOSCClientEnvironmentEnabled)
            {
                if (oscClientEnvironment.IsStarted)
                {
                    // The same cascade one step further: OSC is stopped only when its port differs
                    // from both FreeD ports, the MoSys port and the Stype port.
                    if (OSCClientPort != FreeDClientPort0 && OSCClientPort != FreeDClientPort1 && OSCClientPort != MoSysClientPort && OSCClientPort != StypeClientPort)
                    {
                        oscClientEnvironment.Stop();
                    }
                }
            }
            if (isCameraJSONClientEnvironmentEnabled || isZoomFocusJSONClientEnvironmentEnabled)
            {
                if (jsonClientEnvironment.IsStarted)
                {
                    if (JSONClientPort != FreeDClientPort0 && JSONClientPort != FreeDClientPort1 && JSONClientPort != MoSysClientPort && JSONClientPort != StypeClientPort && JSONClientPort != OSCClientPort)
                    {
                        jsonClientEnvironment.Stop();
                    }
                }
            }
            if (isCameraXMLClientEnvironmentEnabled || isZoomFocusXMLClientEnvironmentEnabled)
            {
                if (xmlClientEnvironment.IsStarted)
                {
                    // XML comes last in the cascade and is compared with all six ports checked
                    // before it.
                    if (XMLClientPort != FreeDClientPort0 && XMLClientPort != FreeDClientPort1 && XMLClientPort != MoSysClientPort && XMLClientPort != StypeClientPort && XMLClientPort != OSCClientPort && XMLClientPort != JSONClientPort)
                    {
                        xmlClientEnvironment.Stop();
                    }
                }
            }
            // One emulator environment serves four roles, including video, so any one of their
            // flags leads to a single stop.
            if (isCameraEmulatorEnvironmentEnabled || isZoomFocusEmulatorEnvironmentEnabled || isReferenceEmulatorEnvironmentEnabled || isVideoEmulatorEnvironmentEnabled)
            {
                if (emulatorEnvironment.IsStarted)
                {
                    emulatorEnvironment.Stop();
                }
            }
            // The DeckLink card is used for SDI video and for SDI reference input, so it is
            // stopped once if any of those roles is enabled.
            if (isSDIVideoInputVideoEnabled || isSDIReferenceInputReferenceEnabled || isSDIVideoInputReferenceEnabled)
            {
                if (deckLinkCaptureCard.IsStarted)
                {
                    deckLinkCaptureCard.Stop();
                }
            }
            // UWP and DirectShow inputs follow the same pattern; the DirectShow input is checked
            // only for its video role.
            if (isUWPVideoInputVideoEnabled || isUWPVideoInputReferenceEnabled)
            {
                if (uwpVideoInput.IsStarted)
                {
                    uwpVideoInput.Stop();
                }
            }
            if (isDSVideoInputVideoEnabled)
            {
                if (dsVideoInput.IsStarted)
                {
                    dsVideoInput.Stop();
                }
            }

            // Hiding and disabling the window first removes it from view and blocks further clicks
            // and key presses while Application.Exit closes the forms and ends the message loop.
            Hide();
            Enabled = false;
            Application.Exit();
        }
        #region FORM SHORCUT BUTTON HANDLER
        /// <summary>
        /// Maps keys to the existing click handlers, passing null as the sender. Ctrl plus I, R, L,
        /// U or D drive the video capture zoom and are tested before any page, so they apply
        /// everywhere. Other Ctrl shortcuts depend on the first visible page, in the order devices,
        /// calibration, tracking, and then on that page's visible sub-panel. Without Ctrl, the
        /// media keys and Page Up/Page Down give the same zoom commands.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control)
                {
                    if (e.KeyCode == Keys.I)
                    {
                        // Handled stays false on every branch, so the key event is not marked as
                        // consumed and still reaches the focused control after the shortcut runs.
                        e.Handled = false;
                        btnVideoCaptureZoomCenter_Click(null, EventArgs.Empty);
                    }
                    else if (e.KeyCode == Keys.R)
                    {
                        e.Handled = false;
                        btnVideoCaptureZoomRight_Click(null, EventArgs.Empty);
                    }
                    else if (e.KeyCode == Keys.L)
                    {
                        e.Handled = false;
                        btnVideoCaptureZoomLeft_Click(null, EventArgs.Empty);
                    }
                    else if (e.KeyCode == Keys.U)
                    {
                        e.Handled = false;
                        btnVideoCaptureZoomUp_Click(null, EventArgs.Empty);
                    }
                    else if (e.KeyCode == Keys.D)
                    {
                        e.Handled = false;
                        btnVideoCaptureZoomDown_Click(null, EventArgs.Empty);
                    }
                    else if (pnlDevices.Visible)
                    {
                        // When the zoom encoder panel is visible, only it is consulted. The focus
                        // encoder shortcuts apply only while the zoom panel is hidden. N calls the
                        // clamp-minimum update handler and M the clamp-maximum one.
                        if (pnlZoomEncoder.Visible)
                        {
                            if (e.KeyCode == Keys.N)
                            {
                                e.Handled = false;
                                btnZoomEncoderClampFilterMinimumUpdate_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.M)
                            {
                                e.Handled = false;
                                btnZoomEncoderClampFilterMaximumUpdate_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlFocusEncoder.Visible)
                        {
                            if (e.KeyCode == Keys.N)
                            {
                                e.Handled = false;
                                btnFocusEncoderClampFilterMinimumUpdate_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.M)
                            {
                                e.Handled = false;
                                btnFocusEncoderClampFilterMaximumUpdate_Click(null, EventArgs.Empty);
                            }
                        }
                    }
                    else if (pnlCalibration.Visible)
                    {
                        // Ctrl+S runs the save-as handler from any calibration sub-panel, because
                        // it is tested before the sub-panel chain.
                        if (e.KeyCode == Keys.S)
                        {
                            e.Handled = false;
                            btnCalibrationDataSaveAs_Click(null, EventArgs.Empty);
                        }
                        else if (pnlLensDistortion.Visible)
                        {
                            // G and B follow one pattern across the calibration sub-panels: G
                            // calls the capture or layout Add handler and B calls the calibration
                            // Add handler.
                            if (e.KeyCode == Keys.G)
                            {
                                e.Handled = false;
                                btnLensDistortionCaptureAdd_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnLensDistortionCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlLensAlignment.Visible)
                        {
                            if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnLensAlignmentCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlCameraPosition.Visible)
                        {
                            // Digit keys pick a layout position by index in keyboard order: D1 to
                            // D9 give 0 to 8 and D0 gives 9, so Ctrl+0 selects the tenth entry. An
                            // index at or beyond the combo box item count throws
                            // ArgumentOutOfRangeException, which the catch below writes to the
                            // console.
                            if (e.KeyCode == Keys.D1)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 0;
                            }
                            else if (e.KeyCode == Keys.D2)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 1;
                            }
                            else if (e.KeyCode == Keys.D3)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 2;
                            }
                            else if (e.KeyCode == Keys.D4)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 3;
                            }
                            else if (e.KeyCode == Keys.D5)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 4;
                            }
                            else if (e.KeyCode == Keys.D6)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 5;
                            }
                            else if (e.KeyCode == Keys.D7)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 6;
                            }
                            else if (e.KeyCode == Keys.D8)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 7;
                            }
                            else if (e.KeyCode == Keys.D9)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 8;
                            }
                            else if (e.KeyCode == Keys.D0)
                            {
                                e.Handled = false;
                                cbCameraPositionLayoutPosition.SelectedIndex = 9;
                            }
                            else if (e.KeyCode == Keys.G)
                            {
                                e.Handled = false;
                                btnCameraPositionLayoutAdd_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnCameraPositionCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlCameraReposition.Visible)
                        {
                            // Uses the same digit-to-index mapping as the camera position page,
                            // applied to the initial position layout list.
                            if (e.KeyCode == Keys.D1)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 0;
                            }
                            else if (e.KeyCode == Keys.D2)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 1;
                            }
                            else if (e.KeyCode == Keys.D3)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 2;
                            }
                            else if (e.KeyCode == Keys.D4)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 3;
                            }
                            else if (e.KeyCode == Keys.D5)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 4;
                            }
                            else if (e.KeyCode == Keys.D6)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 5;
                            }
                            else if (e.KeyCode == Keys.D7)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 6;
                            }
                            else if (e.KeyCode == Keys.D8)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 7;
                            }
                            else if (e.KeyCode == Keys.D9)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 8;
                            }
                            else if (e.KeyCode == Keys.D0)
                            {
                                e.Handled = false;
                                cbInitialPositionLayoutPosition.SelectedIndex = 9;
                            }
                            else if (e.KeyCode == Keys.G)
                            {
                                e.Handled = false;
                                btnInitialPositionLayoutAdd_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnInitialPositionCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlCameraAlignment.Visible)
                        {
                            if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnCameraAlignmentCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlFocusPosition.Visible)
                        {
                            if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnFocusPositionCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlEnvironmentPosition.Visible)
                        {
                            if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnEnvironmentPositionCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlEnvironmentAlignment.Visible)
                        {
                            if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnEnvironmentAlignmentCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlTrackingTool.Visible)
                        {
                            // Only D1 to D4 are mapped here, selecting measurement indices 0 to 3;
                            // any other digit falls through with no action.
                            if (e.KeyCode == Keys.D1)
                            {
                                e.Handled = false;
                                cbTrackingToolLayoutMeasurement.SelectedIndex = 0;
                            }
                            else if (e.KeyCode == Keys.D2)
                            {
                                e.Handled = false;
                                cbTrackingToolLayoutMeasurement.SelectedIndex = 1;
                            }
                            else if (e.KeyCode == Keys.D3)
                            {
                                e.Handled = false;
                                cbTrackingToolLayoutMeasurement.SelectedIndex = 2;
                            }
                            else if (e.KeyCode == Keys.D4)
                            {
                                e.Handled = false;
                                cbTrackingToolLayoutMeasurement.SelectedIndex = 3;
                            }
                            else if (e.KeyCode == Keys.G)
                            {
                                e.Handled = false;
                                btnTrackingToolLayoutAdd_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnTrackingToolCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                        else if (pnlTrackingOffset.Visible)
                        {
                            // Mirrors the tracking tool page: D1 to D4 select offset measurement
                            // indices 0 to 3, G adds a layout entry and B adds a calibration
                            // entry.
                            if (e.KeyCode == Keys.D1)
                            {
                                e.Handled = false;
                                cbTrackingOffsetLayoutMeasurement.SelectedIndex = 0;
                            }
                            else if (e.KeyCode == Keys.D2)
                            {
                                e.Handled = false;
                                cbTrackingOffsetLayoutMeasurement.SelectedIndex = 1;
                            }
                            else if (e.KeyCode == Keys.D3)
                            {
                                e.Handled = false;
                                cbTrackingOffsetLayoutMeasurement.SelectedIndex = 2;
                            }
                            else if (e.KeyCode == Keys.D4)
                            {
                                e.Handled = false;
                                cbTrackingOffsetLayoutMeasurement.SelectedIndex = 3;
                            }
                            else if (e.KeyCode == Keys.G)
                            {
                                e.Handled = false;
                                btnTrackingOffsetLayoutAdd_Click(null, EventArgs.Empty);
                            }
                            else if (e.KeyCode == Keys.B)
                            {
                                e.Handled = false;
                                btnTrackingOffsetCalibrationAdd_Click(null, EventArgs.Empty);
                            }
                        }
                    }
                    else if (pnlTracking.Visible)
                    {
                        // On the tracking page, Ctrl+S calls the data transfer update handler,
                        // whereas on the calibration page it calls the save-as handler.
                        if (e.KeyCode == Keys.S)
                        {
                            e.Handled = false;
                            btnDataTransferUpdate_Click(null, EventArgs.Empty);
                        }
                        else if (pnlNetwork3.Visible)
                        {
                            if (e.KeyCode == Keys.R)
                            {
                                e.Handled = false;
                                btnDataRecordUpdate_Click(null, EventArgs.Empty);
                            }
                        }
                    }
                }
                else if (e.KeyCode == Keys.VolumeDown)
                {
                    // Without Ctrl: Volume Down maps to zoom center, Volume Up to zoom right, Mute
                    // to zoom left, Page Up (Prior) to zoom up and Page Down (Next) to zoom down,
                    // mirroring Ctrl+I, R, L, U and D.
                    e.Handled = false;
                    btnVideoCaptureZoomCenter_Click(null, EventArgs.Empty);
                }
                else if (e.KeyCode == Keys.VolumeUp)
                {
                    e.Handled = false;
                    btnVideoCaptureZoomRight_Click(null, EventArgs.Empty);
                }
                else if (e.KeyCode == Keys.VolumeMute)
                {
                    e.Handled = false;
                    btnVideoCaptureZoomLeft_Click(null, EventArgs.Empty);
                }
                else if (e.KeyCode == Keys.Prior)
                {
                    e.Handled = false;
                    btnVideoCaptureZoomUp_Click(null, EventArgs.Empty);
                }
                else if (e.KeyCode == Keys.Next)
                {
                    e.Handled = false;
                    btnVideoCaptureZoomDown_Click(null, EventArgs.Empty);
                }
            }
            catch (Exception exception)
            {
                // Exceptions from any shortcut handler or index assignment are written to the
                // calibration console rather than rethrown, so none leaves the key handler.
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        #endregion
        #region FORM LOAD HANDLERS
        /// <summary>
        /// Gives every Button anywhere in the form tree a tooltip whose text is its Tag, creating a
        /// new ToolTip component for each button. The Tag is cast, not converted, so a non-string
        /// Tag throws InvalidCastException. That ends the loop and is logged to the console, and
        /// buttons after it get no tooltip.
        /// </summary>
        private void MainForm_ButtonToolTipLoad()
        {
            try
            {
                List<Button> controlList = new List<Button>();
                MainForm_GetControls(controlList, this);
                foreach (Button button in controlList)
                {
                    if (button.Tag != null)
                    {
                        ToolTip toolTip = new ToolTip();
                        toolTip.SetToolTip(button, (string)button.Tag);
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Lays out a panel's group boxes as a vertical stack, keeping their existing order by
        /// sorting on their current Y. Each enabled box is moved to x 4, starting at y 4 with an 8
        /// pixel gap between boxes. Its current size is stored in VisibleSize as the expanded size
        /// that the reload pass restores. Example: boxes of height 100 and 60 land at y 4 and 112,
        /// and the next slot is 180.
        /// </summary>
        private void MainForm_GroupBoxLocationLoad(ExtendedPanel panel)
        {
            try
            {
                List<ExtendedGroupBox> controlList = new List<ExtendedGroupBox>();
                // The search is recursive, so group boxes nested in other containers are included
                // too, and each is placed using coordinates within its own parent.
                MainForm_GetControls(controlList, panel);
                if (controlList.Count > 0)
                {
                    controlList = controlList.OrderBy(t => t.Location.Y).ToList();

                    int y = 4;

                    foreach (ExtendedGroupBox groupBox in controlList)
                    {
                        if (groupBox.Enabled)
                        {
                            groupBox.VisibleSize = groupBox.Size;
                            groupBox.Location = new Point(4, y);
                            // The double-click handler is attached here, so only enabled boxes
                            // laid out by this pass can be collapsed.
                            groupBox.MouseDoubleClick += groupBox_MouseDoubleClick;
                            y = groupBox.Location.Y + groupBox.Size.Height + 8;

                            // A tagged box gets a 6 pixel separator strip below it. The strip
                            // spans its parent's width and is anchored left and right so it
                            // stretches with the parent. It uses 6 plus 8 pixels, so after a 100
                            // pixel box at y 4 the strip sits at 112 and the next box at 126.
                            if (groupBox.Tag != null)
                            {
                                ExtendedGroupBox panelGroupBox = new ExtendedGroupBox();
                                panelGroupBox.Width = groupBox.Parent.Width;
                                panelGroupBox.Height = 6;
                                panelGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                                panelGroupBox.BackColor = grey800Color;
                                // The strip is itself an ExtendedGroupBox added to the parent, so
                                // later reload passes find it and position it in the stack along
                                // with the real boxes.
                                panelGroupBox.VisibleSize = new Size(panelGroupBox.Size.Width, panelGroupBox.Size.Height);
                                panelGroupBox.Location = new Point(0, y);
                                panelGroupBox.Paint += groupBoxPanel_Paint;
                                groupBox.Parent.Controls.Add(panelGroupBox);
                                y = panelGroupBox.Location.Y + panelGroupBox.Size.Height + 8;
                            }
                        }
                        else
                        {
                            // Disabled boxes are hidden and take no space in the stack.
                            groupBox.Visible = false;
                        }
                    }

                    // Makes the scrollable area one pixel taller than the panel, which keeps the
                    // vertical scrollbar present even when the stacked content would fit.
                    panel.AutoScrollMinSize = new Size(0, panel.Height + 1);
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Recomputes the stack after a box is collapsed or expanded. Expanded boxes get back the
        /// height saved in VisibleSize, collapsed ones shrink to 20 pixels, and each keeps its X
        /// and follows the previous box with the 8 pixel gap. Example: collapsing a 100 pixel box
        /// at y 4 moves the next box from 112 to 32. Disabled boxes are skipped, so they keep their
        /// earlier place while hidden.
        /// </summary>
        private void MainForm_GroupBoxLocationReload(ExtendedPanel panel)
        {
            try
            {
                List<ExtendedGroupBox> controlList = new List<ExtendedGroupBox>();
                MainForm_GetControls(controlList, panel);

                if (controlList.Count > 0)
                {
                    controlList = controlList.OrderBy(t => t.Location.Y).ToList();
                    int y = 4;
                    foreach (ExtendedGroupBox groupBox in controlList)
                    {
                        if (groupBox.Enabled)
                        {
                            if (groupBox.IsVisible)
                            {
                                groupBox.Size = new Size(groupBox.Size.Width, groupBox.VisibleSize.Height);
                            }
                            else
                            {
                                groupBox.Size = new Size(groupBox.Size.Width, 20);
                            }
                            groupBox.Location = new Point(groupBox.Location.X, y);
                            y = groupBox.Location.Y + groupBox.Size.Height + 8;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Builds the status bar caption from the form title, project name, calibration data text,
        /// the first network's UDP address and port, camera id and selected protocol. The
        /// calibration segment is added only when its text box is non-empty: with data text D the
        /// caption reads "     Title - Project - D - ip:port - id (protocol)", and without it " -
        /// D" is left out. The five leading spaces pad the text from the bar's left edge.
        /// </summary>
        private void MainForm_StatusBarLoad()
        {
            try
            {
                lblStatusBar.Text = string.Format("     {0} - {1}{2} - {3}:{4} - {5} ({6})", Text, projectName, txtCalibrationData.Text == string.Empty ? string.Empty : string.Format(" - {0}", txtCalibrationData.Text), txtNetwork0UDPIPAddress.Text, txtNetwork0UDPPort.Text, txtNetwork0DataCameraId.Text, cbNetwork0DataProtocol.SelectedItem);
            }
            catch (Exception exception)
            {
                txtCalibrationConsole_AppendExceptionMessage(exception);
            }
        }
        /// <summary>
        /// Replaces visible texts with entries from appDictionary, using each control's current
        /// text as the key, and does nothing when the dictionary is empty. Group boxes and labels
        /// have CRLF pairs stripped, while buttons keep them. Any exception, such as a failing
        /// lookup, is swallowed by the empty catch and ends the pass, leaving the controls after
        /// that point with their original text.
        /// </summary>
        private void MainForm_DictionaryLoad()
        {
            try
            {
                if (appDictionary.Count > 0)
                {
                    List<Control> controlList = new List<Control>();
                    MainForm_GetControls(controlList, this);
                    foreach (Control control in controlList)
                    {
                        if (control is ExtendedGroupBox || control is Label)
                        {
                            if (control.Text != null)
                            {
                                control.Text = appDictionary[control.Text].Replace("\r\n", "");
                            }
                        }
                        else if (control is ExtendedButton)
                        {
                            if (control.Text != null)
                            {
                                control.Text = appDictionary[control.Text];
                            }
                        }
                        else if (control is ExtendedComboBox comboBox)
                        {
                            // Combo box items are replaced by index so each keeps its position in
                            // the list; items that are not strings are left untouched.
                            for (int i = 0; i < comboBox.Items.Count; i++)
                            {
                                if (comboBox.Items[i] is string)
                                {
                                    comboBox.Items[i] = appDictionary[(string)comboBox.Items[i]];
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Depth-first collector: each child of the container is tested against T and then searched
        /// itself, so the result lists parents before their children, in Controls order. The
        /// container itself is never added. Matched controls are searched as well, which is how
        /// group boxes inside group boxes are found. The cast goes through object because an
        /// unconstrained T cannot be cast directly from Control.
        /// </summary>
        private void MainForm_GetControls<T>(List<T> controlList, Control container)
        {
            foreach (Control control in container.Controls)
            {
                if (control is T)
                {
                    controlList.Add((T)(object)control);
                }
                MainForm_GetControls(controlList, control);
            }
        }
        #endregion
        // PAINT: groupBox
        private void groupBox_Paint(object sender, PaintEventArgs e)
        {
            // Draws the box by hand: background, title text and a single horizontal rule to the
            // right of the title, with no side or bottom border.
            ExtendedGroupBox groupBox = sender as ExtendedGroupBox;
            // The fastest rendering modes are chosen because only text and one-pixel horizontal
            // lines are drawn, and these need no smoothing.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            SizeF groupBoxTextSize = e.Graphics.MeasureString(groupBox.Text, groupBox.Font);
            // The rectangle's top is moved down by half the title height so the rule drawn at
            // groupBoxRectangle.Y lines up with the middle of the text; for a 14 pixel title the
            // rule is at y 7. The right edge is the client width minus 1, and the rule stops 8
            // pixels inside it, for example at x 291 for a 300 pixel wide box.
            Rectangle groupBoxRectangle = new Rectangle(groupBox.ClientRectangle.X, groupBox.ClientRectangle.Y + (int)(groupBoxTextSize.Height / 2f), groupBox.ClientRectangle.Width - 1, groupBox.ClientRectangle.Height - (int)(groupBoxTextSize.Height / 2f) - 2);
            // Clears to the box's BackColor before the title and rule are drawn.
            e.Graphics.Clear(groupBox.BackColor);
            // With an image, the image is drawn at (10, 2), the title starts 16 pixels past the
            // image width, and the rule starts after the image, the title and a 20 pixel margin.
            // For example, a 16 pixel image and a 60 pixel title start the rule at x 96 when the
            // rectangle X is 0.
            if (groupBox.BackgroundImage != null)
            {
                e.Graphics.DrawImage(groupBox.BackgroundImage, new RectangleF(10, 2, groupBox.BackgroundImage.Width, groupBox.BackgroundImage.Height), new RectangleF(0, 0, groupBox.BackgroundImage.Height, groupBox.BackgroundImage.Width), GraphicsUnit.Pixel);
                e.Graphics.DrawString(groupBox.Text, groupBox.Font, gbGrey400Brush, groupBox.BackgroundImage.Width + 16, 0f);
                e.Graphics.DrawLine(gbGrey500Pen1, new Point(groupBox.BackgroundImage.Width + groupBoxRectangle.X + (int)groupBoxTextSize.Width + 20, groupBoxRectangle.Y), new Point(groupBoxRectangle.X + groupBoxRectangle.Width - 8, groupBoxRectangle.Y));
            }
            else
            {
                // Without an image, the title sits at x 8 and the rule begins 12 pixels after the
                // title width, i.e. 4 pixels past the end of the text.
                e.Graphics.DrawString(groupBox.Text, groupBox.Font, gbGrey400Brush, 8f, 0f);
                e.Graphics.DrawLine(gbGrey500Pen1, new Point(groupBoxRectangle.X + (int)groupBoxTextSize.Width + 12, groupBoxRectangle.Y), new Point(groupBoxRectangle.X + groupBoxRectangle.Width - 8, groupBoxRectangle.Y));
            }
        }
        // PAINT: groupBoxPanel
        private void groupBoxPanel_Paint(object sender, PaintEventArgs e)
        {
            // Paints the 6 pixel separator strips created by the layout pass as six one-pixel
            // rows: rows 0-1 and 4-5 use the grey 800 pen and rows 2-3 the grey 750 pen, giving a
            // two-row band in the middle. Width minus 1 reaches the last pixel column.
            ExtendedGroupBox groupBox = sender as ExtendedGroupBox;
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 0), new Point(groupBox.Width - 1, 0));
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 1), new Point(groupBox.Width - 1, 1));
            e.Graphics.DrawLine(gbGrey750Pen1, new Point(0, 2), new Point(groupBox.Width - 1, 2));
            e.Graphics.DrawLine(gbGrey750Pen1, new Point(0, 3), new Point(groupBox.Width - 1, 3));
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 4), new Point(groupBox.Width - 1, 4));
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 5), new Point(groupBox.Width - 1, 5));
        }
        // GROUPBOX DOUBLE-CLICK
        private void groupBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Toggles one box between expanded and collapsed. The cast requires the box's parent
            // to be an ExtendedPanel, because that panel is what gets re-laid out.
            ExtendedGroupBox groupBox = sender as ExtendedGroupBox;
            ExtendedPanel panel = (ExtendedPanel)groupBox.Parent;
            groupBox.IsVisible = !groupBox.IsVisible;
            // The scroll offset is saved and the panel scrolled to the top before the relayout,
            // because WinForms Locations inside a scrolled panel are relative to the scrolled
            // view. Laying out at offset zero keeps the y values from the reload pass absolute,
            // and the old offset is then put back.
            int scrollPositionY = panel.VerticalScroll.Value;
            panel.AutoScrollPosition = Point.Empty;
            MainForm_GroupBoxLocationReload(panel);
            panel.VerticalScroll.Value = scrollPositionY;
            // The new state is stored under the box's Name with the key "Visible" and saved at
            // once, so every toggle writes the layout store.
            appLayout.SetValue(groupBox.IsVisible, new string[] { groupBox.Name, "Visible" });
            appLayout.Save();
        }
    }
}
