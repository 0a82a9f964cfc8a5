namespace Ixnomex.CloudPrinter
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            Ixnomex.CloudPrinter.Properties.Settings settings1 = new Ixnomex.CloudPrinter.Properties.Settings();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Refresh = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.DanbaseResellerId = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.DanbaseApiKey = new System.Windows.Forms.TextBox();
            this.lblDanbaseTitle = new System.Windows.Forms.Label();
            this.lblDanBookingTitle = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.DanbookingApiKey = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.DanbookingCompanyId = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.IxnomexCloudPrint = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.lblHost = new System.Windows.Forms.Label();
            this.DanbookingHost = new System.Windows.Forms.TextBox();
            this.lblTerminalListTitle = new System.Windows.Forms.Label();
            this.dataGridViewPaymentTerminals = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TerminalId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.commandFilePathDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.answerFilePathDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paymentTerminalBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.lblOnlyDanplanner = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.txtIdentifier = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cbTerminalOperator = new System.Windows.Forms.ComboBox();
            this.btnShowTerminalFunctionsForm = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.cbUserScanner = new System.Windows.Forms.CheckBox();
            this.btnReInitScanner = new System.Windows.Forms.Button();
            this.pbScannerImage = new System.Windows.Forms.PictureBox();
            this.lblScannerFormat = new System.Windows.Forms.Label();
            this.ddlScannerFormat = new System.Windows.Forms.ComboBox();
            this.lblScanners = new System.Windows.Forms.Label();
            this.ddlScanners = new System.Windows.Forms.ComboBox();
            this.btnCalibrateScanner = new System.Windows.Forms.Button();
            this.txtScannerLog = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPaymentTerminals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paymentTerminalBindingSource)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbScannerImage)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ButtonHighlight;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Column3,
            this.Column4});
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Location = new System.Drawing.Point(7, 26);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.Size = new System.Drawing.Size(383, 278);
            this.dataGridView1.TabIndex = 3;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Printer";
            this.Column2.Name = "Column2";
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column2.Width = 200;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Danbase";
            this.Column3.Name = "Column3";
            this.Column3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column3.Width = 75;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Danplanner";
            this.Column4.Name = "Column4";
            this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column4.Width = 90;
            // 
            // Refresh
            // 
            this.Refresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Refresh.Location = new System.Drawing.Point(345, 9);
            this.Refresh.Name = "Refresh";
            this.Refresh.Size = new System.Drawing.Size(77, 34);
            this.Refresh.TabIndex = 4;
            this.Refresh.Text = "Opdater";
            this.Refresh.UseVisualStyleBackColor = true;
            this.Refresh.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(171, 20);
            this.label1.TabIndex = 5;
            this.label1.Text = "Installerede printere";
            // 
            // DanbaseResellerId
            // 
            this.DanbaseResellerId.Location = new System.Drawing.Point(131, 120);
            this.DanbaseResellerId.Name = "DanbaseResellerId";
            this.DanbaseResellerId.Size = new System.Drawing.Size(291, 20);
            this.DanbaseResellerId.TabIndex = 6;
            this.DanbaseResellerId.Leave += new System.EventHandler(this.DanbaseResellerId_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "ForhandlerId";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 146);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Api key";
            // 
            // DanbaseApiKey
            // 
            this.DanbaseApiKey.Location = new System.Drawing.Point(131, 146);
            this.DanbaseApiKey.Name = "DanbaseApiKey";
            this.DanbaseApiKey.Size = new System.Drawing.Size(291, 20);
            this.DanbaseApiKey.TabIndex = 8;
            this.DanbaseApiKey.Leave += new System.EventHandler(this.DanbaseApiKey_Leave);
            // 
            // lblDanbaseTitle
            // 
            this.lblDanbaseTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDanbaseTitle.Location = new System.Drawing.Point(16, 92);
            this.lblDanbaseTitle.Name = "lblDanbaseTitle";
            this.lblDanbaseTitle.Size = new System.Drawing.Size(93, 21);
            this.lblDanbaseTitle.TabIndex = 0;
            this.lblDanbaseTitle.Text = "Danbase";
            // 
            // lblDanBookingTitle
            // 
            this.lblDanBookingTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDanBookingTitle.Location = new System.Drawing.Point(16, 189);
            this.lblDanBookingTitle.Name = "lblDanBookingTitle";
            this.lblDanBookingTitle.Size = new System.Drawing.Size(107, 21);
            this.lblDanBookingTitle.TabIndex = 10;
            this.lblDanBookingTitle.Text = "Danplanner";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 245);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(42, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Api key";
            // 
            // DanbookingApiKey
            // 
            this.DanbookingApiKey.Location = new System.Drawing.Point(131, 242);
            this.DanbookingApiKey.Name = "DanbookingApiKey";
            this.DanbookingApiKey.Size = new System.Drawing.Size(291, 20);
            this.DanbookingApiKey.TabIndex = 13;
            this.DanbookingApiKey.Leave += new System.EventHandler(this.DanbookingApiKey_Leave);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 219);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(66, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "ForhandlerId";
            // 
            // DanbookingCompanyId
            // 
            this.DanbookingCompanyId.Location = new System.Drawing.Point(131, 216);
            this.DanbookingCompanyId.Name = "DanbookingCompanyId";
            this.DanbookingCompanyId.Size = new System.Drawing.Size(291, 20);
            this.DanbookingCompanyId.TabIndex = 11;
            this.DanbookingCompanyId.Leave += new System.EventHandler(this.DanbookingCompanyId_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(15, 9);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(235, 25);
            this.label8.TabIndex = 16;
            this.label8.Text = "Ixnomex Cloud printer";
            // 
            // IxnomexCloudPrint
            // 
            this.IxnomexCloudPrint.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.IxnomexCloudPrint.BalloonTipText = "Programmet kører stadigvæk i baggrunden";
            this.IxnomexCloudPrint.BalloonTipTitle = "Ixnomex Cloud Printer";
            this.IxnomexCloudPrint.ContextMenuStrip = this.contextMenuStrip1;
            this.IxnomexCloudPrint.Icon = ((System.Drawing.Icon)(resources.GetObject("IxnomexCloudPrint.Icon")));
            this.IxnomexCloudPrint.Text = "Ixnomex Cloud Printer";
            this.IxnomexCloudPrint.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(168, 48);
            this.contextMenuStrip1.Text = "Vis Cloud Printer";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(167, 22);
            this.toolStripMenuItem1.Text = "Vis Cloud Printers";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(167, 22);
            this.toolStripMenuItem2.Text = "Stop";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // lblHost
            // 
            this.lblHost.AutoSize = true;
            this.lblHost.Location = new System.Drawing.Point(17, 271);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(29, 13);
            this.lblHost.TabIndex = 17;
            this.lblHost.Text = "Host";
            // 
            // DanbookingHost
            // 
            this.DanbookingHost.Location = new System.Drawing.Point(131, 268);
            this.DanbookingHost.Name = "DanbookingHost";
            this.DanbookingHost.Size = new System.Drawing.Size(291, 20);
            this.DanbookingHost.TabIndex = 18;
            this.DanbookingHost.Leave += new System.EventHandler(this.DanbookingHost_Leave);
            // 
            // lblTerminalListTitle
            // 
            this.lblTerminalListTitle.AutoSize = true;
            this.lblTerminalListTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTerminalListTitle.Location = new System.Drawing.Point(6, 3);
            this.lblTerminalListTitle.Name = "lblTerminalListTitle";
            this.lblTerminalListTitle.Size = new System.Drawing.Size(189, 20);
            this.lblTerminalListTitle.TabIndex = 19;
            this.lblTerminalListTitle.Text = "Installerede terminaler";
            // 
            // dataGridViewPaymentTerminals
            // 
            this.dataGridViewPaymentTerminals.AutoGenerateColumns = false;
            this.dataGridViewPaymentTerminals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPaymentTerminals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.TerminalId,
            this.commandFilePathDataGridViewTextBoxColumn,
            this.answerFilePathDataGridViewTextBoxColumn});
            this.dataGridViewPaymentTerminals.DataSource = this.paymentTerminalBindingSource;
            this.dataGridViewPaymentTerminals.Location = new System.Drawing.Point(6, 26);
            this.dataGridViewPaymentTerminals.Name = "dataGridViewPaymentTerminals";
            this.dataGridViewPaymentTerminals.Size = new System.Drawing.Size(384, 278);
            this.dataGridViewPaymentTerminals.TabIndex = 21;
            this.dataGridViewPaymentTerminals.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPaymentTerminals_CellValueChanged);
            this.dataGridViewPaymentTerminals.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridViewPaymentTerminals_RowsAdded);
            this.dataGridViewPaymentTerminals.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridViewPaymentTerminals_RowsRemoved);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            // 
            // TerminalId
            // 
            this.TerminalId.DataPropertyName = "TerminalId";
            this.TerminalId.HeaderText = "TerminalId";
            this.TerminalId.Name = "TerminalId";
            // 
            // commandFilePathDataGridViewTextBoxColumn
            // 
            this.commandFilePathDataGridViewTextBoxColumn.DataPropertyName = "CommandFilePath";
            this.commandFilePathDataGridViewTextBoxColumn.HeaderText = "CommandFilePath";
            this.commandFilePathDataGridViewTextBoxColumn.Name = "commandFilePathDataGridViewTextBoxColumn";
            // 
            // answerFilePathDataGridViewTextBoxColumn
            // 
            this.answerFilePathDataGridViewTextBoxColumn.DataPropertyName = "AnswerFilePath";
            this.answerFilePathDataGridViewTextBoxColumn.HeaderText = "AnswerFilePath";
            this.answerFilePathDataGridViewTextBoxColumn.Name = "answerFilePathDataGridViewTextBoxColumn";
            // 
            // paymentTerminalBindingSource
            // 
            this.paymentTerminalBindingSource.DataSource = typeof(Ixnomex.CloudPrinter.Shared.Models.PaymentTerminal);
            // 
            // lblOnlyDanplanner
            // 
            this.lblOnlyDanplanner.AutoSize = true;
            this.lblOnlyDanplanner.Location = new System.Drawing.Point(303, 8);
            this.lblOnlyDanplanner.Name = "lblOnlyDanplanner";
            this.lblOnlyDanplanner.Size = new System.Drawing.Size(87, 13);
            this.lblOnlyDanplanner.TabIndex = 22;
            this.lblOnlyDanplanner.Text = "(kun danplanner)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(17, 56);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(33, 13);
            this.label9.TabIndex = 23;
            this.label9.Text = "Navn";
            // 
            // txtIdentifier
            // 
            this.txtIdentifier.Location = new System.Drawing.Point(131, 53);
            this.txtIdentifier.Name = "txtIdentifier";
            this.txtIdentifier.Size = new System.Drawing.Size(291, 20);
            this.txtIdentifier.TabIndex = 24;
            this.txtIdentifier.TextChanged += new System.EventHandler(this.txtIdentifier_TextChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(17, 297);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(89, 13);
            this.label10.TabIndex = 25;
            this.label10.Text = "Terminal operatør";
            // 
            // cbTerminalOperator
            // 
            this.cbTerminalOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTerminalOperator.FormattingEnabled = true;
            this.cbTerminalOperator.Location = new System.Drawing.Point(131, 294);
            this.cbTerminalOperator.Name = "cbTerminalOperator";
            this.cbTerminalOperator.Size = new System.Drawing.Size(207, 21);
            this.cbTerminalOperator.TabIndex = 26;
            this.cbTerminalOperator.SelectedValueChanged += new System.EventHandler(this.cbTerminalOperator_SelectedValueChanged);
            // 
            // btnShowTerminalFunctionsForm
            // 
            this.btnShowTerminalFunctionsForm.Enabled = false;
            this.btnShowTerminalFunctionsForm.Location = new System.Drawing.Point(344, 293);
            this.btnShowTerminalFunctionsForm.Name = "btnShowTerminalFunctionsForm";
            this.btnShowTerminalFunctionsForm.Size = new System.Drawing.Size(78, 23);
            this.btnShowTerminalFunctionsForm.TabIndex = 27;
            this.btnShowTerminalFunctionsForm.Text = "ECR";
            this.btnShowTerminalFunctionsForm.UseVisualStyleBackColor = true;
            this.btnShowTerminalFunctionsForm.Click += new System.EventHandler(this.btnShowTerminalFunctionsForm_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(20, 341);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(404, 336);
            this.tabControl1.TabIndex = 28;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.dataGridView1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(396, 310);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Printere";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lblTerminalListTitle);
            this.tabPage2.Controls.Add(this.dataGridViewPaymentTerminals);
            this.tabPage2.Controls.Add(this.lblOnlyDanplanner);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(396, 310);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Terminaler";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.cbUserScanner);
            this.tabPage3.Controls.Add(this.btnReInitScanner);
            this.tabPage3.Controls.Add(this.pbScannerImage);
            this.tabPage3.Controls.Add(this.lblScannerFormat);
            this.tabPage3.Controls.Add(this.ddlScannerFormat);
            this.tabPage3.Controls.Add(this.lblScanners);
            this.tabPage3.Controls.Add(this.ddlScanners);
            this.tabPage3.Controls.Add(this.btnCalibrateScanner);
            this.tabPage3.Controls.Add(this.txtScannerLog);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(396, 310);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Scanner";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // cbUserScanner
            // 
            this.cbUserScanner.AutoSize = true;
            this.cbUserScanner.Location = new System.Drawing.Point(9, 12);
            this.cbUserScanner.Name = "cbUserScanner";
            this.cbUserScanner.Size = new System.Drawing.Size(100, 17);
            this.cbUserScanner.TabIndex = 38;
            this.cbUserScanner.Text = "Aktiver scanner";
            this.cbUserScanner.UseVisualStyleBackColor = true;
            this.cbUserScanner.CheckedChanged += new System.EventHandler(this.cbUserScanner_CheckedChanged);
            // 
            // btnReInitScanner
            // 
            this.btnReInitScanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReInitScanner.Location = new System.Drawing.Point(9, 89);
            this.btnReInitScanner.Name = "btnReInitScanner";
            this.btnReInitScanner.Size = new System.Drawing.Size(161, 26);
            this.btnReInitScanner.TabIndex = 36;
            this.btnReInitScanner.Text = "Opdater scanner";
            this.btnReInitScanner.UseVisualStyleBackColor = true;
            this.btnReInitScanner.Click += new System.EventHandler(this.btnReInitScanner_Click);
            // 
            // pbScannerImage
            // 
            this.pbScannerImage.Location = new System.Drawing.Point(176, 3);
            this.pbScannerImage.Name = "pbScannerImage";
            this.pbScannerImage.Size = new System.Drawing.Size(214, 120);
            this.pbScannerImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbScannerImage.TabIndex = 35;
            this.pbScannerImage.TabStop = false;
            // 
            // lblScannerFormat
            // 
            this.lblScannerFormat.AutoSize = true;
            this.lblScannerFormat.Location = new System.Drawing.Point(6, 65);
            this.lblScannerFormat.Name = "lblScannerFormat";
            this.lblScannerFormat.Size = new System.Drawing.Size(36, 13);
            this.lblScannerFormat.TabIndex = 34;
            this.lblScannerFormat.Text = "Medie";
            // 
            // ddlScannerFormat
            // 
            this.ddlScannerFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlScannerFormat.FormattingEnabled = true;
            this.ddlScannerFormat.Location = new System.Drawing.Point(59, 62);
            this.ddlScannerFormat.Name = "ddlScannerFormat";
            this.ddlScannerFormat.Size = new System.Drawing.Size(111, 21);
            this.ddlScannerFormat.TabIndex = 33;
            this.ddlScannerFormat.SelectedIndexChanged += new System.EventHandler(this.ddlScannerFormat_SelectedIndexChanged);
            // 
            // lblScanners
            // 
            this.lblScanners.AutoSize = true;
            this.lblScanners.Location = new System.Drawing.Point(6, 38);
            this.lblScanners.Name = "lblScanners";
            this.lblScanners.Size = new System.Drawing.Size(47, 13);
            this.lblScanners.TabIndex = 32;
            this.lblScanners.Text = "Scanner";
            // 
            // ddlScanners
            // 
            this.ddlScanners.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlScanners.FormattingEnabled = true;
            this.ddlScanners.Location = new System.Drawing.Point(59, 35);
            this.ddlScanners.Name = "ddlScanners";
            this.ddlScanners.Size = new System.Drawing.Size(111, 21);
            this.ddlScanners.TabIndex = 31;
            this.ddlScanners.SelectedIndexChanged += new System.EventHandler(this.ddlScanners_SelectedIndexChanged);
            // 
            // btnCalibrateScanner
            // 
            this.btnCalibrateScanner.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCalibrateScanner.Location = new System.Drawing.Point(9, 121);
            this.btnCalibrateScanner.Name = "btnCalibrateScanner";
            this.btnCalibrateScanner.Size = new System.Drawing.Size(161, 26);
            this.btnCalibrateScanner.TabIndex = 25;
            this.btnCalibrateScanner.Text = "Kalibrer scanner";
            this.btnCalibrateScanner.UseVisualStyleBackColor = true;
            this.btnCalibrateScanner.Click += new System.EventHandler(this.btnCalibrateScanner_Click);
            // 
            // txtScannerLog
            // 
            this.txtScannerLog.Location = new System.Drawing.Point(6, 153);
            this.txtScannerLog.Multiline = true;
            this.txtScannerLog.Name = "txtScannerLog";
            this.txtScannerLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtScannerLog.Size = new System.Drawing.Size(384, 151);
            this.txtScannerLog.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 689);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnShowTerminalFunctionsForm);
            this.Controls.Add(this.cbTerminalOperator);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtIdentifier);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.DanbookingHost);
            this.Controls.Add(this.lblHost);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.lblDanBookingTitle);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.DanbookingApiKey);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.DanbookingCompanyId);
            this.Controls.Add(this.lblDanbaseTitle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.DanbaseApiKey);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.DanbaseResellerId);
            this.Controls.Add(this.Refresh);
            settings1.Settings1 = new System.Drawing.Point(0, 0);
            settings1.SettingsKey = "";
            this.DataBindings.Add(new System.Windows.Forms.Binding("Location", settings1, "Settings1", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = settings1.Settings1;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.Text = "Ixnomex Cloud Printer";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPaymentTerminals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paymentTerminalBindingSource)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbScannerImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button Refresh;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox DanbaseResellerId;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox DanbaseApiKey;
        private System.Windows.Forms.Label lblDanbaseTitle;
        private System.Windows.Forms.Label lblDanBookingTitle;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox DanbookingApiKey;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox DanbookingCompanyId;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column4;
        private System.Windows.Forms.NotifyIcon IxnomexCloudPrint;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.TextBox DanbookingHost;
        private System.Windows.Forms.Label lblTerminalListTitle;
        private System.Windows.Forms.DataGridView dataGridViewPaymentTerminals;
        private System.Windows.Forms.BindingSource paymentTerminalBindingSource;
        private System.Windows.Forms.Label lblOnlyDanplanner;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtIdentifier;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbTerminalOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TerminalId;
        private System.Windows.Forms.DataGridViewTextBoxColumn commandFilePathDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn answerFilePathDataGridViewTextBoxColumn;
        private System.Windows.Forms.Button btnShowTerminalFunctionsForm;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button btnReInitScanner;
        private System.Windows.Forms.PictureBox pbScannerImage;
        private System.Windows.Forms.Label lblScannerFormat;
        private System.Windows.Forms.ComboBox ddlScannerFormat;
        private System.Windows.Forms.Label lblScanners;
        private System.Windows.Forms.ComboBox ddlScanners;
        private System.Windows.Forms.Button btnCalibrateScanner;
        private System.Windows.Forms.TextBox txtScannerLog;
        private System.Windows.Forms.CheckBox cbUserScanner;
    }
}
