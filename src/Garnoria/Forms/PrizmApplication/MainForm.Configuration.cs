/*
 * Sets up the form's drawing resources and starting layout in one pass: it sizes the window to the
 * primary screen's working area, builds a set of colors and then the pens, brushes, fonts and
 * text-alignment formats kept in fields for later painting, makes the content panels fill their
 * containers and scroll, and gives the combo boxes their starting selections. The CreateParams
 * override works separately, when the window handle is created, adding one extended style bit to
 * whatever the base form supplies. The pens and brushes are built from the color fields, so the
 * colors have to be assigned first, as the method does.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    partial class MainForm
    {
        #region Configuration

        /// <summary>
        /// Reads no input and returns nothing, so its whole effect is on the form's fields and
        /// controls. Each run creates new pen, brush, font and StringFormat objects and overwrites
        /// the fields that hold them.
        /// </summary>
        private void ConfigurationComponent()
        {
            // Sizing comes first, so the panels docked below fill a form that already has its
            // final, fixed size.
            MainForm_Resize();

            // Color.FromArgb with three arguments gives a fully opaque color (alpha 255). The
            // four-argument calls put alpha first, so the Alpha64, Alpha128 and Alpha192 variants
            // have the same RGB as their base color at 64/255 (about 25%), 128/255 (about 50%) and
            // 192/255 (about 75%) opacity. For example, grey300Alpha192Color is (192, 224, 224,
            // 224): grey300Color's RGB at three quarters opacity.
            grey50Color = Color.FromArgb(250, 250, 250);
            grey300Color = Color.FromArgb(224, 224, 224);
            grey300Alpha64Color = Color.FromArgb(64, 224, 224, 224);
            grey300Alpha128Color = Color.FromArgb(128, 224, 224, 224);
            grey300Alpha192Color = Color.FromArgb(192, 224, 224, 224);
            grey400Color = Color.FromArgb(189, 189, 189);
            grey500Color = Color.FromArgb(158, 158, 158);
            grey600Color = Color.FromArgb(117, 117, 117);
            grey600Alpha192Color = Color.FromArgb(192, 117, 117, 117);
            grey700Color = Color.FromArgb(97, 97, 97);
            grey750Color = Color.FromArgb(82, 82, 82);
            grey800Color = Color.FromArgb(66, 66, 66);
            grey850Color = Color.FromArgb(50, 50, 50);
            grey900Color = Color.FromArgb(33, 33, 33);
            grey900Alpha192Color = Color.FromArgb(192, 33, 33, 33);
            // red600Alpha192Color shares red600Color's RGB (229, 57, 53) at alpha 192, so lines
            // and fills drawn with it let roughly a quarter of the background show through.
            red300Color = Color.FromArgb(229, 115, 115);
            red500Color = Color.FromArgb(244, 67, 54);
            red600Color = Color.FromArgb(229, 57, 53);
            red700Color = Color.FromArgb(211, 47, 47);
            red600Alpha192Color = Color.FromArgb(192, 229, 57, 53);
            orange500Color = Color.FromArgb(255, 87, 34);
            orange600Color = Color.FromArgb(244, 81, 30);
            orange700Color = Color.FromArgb(230, 74, 25);
            green300Color = Color.FromArgb(129, 199, 132);
            green500Color = Color.FromArgb(76, 175, 80);
            green600Color = Color.FromArgb(67, 160, 71);
            green600Alpha192Color = Color.FromArgb(192, 67, 160, 71);
            green700Color = Color.FromArgb(56, 142, 60);
            blue500Color = Color.FromArgb(33, 150, 243);
            blue600Color = Color.FromArgb(30, 136, 229);
            blue600Alpha192Color = Color.FromArgb(192, 30, 136, 229);
            blue700Color = Color.FromArgb(25, 118, 210);

            // In every pen here the digit that ends the name matches the width argument, so
            // grey50Pen3 is 3F wide and red600Alpha192Pen4 is 4F. Widths are in world units, which
            // are pixels under the default page transform. Color is a struct, so each pen gets the
            // color value as it stands now; later changes to a color field do not reach pens
            // already made.
            grey50Pen3 = new Pen(grey50Color, 3F);
            grey50Pen4 = new Pen(grey50Color, 4F);
            grey300Pen1 = new Pen(grey300Color, 1F);
            grey300Pen2 = new Pen(grey300Color, 2F);
            grey300Alpha64Pen1 = new Pen(grey300Alpha64Color, 1F);
            grey300Alpha128Pen1 = new Pen(grey300Alpha128Color, 1F);
            grey300Alpha192Pen1 = new Pen(grey300Alpha192Color, 1F);
            grey300Alpha192Pen2 = new Pen(grey300Alpha192Color, 2F);
            grey300Alpha192Pen3 = new Pen(grey300Alpha192Color, 3F);
            grey500Pen1 = new Pen(grey500Color, 1F);
            grey700Pen1 = new Pen(grey700Color, 1F);
            grey900Pen1 = new Pen(grey900Color, 1F);
            grey900Pen2 = new Pen(grey900Color, 2F);
            red600Pen1 = new Pen(red600Color, 1F);
            red600Pen2 = new Pen(red600Color, 2F);
            red600Pen3 = new Pen(red600Color, 3F);
            red600Pen4 = new Pen(red600Color, 4F);
            orange600Pen4 = new Pen(orange600Color, 4F);
            red600Alpha192Pen1 = new Pen(red600Alpha192Color, 1F);
            red600Alpha192Pen2 = new Pen(red600Alpha192Color, 2F);
            red600Alpha192Pen3 = new Pen(red600Alpha192Color, 3F);
            red600Alpha192Pen4 = new Pen(red600Alpha192Color, 4F);
            green600Pen1 = new Pen(green600Color, 1F);
            green600Pen2 = new Pen(green600Color, 2F);
            green600Pen3 = new Pen(green600Color, 3F);
            green600Pen4 = new Pen(green600Color, 4F);
            green600Alpha192Pen1 = new Pen(green600Alpha192Color, 1F);
            green600Alpha192Pen2 = new Pen(green600Alpha192Color, 2F);
            green600Alpha192Pen3 = new Pen(green600Alpha192Color, 3F);
            green600Alpha192Pen4 = new Pen(green600Alpha192Color, 4F);
            blue600Pen1 = new Pen(blue600Color, 1F);
            blue600Pen2 = new Pen(blue600Color, 2F);
            blue600Pen3 = new Pen(blue600Color, 3F);
            blue600Pen4 = new Pen(blue600Color, 4F);
            blue600Alpha192Pen1 = new Pen(blue600Alpha192Color, 1F);
            blue600Alpha192Pen2 = new Pen(blue600Alpha192Color, 2F);
            blue600Alpha192Pen3 = new Pen(blue600Alpha192Color, 3F);
            blue600Alpha192Pen4 = new Pen(blue600Alpha192Color, 4F);
            blue700Pen1 = new Pen(blue700Color, 1F);

            // gbGrey500Pen1 has the same color and width as grey500Pen1 but is a separate object.
            // The grey750 and grey800 pens exist only in this gb group.
            gbGrey500Pen1 = new Pen(grey500Color, 1F);
            gbGrey750Pen1 = new Pen(grey750Color, 1F);
            gbGrey800Pen1 = new Pen(grey800Color, 1F);

            // Each btn pen has the same color and width as a pen above; for example,
            // btnGrey300Pen1 matches grey300Pen1. Because each is its own Pen instance, it can be
            // changed or disposed without affecting the general set.
            btnGrey300Pen1 = new Pen(grey300Color, 1F);
            btnGrey700Pen1 = new Pen(grey700Color, 1F);
            btnGreen600Pen1 = new Pen(green600Color, 1F);
            btnRed600Pen1 = new Pen(red600Color, 1F);
            btnBlue700Pen1 = new Pen(blue700Color, 1F);

            // SolidBrush fills with one color, and the alpha variants blend with what is already
            // drawn. A fill with grey300Alpha64Brush keeps about 75% of each underlying pixel's
            // color, and the alpha-192 brushes keep about 25%.
            grey300Brush = new SolidBrush(grey300Color);
            grey300Alpha64Brush = new SolidBrush(grey300Alpha64Color);
            grey300Alpha128Brush = new SolidBrush(grey300Alpha128Color);
            grey300Alpha192Brush = new SolidBrush(grey300Alpha192Color);
            grey400Brush = new SolidBrush(grey400Color);
            grey900Alpha192Brush = new SolidBrush(grey900Alpha192Color);
            red600Alpha192Brush = new SolidBrush(red600Alpha192Color);
            green600Alpha192Brush = new SolidBrush(green600Alpha192Color);
            blue600Alpha192Brush = new SolidBrush(blue600Alpha192Color);

            // Uses the same color as grey400Brush but is a separate SolidBrush, like the gb pens
            // above.
            gbGrey400Brush = new SolidBrush(grey400Color);

            // Each pb pen repeats the color and width of a pen above: pbGrey300Alpha192Pen1
            // matches grey300Alpha192Pen1, pbGrey300Pen1 matches grey300Pen1, pbOrange600Pen4
            // matches orange600Pen4 and pbGreen600Pen4 matches green600Pen4.
            pbGrey300Alpha192Pen1 = new Pen(grey300Alpha192Color, 1F);
            pbGrey300Pen1 = new Pen(grey300Color, 1F);
            pbOrange600Pen4 = new Pen(orange600Color, 4F);
            pbGreen600Pen4 = new Pen(green600Color, 4F);

            // The Font constructor with a float size measures in points by default. The sizes
            // 6.75, 13.5 and 27 are one, two and four times the smallest. The R or B before "Font"
            // in each name matches the FontStyle.Regular or Bold actually passed.
            MSS675RFont = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular);
            MSS675BFont = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Bold);
            MSS1350BFont = new Font("Microsoft Sans Serif", 13.5F, FontStyle.Bold);
            MSS2700BFont = new Font("Microsoft Sans Serif", 27F, FontStyle.Bold);

            // In each StringFormat, Alignment sets horizontal placement and LineAlignment sets
            // vertical placement inside the layout rectangle given to DrawString. For
            // left-to-right text, Near means left or top, Center means the middle, and Far means
            // right or bottom. The seven formats follow their names; rightBottom, for example,
            // uses Far for both and puts text in the lower-right corner.
            leftCenterAlignmentStringFormat = new StringFormat();
            leftCenterAlignmentStringFormat.Alignment = StringAlignment.Near;
            leftCenterAlignmentStringFormat.LineAlignment = StringAlignment.Center;

            leftTopAlignmentStringFormat = new StringFormat();
            leftTopAlignmentStringFormat.Alignment = StringAlignment.Near;
            leftTopAlignmentStringFormat.LineAlignment = StringAlignment.Near;

            leftBottomAlignmentStringFormat = new StringFormat();
            leftBottomAlignmentStringFormat.Alignment = StringAlignment.Near;
            leftBottomAlignmentStringFormat.LineAlignment = StringAlignment.Far;

            centerCenterAlignmentStringFormat = new StringFormat();
            centerCenterAlignmentStringFormat.Alignment = StringAlignment.Center;
            centerCenterAlignmentStringFormat.LineAlignment = StringAlignment.Center;

            rightCenterAlignmentStringFormat = new StringFormat();
            rightCenterAlignmentStringFormat.Alignment = StringAlignment.Far;
            rightCenterAlignmentStringFormat.LineAlignment = StringAlignment.Center;

            rightTopAlignmentStringFormat = new StringFormat();
            rightTopAlignmentStringFormat.Alignment = StringAlignment.Far;
            rightTopAlignmentStringFormat.LineAlignment = StringAlignment.Near;

            rightBottomAlignmentStringFormat = new StringFormat();
            rightBottomAlignmentStringFormat.Alignment = StringAlignment.Far;
            rightBottomAlignmentStringFormat.LineAlignment = StringAlignment.Far;

            // With DockStyle.Fill, each panel resizes with its parent's client area, so it follows
            // whatever space its container gets inside the fixed-size form.
            pnlDevices.Dock = DockStyle.Fill;
            pnlCalibration.Dock = DockStyle.Fill;
            pnlTracking.Dock = DockStyle.Fill;

            pnlZoomEncoder.Dock = DockStyle.Fill;
            pnlFocusEncoder.Dock = DockStyle.Fill;
            pnlCameraTracking.Dock = DockStyle.Fill;

            pnlVideoInput.Dock = DockStyle.Fill;
            pnlReferenceInput.Dock = DockStyle.Fill;
            pnlConfiguration.Dock = DockStyle.Fill;

            pnlTargetPoints.Dock = DockStyle.Fill;
            pnlSpacePoints.Dock = DockStyle.Fill;
            pnlLensDistortion.Dock = DockStyle.Fill;
            pnlLensAlignment.Dock = DockStyle.Fill;
            pnlLensAdjustment.Dock = DockStyle.Fill;

            pnlCameraPosition.Dock = DockStyle.Fill;
            pnlCameraReposition.Dock = DockStyle.Fill;
            pnlCameraAdjustment.Dock = DockStyle.Fill;
            pnlFocusPosition.Dock = DockStyle.Fill;
            pnlFocusAdjustment.Dock = DockStyle.Fill;
            pnlEnvironmentPosition.Dock = DockStyle.Fill;
            pnlEnvironmentAdjustment.Dock = DockStyle.Fill;
            pnlEnvironmentAlignment.Dock = DockStyle.Fill;
            pnlEnvironmentReadjustment.Dock = DockStyle.Fill;
            pnlFileInfo.Dock = DockStyle.Fill;

            pnlTrackingTool.Dock = DockStyle.Fill;
            pnlTrackingOffset.Dock = DockStyle.Fill;
            pnlCameraAlignment.Dock = DockStyle.Fill;

            pnlCalibrationCharts.Dock = DockStyle.Fill;

            pnlNetwork0.Dock = DockStyle.Fill;
            pnlNetwork1.Dock = DockStyle.Fill;
            pnlNetwork2.Dock = DockStyle.Fill;
            pnlNetwork3.Dock = DockStyle.Fill;

            pnlCameraSettings.Dock = DockStyle.Fill;
            pnlZoomSettings.Dock = DockStyle.Fill;
            pnlFocusSettings.Dock = DockStyle.Fill;

            // AutoScroll shows scrollbars when a panel's child controls reach past its visible
            // area, so pages with more controls than fit can still be reached. pnlDevices,
            // pnlCalibration and pnlTracking are docked above but not given AutoScroll. The two
            // console panels at the end get AutoScroll without being docked in this method.
            pnlZoomEncoder.AutoScroll = true;
            pnlFocusEncoder.AutoScroll = true;
            pnlCameraTracking.AutoScroll = true;

            pnlVideoInput.AutoScroll = true;
            pnlReferenceInput.AutoScroll = true;
            pnlConfiguration.AutoScroll = true;

            pnlTargetPoints.AutoScroll = true;
            pnlSpacePoints.AutoScroll = true;
            pnlLensDistortion.AutoScroll = true;
            pnlLensAlignment.AutoScroll = true;
            pnlLensAdjustment.AutoScroll = true;

            pnlCameraPosition.AutoScroll = true;
            pnlCameraReposition.AutoScroll = true;
            pnlCameraAdjustment.AutoScroll = true;
            pnlFocusPosition.AutoScroll = true;
            pnlFocusAdjustment.AutoScroll = true;
            pnlEnvironmentPosition.AutoScroll = true;
            pnlEnvironmentAdjustment.AutoScroll = true;
            pnlEnvironmentAlignment.AutoScroll = true;
            pnlEnvironmentReadjustment.AutoScroll = true;
            pnlFileInfo.AutoScroll = true;

            pnlTrackingTool.AutoScroll = true;
            pnlTrackingOffset.AutoScroll = true;
            pnlCameraAlignment.AutoScroll = true;

            pnlCalibrationCharts.AutoScroll = true;

            pnlNetwork0.AutoScroll = true;
            pnlNetwork1.AutoScroll = true;
            pnlNetwork2.AutoScroll = true;
            pnlNetwork3.AutoScroll = true;

            pnlCameraSettings.AutoScroll = true;
            pnlZoomSettings.AutoScroll = true;
            pnlFocusSettings.AutoScroll = true;

            pnlCalibrationConsole.AutoScroll = true;
            pnlTrackingConsole.AutoScroll = true;

            // Hides the video-input zoom panel at start. Each SelectedIndex set after this line
            // must be below that box's item count, or an ArgumentOutOfRangeException is thrown,
            // and it raises SelectedIndexChanged for any handler already attached. In each
            // network's axis boxes, X, Y and Z pick items 0, 1 and 2 for both position and
            // rotation. The lens distortion calibration mode starts on its second item (index 1),
            // and the remaining boxes start on their first.
            pnlVideoInputZoom.Visible = false;

            // Control: cbLensDistortionCalibrationMode.
            cbLensDistortionCalibrationMode.SelectedIndex = 1;

            // Control: cbTrackingToolLayoutMeasurement.
            cbTrackingToolLayoutMeasurement.SelectedIndex = 0;

            // Control: cbTrackingOffsetLayoutMeasurement.
            cbTrackingOffsetLayoutMeasurement.SelectedIndex = 0;

            // Control: cbCameraPositionLayoutPosition.
            cbCameraPositionLayoutPosition.SelectedIndex = 0;

            // Control: cbInitialPositionLayoutPosition.
            cbInitialPositionLayoutPosition.SelectedIndex = 0;

            // Control: cbCalibrationChartsType.
            cbCalibrationChartsType.SelectedIndex = 0;

            // Control: cbCalibrationChartsAxes.
            cbCalibrationChartsAxes.SelectedIndex = 0;

            // Control: cbNetwork0AxesTransformPositionX.
            cbNetwork0AxesTransformPositionX.SelectedIndex = 0;

            // Control: cbNetwork0AxesTransformPositionY.
            cbNetwork0AxesTransformPositionY.SelectedIndex = 1;

            // Control: cbNetwork0AxesTransformPositionZ.
            cbNetwork0AxesTransformPositionZ.SelectedIndex = 2;

            // Control: cbNetwork0AxesTransformRotationX.
            cbNetwork0AxesTransformRotationX.SelectedIndex = 0;

            // Control: cbNetwork0AxesTransformRotationY.
            cbNetwork0AxesTransformRotationY.SelectedIndex = 1;

            // Control: cbNetwork0AxesTransformRotationZ.
            cbNetwork0AxesTransformRotationZ.SelectedIndex = 2;

            // Control: cbNetwork0ImageTransformLens
            cbNetwork0ImageTransformLens.SelectedIndex = 0;

            // Control: cbNetwork0DataProtocol.
            cbNetwork0DataProtocol.SelectedIndex = 0;

            // Control: cbNetwork1AxesTransformPositionX.
            cbNetwork1AxesTransformPositionX.SelectedIndex = 0;

            // Control: cbNetwork1AxesTransformPositionY.
            cbNetwork1AxesTransformPositionY.SelectedIndex = 1;

            // Control: cbNetwork1AxesTransformPositionZ.
            cbNetwork1AxesTransformPositionZ.SelectedIndex = 2;

            // Control: cbNetwork1AxesTransformRotationX.
            cbNetwork1AxesTransformRotationX.SelectedIndex = 0;

            // Control: cbNetwork1AxesTransformRotationY.
            cbNetwork1AxesTransformRotationY.SelectedIndex = 1;

            // Control: cbNetwork1AxesTransformRotationZ.
            cbNetwork1AxesTransformRotationZ.SelectedIndex = 2;

            // Control: cbNetwork1ImageTransformLens
            cbNetwork1ImageTransformLens.SelectedIndex = 0;

            // Control: cbNetwork1DataProtocol.
            cbNetwork1DataProtocol.SelectedIndex = 0;

            // Control: cbNetwork2AxesTransformPositionX.
            cbNetwork2AxesTransformPositionX.SelectedIndex = 0;

            // Control: cbNetwork2AxesTransformPositionY.
            cbNetwork2AxesTransformPositionY.SelectedIndex = 1;

            // Control: cbNetwork2AxesTransformPositionZ.
            cbNetwork2AxesTransformPositionZ.SelectedIndex = 2;

            // Control: cbNetwork2AxesTransformRotationX.
            cbNetwork2AxesTransformRotationX.SelectedIndex = 0;

            // Control: cbNetwork2AxesTransformRotationY.
            cbNetwork2AxesTransformRotationY.SelectedIndex = 1;

            // Control: cbNetwork2AxesTransformRotationZ.
            cbNetwork2AxesTransformRotationZ.SelectedIndex = 2;

            // Control: cbNetwork2ImageTransformLens
            cbNetwork2ImageTransformLens.SelectedIndex = 0;

            // Control: cbNetwork2DataProtocol.
            cbNetwork2DataProtocol.SelectedIndex = 0;

            // Control: cbNetwork3AxesTransformPositionX.
            cbNetwork3AxesTransformPositionX.SelectedIndex = 0;

            // Control: cbNetwork3AxesTransformPositionY.
            cbNetwork3AxesTransformPositionY.SelectedIndex = 1;

            // Control: cbNetwork3AxesTransformPositionZ.
            cbNetwork3AxesTransformPositionZ.SelectedIndex = 2;

            // Control: cbNetwork3AxesTransformRotationX.
            cbNetwork3AxesTransformRotationX.SelectedIndex = 0;

            // Control: cbNetwork3AxesTransformRotationY.
            cbNetwork3AxesTransformRotationY.SelectedIndex = 1;

            // Control: cbNetwork3AxesTransformRotationZ.
            cbNetwork3AxesTransformRotationZ.SelectedIndex = 2;

            // Control: cbNetwork3ImageTransformLens
            cbNetwork3ImageTransformLens.SelectedIndex = 0;
        }

        /// <summary>
        /// Called directly, with no sender or event arguments, from ConfigurationComponent. It
        /// sizes the window to the primary screen's working area and then pins that size.
        /// </summary>
        private void MainForm_Resize()
        {
            // WorkingArea is the screen's bounds minus the taskbar and docked toolbars. For
            // example, on a 1920x1080 screen with a 40-pixel taskbar along the bottom, r is
            // 1920x1040.
            Rectangle r = Screen.PrimaryScreen.WorkingArea;

            // Puts the form's top-left corner at screen position (0,0) and takes only the working
            // area's width and height, not its X and Y.
            Bounds = new Rectangle(0, 0, r.Width, r.Height);

            // With MinimumSize and MaximumSize both equal to the bounds, the form cannot be
            // resized. In the example above it stays 1920x1040.
            MinimumSize = new Size(Bounds.Width, Bounds.Height);
            MaximumSize = new Size(Bounds.Width, Bounds.Height);
        }

        /// <summary>
        /// WinForms reads this property when it creates the window handle, so the added style
        /// applies from creation on. Changing what it returns has no effect on an existing window
        /// until its handle is recreated.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // base.CreateParams carries the form's normal class name, style and extended style
                // values. Starting from it keeps all of those.
                CreateParams instance = base.CreateParams;

                // ORs the bit into ExStyle, so extended style bits the base already set stay set;
                // a plain assignment would clear them.
                instance.ExStyle |= 0x02000000;

                return instance;
            }
        }

        #endregion
    }
}
