/*
 * Runs the activation window that appears before the main project window. It reads a device id and
 * license state from shared singletons, shows the id for copying, and takes a pasted license key.
 * When the license checks out, at startup or after Activate, it hides and disables itself and
 * opens a ProjectForm. The constructor must build the controls before it styles them, then fill
 * the status bar, then add tooltips, then translate captions. Custom paint handlers draw the group
 * boxes, the splitter and the buttons using pens and brushes that ConfigurationComponent prepares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Garnoria.Forms.PrizmApplication.Properties;
using Garnoria.Utilities;
namespace Garnoria.Forms.PrizmApplication {
    /// <summary>
    /// Borderless dark-themed form whose own status bar row carries the caption, a status icon and
    /// the minimize and close buttons.
    /// </summary>
    public class LicenseForm : Form {
        /// <summary>
        /// Win32 call that tells Windows the thread needs the system and display kept awake; the
        /// flags below are combined with bitwise OR.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint SetThreadExecutionState(uint esFlags);
        /// <summary>
        /// ES_CONTINUOUS keeps the requested state in force until the thread calls
        /// SetThreadExecutionState again, instead of only resetting the idle timers once.
        /// </summary>
        const uint ES_CONTINUOUS = 0x80000000;
        const uint ES_AWAYMODE_REQUIRED = 0x00000040;
        const uint ES_DISPLAY_REQUIRED = 0x00000002;
        const uint ES_SYSTEM_REQUIRED = 0x00000001;

        /// <summary>
        /// Passed as the period to SetTimeBeginPeriod in the constructor, so the requested timer
        /// period is 1.
        /// </summary>
        const int receiveWinMNTimeout = 1;

        /// <summary>
        /// Shared singleton instances that the constructor reads once; the license object is
        /// consulted again on every activation attempt.
        /// </summary>
        ApplicationDictionary appDictionary;
        ApplicationLicense appLicense;
        ApplicationProductType appProductType;

        /// <summary>
        /// Status bar icons: blue is set after construction, and red replaces it when an activation
        /// attempt fails.
        /// </summary>
        Bitmap red8x8Bitmap;
        Bitmap blue8x8Bitmap;

        IContainer components;
        TableLayoutPanel tlpProjectForm0;
        TableLayoutPanel tlpMainForm3;
        ExtendedPanel pnlStatusBar;
        Label lblStatusBar;
        ExtendedButton btnStatusBarClose;
        ExtendedButton btnStatusBarMinimize;
        ExtendedPanel pnlLicense;
        ExtendedGroupBox gbDevice;
        Label lblDeviceId;
        ExtendedPanel pnlDeviceId;
        TextBox txtDeviceId;
        ExtendedButton btnLicenseKeyActivate;
        ExtendedGroupBox gbLicense;
        Label lblProjectValueFileName;
        ExtendedPanel pnlLicenseKey;
        TextBox txtLicenseKey;
        ExtendedButton btnDeviceIdCopy;
        ExtendedPanel pnLicenseSplitter1;
        ExtendedButton btnLicenseKeyPaste;

        /// <summary>
        /// Palette filled by ConfigurationComponent. Paint and back-color handlers compare
        /// controls' BackColor against these with ==, so the ARGB values must match what
        /// InitializeComponent assigns.
        /// </summary>
        Color grey300Color;
        Color grey300Alpha64Color;
        Color grey300Alpha128Color;
        Color grey300Alpha192Color;
        Color grey400Color;
        Color grey500Color;
        Color grey600Color;
        Color grey600Alpha192Color;
        Color grey700Color;
        Color grey750Color;
        Color grey800Color;
        Color grey850Color;
        Color grey900Color;
        Color grey900Alpha192Color;
        Color red500Color;
        Color red600Color;
        Color red600Alpha192Color;
        Color red700Color;
        Color orange500Color;
        Color orange600Color;
        Color orange700Color;
        Color green500Color;
        Color green600Color;
        Color green600Alpha192Color;
        Color green700Color;
        Color blue500Color;
        Color blue600Color;
        Color blue600Alpha192Color;
        Color blue700Color;
        /// <summary>
        /// Pens and brushes created once in ConfigurationComponent; the gb and btn prefixed ones
        /// are the ones groupBox_Paint, panel_Paint and button_Paint draw with.
        /// </summary>
        Pen grey300Pen1;
        Pen grey300Alpha128Pen1;
        Pen grey300Alpha192Pen1;
        Pen grey300Alpha192Pen2;
        Pen grey300Alpha192Pen3;
        Pen grey500Pen1;
        Pen grey700Pen1;
        Pen grey900Pen1;
        Pen grey900Pen2;
        Pen red600Pen1;
        Pen red600Pen2;
        Pen red600Alpha192Pen1;
        Pen red600Alpha192Pen2;
        Pen red600Alpha192Pen3;
        Pen green600Pen1;
        Pen green600Pen2;
        Pen green600Alpha192Pen1;
        Pen green600Alpha192Pen2;
        Pen green600Alpha192Pen3;
        Pen blue600Pen1;
        Pen blue600Pen2;
        Pen blue600Alpha192Pen1;
        Pen blue600Alpha192Pen2;
        Pen blue600Alpha192Pen3;
        Pen blue700Pen1;
        Pen gbGrey500Pen1;
        Pen gbGrey750Pen1;
        Pen gbGrey800Pen1;
        Pen btnGrey300Pen1;
        Pen btnGrey700Pen1;
        Pen btnGreen600Pen1;
        Pen btnBlue700Pen1;
        Brush grey300Brush;
        Brush grey300Alpha64Brush;
        Brush grey300Alpha192Brush;
        Brush grey400Brush;
        Brush grey900Alpha192Brush;
        Brush red600Alpha192Brush;
        Brush green600Alpha192Brush;
        Brush blue600Alpha192Brush;
        Brush gbGrey400Brush;
        Font MSS675BFont;
        Font MSS2700BFont;
        /// <summary>
        /// Formats that center text vertically and differ only in horizontal alignment (near,
        /// center, far).
        /// </summary>
        StringFormat leftAlignmentStringFormat;
        StringFormat centerAlignmentStringFormat;
        StringFormat rightAlignmentStringFormat;

        /// <summary>
        /// The whole setup is in one try block, so any exception stops the remaining steps and is
        /// shown in a message box titled with the executable path.
        /// </summary>
        public LicenseForm() {
            try {
                // Requests that the system and display stay on while the process runs;
                // ES_CONTINUOUS makes the request persist rather than being a one-time idle reset.
                SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED | ES_AWAYMODE_REQUIRED);
                WinApiUtilities.SetMaximumTimerResolution();
                WinApiUtilities.SetTimeBeginPeriod(receiveWinMNTimeout);
                // Threads that have no culture set explicitly will format and parse numbers and
                // dates with the invariant culture.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // Raises the whole process to high priority while keeping this thread at normal
                // priority within that class.
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;
                Thread.CurrentThread.Priority = ThreadPriority.Normal;

                appDictionary = ApplicationDictionary.Instance;
                appLicense = ApplicationLicense.Instance;

                // A license that is already valid skips activation: this form is hidden and
                // disabled and ProjectForm is shown, but construction continues, so the hidden
                // form is still fully built below.
                if (appLicense.IsValid()) {
                    Hide();
                    Enabled = false;
                    ProjectForm projectForm = new ProjectForm();
                    projectForm.Show();
                }
                appProductType = ApplicationLicense.Instance.ProductType;
                // The title is a fixed product name plus the application version, followed by the
                // dictionary's text for the demo suffix only when the product type is D; otherwise
                // nothing is appended.
                Text = String.Format("Garnoria Prizm {0}{1}", Application.ProductVersion, appProductType == ApplicationProductType.D ? appDictionary[" (demo mode)"] : String.Empty);

                red8x8Bitmap = Properties.Resources.red8x8;
                blue8x8Bitmap = Properties.Resources.blue8x8;

                // InitializeComponent must come first, because ConfigurationComponent and every
                // later step touch controls it creates.
                InitializeComponent();

                ConfigurationComponent();

                // Replaces the grey starting icon from InitializeComponent with blue to show the
                // neutral ready state.
                lblStatusBar.Image = blue8x8Bitmap;

                // Shows the device id in the read-only box and puts the caret in the key box so
                // the user can paste or type at once.
                txtDeviceId.Text = appLicense.DeviceId;
                txtLicenseKey.Select();
                txtLicenseKey.Focus();

                // StatusBarLoad runs before DictionaryLoad, so the status label's text (the title
                // with leading spaces) is also passed through the dictionary lookup.
                LicenseForm_StatusBarLoad();
                LicenseForm_ToolTipLoad();
                LicenseForm_DictionaryLoad();
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, Application.ExecutablePath, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Selecting the form on load makes it the active control container when it is first shown.
        /// </summary>
        void LicenseForm_Load(object sender, EventArgs e) {
            Select();
        }

        /// <summary>
        /// The form has no system border, so this button stands in for the caption bar's minimize
        /// button.
        /// </summary>
        void btnStatusBarMinimize_Click(object sender, EventArgs e) {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Hides and disables the form before Application.Exit stops the application's message
        /// loops and closes its windows.
        /// </summary>
        void btnStatusBarClose_Click(object sender, EventArgs e) {
            Hide();
            Enabled = false;
            Application.Exit();
        }

        void LicenseForm_KeyDown(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// Makes a separate ToolTip for every control, at any depth, whose Tag is not null, using
        /// the Tag as the tip text. An empty Tag string still gets a tooltip, and any exception
        /// ends the pass silently.
        /// </summary>
        void LicenseForm_ToolTipLoad() {
            try {
                List<Control> controlList = new List<Control>();
                LicenseForm_GetAllControls(controlList, this);
                foreach (Control control in controlList) {
                    if (control.Tag != null) {
                        ToolTip toolTip = new ToolTip();
                        toolTip.SetToolTip(control, (string)control.Tag);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The five leading spaces leave room for the 8x8 status image, which the label draws
        /// aligned MiddleLeft.
        /// </summary>
        void LicenseForm_StatusBarLoad() {
            try {
                lblStatusBar.Text = String.Format("     {0}", Text);
            }
            catch { }
        }

        /// <summary>
        /// Translates captions in place: each button, group box and label's current Text is used as
        /// the key and replaced with the dictionary's value. It is skipped entirely when the
        /// dictionary is empty.
        /// </summary>
        void LicenseForm_DictionaryLoad() {
            try {
                if (appDictionary.Count > 0) {
                    List<Control> controlList = new List<Control>();
                    LicenseForm_GetAllControls(controlList, this);
                    foreach (Control control in controlList) {
                        if (control is ExtendedButton || control is ExtendedGroupBox || control is Label) {
                            if (control.Text != null) {
                                control.Text = appDictionary[control.Text];
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Depth-first, parent-before-children walk that appends every descendant of container to
        /// controlList; the container itself is not added.
        /// </summary>
        void LicenseForm_GetAllControls(List<Control> controlList, Control container) {
            foreach (Control control in container.Controls) {
                controlList.Add(control);
                LicenseForm_GetAllControls(controlList, control);
            }
        }

        /// <summary>
        /// Draws a group box as a caption with a single horizontal rule; the client area is cleared
        /// to BackColor first, so no other border shows.
        /// </summary>
        void groupBox_Paint(object sender, PaintEventArgs e) {
            GroupBox groupBox = sender as GroupBox;
            SizeF size = e.Graphics.MeasureString(groupBox.Text, groupBox.Font);
            // The rectangle's top sits half the caption height down, so the rule crosses the
            // middle of the text; for a 13-pixel-high caption, Y is offset by 6 and the height
            // shrinks by 8.
            Rectangle rectangle = new Rectangle(groupBox.ClientRectangle.X, groupBox.ClientRectangle.Y + (int)(size.Height / 2.0F), groupBox.ClientRectangle.Width - 1, groupBox.ClientRectangle.Height - (int)(size.Height / 2.0F) - 2);
            e.Graphics.Clear(groupBox.BackColor);
            if (groupBox.BackgroundImage != null) {
                // An icon from BackgroundImage is drawn at (10,2) and the caption is shifted right
                // by its width plus 16; the rule starts 20 pixels past the caption end, e.g. an
                // 8-pixel icon and 50-pixel caption start it at x = 78.
                e.Graphics.DrawImage(groupBox.BackgroundImage, new RectangleF(10.0F, 2.0F, (float)groupBox.BackgroundImage.Width, (float)groupBox.BackgroundImage.Height), new RectangleF(0.0F, 0.0F, (float)groupBox.BackgroundImage.Height, (float)groupBox.BackgroundImage.Width), GraphicsUnit.Pixel);
                e.Graphics.DrawString(groupBox.Text, groupBox.Font, gbGrey400Brush, 16 + groupBox.BackgroundImage.Width, 0);
                e.Graphics.DrawLine(gbGrey500Pen1, new Point(groupBox.BackgroundImage.Width + rectangle.X + (int)(size.Width) + 20, rectangle.Y), new Point(rectangle.X + rectangle.Width - 8, rectangle.Y));
            }
            else {
                // Without an icon, the caption sits at x = 8 and the rule begins 12 pixels after
                // the measured caption width, ending 8 pixels short of the right edge.
                e.Graphics.DrawString(groupBox.Text, groupBox.Font, gbGrey400Brush, 8, 0);
                e.Graphics.DrawLine(gbGrey500Pen1, new Point(rectangle.X + (int)(size.Width) + 12, rectangle.Y), new Point(rectangle.X + rectangle.Width - 8, rectangle.Y));
            }
        }

        /// <summary>
        /// Paints the 6-pixel-high splitter as a band of one-pixel rows: two dark, two lighter, two
        /// dark, giving a recessed groove.
        /// </summary>
        void panel_Paint(object sender, PaintEventArgs e) {
            System.Windows.Forms.Panel panel = sender as System.Windows.Forms.Panel;
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 0), new Point(panel.Width - 1, 0));
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 1), new Point(panel.Width - 1, 1));
            e.Graphics.DrawLine(gbGrey750Pen1, new Point(0, 2), new Point(panel.Width - 1, 2));
            e.Graphics.DrawLine(gbGrey750Pen1, new Point(0, 3), new Point(panel.Width - 1, 3));
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 4), new Point(panel.Width - 1, 4));
            e.Graphics.DrawLine(gbGrey800Pen1, new Point(0, 5), new Point(panel.Width - 1, 5));
        }

        /// <summary>
        /// Buttons whose Name ends in "Tab" get a two-pixel accent bar: along the top when text is
        /// centered, otherwise down the left side. It is green when Tag is set, blue when BackColor
        /// is the grey700 value, and grey otherwise.
        /// </summary>
        void button_Paint(object sender, PaintEventArgs e) {
            System.Windows.Forms.Button button = sender as System.Windows.Forms.Button;
            if (button.Name.EndsWith("Tab")) {
                if (button.TextAlign == ContentAlignment.MiddleCenter) {
                    if (button.Tag != null) {
                        e.Graphics.DrawLine(btnGreen600Pen1, new Point(0, 0), new Point(button.Width - 1, 0));
                        e.Graphics.DrawLine(btnGreen600Pen1, new Point(0, 1), new Point(button.Width - 1, 1));
                    }
                    else {
                        if (button.BackColor == grey700Color) {
                            e.Graphics.DrawLine(btnBlue700Pen1, new Point(0, 0), new Point(button.Width - 1, 0));
                            e.Graphics.DrawLine(btnBlue700Pen1, new Point(0, 1), new Point(button.Width - 1, 1));
                        }
                        else {
                            e.Graphics.DrawLine(btnGrey700Pen1, new Point(0, 0), new Point(button.Width - 1, 0));
                            e.Graphics.DrawLine(btnGrey700Pen1, new Point(0, 1), new Point(button.Width - 1, 1));
                        }
                    }
                }
                else {
                    if (button.Tag != null) {
                        e.Graphics.DrawLine(btnGreen600Pen1, new Point(0, 0), new Point(0, button.Height - 1));
                        e.Graphics.DrawLine(btnGreen600Pen1, new Point(1, 0), new Point(1, button.Height - 1));
                    }
                    else {
                        if (button.BackColor == grey700Color) {
                            e.Graphics.DrawLine(btnBlue700Pen1, new Point(0, 0), new Point(0, button.Height - 1));
                            e.Graphics.DrawLine(btnBlue700Pen1, new Point(1, 0), new Point(1, button.Height - 1));
                        }
                        else {
                            e.Graphics.DrawLine(btnGrey700Pen1, new Point(0, 0), new Point(0, button.Height - 1));
                            e.Graphics.DrawLine(btnGrey700Pen1, new Point(1, 0), new Point(1, button.Height - 1));
                        }
                    }
                }
            }
            else {
                // Plain buttons with the (97,97,97) back color have their flat border turned off
                // and two nested one-pixel rectangles drawn instead, forming a two-pixel light
                // frame inside the button bounds.
                if (button.BackColor == Color.FromArgb(97, 97, 97)) {
                    button.FlatAppearance.BorderSize = 0;
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(0, 0), new Point(button.Width - 1, 0));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(button.Width - 1, 0), new Point(button.Width - 1, button.Height - 1));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(button.Width - 1, button.Height - 1), new Point(0, button.Height - 1));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(0, button.Height - 1), new Point(0, 0));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(1, 1), new Point(button.Width - 2, 1));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(button.Width - 2, 1), new Point(button.Width - 2, button.Height - 2));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(button.Width - 2, button.Height - 2), new Point(1, button.Height - 2));
                    e.Graphics.DrawLine(btnGrey300Pen1, new Point(1, button.Height - 2), new Point(1, 1));
                }
            }
        }

        /// <summary>
        /// Picks hover and pressed colors that match the new back color: grey stays flat, and blue
        /// and red get lighter shades. Any other color leaves the existing FlatAppearance values
        /// unchanged.
        /// </summary>
        void button_BackColorChanged(object sender, EventArgs e) {
            System.Windows.Forms.Button button = sender as System.Windows.Forms.Button;
            if (button.BackColor == grey600Color) {
                button.FlatAppearance.MouseDownBackColor = grey600Color;
                button.FlatAppearance.MouseOverBackColor = grey600Color;
            }
            else if (button.BackColor == blue700Color) {
                button.FlatAppearance.MouseDownBackColor = blue500Color;
                button.FlatAppearance.MouseOverBackColor = blue600Color;
            }
            else if (button.BackColor == red700Color) {
                button.FlatAppearance.MouseDownBackColor = red500Color;
                button.FlatAppearance.MouseOverBackColor = red600Color;
            }
        }

        /// <summary>
        /// The id box is read-only, but selecting all and calling Copy still places its full text
        /// on the clipboard.
        /// </summary>
        void btnDeviceIdCopy_Click(object sender, EventArgs e) {
            txtDeviceId.SelectAll();
            txtDeviceId.Copy();
        }

        /// <summary>
        /// Replaces the key box contents with the clipboard text instead of inserting at the caret,
        /// then moves focus to Activate so the next Enter or Space activates the button.
        /// </summary>
        void btnLicenseKeyPaste_Click(object sender, EventArgs e) {
            txtLicenseKey.SelectAll();
            txtLicenseKey.Clear();
            txtLicenseKey.Paste();
            txtLicenseKey.DeselectAll();

            btnLicenseKeyActivate.Select();
            btnLicenseKeyActivate.Focus();
        }

        /// <summary>
        /// The key is normalized before being handed to the license object: line breaks are
        /// removed, it is trimmed and lowercased, so " AB12\r\nCD34 " becomes "ab12cd34". SetValue
        /// comes first so that IsValid is asked only after the candidate key has been passed in.
        /// </summary>
        void btnLicenseKeyActivate_Click(object sender, EventArgs e) {
            appLicense.SetValue(txtLicenseKey.Text.Replace("\r", String.Empty).Replace("\n", String.Empty).Trim().ToLower(), "LicenseKey");
            // On success, the license is saved and control passes to ProjectForm just as at
            // startup. On failure, the icon turns red, the box is emptied and refocused for
            // another try.
            if (appLicense.IsValid()) {
                appLicense.Save();
                Hide();
                Enabled = false;
                ProjectForm projectForm = new ProjectForm();
                projectForm.Show();
            }
            else {
                lblStatusBar.Image = red8x8Bitmap;
                txtLicenseKey.Text = String.Empty;
                txtLicenseKey.Select();
                txtLicenseKey.Focus();
            }
        }

        /// <summary>
        /// Enter in the multiline key box triggers activation; marking the key handled and
        /// suppressed stops the box from inserting a newline.
        /// </summary>
        void txtLicenseKey_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (sender is TextBox && e.KeyCode == Keys.Return) {
                    btnLicenseKeyActivate_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception exception) {
                MessageBox.Show(exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Disposes the designer component container when one exists, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree with layout suspended so positions are applied in one pass. The
        /// outer table has a fixed 36-pixel status bar row above a fill row holding the scrollable
        /// license panel. That panel contains the device group, the splitter and the license group,
        /// and the paint and click handlers are wired here.
        /// </summary>
        void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenseForm));
            tlpProjectForm0 = new TableLayoutPanel();
            pnlLicense = new ExtendedPanel();
            pnLicenseSplitter1 = new ExtendedPanel();
            gbLicense = new ExtendedGroupBox();
            btnLicenseKeyPaste = new ExtendedButton();
            lblProjectValueFileName = new Label();
            btnLicenseKeyActivate = new ExtendedButton();
            pnlLicenseKey = new ExtendedPanel();
            txtLicenseKey = new TextBox();
            gbDevice = new ExtendedGroupBox();
            btnDeviceIdCopy = new ExtendedButton();
            lblDeviceId = new Label();
            pnlDeviceId = new ExtendedPanel();
            txtDeviceId = new TextBox();
            tlpMainForm3 = new TableLayoutPanel();
            pnlStatusBar = new ExtendedPanel();
            btnStatusBarMinimize = new ExtendedButton();
            btnStatusBarClose = new ExtendedButton();
            lblStatusBar = new Label();
            tlpProjectForm0.SuspendLayout();
            this.pnlLicense.SuspendLayout();
            this.gbLicense.SuspendLayout();
            this.pnlLicenseKey.SuspendLayout();
            this.gbDevice.SuspendLayout();
            this.pnlDeviceId.SuspendLayout();
            tlpMainForm3.SuspendLayout();
            this.pnlStatusBar.SuspendLayout();
            SuspendLayout();
            // 
            // tlpProjectForm0
            // 
            tlpProjectForm0.Anchor = ((System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            tlpProjectForm0.ColumnCount = 1;
            tlpProjectForm0.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpProjectForm0.Controls.Add(pnlLicense, 0, 0);
            tlpProjectForm0.Location = new Point(0, 36);
            tlpProjectForm0.Margin = new Padding(0);
            tlpProjectForm0.Name = "tlpProjectForm0";
            tlpProjectForm0.RowCount = 1;
            tlpProjectForm0.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tlpProjectForm0.Size = new Size(322, 447);
            tlpProjectForm0.TabIndex = 0;
            // 
            // pnlLicense
            // 
            this.pnlLicense.AutoScroll = true;
            this.pnlLicense.BackColor = Color.FromArgb(97, 97, 97);
            this.pnlLicense.Controls.Add(pnLicenseSplitter1);
            this.pnlLicense.Controls.Add(gbLicense);
            this.pnlLicense.Controls.Add(gbDevice);
            this.pnlLicense.Dock = DockStyle.Fill;
            this.pnlLicense.Location = new Point(0, 0);
            this.pnlLicense.Margin = new Padding(0);
            this.pnlLicense.Name = "pnlLicense";
            this.pnlLicense.Size = new Size(322, 447);
            this.pnlLicense.TabIndex = 11;
            // 
            // pnLicenseSplitter1
            // 
            this.pnLicenseSplitter1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.pnLicenseSplitter1.BackColor = Color.FromArgb(66, 66, 66);
            this.pnLicenseSplitter1.Location = new Point(0, 143);
            this.pnLicenseSplitter1.Margin = new Padding(0);
            this.pnLicenseSplitter1.Name = "pnLicenseSplitter1";
            this.pnLicenseSplitter1.Size = new Size(322, 6);
            this.pnLicenseSplitter1.TabIndex = 15;
            this.pnLicenseSplitter1.Paint += panel_Paint;
            // 
            // gbLicense
            // 
            this.gbLicense.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.gbLicense.BackgroundImage = Properties.Resources.groupitem8x8;
            this.gbLicense.BackgroundImageLayout = ImageLayout.None;
            this.gbLicense.Controls.Add(this.btnLicenseKeyPaste);
            this.gbLicense.Controls.Add(this.lblProjectValueFileName);
            this.gbLicense.Controls.Add(this.btnLicenseKeyActivate);
            this.gbLicense.Controls.Add(this.pnlLicenseKey);
            this.gbLicense.ForeColor = Color.White;
            this.gbLicense.IsVisible = true;
            this.gbLicense.Location = new Point(4, 157);
            this.gbLicense.Margin = new Padding(4);
            this.gbLicense.Name = "gbLicense";
            this.gbLicense.Padding = new Padding(4);
            this.gbLicense.Size = new Size(314, 248);
            this.gbLicense.TabIndex = 13;
            this.gbLicense.TabStop = false;
            this.gbLicense.Text = "License";
            this.gbLicense.VisibleSize = new Size(0, 0);
            this.gbLicense.Paint += groupBox_Paint;
            // 
            // btnLicenseKeyPaste
            // 
            this.btnLicenseKeyPaste.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.btnLicenseKeyPaste.BackColor = Color.FromArgb(97, 97, 97);
            this.btnLicenseKeyPaste.Cursor = Cursors.Hand;
            this.btnLicenseKeyPaste.FlatAppearance.BorderColor = Color.FromArgb(224, 224, 224);
            this.btnLicenseKeyPaste.FlatAppearance.BorderSize = 2;
            this.btnLicenseKeyPaste.FlatAppearance.MouseDownBackColor = Color.FromArgb(158, 158, 158);
            this.btnLicenseKeyPaste.FlatAppearance.MouseOverBackColor = Color.FromArgb(117, 117, 117);
            this.btnLicenseKeyPaste.FlatStyle = FlatStyle.Flat;
            this.btnLicenseKeyPaste.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            this.btnLicenseKeyPaste.Location = new Point(8, 204);
            this.btnLicenseKeyPaste.Margin = new Padding(4);
            this.btnLicenseKeyPaste.Name = "btnLicenseKeyPaste";
            this.btnLicenseKeyPaste.Size = new Size(146, 36);
            this.btnLicenseKeyPaste.TabIndex = 13;
            this.btnLicenseKeyPaste.Tag = "";
            this.btnLicenseKeyPaste.Text = "Paste";
            this.btnLicenseKeyPaste.UseVisualStyleBackColor = false;
            this.btnLicenseKeyPaste.Click += btnLicenseKeyPaste_Click;
            this.btnLicenseKeyPaste.Paint += button_Paint;
            // 
            // lblProjectValueFileName
            // 
            this.lblProjectValueFileName.AutoSize = true;
            this.lblProjectValueFileName.Location = new Point(8, 21);
            this.lblProjectValueFileName.Margin = new Padding(4);
            this.lblProjectValueFileName.Name = "lblProjectValueFileName";
            this.lblProjectValueFileName.Size = new Size(64, 13);
            this.lblProjectValueFileName.TabIndex = 10;
            this.lblProjectValueFileName.Text = "License key";
            // 
            // btnLicenseKeyActivate
            // 
            this.btnLicenseKeyActivate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnLicenseKeyActivate.BackColor = Color.FromArgb(25, 118, 210);
            this.btnLicenseKeyActivate.Cursor = Cursors.Hand;
            this.btnLicenseKeyActivate.FlatAppearance.BorderColor = Color.FromArgb(25, 118, 210);
            this.btnLicenseKeyActivate.FlatAppearance.BorderSize = 0;
            this.btnLicenseKeyActivate.FlatAppearance.MouseDownBackColor = Color.FromArgb(33, 150, 243);
            this.btnLicenseKeyActivate.FlatAppearance.MouseOverBackColor = Color.FromArgb(30, 136, 229);
            this.btnLicenseKeyActivate.FlatStyle = FlatStyle.Flat;
            this.btnLicenseKeyActivate.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnLicenseKeyActivate.Image = Properties.Resources.refresh26x26;
            this.btnLicenseKeyActivate.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnLicenseKeyActivate.Location = new Point(160, 204);
            this.btnLicenseKeyActivate.Margin = new Padding(4);
            this.btnLicenseKeyActivate.Name = "btnLicenseKeyActivate";
            this.btnLicenseKeyActivate.Size = new Size(146, 36);
            this.btnLicenseKeyActivate.TabIndex = 14;
            this.btnLicenseKeyActivate.Tag = "";
            this.btnLicenseKeyActivate.Text = "     Activate";
            this.btnLicenseKeyActivate.UseVisualStyleBackColor = false;
            this.btnLicenseKeyActivate.Click += btnLicenseKeyActivate_Click;
            // 
            // pnlLicenseKey
            // 
            this.pnlLicenseKey.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.pnlLicenseKey.BackColor = Color.FromArgb(66, 66, 66);
            this.pnlLicenseKey.Controls.Add(this.txtLicenseKey);
            this.pnlLicenseKey.Location = new Point(8, 42);
            this.pnlLicenseKey.Margin = new Padding(4);
            this.pnlLicenseKey.Name = "pnlLicenseKey";
            this.pnlLicenseKey.Padding = new Padding(11, 11, 0, 11);
            this.pnlLicenseKey.Size = new Size(298, 153);
            this.pnlLicenseKey.TabIndex = 11;
            // 
            // txtLicenseKey
            // 
            this.txtLicenseKey.BackColor = Color.FromArgb(66, 66, 66);
            this.txtLicenseKey.BorderStyle = BorderStyle.None;
            this.txtLicenseKey.Dock = DockStyle.Fill;
            this.txtLicenseKey.ForeColor = Color.White;
            this.txtLicenseKey.Location = new Point(11, 11);
            this.txtLicenseKey.Margin = new Padding(0);
            this.txtLicenseKey.Multiline = true;
            this.txtLicenseKey.Name = "txtLicenseKey";
            this.txtLicenseKey.ScrollBars = ScrollBars.Vertical;
            this.txtLicenseKey.Size = new Size(287, 131);
            this.txtLicenseKey.TabIndex = 0;
            this.txtLicenseKey.KeyDown += txtLicenseKey_KeyDown;
            // 
            // gbDevice
            // 
            this.gbDevice.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.gbDevice.BackgroundImage = Properties.Resources.groupitem8x8;
            this.gbDevice.BackgroundImageLayout = ImageLayout.None;
            this.gbDevice.Controls.Add(this.btnDeviceIdCopy);
            this.gbDevice.Controls.Add(this.lblDeviceId);
            this.gbDevice.Controls.Add(this.pnlDeviceId);
            this.gbDevice.ForeColor = Color.White;
            this.gbDevice.IsVisible = true;
            this.gbDevice.Location = new Point(4, 4);
            this.gbDevice.Margin = new Padding(4);
            this.gbDevice.Name = "gbDevice";
            this.gbDevice.Padding = new Padding(4);
            this.gbDevice.Size = new Size(314, 131);
            this.gbDevice.TabIndex = 11;
            this.gbDevice.TabStop = false;
            this.gbDevice.Text = "Request";
            this.gbDevice.VisibleSize = new Size(0, 0);
            this.gbDevice.Paint += groupBox_Paint;
            // 
            // btnDeviceIdCopy
            // 
            this.btnDeviceIdCopy.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnDeviceIdCopy.BackColor = Color.FromArgb(97, 97, 97);
            this.btnDeviceIdCopy.Cursor = Cursors.Hand;
            this.btnDeviceIdCopy.FlatAppearance.BorderColor = Color.FromArgb(224, 224, 224);
            this.btnDeviceIdCopy.FlatAppearance.BorderSize = 2;
            this.btnDeviceIdCopy.FlatAppearance.MouseDownBackColor = Color.FromArgb(158, 158, 158);
            this.btnDeviceIdCopy.FlatAppearance.MouseOverBackColor = Color.FromArgb(117, 117, 117);
            this.btnDeviceIdCopy.FlatStyle = FlatStyle.Flat;
            this.btnDeviceIdCopy.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            this.btnDeviceIdCopy.Location = new Point(160, 86);
            this.btnDeviceIdCopy.Margin = new Padding(4);
            this.btnDeviceIdCopy.Name = "btnDeviceIdCopy";
            this.btnDeviceIdCopy.Size = new Size(146, 36);
            this.btnDeviceIdCopy.TabIndex = 13;
            this.btnDeviceIdCopy.Tag = "";
            this.btnDeviceIdCopy.Text = "Copy";
            this.btnDeviceIdCopy.UseVisualStyleBackColor = false;
            this.btnDeviceIdCopy.Click += btnDeviceIdCopy_Click;
            this.btnDeviceIdCopy.Paint += button_Paint;
            // 
            // lblDeviceId
            // 
            this.lblDeviceId.AutoSize = true;
            this.lblDeviceId.Location = new Point(8, 21);
            this.lblDeviceId.Margin = new Padding(4);
            this.lblDeviceId.Name = "lblDeviceId";
            this.lblDeviceId.Size = new Size(67, 13);
            this.lblDeviceId.TabIndex = 10;
            this.lblDeviceId.Text = "Request key";
            // 
            // pnlDeviceId
            // 
            this.pnlDeviceId.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.pnlDeviceId.BackColor = Color.FromArgb(66, 66, 66);
            this.pnlDeviceId.Controls.Add(this.txtDeviceId);
            this.pnlDeviceId.Location = new Point(8, 42);
            this.pnlDeviceId.Margin = new Padding(4);
            this.pnlDeviceId.Name = "pnlDeviceId";
            this.pnlDeviceId.Padding = new Padding(11, 11, 11, 11);
            this.pnlDeviceId.Size = new Size(298, 36);
            this.pnlDeviceId.TabIndex = 11;
            // 
            // txtDeviceId
            // 
            this.txtDeviceId.BackColor = Color.FromArgb(66, 66, 66);
            this.txtDeviceId.BorderStyle = BorderStyle.None;
            this.txtDeviceId.Dock = DockStyle.Fill;
            this.txtDeviceId.ForeColor = Color.FromArgb(189, 189, 189);
            this.txtDeviceId.Location = new Point(11, 11);
            this.txtDeviceId.Margin = new Padding(0);
            this.txtDeviceId.Name = "txtDeviceId";
            this.txtDeviceId.ReadOnly = true;
            this.txtDeviceId.Size = new Size(276, 13);
            this.txtDeviceId.TabIndex = 0;
            // 
            // tlpMainForm3
            // 
            tlpMainForm3.Anchor = ((System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            tlpMainForm3.ColumnCount = 1;
            tlpMainForm3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpMainForm3.Controls.Add(pnlStatusBar, 0, 0);
            tlpMainForm3.Controls.Add(tlpProjectForm0, 0, 1);
            tlpMainForm3.Location = new Point(0, 0);
            tlpMainForm3.Margin = new Padding(4);
            tlpMainForm3.Name = "tlpMainForm3";
            tlpMainForm3.RowCount = 2;
            tlpMainForm3.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
            tlpMainForm3.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tlpMainForm3.Size = new Size(322, 483);
            tlpMainForm3.TabIndex = 0;
            // 
            // pnlStatusBar
            // 
            this.pnlStatusBar.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.pnlStatusBar.BackColor = Color.FromArgb(97, 97, 97);
            this.pnlStatusBar.Controls.Add(this.btnStatusBarMinimize);
            this.pnlStatusBar.Controls.Add(this.btnStatusBarClose);
            this.pnlStatusBar.Controls.Add(this.lblStatusBar);
            this.pnlStatusBar.Location = new Point(0, 0);
            this.pnlStatusBar.Margin = new Padding(0);
            this.pnlStatusBar.Name = "pnlStatusBar";
            this.pnlStatusBar.Padding = new Padding(11);
            this.pnlStatusBar.Size = new Size(322, 36);
            this.pnlStatusBar.TabIndex = 0;
            // 
            // btnStatusBarMinimize
            // 
            this.btnStatusBarMinimize.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnStatusBarMinimize.BackColor = Color.FromArgb(97, 97, 97);
            this.btnStatusBarMinimize.Cursor = Cursors.Hand;
            this.btnStatusBarMinimize.FlatAppearance.BorderSize = 0;
            this.btnStatusBarMinimize.FlatAppearance.MouseDownBackColor = Color.FromArgb(97, 97, 97);
            this.btnStatusBarMinimize.FlatAppearance.MouseOverBackColor = Color.FromArgb(97, 97, 97);
            this.btnStatusBarMinimize.FlatStyle = FlatStyle.Flat;
            this.btnStatusBarMinimize.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnStatusBarMinimize.ForeColor = Color.White;
            this.btnStatusBarMinimize.Image = Properties.Resources.minimize10x8;
            this.btnStatusBarMinimize.Location = new Point(250, 0);
            this.btnStatusBarMinimize.Margin = new Padding(0);
            this.btnStatusBarMinimize.Name = "btnStatusBarMinimize";
            this.btnStatusBarMinimize.Size = new Size(36, 36);
            this.btnStatusBarMinimize.TabIndex = 0;
            this.btnStatusBarMinimize.TabStop = false;
            this.btnStatusBarMinimize.Tag = "Minimize";
            this.btnStatusBarMinimize.UseVisualStyleBackColor = false;
            this.btnStatusBarMinimize.Click += btnStatusBarMinimize_Click;
            // 
            // btnStatusBarClose
            // 
            this.btnStatusBarClose.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnStatusBarClose.BackColor = Color.FromArgb(97, 97, 97);
            this.btnStatusBarClose.Cursor = Cursors.Hand;
            this.btnStatusBarClose.FlatAppearance.BorderSize = 0;
            this.btnStatusBarClose.FlatAppearance.MouseDownBackColor = Color.FromArgb(97, 97, 97);
            this.btnStatusBarClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(97, 97, 97);
            this.btnStatusBarClose.FlatStyle = FlatStyle.Flat;
            this.btnStatusBarClose.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnStatusBarClose.ForeColor = Color.White;
            this.btnStatusBarClose.Image = Properties.Resources.close10x8;
            this.btnStatusBarClose.Location = new Point(286, 0);
            this.btnStatusBarClose.Margin = new Padding(0);
            this.btnStatusBarClose.Name = "btnStatusBarClose";
            this.btnStatusBarClose.Size = new Size(36, 36);
            this.btnStatusBarClose.TabIndex = 0;
            this.btnStatusBarClose.TabStop = false;
            this.btnStatusBarClose.Tag = "Close";
            this.btnStatusBarClose.UseVisualStyleBackColor = false;
            this.btnStatusBarClose.Click += btnStatusBarClose_Click;
            // 
            // lblStatusBar
            // 
            this.lblStatusBar.AutoSize = true;
            this.lblStatusBar.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusBar.ForeColor = Color.FromArgb(189, 189, 189);
            this.lblStatusBar.Image = Properties.Resources.grey8x8;
            this.lblStatusBar.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblStatusBar.Location = new Point(12, 12);
            this.lblStatusBar.Margin = new Padding(4);
            this.lblStatusBar.Name = "lblStatusBar";
            this.lblStatusBar.Size = new Size(0, 13);
            this.lblStatusBar.TabIndex = 0;
            // 
            // LicenseForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(33, 33, 33);
            ClientSize = new Size(322, 446);
            Controls.Add(tlpMainForm3);
            DoubleBuffered = true;
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            KeyPreview = true;
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LicenseForm";
            StartPosition = FormStartPosition.CenterScreen;
            Load += LicenseForm_Load;
            KeyDown += LicenseForm_KeyDown;
            tlpProjectForm0.ResumeLayout(false);
            this.pnlLicense.ResumeLayout(false);
            this.gbLicense.ResumeLayout(false);
            this.gbLicense.PerformLayout();
            this.pnlLicenseKey.ResumeLayout(false);
            this.pnlLicenseKey.PerformLayout();
            this.gbDevice.ResumeLayout(false);
            this.gbDevice.PerformLayout();
            this.pnlDeviceId.ResumeLayout(false);
            this.pnlDeviceId.PerformLayout();
            tlpMainForm3.ResumeLayout(false);
            this.pnlStatusBar.ResumeLayout(false);
            this.pnlStatusBar.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Creates the shared drawing palette that the paint handlers use, then re-applies the
        /// panel layout settings. It must run after InitializeComponent because it touches
        /// pnlLicense.
        /// </summary>
        void ConfigurationComponent() {
            // Four-argument FromArgb puts alpha first, so the Alpha64, Alpha128 and Alpha192
            // variants are the same RGB at about quarter, half and three-quarter opacity.
            grey300Color = Color.FromArgb(224, 224, 224);
            grey300Alpha64Color = Color.FromArgb(64, 224, 224, 224);
            grey300Alpha128Color = Color.FromArgb(128, 224, 224, 224);
            grey300Alpha192Color = Color.FromArgb(192, 224, 224, 224);
            grey400Color = Color.FromArgb(189, 189, 189);
            grey500Color = Color.FromArgb(158, 158, 158);
            grey600Color = Color.FromArgb(117, 117, 117);
            grey600Alpha192Color = Color.FromArgb(192, 117, 117, 117);
            // This value equals the (97,97,97) back color given to the status bar and the Copy and
            // Paste buttons, which is what lets button_Paint's comparisons match them.
            grey700Color = Color.FromArgb(97, 97, 97);
            grey750Color = Color.FromArgb(82, 82, 82);
            grey800Color = Color.FromArgb(66, 66, 66);
            grey850Color = Color.FromArgb(50, 50, 50);
            grey900Color = Color.FromArgb(33, 33, 33);
            grey900Alpha192Color = Color.FromArgb(192, 33, 33, 33);
            red500Color = Color.FromArgb(244, 67, 54);
            red600Color = Color.FromArgb(229, 57, 53);
            red700Color = Color.FromArgb(211, 47, 47);
            red600Alpha192Color = Color.FromArgb(192, 229, 57, 53);
            orange500Color = Color.FromArgb(255, 87, 34);
            orange600Color = Color.FromArgb(244, 81, 30);
            orange700Color = Color.FromArgb(230, 74, 25);
            green500Color = Color.FromArgb(76, 175, 80);
            green600Color = Color.FromArgb(67, 160, 71);
            green600Alpha192Color = Color.FromArgb(192, 67, 160, 71);
            green700Color = Color.FromArgb(56, 142, 60);
            blue500Color = Color.FromArgb(33, 150, 243);
            blue600Color = Color.FromArgb(30, 136, 229);
            blue600Alpha192Color = Color.FromArgb(192, 30, 136, 229);
            // Same RGB as the Activate button's back color in InitializeComponent;
            // button_BackColorChanged maps it to blue500 when pressed and blue600 on hover.
            blue700Color = Color.FromArgb(25, 118, 210);
            grey300Pen1 = new Pen(grey300Color, 1);
            grey300Alpha128Pen1 = new Pen(grey300Alpha128Color, 1);
            grey300Alpha192Pen1 = new Pen(grey300Alpha192Color, 1);
            grey300Alpha192Pen2 = new Pen(grey300Alpha192Color, 2);
            grey300Alpha192Pen3 = new Pen(grey300Alpha192Color, 3);
            grey500Pen1 = new Pen(grey500Color, 1);
            grey700Pen1 = new Pen(grey700Color, 1);
            grey900Pen1 = new Pen(grey900Color, 1);
            grey900Pen2 = new Pen(grey900Color, 2);
            red600Pen1 = new Pen(red600Color, 1);
            red600Pen2 = new Pen(red600Color, 2);
            red600Alpha192Pen1 = new Pen(red600Alpha192Color, 1);
            red600Alpha192Pen2 = new Pen(red600Alpha192Color, 2);
            red600Alpha192Pen3 = new Pen(red600Alpha192Color, 3);
            green600Pen1 = new Pen(green600Color, 1);
            green600Pen2 = new Pen(green600Color, 2);
            green600Alpha192Pen1 = new Pen(green600Alpha192Color, 1);
            green600Alpha192Pen2 = new Pen(green600Alpha192Color, 2);
            green600Alpha192Pen3 = new Pen(green600Alpha192Color, 3);
            blue600Pen1 = new Pen(blue600Color, 1);
            blue600Pen2 = new Pen(blue600Color, 2);
            blue600Alpha192Pen1 = new Pen(blue600Alpha192Color, 1);
            blue600Alpha192Pen2 = new Pen(blue600Alpha192Color, 2);
            blue600Alpha192Pen3 = new Pen(blue600Alpha192Color, 3);
            blue700Pen1 = new Pen(blue700Color, 1);
            gbGrey500Pen1 = new Pen(grey500Color, 1);
            gbGrey750Pen1 = new Pen(grey750Color, 1);
            gbGrey800Pen1 = new Pen(grey800Color, 1);
            btnGrey300Pen1 = new Pen(grey300Color, 1);
            btnGrey700Pen1 = new Pen(grey700Color, 1);
            btnGreen600Pen1 = new Pen(green600Color, 1);
            btnBlue700Pen1 = new Pen(blue700Color, 1);
            grey300Brush = new SolidBrush(grey300Color);
            grey300Alpha64Brush = new SolidBrush(grey300Alpha64Color);
            grey300Alpha192Brush = new SolidBrush(grey300Alpha192Color);
            grey400Brush = new SolidBrush(grey400Color);
            grey900Alpha192Brush = new SolidBrush(grey900Alpha192Color);
            red600Alpha192Brush = new SolidBrush(red600Alpha192Color);
            green600Alpha192Brush = new SolidBrush(green600Alpha192Color);
            blue600Alpha192Brush = new SolidBrush(blue600Alpha192Color);
            gbGrey400Brush = new SolidBrush(grey400Color);
            MSS675BFont = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Bold);
            MSS2700BFont = new Font("Microsoft Sans Serif", 27f, FontStyle.Bold);
            leftAlignmentStringFormat = new StringFormat();
            leftAlignmentStringFormat.Alignment = StringAlignment.Near;
            leftAlignmentStringFormat.LineAlignment = StringAlignment.Center;
            centerAlignmentStringFormat = new StringFormat();
            centerAlignmentStringFormat.Alignment = StringAlignment.Center;
            centerAlignmentStringFormat.LineAlignment = StringAlignment.Center;
            rightAlignmentStringFormat = new StringFormat();
            rightAlignmentStringFormat.Alignment = StringAlignment.Far;
            rightAlignmentStringFormat.LineAlignment = StringAlignment.Center;
            // Sets fill docking and auto-scroll on the license panel again after the palette is
            // built.
            pnlLicense.Dock = DockStyle.Fill;
            pnlLicense.AutoScroll = true;
        }

        /// <summary>
        /// Adds the Win32 extended style 0x02000000 (WS_EX_COMPOSITED), which double-buffers the
        /// form and all child controls together to reduce flicker with the custom painting.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }
    }
}
