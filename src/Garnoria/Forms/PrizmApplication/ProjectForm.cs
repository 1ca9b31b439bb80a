using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Garnoria.Forms.PrizmApplication
{
    public partial class ProjectForm : Form
    {
        #region Performance Configuration
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern uint SetThreadExecutionState(uint esFlags);

        const uint ES_CONTINUOUS = 0x80000000;
        const uint ES_AWAYMODE_REQUIRED = 0x00000040;
        const uint ES_DISPLAY_REQUIRED = 0x00000002;
        const uint ES_SYSTEM_REQUIRED = 0x00000001;

        const int receiveWinMNTimeout = 1;
        #endregion

        #region Configuration Properties
        private Color grey300Color;
        private Color grey300Alpha64Color;
        private Color grey300Alpha128Color;
        private Color grey300Alpha192Color;
        private Color grey400Color;
        private Color grey500Color;
        private Color grey600Color;
        private Color grey600Alpha192Color;
        private Color grey700Color;
        private Color grey750Color;
        private Color grey800Color;
        private Color grey850Color;
        private Color grey900Color;
        private Color grey900Alpha192Color;
        private Color red500Color;
        private Color red600Color;
        private Color red600Alpha192Color;
        private Color red700Color;
        private Color orange500Color;
        private Color orange600Color;
        private Color orange700Color;
        private Color green500Color;
        private Color green600Color;
        private Color green600Alpha192Color;
        private Color green700Color;
        private Color blue500Color;
        private Color blue600Color;
        private Color blue600Alpha192Color;
        private Color blue700Color;

        private Pen grey300Pen1;
        private Pen grey300Alpha128Pen1;
        private Pen grey300Alpha192Pen1;
        private Pen grey300Alpha192Pen2;
        private Pen grey300Alpha192Pen3;
        private Pen grey500Pen1;
        private Pen grey700Pen1;
        private Pen grey900Pen1;
        private Pen grey900Pen2;
        private Pen red600Pen1;
        private Pen red600Pen2;
        private Pen red600Alpha192Pen1;
        private Pen red600Alpha192Pen2;
        private Pen red600Alpha192Pen3;
        private Pen green600Pen1;
        private Pen green600Pen2;
        private Pen green600Alpha192Pen1;
        private Pen green600Alpha192Pen2;
        private Pen green600Alpha192Pen3;
        private Pen blue600Pen1;
        private Pen blue600Pen2;
        private Pen blue600Alpha192Pen1;
        private Pen blue600Alpha192Pen2;
        private Pen blue600Alpha192Pen3;
        private Pen blue700Pen1;
        private Pen gbGrey500Pen1;
        private Pen gbGrey750Pen1;
        private Pen gbGrey800Pen1;
        private Pen btnGrey300Pen1;
        private Pen btnGrey700Pen1;
        private Pen btnGreen600Pen1;
        private Pen btnBlue700Pen1;

        private Brush grey300Brush;
        private Brush grey300Alpha64Brush;
        private Brush grey300Alpha192Brush;
        private Brush grey400Brush;
        private Brush grey900Alpha192Brush;
        private Brush red600Alpha192Brush;
        private Brush green600Alpha192Brush;
        private Brush blue600Alpha192Brush;
        private Brush gbGrey400Brush;

        private Font MSS675BFont;
        private Font MSS2700BFont;

        private StringFormat leftAlignmentStringFormat;
        private StringFormat centerAlignmentStringFormat;
        private StringFormat rightAlignmentStringFormat;
        #endregion

        private ApplicationDictionary appDictionary;
        private ApplicationLicense appLicense;
        private ApplicationProductType appProductType;

        private Bitmap blue8x8Bitmap;

        private string applicationPath;
        private string applicationDataTransformPath;
        private string applicationLaserRangefinderPath;

        private string myDocumentsPath;
        private string myDocumentsGarnoriaPath;
        private string myDocumentsGarnoriaProjectDataPath;

        public ProjectForm()
        {
            try
            {
                // ES_CONTINUOUS keeps the requested state in force until the next call that passes
                // ES_CONTINUOUS. Without it the call would only reset the idle timers once.
                SetThreadExecutionState(ES_CONTINUOUS | ES_AWAYMODE_REQUIRED | ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED);
                Garnoria.Utilities.WinApiUtilities.SetMaximumTimerResolution();
                Garnoria.Utilities.WinApiUtilities.SetTimeBeginPeriod(receiveWinMNTimeout);
                // Makes the invariant culture the default thread culture. Number and date text on
                // threads that use this default then does not follow the machine's regional
                // settings.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                // Raises the priority class of the whole process. The UI thread is then set to
                // Normal relative priority within that class.
                System.Diagnostics.Process.GetCurrentProcess().PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Normal;

                this.appDictionary = ApplicationDictionary.Instance;
                this.appLicense = ApplicationLicense.Instance;

                // With no valid license, the form hides, disables itself and asks the application
                // to exit.
                if (!this.appLicense.IsValid())
                {
                    this.Hide();
                    this.Enabled = false;
                    Application.Exit();
                }

                this.appProductType = ApplicationLicense.Instance.ProductType;

                // The suffix is looked up by its English text, the same key scheme
                // ProjectForm_DictionaryLoad uses for control texts. It is added only for product
                // type D.
                this.Text = string.Format("Garnoria Prizm {0}{1}", Application.ProductVersion, this.appProductType == ApplicationProductType.D ? this.appDictionary[" (demo mode)"] : string.Empty);

                this.blue8x8Bitmap = Properties.Resources.blue8x8;

                // ConfigurationComponent and the load steps below use pnlProject, dgvProjectData
                // and lblStatusBar, so they come after InitializeComponent.
                InitializeComponent();
                // Pens, brushes, fonts and string formats are built here once and shared by the
                // Paint handlers. Those handlers use them without null checks, so this has to run
                // before the form is first painted.
                ConfigurationComponent();

                this.dgvProjectData_Load();

                this.lblStatusBar.Image = this.blue8x8Bitmap;

                // ProjectForm_StatusBarLoad copies this.Text, so it needs the title set above.
                // ProjectForm_DictionaryLoad runs last and translates control texts as they stand
                // at that point.
                this.ProjectForm_StatusBarLoad();
                this.ProjectForm_ToolTipLoad();
                this.ProjectForm_DictionaryLoad();
            }
            catch (Exception ex)
            {
                // Any failure skips the remaining steps and is only shown in a message box. The
                // caller still receives the form.
                MessageBox.Show(ex.Message, Application.ExecutablePath, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Configuration
        private void ConfigurationComponent()
        {
            this.grey300Color = Color.FromArgb(224, 224, 224);
            this.grey300Alpha64Color = Color.FromArgb(64, 224, 224, 224);
            this.grey300Alpha128Color = Color.FromArgb(128, 224, 224, 224);
            this.grey300Alpha192Color = Color.FromArgb(192, 224, 224, 224);
            this.grey400Color = Color.FromArgb(189, 189, 189);
            this.grey500Color = Color.FromArgb(158, 158, 158);
            this.grey600Color = Color.FromArgb(117, 117, 117);
            this.grey600Alpha192Color = Color.FromArgb(192, 117, 117, 117);
            this.grey700Color = Color.FromArgb(97, 97, 97);
            this.grey750Color = Color.FromArgb(82, 82, 82);
            this.grey800Color = Color.FromArgb(66, 66, 66);
            this.grey850Color = Color.FromArgb(50, 50, 50);
            this.grey900Color = Color.FromArgb(33, 33, 33);
            this.grey900Alpha192Color = Color.FromArgb(192, 33, 33, 33);
            this.red500Color = Color.FromArgb(244, 67, 54);
            this.red600Color = Color.FromArgb(229, 57, 53);
            this.red700Color = Color.FromArgb(211, 47, 47);
            this.red600Alpha192Color = Color.FromArgb(192, 229, 57, 53);
            this.orange500Color = Color.FromArgb(255, 87, 34);
            this.orange600Color = Color.FromArgb(244, 81, 30);
            this.orange700Color = Color.FromArgb(230, 74, 25);
            this.green500Color = Color.FromArgb(76, 175, 80);
            this.green600Color = Color.FromArgb(67, 160, 71);
            this.green600Alpha192Color = Color.FromArgb(192, 67, 160, 71);
            this.green700Color = Color.FromArgb(56, 142, 60);
            this.blue500Color = Color.FromArgb(33, 150, 243);
            this.blue600Color = Color.FromArgb(30, 136, 229);
            this.blue600Alpha192Color = Color.FromArgb(192, 30, 136, 229);
            this.blue700Color = Color.FromArgb(25, 118, 210);

            this.grey300Pen1 = new Pen(grey300Color, 1);
            this.grey300Alpha128Pen1 = new Pen(grey300Alpha128Color, 1);
            this.grey300Alpha192Pen1 = new Pen(grey300Alpha192Color, 1);
            this.grey300Alpha192Pen2 = new Pen(grey300Alpha192Color, 2);
            this.grey300Alpha192Pen3 = new Pen(grey300Alpha192Color, 3);
            this.grey500Pen1 = new Pen(grey500Color, 1);
            this.grey700Pen1 = new Pen(grey700Color, 1);
            this.grey900Pen1 = new Pen(grey900Color, 1);
            this.grey900Pen2 = new Pen(grey900Color, 2);
            this.red600Pen1 = new Pen(red600Color, 1);
            this.red600Pen2 = new Pen(red600Color, 2);
            this.red600Alpha192Pen1 = new Pen(red600Alpha192Color, 1);
            this.red600Alpha192Pen2 = new Pen(red600Alpha192Color, 2);
            this.red600Alpha192Pen3 = new Pen(red600Alpha192Color, 3);
            this.green600Pen1 = new Pen(green600Color, 1);
            this.green600Pen2 = new Pen(green600Color, 2);
            this.green600Alpha192Pen1 = new Pen(green600Alpha192Color, 1);
            this.green600Alpha192Pen2 = new Pen(green600Alpha192Color, 2);
            this.green600Alpha192Pen3 = new Pen(green600Alpha192Color, 3);
            this.blue600Pen1 = new Pen(blue600Color, 1);
            this.blue600Pen2 = new Pen(blue600Color, 2);
            this.blue600Alpha192Pen1 = new Pen(blue600Alpha192Color, 1);
            this.blue600Alpha192Pen2 = new Pen(blue600Alpha192Color, 2);
            this.blue600Alpha192Pen3 = new Pen(blue600Alpha192Color, 3);
            this.blue700Pen1 = new Pen(blue700Color, 1);
            this.gbGrey500Pen1 = new Pen(grey500Color, 1);
            this.gbGrey750Pen1 = new Pen(grey750Color, 1);
            this.gbGrey800Pen1 = new Pen(grey800Color, 1);
            this.btnGrey300Pen1 = new Pen(grey300Color, 1);
            this.btnGrey700Pen1 = new Pen(grey700Color, 1);
            this.btnGreen600Pen1 = new Pen(green600Color, 1);
            this.btnBlue700Pen1 = new Pen(blue700Color, 1);

            this.grey300Brush = new SolidBrush(this.grey300Color);
            this.grey300Alpha64Brush = new SolidBrush(this.grey300Alpha64Color);
            this.grey300Alpha192Brush = new SolidBrush(this.grey300Alpha192Color);
            this.grey400Brush = new SolidBrush(this.grey400Color);
            this.grey900Alpha192Brush = new SolidBrush(this.grey900Alpha192Color);
            this.red600Alpha192Brush = new SolidBrush(this.red600Alpha192Color);
            this.green600Alpha192Brush = new SolidBrush(this.green600Alpha192Color);
            this.blue600Alpha192Brush = new SolidBrush(this.blue600Alpha192Color);
            this.gbGrey400Brush = new SolidBrush(this.grey400Color);

            this.MSS675BFont = new Font("Microsoft Sans Serif", 6.75f, FontStyle.Bold);
            this.MSS2700BFont = new Font("Microsoft Sans Serif", 27f, FontStyle.Bold);

            this.leftAlignmentStringFormat = new StringFormat();
            this.leftAlignmentStringFormat.Alignment = StringAlignment.Near;
            this.leftAlignmentStringFormat.LineAlignment = StringAlignment.Center;
            this.centerAlignmentStringFormat = new StringFormat();
            this.centerAlignmentStringFormat.Alignment = StringAlignment.Center;
            this.centerAlignmentStringFormat.LineAlignment = StringAlignment.Center;
            this.rightAlignmentStringFormat = new StringFormat();
            this.rightAlignmentStringFormat.Alignment = StringAlignment.Far;
            this.rightAlignmentStringFormat.LineAlignment = StringAlignment.Center;

            this.pnlProject.Dock = DockStyle.Fill;
            this.pnlProject.AutoScroll = true;
        }
        #endregion

        #region System Events
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The extra style bit is OR-ed into the base CreateParams, so the styles Form
                // already sets are kept.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        private void ProjectForm_Load(object sender, EventArgs e)
        {
            this.Select();
        }

        private void btnStatusBarMinimize_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void btnStatusBarClose_Click(object sender, EventArgs e)
        {
            // The message loop in Program.Main runs either without a form or on LicenseForm, so
            // Application.Exit is what ends it.
            this.Hide();
            this.Enabled = false;
            Application.Exit();
        }
        #endregion

        #region Form Events
        private void ProjectForm_KeyDown(object sender, KeyEventArgs e)
        {

        }
        #endregion

        #region Functions
        /// <summary>
        /// Every control with a Tag gets its own ToolTip that shows the Tag as text. A Tag that is
        /// not a string throws and ends the loop, so controls after it get no tooltip.
        /// </summary>
        private void ProjectForm_ToolTipLoad()
        {
            try
            {
                List<Control> controlList = new List<Control>();

                ProjectForm_GetAllControls(controlList, this);

                foreach (Control item in controlList)
                {
                    if (item.Tag != null)
                    {
                        ToolTip tooltip = new ToolTip();

                        tooltip.SetToolTip(item, (string)item.Tag);
                    }
                }
            }
            catch
            {

            }
        }

        private void ProjectForm_StatusBarLoad()
        {
            try
            {
                // Repeats the window title, padded with five leading spaces.
                this.lblStatusBar.Text = string.Format("     {0}", this.Text);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Control texts serve as dictionary keys, so this must run once on the original texts; a
        /// second run would look up already translated text. With an empty dictionary the texts
        /// stay as they are. A failure stops translation of the controls not yet reached.
        /// </summary>
        private void ProjectForm_DictionaryLoad()
        {
            try
            {
                if (appDictionary.Count > 0)
                {
                    List<Control> controlList = new List<Control>();

                    ProjectForm_GetAllControls(controlList, this);

                    foreach (Control item in controlList)
                    {
                        if (item is ExtendedButton || item is ExtendedGroupBox || item is Label)
                        {
                            if (item.Text != null)
                            {
                                item.Text = appDictionary[item.Text];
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
        /// Depth-first, with each parent added before its children, so nested controls at every
        /// level are included.
        /// </summary>
        private void ProjectForm_GetAllControls(List<Control> controlList, Control container)
        {

            foreach (Control item in container.Controls)
            {
                controlList.Add(item);
                ProjectForm_GetAllControls(controlList, item);
            }
        }

        /// <summary>
        /// Runs at start-up and again after delete, copy and rename. Each time it rebuilds the grid
        /// from the ProjectData folder, first creating the Garnoria and ProjectData folders if they
        /// are missing.
        /// </summary>
        private void dgvProjectData_Load()
        {
            try
            {
                this.applicationPath = Path.GetDirectoryName(Application.ExecutablePath);
                this.applicationDataTransformPath = string.Format("{0}\\DataTransform", this.applicationPath);
                this.applicationLaserRangefinderPath = string.Format("{0}\\LaserRangefinder", this.applicationPath);

                this.myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                this.myDocumentsGarnoriaPath = string.Format("{0}\\Garnoria", this.myDocumentsPath);
                this.myDocumentsGarnoriaProjectDataPath = string.Format("{0}\\Garnoria\\ProjectData", this.myDocumentsPath);

                if (!Directory.Exists(this.myDocumentsGarnoriaPath))
                {
                    Directory.CreateDirectory(this.myDocumentsGarnoriaPath);
                }
                if (!Directory.Exists(this.myDocumentsGarnoriaProjectDataPath))
                {
                    Directory.CreateDirectory(this.myDocumentsGarnoriaProjectDataPath);
                }

                DirectoryInfo[] diList = (new DirectoryInfo(this.myDocumentsGarnoriaProjectDataPath)).GetDirectories();

                List<DirectoryInfo> dirInfoList = new List<DirectoryInfo>();

                for (int i = 0; i < diList.Length; i++)
                {
                    dirInfoList.Add(diList[i]);
                }

                if (dirInfoList.Count > 0)
                {
                    // Most recently accessed first. Open and rename set the access time, so the
                    // project used last appears on top.
                    dirInfoList = dirInfoList.OrderByDescending(t => t.LastAccessTime).ToList();
                }

                // Rows are cleared first because this runs again after every change to the folder
                // list.
                dgvProjectData.Rows.Clear();

                for (int i = 0; i < dirInfoList.Count; i++)
                {
                    dgvProjectData.Rows.Add(new object[] { dirInfoList[i].Name });
                }

                // Selecting the first row also raises dgvProjectData_SelectionChanged, which fills
                // the rename box with that name. With no projects, nothing is selected and the
                // grid does not take focus.
                if (dgvProjectData.Rows.Count > 0)
                {
                    dgvProjectData.ClearSelection();
                    dgvProjectData.Rows[0].Selected = true;
                    dgvProjectData.Rows[0].Cells[0].Selected = true;
                    dgvProjectData.FirstDisplayedScrollingRowIndex = 0;
                    dgvProjectData.Select();
                    dgvProjectData.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        
        #region UI Events
        private void groupBox_Paint(object sender, PaintEventArgs e)
        {
            GroupBox gb = sender as GroupBox;

            SizeF textSize = e.Graphics.MeasureString(gb.Text, gb.Font);
            // The border starts halfway down the caption text. The cast comes before the division,
            // so a measured height of 13.6 gives 13 / 2 = 6 pixels.
            Rectangle borderRect = new Rectangle(gb.ClientRectangle.X, gb.ClientRectangle.Y + ((int)textSize.Height / 2), gb.ClientRectangle.Width - 1, gb.ClientRectangle.Height - ((int)textSize.Height / 2) - 2);

            // Clearing with BackColor paints over the whole client area. Only the caption and one
            // top line are drawn after it, with no side or bottom edges.
            e.Graphics.Clear(gb.BackColor);

            if (gb.BackgroundImage != null)
            {
                e.Graphics.DrawImage(gb.BackgroundImage, new RectangleF(10, 2, gb.BackgroundImage.Width, gb.BackgroundImage.Height),
                    new Rectangle(0, 0, gb.BackgroundImage.Height, gb.BackgroundImage.Width), GraphicsUnit.Pixel);
                e.Graphics.DrawString(gb.Text, gb.Font, this.gbGrey400Brush, gb.BackgroundImage.Width + 16, 0);

                // The top line starts after the image and caption and stops 8 pixels short of the
                // right edge. With a 16-pixel image, a caption 50.4 pixels wide and a client area
                // starting at 0, it starts at x = 16 + 50 + 20 = 86.
                e.Graphics.DrawLine(this.gbGrey500Pen1, new Point(gb.BackgroundImage.Width + borderRect.X + (int)textSize.Width + 20, borderRect.Y), new Point(borderRect.X + borderRect.Width - 8, borderRect.Y));
            }
            else
            {
                e.Graphics.DrawString(gb.Text, gb.Font, this.gbGrey400Brush, 8, 0);

                // Without an image, the caption sits at x = 8 and the line starts 12 pixels past
                // the caption width.
                e.Graphics.DrawLine(this.gbGrey500Pen1, new Point(borderRect.X + (int)textSize.Width + 12, borderRect.Y), new Point(borderRect.X + borderRect.Width - 8, borderRect.Y));
            }
        }
        private void panel_Paint(object sender, PaintEventArgs e)
        {
            Panel pnl = sender as Panel;

            // Draws a 6-pixel band across the top: two rows of grey800, two of grey750, then two
            // of grey800.
            e.Graphics.DrawLine(this.gbGrey800Pen1, new Point(0, 0), new Point(pnl.Width - 1, 0));
            e.Graphics.DrawLine(this.gbGrey800Pen1, new Point(0, 1), new Point(pnl.Width - 1, 1));
            e.Graphics.DrawLine(this.gbGrey750Pen1, new Point(0, 2), new Point(pnl.Width - 1, 2));
            e.Graphics.DrawLine(this.gbGrey750Pen1, new Point(0, 3), new Point(pnl.Width - 1, 3));
            e.Graphics.DrawLine(this.gbGrey800Pen1, new Point(0, 4), new Point(pnl.Width - 1, 4));
            e.Graphics.DrawLine(this.gbGrey800Pen1, new Point(0, 5), new Point(pnl.Width - 1, 5));
        }

        private void button_Paint(object sender, PaintEventArgs e)
        {
            Button btn = sender as Button;

            // Buttons whose names end in "Tab" get a 2-pixel stripe. It runs along the top when
            // the text is centered and down the left edge otherwise.
            if (btn.Name.EndsWith("Tab"))
            {
                if (btn.TextAlign == ContentAlignment.MiddleCenter)
                {
                    // button_Paint reads the same Tag that ProjectForm_ToolTipLoad turns into a
                    // tooltip. A Tab button given tooltip text therefore also gets the green
                    // stripe.
                    if (btn.Tag != null)
                    {
                        e.Graphics.DrawLine(this.btnGreen600Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                        e.Graphics.DrawLine(this.btnGreen600Pen1, new Point(0, 1), new Point(btn.Width - 1, 1));
                    }
                    else if (btn.BackColor == grey700Color)
                    {
                        e.Graphics.DrawLine(this.btnBlue700Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                        e.Graphics.DrawLine(this.btnBlue700Pen1, new Point(0, 1), new Point(btn.Width - 1, 1));
                    }
                    else
                    {
                        e.Graphics.DrawLine(this.btnGrey700Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                        e.Graphics.DrawLine(this.btnGrey700Pen1, new Point(0, 1), new Point(btn.Width - 1, 1));
                    }
                }
                else
                {
                    if (btn.Tag != null)
                    {
                        e.Graphics.DrawLine(this.btnGreen600Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                        e.Graphics.DrawLine(this.btnGreen600Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                    }
                    else if (btn.BackColor == grey700Color)
                    {
                        e.Graphics.DrawLine(this.btnBlue700Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                        e.Graphics.DrawLine(this.btnBlue700Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                    }
                    else
                    {
                        e.Graphics.DrawLine(this.btnGrey700Pen1, new Point(0, 0), new Point(0, btn.Height - 1));
                        e.Graphics.DrawLine(this.btnGrey700Pen1, new Point(1, 0), new Point(1, btn.Height - 1));
                    }
                }
            }
            else
            {
                // Color equality in System.Drawing also compares how a color was created. A named
                // or system color with the same RGB as grey700Color does not match here.
                if (btn.BackColor == grey700Color)
                {
                    // The flat border is set to 0 and replaced by two nested 1-pixel grey300
                    // rectangles drawn inside the button's edge.
                    btn.FlatAppearance.BorderSize = 0;

                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(0, 0), new Point(btn.Width - 1, 0));
                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(btn.Width - 1, 0), new Point(btn.Width - 1, btn.Height - 1));
                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(btn.Width - 1, btn.Height - 1), new Point(0, btn.Height - 1));
                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(0, btn.Height - 1), new Point(0, 0));

                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(1, 1), new Point(btn.Width - 2, 1));
                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(btn.Width - 2, 1), new Point(btn.Width - 2, btn.Height - 2));
                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(btn.Width - 2, btn.Height - 2), new Point(1, btn.Height - 2));
                    e.Graphics.DrawLine(this.btnGrey300Pen1, new Point(1, btn.Height - 2), new Point(1, 1));
                }
            }
        }

        private void button_BackColorChanged(object sender, EventArgs e)
        {
            Button btn = sender as Button;

            // Pressed and hover colors follow the back color. Any other back color keeps the
            // pressed and hover colors set before.
            if (btn.BackColor == grey600Color)
            {
                btn.FlatAppearance.MouseDownBackColor = grey600Color;
                btn.FlatAppearance.MouseOverBackColor = grey600Color;
            }
            else if (btn.BackColor == blue700Color)
            {
                btn.FlatAppearance.MouseDownBackColor = blue500Color;
                btn.FlatAppearance.MouseOverBackColor = blue600Color;
            }
            else if (btn.BackColor == red700Color)
            {
                btn.FlatAppearance.MouseDownBackColor = red500Color;
                btn.FlatAppearance.MouseOverBackColor = red600Color;
            }
        }

        private void btnProjectCreate_Click(object sender, EventArgs e)
        {
            try
            {
                string _projectFileName = this.txtProjectFileName.Text.Trim();

                // An empty or all-blank name does nothing.
                if (_projectFileName != string.Empty)
                {
                    // Only the first character is upper-cased: "survey a" becomes "Survey a", and
                    // "x" becomes "X". The rest of the trimmed text becomes the folder name as
                    // typed.
                    _projectFileName = _projectFileName.Length > 1 ? string.Format("{0}{1}", char.ToUpper(_projectFileName[0]), _projectFileName.Substring(1)) : string.Format("{0}", char.ToUpper(_projectFileName[0]));

                    string projectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _projectFileName);
                    string projectCalibrationDataPath = string.Format("{0}\\CalibrationData", projectPath);
                    string projectCalibrationDataAutoSavePath = string.Format("{0}\\CalibrationData\\AutoSave", projectPath);
                    string projectDataTransformPath = string.Format("{0}\\DataTransform", projectPath);
                    string projectLaserRangefinderPath = string.Format("{0}\\LaserRangefinder", projectPath);
                    string projectRecordingsPath = string.Format("{0}\\Recordings", projectPath);

                    // If a project with this name already exists, create behaves like open. It
                    // adds any missing subfolders and leaves existing files alone.
                    if (!Directory.Exists(projectPath))
                    {
                        Directory.CreateDirectory(projectPath);
                    }

                    if (!Directory.Exists(projectCalibrationDataPath))
                    {
                        Directory.CreateDirectory(projectCalibrationDataPath);
                    }

                    if (!Directory.Exists(projectCalibrationDataAutoSavePath))
                    {
                        Directory.CreateDirectory(projectCalibrationDataAutoSavePath);
                    }

                    if (!Directory.Exists(projectDataTransformPath))
                    {
                        Directory.CreateDirectory(projectDataTransformPath);
                    }
                    
                    if (!Directory.Exists(projectLaserRangefinderPath))
                    {
                        Directory.CreateDirectory(projectLaserRangefinderPath);
                    }
                    
                    if (!Directory.Exists(projectRecordingsPath))
                    {
                        Directory.CreateDirectory(projectRecordingsPath);
                    }

                    // As in btnProjectDataOpen_Click, the config beside the executable is copied
                    // only when the project has none.
                    if (!File.Exists(string.Format("{0}\\Garnoria Prizm.app.config", projectPath)))
                    {
                        File.Copy(string.Format("{0}\\Garnoria Prizm.app.config", this.applicationPath), string.Format("{0}\\Garnoria Prizm.app.config", projectPath));
                    }

                    this.Hide();
                    this.Enabled = false;

                    MainForm main = new MainForm(_projectFileName);

                    main.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtProjectFileName_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter creates or opens the project named in the box. SuppressKeyPress keeps that
                // Enter from reaching the text box as a key press.
                if (sender is TextBox && e.KeyCode == Keys.Enter)
                {
                    // The click handlers do not use sender, so null is passed.
                    this.btnProjectCreate_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnProjectDataFolder_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer.exe", this.myDocumentsGarnoriaProjectDataPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnProjectDataOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // SelectedRows lists only fully selected rows. With none, nothing is opened.
                if (this.dgvProjectData.SelectedRows.Count > 0)
                {
                    string _projectFileName = (string)this.dgvProjectData.SelectedRows[0].Cells[0].Value;

                    string projectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _projectFileName);
                    string projectCalibrationDataPath = string.Format("{0}\\CalibrationData", projectPath);
                    string projectCalibrationDataAutoSavePath = string.Format("{0}\\CalibrationData\\AutoSave", projectPath);
                    string projectDataTransformPath = string.Format("{0}\\DataTransform", projectPath);
                    string projectLaserRangefinderPath = string.Format("{0}\\LaserRangefinder", projectPath);
                    string projectRecordingsPath = string.Format("{0}\\Recordings", projectPath);

                    // Missing folders are recreated rather than refused, so a project with missing
                    // subfolders is repaired when it is opened. Keep this list in step with the
                    // one in btnProjectCreate_Click.
                    if (!Directory.Exists(projectPath))
                    {
                        Directory.CreateDirectory(projectPath);
                    }
                    // This access time keeps the most recently opened project first in
                    // dgvProjectData_Load. A failure only affects that order, so it is ignored and
                    // opening goes on.
                    try
                    {
                        Directory.SetLastAccessTime(projectPath, DateTime.Now);
                    }
                    catch
                    {
                        
                    }

                    if (!Directory.Exists(projectCalibrationDataPath))
                    {
                        Directory.CreateDirectory(projectCalibrationDataPath);
                    }

                    if (!Directory.Exists(projectCalibrationDataAutoSavePath))
                    {
                        Directory.CreateDirectory(projectCalibrationDataAutoSavePath);
                    }

                    if (!Directory.Exists(projectDataTransformPath))
                    {
                        Directory.CreateDirectory(projectDataTransformPath);
                    }
                    
                    if (!Directory.Exists(projectLaserRangefinderPath))
                    {
                        Directory.CreateDirectory(projectLaserRangefinderPath);
                    }
                    
                    if (!Directory.Exists(projectRecordingsPath))
                    {
                        Directory.CreateDirectory(projectRecordingsPath);
                    }

                    // The config is copied only when absent, so a project's own config is never
                    // replaced by the one beside the executable.
                    if (!File.Exists(string.Format("{0}\\Garnoria Prizm.app.config", projectPath)))
                    {
                        File.Copy(string.Format("{0}\\Garnoria Prizm.app.config", this.applicationPath), string.Format("{0}\\Garnoria Prizm.app.config", projectPath));
                    }

                    this.Hide();
                    this.Enabled = false;

                    MainForm main = new MainForm(_projectFileName);

                    main.Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnProjectDataDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.dgvProjectData.SelectedRows.Count > 0)
                {
                    string _projectFileName = (string)this.dgvProjectData.SelectedRows[0].Cells[0].Value;

                    string projectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _projectFileName);

                    if (Directory.Exists(projectPath))
                    {
                        // Up to three tries, with a 100 ms pause after each of the first two
                        // failures. The third failure goes to the outer message box, so the list
                        // is reloaded only after a successful delete.
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                Directory.Delete(projectPath, true);
                                break;
                            }
                            catch (Exception ex)
                            {
                                if (i > 1)
                                {
                                    throw ex;
                                }
                                System.Threading.Thread.Sleep(100);
                            }
                        }

                        this.dgvProjectData_Load();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvProjectData_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Enter and double-click both lead to the same open path as the button.
                    this.btnProjectDataOpen_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvProjectData_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                this.btnProjectDataOpen_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvProjectData_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.dgvProjectData.SelectedRows.Count > 0)
                {
                    // Keeps the rename box in step with the selected project. With no selected
                    // row, the box is emptied.
                    this.txtProjectValueFileName.Text = (string)this.dgvProjectData.SelectedRows[0].Cells[0].Value;
                }
                else
                {
                    this.txtProjectValueFileName.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnProjectValueCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.dgvProjectData.SelectedRows.Count > 0)
                {
                    string _projectFileName = (string)this.dgvProjectData.SelectedRows[0].Cells[0].Value;
                    // The copy name comes from the selected name as stored in the grid. It does
                    // not get the upper-casing applied on create and rename.
                    string _newProjectFileName = string.Format("{0} - Copy", (string)this.dgvProjectData.SelectedRows[0].Cells[0].Value);

                    string projectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _projectFileName);
                    string newProjectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _newProjectFileName);


                    if (Directory.Exists(newProjectPath))
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // With "X - Copy" taken, the loop tries "X - Copy (2)", "X - Copy (3)"
                            // and "X - Copy (4)". If all of them exist, newProjectPath is left on
                            // the "(4)" name. The check below then fails and nothing is copied.
                            _newProjectFileName = string.Format("{0} - Copy ({1})", _projectFileName, i + 2);
                            newProjectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _newProjectFileName);

                            if (!Directory.Exists(newProjectPath))
                            {
                                break;
                            }
                        }
                    }

                    if (Directory.Exists(projectPath) && !Directory.Exists(newProjectPath))
                    {
                        // The listing may write the folder with other separators (Mono), so only the part
                        // below the project folder is kept.
                        foreach (string dirPath in Directory.GetDirectories(projectPath, "*", SearchOption.AllDirectories))
                        {
                            // Folders are created before any file is copied, so every target
                            // directory of File.Copy already exists when it runs.
                            Directory.CreateDirectory(newProjectPath + dirPath.Substring(projectPath.Length));
                        }

                        foreach (string filePath in Directory.GetFiles(projectPath, "*.*", SearchOption.AllDirectories))
                        {
                            // A file already at the target path is overwritten.
                            File.Copy(filePath, newProjectPath + filePath.Substring(projectPath.Length), true);
                        }

                        this.dgvProjectData_Load();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnProjectValueRename_Click(object sender, EventArgs e)
        {
            try
            {
                // Only _newProjectFileName takes the trimmed text. _projectFileName is read from
                // the grid once a row is known to be selected.
                string _projectFileName, _newProjectFileName = this.txtProjectValueFileName.Text.Trim();

                if (this.dgvProjectData.SelectedRows.Count > 0 && _newProjectFileName != string.Empty)
                {
                    _projectFileName = (string)this.dgvProjectData.SelectedRows[0].Cells[0].Value;

                    // Upper-cased the same way as in btnProjectCreate_Click, so "x" becomes "X".
                    _newProjectFileName = _newProjectFileName.Length > 1 ? string.Format("{0}{1}", char.ToUpper(_newProjectFileName[0]), _newProjectFileName.Substring(1)) : string.Format("{0}", char.ToUpper(_newProjectFileName[0]));

                    string projectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _projectFileName);
                    string newProjectPath = string.Format("{0}\\{1}", this.myDocumentsGarnoriaProjectDataPath, _newProjectFileName);

                    // Nothing happens when the name is unchanged, the source folder is gone, or a
                    // folder with the new name already exists. An existing project is therefore
                    // never replaced by a rename.
                    if (_projectFileName != _newProjectFileName && Directory.Exists(projectPath) && !Directory.Exists(newProjectPath))
                    {
                        // Same retry scheme as delete: three tries and two 100 ms pauses, then the
                        // error reaches the message box.
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                Directory.Move(projectPath, newProjectPath);
                                break;
                            }
                            catch (Exception ex)
                            {
                                if (i > 1)
                                {
                                    throw ex;
                                }
                                System.Threading.Thread.Sleep(100);
                            }
                        }
                        // The new access time moves the renamed project to the top of the list. A
                        // failure here only affects that order, so it is ignored.
                        try
                        {
                            Directory.SetLastAccessTime(newProjectPath, DateTime.Now);
                        }
                        catch
                        {
                            
                        }
                        this.dgvProjectData_Load();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txtProjectValueFileName_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter in the rename box renames the selected project.
                if (e.KeyCode == Keys.Enter)
                {
                    this.btnProjectValueRename_Click(null, EventArgs.Empty);

                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
