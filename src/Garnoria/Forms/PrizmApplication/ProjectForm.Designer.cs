namespace Garnoria.Forms.PrizmApplication
{
    partial class ProjectForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tlpProjectForm0;
        private System.Windows.Forms.TableLayoutPanel tlpMainForm3;
        private ExtendedPanel pnlStatusBar;
        private System.Windows.Forms.Label lblStatusBar;
        private ExtendedButton btnStatusBarClose;
        private ExtendedButton btnStatusBarMinimize;

        private ExtendedPanel pnlProject;
        private ExtendedGroupBox gbProjectData;
        private System.Windows.Forms.DataGridView dgvProjectData;
        private System.Windows.Forms.Label lblProjectData;
        private ExtendedGroupBox gbProject;
        private System.Windows.Forms.Label lblProjectFileName;
        private ExtendedPanel pnlProjectFileName;
        private System.Windows.Forms.TextBox txtProjectFileName;
        private ExtendedButton btnProjectDataOpen;
        private ExtendedButton btnProjectCreate;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvTargetPointsDataData;
        private ExtendedButton btnProjectDataFolder;
        private ExtendedGroupBox gbProjectValue;
        private System.Windows.Forms.Label lblProjectValueFileName;
        private ExtendedPanel pnlProjectValueFileName;
        private System.Windows.Forms.TextBox txtProjectValueFileName;
        private ExtendedButton btnProjectValueCopy;
        private ExtendedButton btnProjectValueRename;
        private ExtendedButton btnProjectDataDelete;
        private ExtendedPanel pnProjectSplitter1;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectForm));
            this.tlpProjectForm0 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlProject = new Garnoria.Forms.PrizmApplication.ExtendedPanel();
            this.pnProjectSplitter1 = new Garnoria.Forms.PrizmApplication.ExtendedPanel();
            this.gbProjectValue = new Garnoria.Forms.PrizmApplication.ExtendedGroupBox();
            this.btnProjectValueRename = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.btnProjectValueCopy = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.lblProjectValueFileName = new System.Windows.Forms.Label();
            this.pnlProjectValueFileName = new Garnoria.Forms.PrizmApplication.ExtendedPanel();
            this.txtProjectValueFileName = new System.Windows.Forms.TextBox();
            this.gbProjectData = new Garnoria.Forms.PrizmApplication.ExtendedGroupBox();
            this.btnProjectDataDelete = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.btnProjectDataFolder = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.btnProjectDataOpen = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.dgvProjectData = new System.Windows.Forms.DataGridView();
            this.dgvTargetPointsDataData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblProjectData = new System.Windows.Forms.Label();
            this.gbProject = new Garnoria.Forms.PrizmApplication.ExtendedGroupBox();
            this.btnProjectCreate = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.lblProjectFileName = new System.Windows.Forms.Label();
            this.pnlProjectFileName = new Garnoria.Forms.PrizmApplication.ExtendedPanel();
            this.txtProjectFileName = new System.Windows.Forms.TextBox();
            this.tlpMainForm3 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlStatusBar = new Garnoria.Forms.PrizmApplication.ExtendedPanel();
            this.btnStatusBarMinimize = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.btnStatusBarClose = new Garnoria.Forms.PrizmApplication.ExtendedButton();
            this.lblStatusBar = new System.Windows.Forms.Label();
            this.tlpProjectForm0.SuspendLayout();
            this.pnlProject.SuspendLayout();
            this.gbProjectValue.SuspendLayout();
            this.pnlProjectValueFileName.SuspendLayout();
            this.gbProjectData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProjectData)).BeginInit();
            this.gbProject.SuspendLayout();
            this.pnlProjectFileName.SuspendLayout();
            this.tlpMainForm3.SuspendLayout();
            this.pnlStatusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpProjectForm0
            // 
            this.tlpProjectForm0.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpProjectForm0.ColumnCount = 1;
            this.tlpProjectForm0.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProjectForm0.Controls.Add(this.pnlProject, 0, 0);
            this.tlpProjectForm0.Location = new System.Drawing.Point(0, 36);
            this.tlpProjectForm0.Margin = new System.Windows.Forms.Padding(0);
            this.tlpProjectForm0.Name = "tlpProjectForm0";
            this.tlpProjectForm0.RowCount = 1;
            this.tlpProjectForm0.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProjectForm0.Size = new System.Drawing.Size(322, 951);
            this.tlpProjectForm0.TabIndex = 0;
            // 
            // pnlProject
            // 
            this.pnlProject.AutoScroll = true;
            this.pnlProject.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.pnlProject.Controls.Add(this.pnProjectSplitter1);
            this.pnlProject.Controls.Add(this.gbProjectValue);
            this.pnlProject.Controls.Add(this.gbProjectData);
            this.pnlProject.Controls.Add(this.gbProject);
            this.pnlProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProject.Location = new System.Drawing.Point(0, 0);
            this.pnlProject.Margin = new System.Windows.Forms.Padding(0);
            this.pnlProject.Name = "pnlProject";
            this.pnlProject.Size = new System.Drawing.Size(322, 951);
            this.pnlProject.TabIndex = 11;
            // 
            // pnProjectSplitter1
            // 
            this.pnProjectSplitter1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnProjectSplitter1.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.pnProjectSplitter1.Location = new System.Drawing.Point(0, 143);
            this.pnProjectSplitter1.Margin = new System.Windows.Forms.Padding(0);
            this.pnProjectSplitter1.Name = "pnProjectSplitter1";
            this.pnProjectSplitter1.Size = new System.Drawing.Size(322, 6);
            this.pnProjectSplitter1.TabIndex = 15;
            this.pnProjectSplitter1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_Paint);
            // 
            // gbProjectValue
            // 
            this.gbProjectValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProjectValue.BackgroundImage = global::Garnoria.Forms.PrizmApplication.Properties.Resources.groupitem8x8;
            this.gbProjectValue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gbProjectValue.Controls.Add(this.btnProjectValueRename);
            this.gbProjectValue.Controls.Add(this.btnProjectValueCopy);
            this.gbProjectValue.Controls.Add(this.lblProjectValueFileName);
            this.gbProjectValue.Controls.Add(this.pnlProjectValueFileName);
            this.gbProjectValue.ForeColor = System.Drawing.Color.White;
            this.gbProjectValue.IsVisible = true;
            this.gbProjectValue.Location = new System.Drawing.Point(4, 591);
            this.gbProjectValue.Margin = new System.Windows.Forms.Padding(4);
            this.gbProjectValue.Name = "gbProjectValue";
            this.gbProjectValue.Padding = new System.Windows.Forms.Padding(4);
            this.gbProjectValue.Size = new System.Drawing.Size(314, 131);
            this.gbProjectValue.TabIndex = 13;
            this.gbProjectValue.TabStop = false;
            this.gbProjectValue.Text = "Project";
            this.gbProjectValue.VisibleSize = new System.Drawing.Size(0, 0);
            this.gbProjectValue.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox_Paint);
            // 
            // btnProjectValueRename
            // 
            this.btnProjectValueRename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectValueRename.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnProjectValueRename.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProjectValueRename.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.btnProjectValueRename.FlatAppearance.BorderSize = 2;
            this.btnProjectValueRename.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(158, 158, 158);
            this.btnProjectValueRename.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(117, 117, 117);
            this.btnProjectValueRename.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProjectValueRename.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnProjectValueRename.Location = new System.Drawing.Point(160, 86);
            this.btnProjectValueRename.Margin = new System.Windows.Forms.Padding(4);
            this.btnProjectValueRename.Name = "btnProjectValueRename";
            this.btnProjectValueRename.Size = new System.Drawing.Size(146, 36);
            this.btnProjectValueRename.TabIndex = 14;
            this.btnProjectValueRename.Tag = "";
            this.btnProjectValueRename.Text = "Set name";
            this.btnProjectValueRename.UseVisualStyleBackColor = false;
            this.btnProjectValueRename.Click += new System.EventHandler(this.btnProjectValueRename_Click);
            this.btnProjectValueRename.Paint += new System.Windows.Forms.PaintEventHandler(this.button_Paint);
            // 
            // btnProjectValueCopy
            // 
            this.btnProjectValueCopy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectValueCopy.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnProjectValueCopy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProjectValueCopy.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.btnProjectValueCopy.FlatAppearance.BorderSize = 2;
            this.btnProjectValueCopy.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(158, 158, 158);
            this.btnProjectValueCopy.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(117, 117, 117);
            this.btnProjectValueCopy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProjectValueCopy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnProjectValueCopy.Location = new System.Drawing.Point(8, 86);
            this.btnProjectValueCopy.Margin = new System.Windows.Forms.Padding(4);
            this.btnProjectValueCopy.Name = "btnProjectValueCopy";
            this.btnProjectValueCopy.Size = new System.Drawing.Size(146, 36);
            this.btnProjectValueCopy.TabIndex = 13;
            this.btnProjectValueCopy.Tag = "";
            this.btnProjectValueCopy.Text = "Copy";
            this.btnProjectValueCopy.UseVisualStyleBackColor = false;
            this.btnProjectValueCopy.Click += new System.EventHandler(this.btnProjectValueCopy_Click);
            this.btnProjectValueCopy.Paint += new System.Windows.Forms.PaintEventHandler(this.button_Paint);
            // 
            // lblProjectValueFileName
            // 
            this.lblProjectValueFileName.AutoSize = true;
            this.lblProjectValueFileName.Location = new System.Drawing.Point(8, 21);
            this.lblProjectValueFileName.Margin = new System.Windows.Forms.Padding(4);
            this.lblProjectValueFileName.Name = "lblProjectValueFileName";
            this.lblProjectValueFileName.Size = new System.Drawing.Size(69, 13);
            this.lblProjectValueFileName.TabIndex = 10;
            this.lblProjectValueFileName.Text = "Project name";
            // 
            // pnlProjectValueFileName
            // 
            this.pnlProjectValueFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProjectValueFileName.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.pnlProjectValueFileName.Controls.Add(this.txtProjectValueFileName);
            this.pnlProjectValueFileName.Location = new System.Drawing.Point(8, 42);
            this.pnlProjectValueFileName.Margin = new System.Windows.Forms.Padding(4);
            this.pnlProjectValueFileName.Name = "pnlProjectValueFileName";
            this.pnlProjectValueFileName.Padding = new System.Windows.Forms.Padding(11);
            this.pnlProjectValueFileName.Size = new System.Drawing.Size(298, 36);
            this.pnlProjectValueFileName.TabIndex = 11;
            // 
            // txtProjectValueFileName
            // 
            this.txtProjectValueFileName.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.txtProjectValueFileName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProjectValueFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtProjectValueFileName.ForeColor = System.Drawing.Color.White;
            this.txtProjectValueFileName.Location = new System.Drawing.Point(11, 11);
            this.txtProjectValueFileName.Margin = new System.Windows.Forms.Padding(0);
            this.txtProjectValueFileName.Name = "txtProjectValueFileName";
            this.txtProjectValueFileName.Size = new System.Drawing.Size(276, 13);
            this.txtProjectValueFileName.TabIndex = 0;
            this.txtProjectValueFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProjectValueFileName_KeyDown);
            // 
            // gbProjectData
            // 
            this.gbProjectData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProjectData.BackgroundImage = global::Garnoria.Forms.PrizmApplication.Properties.Resources.grouplist8x8;
            this.gbProjectData.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gbProjectData.Controls.Add(this.btnProjectDataDelete);
            this.gbProjectData.Controls.Add(this.btnProjectDataFolder);
            this.gbProjectData.Controls.Add(this.btnProjectDataOpen);
            this.gbProjectData.Controls.Add(this.dgvProjectData);
            this.gbProjectData.Controls.Add(this.lblProjectData);
            this.gbProjectData.ForeColor = System.Drawing.Color.White;
            this.gbProjectData.IsVisible = true;
            this.gbProjectData.Location = new System.Drawing.Point(4, 157);
            this.gbProjectData.Margin = new System.Windows.Forms.Padding(4);
            this.gbProjectData.Name = "gbProjectData";
            this.gbProjectData.Padding = new System.Windows.Forms.Padding(4);
            this.gbProjectData.Size = new System.Drawing.Size(314, 426);
            this.gbProjectData.TabIndex = 12;
            this.gbProjectData.TabStop = false;
            this.gbProjectData.Text = "Project list";
            this.gbProjectData.VisibleSize = new System.Drawing.Size(0, 0);
            this.gbProjectData.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox_Paint);
            // 
            // btnProjectDataDelete
            // 
            this.btnProjectDataDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectDataDelete.BackColor = System.Drawing.Color.FromArgb(211, 47, 47);
            this.btnProjectDataDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProjectDataDelete.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(211, 47, 47);
            this.btnProjectDataDelete.FlatAppearance.BorderSize = 0;
            this.btnProjectDataDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(244, 67, 54);
            this.btnProjectDataDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(229, 57, 53);
            this.btnProjectDataDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProjectDataDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnProjectDataDelete.Location = new System.Drawing.Point(160, 382);
            this.btnProjectDataDelete.Margin = new System.Windows.Forms.Padding(4);
            this.btnProjectDataDelete.Name = "btnProjectDataDelete";
            this.btnProjectDataDelete.Size = new System.Drawing.Size(146, 36);
            this.btnProjectDataDelete.TabIndex = 15;
            this.btnProjectDataDelete.Tag = "";
            this.btnProjectDataDelete.Text = "Delete";
            this.btnProjectDataDelete.UseVisualStyleBackColor = false;
            this.btnProjectDataDelete.Click += new System.EventHandler(this.btnProjectDataDelete_Click);
            // 
            // btnProjectDataFolder
            // 
            this.btnProjectDataFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectDataFolder.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnProjectDataFolder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProjectDataFolder.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.btnProjectDataFolder.FlatAppearance.BorderSize = 0;
            this.btnProjectDataFolder.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(158, 158, 158);
            this.btnProjectDataFolder.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(117, 117, 117);
            this.btnProjectDataFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProjectDataFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProjectDataFolder.ForeColor = System.Drawing.Color.White;
            this.btnProjectDataFolder.Image = global::Garnoria.Forms.PrizmApplication.Properties.Resources.folder26x26;
            this.btnProjectDataFolder.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProjectDataFolder.Location = new System.Drawing.Point(8, 42);
            this.btnProjectDataFolder.Margin = new System.Windows.Forms.Padding(4);
            this.btnProjectDataFolder.Name = "btnProjectDataFolder";
            this.btnProjectDataFolder.Size = new System.Drawing.Size(146, 36);
            this.btnProjectDataFolder.TabIndex = 12;
            this.btnProjectDataFolder.Tag = "";
            this.btnProjectDataFolder.Text = "     Projects folder";
            this.btnProjectDataFolder.UseVisualStyleBackColor = false;
            this.btnProjectDataFolder.Click += new System.EventHandler(this.btnProjectDataFolder_Click);
            this.btnProjectDataFolder.Paint += new System.Windows.Forms.PaintEventHandler(this.button_Paint);
            // 
            // btnProjectDataOpen
            // 
            this.btnProjectDataOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectDataOpen.BackColor = System.Drawing.Color.FromArgb(25, 118, 210);
            this.btnProjectDataOpen.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProjectDataOpen.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(25, 118, 210);
            this.btnProjectDataOpen.FlatAppearance.BorderSize = 0;
            this.btnProjectDataOpen.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 150, 243);
            this.btnProjectDataOpen.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(30, 136, 229);
            this.btnProjectDataOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProjectDataOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnProjectDataOpen.Image = global::Garnoria.Forms.PrizmApplication.Properties.Resources.folder26x26;
            this.btnProjectDataOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProjectDataOpen.Location = new System.Drawing.Point(160, 42);
            this.btnProjectDataOpen.Margin = new System.Windows.Forms.Padding(4);
            this.btnProjectDataOpen.Name = "btnProjectDataOpen";
            this.btnProjectDataOpen.Size = new System.Drawing.Size(146, 36);
            this.btnProjectDataOpen.TabIndex = 13;
            this.btnProjectDataOpen.Tag = "";
            this.btnProjectDataOpen.Text = "     Open";
            this.btnProjectDataOpen.UseVisualStyleBackColor = false;
            this.btnProjectDataOpen.Click += new System.EventHandler(this.btnProjectDataOpen_Click);
            // 
            // dgvProjectData
            // 
            this.dgvProjectData.AllowUserToAddRows = false;
            this.dgvProjectData.AllowUserToDeleteRows = false;
            this.dgvProjectData.AllowUserToResizeColumns = false;
            this.dgvProjectData.AllowUserToResizeRows = false;
            this.dgvProjectData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvProjectData.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvProjectData.BackgroundColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.dgvProjectData.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvProjectData.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgvProjectData.ColumnHeadersHeight = 46;
            this.dgvProjectData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvProjectData.ColumnHeadersVisible = false;
            this.dgvProjectData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvTargetPointsDataData});
            this.dgvProjectData.GridColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.dgvProjectData.Location = new System.Drawing.Point(8, 86);
            this.dgvProjectData.Margin = new System.Windows.Forms.Padding(0);
            this.dgvProjectData.MultiSelect = false;
            this.dgvProjectData.Name = "dgvProjectData";
            this.dgvProjectData.ReadOnly = true;
            this.dgvProjectData.RowHeadersVisible = false;
            this.dgvProjectData.RowHeadersWidth = 82;
            this.dgvProjectData.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvProjectData.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.dgvProjectData.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.White;
            this.dgvProjectData.RowTemplate.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(11, 8, 11, 7);
            this.dgvProjectData.RowTemplate.Height = 36;
            this.dgvProjectData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvProjectData.ShowCellErrors = false;
            this.dgvProjectData.ShowCellToolTips = false;
            this.dgvProjectData.ShowEditingIcon = false;
            this.dgvProjectData.ShowRowErrors = false;
            this.dgvProjectData.Size = new System.Drawing.Size(298, 289);
            this.dgvProjectData.TabIndex = 14;
            this.dgvProjectData.TabStop = false;
            this.dgvProjectData.SelectionChanged += new System.EventHandler(this.dgvProjectData_SelectionChanged);
            this.dgvProjectData.DoubleClick += new System.EventHandler(this.dgvProjectData_DoubleClick);
            this.dgvProjectData.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvProjectData_KeyDown);
            // 
            // dgvTargetPointsDataData
            // 
            this.dgvTargetPointsDataData.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dgvTargetPointsDataData.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTargetPointsDataData.HeaderText = "Data";
            this.dgvTargetPointsDataData.MinimumWidth = 100;
            this.dgvTargetPointsDataData.Name = "dgvTargetPointsDataData";
            this.dgvTargetPointsDataData.ReadOnly = true;
            // 
            // lblProjectData
            // 
            this.lblProjectData.AutoSize = true;
            this.lblProjectData.Location = new System.Drawing.Point(8, 21);
            this.lblProjectData.Margin = new System.Windows.Forms.Padding(4);
            this.lblProjectData.Name = "lblProjectData";
            this.lblProjectData.Size = new System.Drawing.Size(69, 13);
            this.lblProjectData.TabIndex = 10;
            this.lblProjectData.Text = "Project name";
            this.lblProjectData.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // gbProject
            // 
            this.gbProject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProject.BackgroundImage = global::Garnoria.Forms.PrizmApplication.Properties.Resources.groupitem8x8;
            this.gbProject.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gbProject.Controls.Add(this.btnProjectCreate);
            this.gbProject.Controls.Add(this.lblProjectFileName);
            this.gbProject.Controls.Add(this.pnlProjectFileName);
            this.gbProject.ForeColor = System.Drawing.Color.White;
            this.gbProject.IsVisible = true;
            this.gbProject.Location = new System.Drawing.Point(4, 4);
            this.gbProject.Margin = new System.Windows.Forms.Padding(4);
            this.gbProject.Name = "gbProject";
            this.gbProject.Padding = new System.Windows.Forms.Padding(4);
            this.gbProject.Size = new System.Drawing.Size(314, 131);
            this.gbProject.TabIndex = 11;
            this.gbProject.TabStop = false;
            this.gbProject.Text = "New project";
            this.gbProject.VisibleSize = new System.Drawing.Size(0, 0);
            this.gbProject.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBox_Paint);
            // 
            // btnProjectCreate
            // 
            this.btnProjectCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectCreate.BackColor = System.Drawing.Color.FromArgb(25, 118, 210);
            this.btnProjectCreate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnProjectCreate.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(25, 118, 210);
            this.btnProjectCreate.FlatAppearance.BorderSize = 0;
            this.btnProjectCreate.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 150, 243);
            this.btnProjectCreate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(30, 136, 229);
            this.btnProjectCreate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnProjectCreate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnProjectCreate.Image = global::Garnoria.Forms.PrizmApplication.Properties.Resources.newfolder26x26;
            this.btnProjectCreate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProjectCreate.Location = new System.Drawing.Point(160, 86);
            this.btnProjectCreate.Margin = new System.Windows.Forms.Padding(4);
            this.btnProjectCreate.Name = "btnProjectCreate";
            this.btnProjectCreate.Size = new System.Drawing.Size(146, 36);
            this.btnProjectCreate.TabIndex = 12;
            this.btnProjectCreate.Tag = "";
            this.btnProjectCreate.Text = "     Create";
            this.btnProjectCreate.UseVisualStyleBackColor = false;
            this.btnProjectCreate.Click += new System.EventHandler(this.btnProjectCreate_Click);
            // 
            // lblProjectFileName
            // 
            this.lblProjectFileName.AutoSize = true;
            this.lblProjectFileName.Location = new System.Drawing.Point(8, 21);
            this.lblProjectFileName.Margin = new System.Windows.Forms.Padding(4);
            this.lblProjectFileName.Name = "lblProjectFileName";
            this.lblProjectFileName.Size = new System.Drawing.Size(69, 13);
            this.lblProjectFileName.TabIndex = 10;
            this.lblProjectFileName.Text = "Project name";
            // 
            // pnlProjectFileName
            // 
            this.pnlProjectFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProjectFileName.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.pnlProjectFileName.Controls.Add(this.txtProjectFileName);
            this.pnlProjectFileName.Location = new System.Drawing.Point(8, 42);
            this.pnlProjectFileName.Margin = new System.Windows.Forms.Padding(4);
            this.pnlProjectFileName.Name = "pnlProjectFileName";
            this.pnlProjectFileName.Padding = new System.Windows.Forms.Padding(11);
            this.pnlProjectFileName.Size = new System.Drawing.Size(298, 36);
            this.pnlProjectFileName.TabIndex = 11;
            // 
            // txtProjectFileName
            // 
            this.txtProjectFileName.BackColor = System.Drawing.Color.FromArgb(66, 66, 66);
            this.txtProjectFileName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProjectFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtProjectFileName.ForeColor = System.Drawing.Color.White;
            this.txtProjectFileName.Location = new System.Drawing.Point(11, 11);
            this.txtProjectFileName.Margin = new System.Windows.Forms.Padding(0);
            this.txtProjectFileName.Name = "txtProjectFileName";
            this.txtProjectFileName.Size = new System.Drawing.Size(276, 13);
            this.txtProjectFileName.TabIndex = 0;
            this.txtProjectFileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProjectFileName_KeyDown);
            // 
            // tlpMainForm3
            // 
            this.tlpMainForm3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpMainForm3.ColumnCount = 1;
            this.tlpMainForm3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainForm3.Controls.Add(this.pnlStatusBar, 0, 0);
            this.tlpMainForm3.Controls.Add(this.tlpProjectForm0, 0, 1);
            this.tlpMainForm3.Location = new System.Drawing.Point(0, 0);
            this.tlpMainForm3.Margin = new System.Windows.Forms.Padding(4);
            this.tlpMainForm3.Name = "tlpMainForm3";
            this.tlpMainForm3.RowCount = 2;
            this.tlpMainForm3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tlpMainForm3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMainForm3.Size = new System.Drawing.Size(322, 987);
            this.tlpMainForm3.TabIndex = 0;
            // 
            // pnlStatusBar
            // 
            this.pnlStatusBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlStatusBar.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.pnlStatusBar.Controls.Add(this.btnStatusBarMinimize);
            this.pnlStatusBar.Controls.Add(this.btnStatusBarClose);
            this.pnlStatusBar.Controls.Add(this.lblStatusBar);
            this.pnlStatusBar.Location = new System.Drawing.Point(0, 0);
            this.pnlStatusBar.Margin = new System.Windows.Forms.Padding(0);
            this.pnlStatusBar.Name = "pnlStatusBar";
            this.pnlStatusBar.Padding = new System.Windows.Forms.Padding(11);
            this.pnlStatusBar.Size = new System.Drawing.Size(322, 36);
            this.pnlStatusBar.TabIndex = 0;
            // 
            // btnStatusBarMinimize
            // 
            this.btnStatusBarMinimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStatusBarMinimize.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnStatusBarMinimize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStatusBarMinimize.FlatAppearance.BorderSize = 0;
            this.btnStatusBarMinimize.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnStatusBarMinimize.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnStatusBarMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStatusBarMinimize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStatusBarMinimize.ForeColor = System.Drawing.Color.White;
            this.btnStatusBarMinimize.Image = global::Garnoria.Forms.PrizmApplication.Properties.Resources.minimize10x8;
            this.btnStatusBarMinimize.Location = new System.Drawing.Point(250, 0);
            this.btnStatusBarMinimize.Margin = new System.Windows.Forms.Padding(0);
            this.btnStatusBarMinimize.Name = "btnStatusBarMinimize";
            this.btnStatusBarMinimize.Size = new System.Drawing.Size(36, 36);
            this.btnStatusBarMinimize.TabIndex = 0;
            this.btnStatusBarMinimize.TabStop = false;
            this.btnStatusBarMinimize.Tag = "Minimize";
            this.btnStatusBarMinimize.UseVisualStyleBackColor = false;
            this.btnStatusBarMinimize.Click += new System.EventHandler(this.btnStatusBarMinimize_Click);
            // 
            // btnStatusBarClose
            // 
            this.btnStatusBarClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStatusBarClose.BackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnStatusBarClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStatusBarClose.FlatAppearance.BorderSize = 0;
            this.btnStatusBarClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnStatusBarClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(97, 97, 97);
            this.btnStatusBarClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStatusBarClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStatusBarClose.ForeColor = System.Drawing.Color.White;
            this.btnStatusBarClose.Image = global::Garnoria.Forms.PrizmApplication.Properties.Resources.close10x8;
            this.btnStatusBarClose.Location = new System.Drawing.Point(286, 0);
            this.btnStatusBarClose.Margin = new System.Windows.Forms.Padding(0);
            this.btnStatusBarClose.Name = "btnStatusBarClose";
            this.btnStatusBarClose.Size = new System.Drawing.Size(36, 36);
            this.btnStatusBarClose.TabIndex = 0;
            this.btnStatusBarClose.TabStop = false;
            this.btnStatusBarClose.Tag = "Close";
            this.btnStatusBarClose.UseVisualStyleBackColor = false;
            this.btnStatusBarClose.Click += new System.EventHandler(this.btnStatusBarClose_Click);
            // 
            // lblStatusBar
            // 
            this.lblStatusBar.AutoSize = true;
            this.lblStatusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusBar.ForeColor = System.Drawing.Color.FromArgb(189, 189, 189);
            this.lblStatusBar.Image = global::Garnoria.Forms.PrizmApplication.Properties.Resources.grey8x8;
            this.lblStatusBar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStatusBar.Location = new System.Drawing.Point(12, 12);
            this.lblStatusBar.Margin = new System.Windows.Forms.Padding(4);
            this.lblStatusBar.Name = "lblStatusBar";
            this.lblStatusBar.Size = new System.Drawing.Size(0, 13);
            this.lblStatusBar.TabIndex = 0;
            // 
            // ProjectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(33, 33, 33);
            this.ClientSize = new System.Drawing.Size(322, 763);
            this.Controls.Add(this.tlpMainForm3);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.ProjectForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProjectForm_KeyDown);
            this.tlpProjectForm0.ResumeLayout(false);
            this.pnlProject.ResumeLayout(false);
            this.gbProjectValue.ResumeLayout(false);
            this.gbProjectValue.PerformLayout();
            this.pnlProjectValueFileName.ResumeLayout(false);
            this.pnlProjectValueFileName.PerformLayout();
            this.gbProjectData.ResumeLayout(false);
            this.gbProjectData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProjectData)).EndInit();
            this.gbProject.ResumeLayout(false);
            this.gbProject.PerformLayout();
            this.pnlProjectFileName.ResumeLayout(false);
            this.pnlProjectFileName.PerformLayout();
            this.tlpMainForm3.ResumeLayout(false);
            this.pnlStatusBar.ResumeLayout(false);
            this.pnlStatusBar.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
