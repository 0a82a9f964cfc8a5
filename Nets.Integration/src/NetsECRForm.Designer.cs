using System.ComponentModel;

namespace Nets.Integration
{
    partial class NetsECRForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnXReport = new System.Windows.Forms.Button();
            txtReceiptText = new System.Windows.Forms.TextBox();
            btnZReport = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            txtNetsLogFolder = new System.Windows.Forms.TextBox();
            btnReconcilation = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            cbPrinter = new System.Windows.Forms.ComboBox();
            btnPrint = new System.Windows.Forms.Button();
            cbAutoPrint = new System.Windows.Forms.CheckBox();
            label4 = new System.Windows.Forms.Label();
            comboAction = new System.Windows.Forms.ComboBox();
            btnExecuteAction = new System.Windows.Forms.Button();
            label5 = new System.Windows.Forms.Label();
            txtAmount = new System.Windows.Forms.TextBox();
            btnClear = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            btnReprintRecept = new System.Windows.Forms.Button();
            btnDownloadDataset = new System.Windows.Forms.Button();
            btnDownloadSoftware = new System.Windows.Forms.Button();
            btnLastTransaction = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            btnOpen = new System.Windows.Forms.Button();
            groupBox2 = new System.Windows.Forms.GroupBox();
            groupBox3 = new System.Windows.Forms.GroupBox();
            btnCancel = new System.Windows.Forms.Button();
            lblConnectionStatus = new System.Windows.Forms.Label();
            groupBox4 = new System.Windows.Forms.GroupBox();
            lblTerminalStatus = new System.Windows.Forms.Label();
            backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            txtDisplayText = new System.Windows.Forms.TextBox();
            btnClearDisplayText = new System.Windows.Forms.Button();
            btnClearReceipt = new System.Windows.Forms.Button();
            txtCashback = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox4.SuspendLayout();
            SuspendLayout();
            // 
            // btnXReport
            // 
            btnXReport.Location = new System.Drawing.Point(111, 64);
            btnXReport.Name = "btnXReport";
            btnXReport.Size = new System.Drawing.Size(95, 39);
            btnXReport.TabIndex = 0;
            btnXReport.Text = "Vis X rapport";
            btnXReport.UseVisualStyleBackColor = true;
            btnXReport.Click += btnXReport_Click;
            // 
            // txtReceiptText
            // 
            txtReceiptText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtReceiptText.Location = new System.Drawing.Point(335, 129);
            txtReceiptText.Multiline = true;
            txtReceiptText.Name = "txtReceiptText";
            txtReceiptText.ReadOnly = true;
            txtReceiptText.Size = new System.Drawing.Size(257, 342);
            txtReceiptText.TabIndex = 1;
            // 
            // btnZReport
            // 
            btnZReport.Location = new System.Drawing.Point(10, 64);
            btnZReport.Name = "btnZReport";
            btnZReport.Size = new System.Drawing.Size(95, 39);
            btnZReport.TabIndex = 2;
            btnZReport.Text = "Vis Z rapport";
            btnZReport.UseVisualStyleBackColor = true;
            btnZReport.Click += btnZReport_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(54, 13);
            label1.TabIndex = 3;
            label1.Text = "Log folder";
            // 
            // txtNetsLogFolder
            // 
            txtNetsLogFolder.Location = new System.Drawing.Point(86, 19);
            txtNetsLogFolder.Name = "txtNetsLogFolder";
            txtNetsLogFolder.Size = new System.Drawing.Size(222, 20);
            txtNetsLogFolder.TabIndex = 4;
            txtNetsLogFolder.TextChanged += txtNetsLogFolder_TextChanged;
            // 
            // btnReconcilation
            // 
            btnReconcilation.Location = new System.Drawing.Point(212, 64);
            btnReconcilation.Name = "btnReconcilation";
            btnReconcilation.Size = new System.Drawing.Size(95, 39);
            btnReconcilation.TabIndex = 5;
            btnReconcilation.Text = "Afstemning";
            btnReconcilation.UseVisualStyleBackColor = true;
            btnReconcilation.Click += btnReconcilation_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 48);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(55, 13);
            label3.TabIndex = 7;
            label3.Text = "Bonprinter";
            // 
            // cbPrinter
            // 
            cbPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbPrinter.FormattingEnabled = true;
            cbPrinter.Location = new System.Drawing.Point(86, 45);
            cbPrinter.Name = "cbPrinter";
            cbPrinter.Size = new System.Drawing.Size(222, 21);
            cbPrinter.TabIndex = 8;
            cbPrinter.SelectedIndexChanged += cbPrinter_SelectedIndexChanged;
            // 
            // btnPrint
            // 
            btnPrint.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            btnPrint.Location = new System.Drawing.Point(419, 477);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new System.Drawing.Size(173, 39);
            btnPrint.TabIndex = 10;
            btnPrint.Text = "Udskriv";
            btnPrint.UseVisualStyleBackColor = true;
            btnPrint.Click += btnPrint_Click;
            // 
            // cbAutoPrint
            // 
            cbAutoPrint.AutoSize = true;
            cbAutoPrint.Location = new System.Drawing.Point(86, 72);
            cbAutoPrint.Name = "cbAutoPrint";
            cbAutoPrint.Size = new System.Drawing.Size(85, 17);
            cbAutoPrint.TabIndex = 11;
            cbAutoPrint.Text = "Auto udskriv";
            cbAutoPrint.UseVisualStyleBackColor = true;
            cbAutoPrint.CheckedChanged += cbAutoPrint_CheckedChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 22);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(49, 13);
            label4.TabIndex = 12;
            label4.Text = "Handling";
            // 
            // comboAction
            // 
            comboAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboAction.FormattingEnabled = true;
            comboAction.Location = new System.Drawing.Point(86, 19);
            comboAction.Name = "comboAction";
            comboAction.Size = new System.Drawing.Size(222, 21);
            comboAction.TabIndex = 13;
            // 
            // btnExecuteAction
            // 
            btnExecuteAction.Location = new System.Drawing.Point(237, 98);
            btnExecuteAction.Name = "btnExecuteAction";
            btnExecuteAction.Size = new System.Drawing.Size(70, 30);
            btnExecuteAction.TabIndex = 14;
            btnExecuteAction.Text = "Kør";
            btnExecuteAction.UseVisualStyleBackColor = true;
            btnExecuteAction.Click += btnExecuteAction_Click;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(6, 49);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(65, 13);
            label5.TabIndex = 15;
            label5.Text = "Beløb (DKK)";
            // 
            // txtAmount
            // 
            txtAmount.Location = new System.Drawing.Point(86, 46);
            txtAmount.Name = "txtAmount";
            txtAmount.Size = new System.Drawing.Size(222, 20);
            txtAmount.TabIndex = 16;
            // 
            // btnClear
            // 
            btnClear.Location = new System.Drawing.Point(85, 98);
            btnClear.Name = "btnClear";
            btnClear.Size = new System.Drawing.Size(70, 30);
            btnClear.TabIndex = 22;
            btnClear.Text = "Ryd";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(btnReprintRecept);
            groupBox1.Controls.Add(btnDownloadDataset);
            groupBox1.Controls.Add(btnDownloadSoftware);
            groupBox1.Controls.Add(btnLastTransaction);
            groupBox1.Controls.Add(btnClose);
            groupBox1.Controls.Add(btnOpen);
            groupBox1.Controls.Add(btnZReport);
            groupBox1.Controls.Add(btnXReport);
            groupBox1.Controls.Add(btnReconcilation);
            groupBox1.Location = new System.Drawing.Point(12, 163);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(317, 173);
            groupBox1.TabIndex = 23;
            groupBox1.TabStop = false;
            groupBox1.Text = "Administration";
            // 
            // btnReprintRecept
            // 
            btnReprintRecept.Location = new System.Drawing.Point(212, 19);
            btnReprintRecept.Name = "btnReprintRecept";
            btnReprintRecept.Size = new System.Drawing.Size(95, 39);
            btnReprintRecept.TabIndex = 12;
            btnReprintRecept.Text = "Genudskriv kvittering";
            btnReprintRecept.UseVisualStyleBackColor = true;
            btnReprintRecept.Click += btnReprintRecept_Click;
            // 
            // btnDownloadDataset
            // 
            btnDownloadDataset.Location = new System.Drawing.Point(111, 109);
            btnDownloadDataset.Name = "btnDownloadDataset";
            btnDownloadDataset.Size = new System.Drawing.Size(95, 39);
            btnDownloadDataset.TabIndex = 11;
            btnDownloadDataset.Text = "Download dataset";
            btnDownloadDataset.UseVisualStyleBackColor = true;
            btnDownloadDataset.Click += btnDownloadDataset_Click;
            // 
            // btnDownloadSoftware
            // 
            btnDownloadSoftware.Location = new System.Drawing.Point(10, 109);
            btnDownloadSoftware.Name = "btnDownloadSoftware";
            btnDownloadSoftware.Size = new System.Drawing.Size(95, 39);
            btnDownloadSoftware.TabIndex = 10;
            btnDownloadSoftware.Text = "Download software";
            btnDownloadSoftware.UseVisualStyleBackColor = true;
            btnDownloadSoftware.Click += btnDownloadSoftware_Click;
            // 
            // btnLastTransaction
            // 
            btnLastTransaction.Location = new System.Drawing.Point(212, 109);
            btnLastTransaction.Name = "btnLastTransaction";
            btnLastTransaction.Size = new System.Drawing.Size(95, 39);
            btnLastTransaction.TabIndex = 8;
            btnLastTransaction.Text = "Vis seneste transaktion";
            btnLastTransaction.UseVisualStyleBackColor = true;
            btnLastTransaction.Click += btnLastTransaction_Click;
            // 
            // btnClose
            // 
            btnClose.Location = new System.Drawing.Point(111, 19);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(95, 39);
            btnClose.TabIndex = 7;
            btnClose.Text = "Luk terminal";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            // 
            // btnOpen
            // 
            btnOpen.Location = new System.Drawing.Point(10, 19);
            btnOpen.Name = "btnOpen";
            btnOpen.Size = new System.Drawing.Size(95, 39);
            btnOpen.TabIndex = 6;
            btnOpen.Text = "Åben terminal";
            btnOpen.UseVisualStyleBackColor = true;
            btnOpen.Click += btnOpen_Click;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(txtNetsLogFolder);
            groupBox2.Controls.Add(cbAutoPrint);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(cbPrinter);
            groupBox2.Location = new System.Drawing.Point(12, 342);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(317, 105);
            groupBox2.TabIndex = 24;
            groupBox2.TabStop = false;
            groupBox2.Text = "Indstillinger";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(txtCashback);
            groupBox3.Controls.Add(btnCancel);
            groupBox3.Controls.Add(comboAction);
            groupBox3.Controls.Add(txtAmount);
            groupBox3.Controls.Add(btnClear);
            groupBox3.Controls.Add(label5);
            groupBox3.Controls.Add(btnExecuteAction);
            groupBox3.Controls.Add(label4);
            groupBox3.Location = new System.Drawing.Point(12, 12);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(317, 145);
            groupBox3.TabIndex = 25;
            groupBox3.TabStop = false;
            groupBox3.Text = "Salg";
            // 
            // btnCancel
            // 
            btnCancel.Location = new System.Drawing.Point(161, 98);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(70, 30);
            btnCancel.TabIndex = 23;
            btnCancel.Text = "Annuller";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // lblConnectionStatus
            // 
            lblConnectionStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblConnectionStatus.Location = new System.Drawing.Point(6, 29);
            lblConnectionStatus.Name = "lblConnectionStatus";
            lblConnectionStatus.Size = new System.Drawing.Size(150, 20);
            lblConnectionStatus.TabIndex = 26;
            lblConnectionStatus.Text = "[ConnectionStatus]";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(lblTerminalStatus);
            groupBox4.Controls.Add(lblConnectionStatus);
            groupBox4.Location = new System.Drawing.Point(12, 453);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(317, 64);
            groupBox4.TabIndex = 27;
            groupBox4.TabStop = false;
            groupBox4.Text = "Status";
            // 
            // lblTerminalStatus
            // 
            lblTerminalStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            lblTerminalStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblTerminalStatus.Location = new System.Drawing.Point(162, 29);
            lblTerminalStatus.Name = "lblTerminalStatus";
            lblTerminalStatus.Size = new System.Drawing.Size(145, 20);
            lblTerminalStatus.TabIndex = 27;
            lblTerminalStatus.Text = "[TerminalStatus]";
            lblTerminalStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtDisplayText
            // 
            txtDisplayText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtDisplayText.Location = new System.Drawing.Point(335, 12);
            txtDisplayText.Multiline = true;
            txtDisplayText.Name = "txtDisplayText";
            txtDisplayText.ReadOnly = true;
            txtDisplayText.Size = new System.Drawing.Size(257, 66);
            txtDisplayText.TabIndex = 28;
            // 
            // btnClearDisplayText
            // 
            btnClearDisplayText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            btnClearDisplayText.Location = new System.Drawing.Point(335, 84);
            btnClearDisplayText.Name = "btnClearDisplayText";
            btnClearDisplayText.Size = new System.Drawing.Size(257, 39);
            btnClearDisplayText.TabIndex = 29;
            btnClearDisplayText.Text = "Ryd";
            btnClearDisplayText.UseVisualStyleBackColor = true;
            btnClearDisplayText.Click += btnClearDisplayText_Click;
            // 
            // btnClearReceipt
            // 
            btnClearReceipt.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnClearReceipt.Location = new System.Drawing.Point(335, 477);
            btnClearReceipt.Name = "btnClearReceipt";
            btnClearReceipt.Size = new System.Drawing.Size(78, 39);
            btnClearReceipt.TabIndex = 30;
            btnClearReceipt.Text = "Ryd";
            btnClearReceipt.UseVisualStyleBackColor = true;
            btnClearReceipt.Click += btnClearReceipt_Click;
            // 
            // txtCashback
            // 
            txtCashback.Location = new System.Drawing.Point(86, 72);
            txtCashback.Name = "txtCashback";
            txtCashback.Size = new System.Drawing.Size(222, 20);
            txtCashback.TabIndex = 24;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 75);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(64, 13);
            label2.TabIndex = 25;
            label2.Text = "Retur (DKK)";
            // 
            // NetsECRForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(604, 531);
            Controls.Add(btnClearReceipt);
            Controls.Add(btnClearDisplayText);
            Controls.Add(txtDisplayText);
            Controls.Add(groupBox4);
            Controls.Add(btnPrint);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(txtReceiptText);
            MinimumSize = new System.Drawing.Size(620, 570);
            Name = "NetsECRForm";
            Text = "Nets terminal";
            TopMost = true;
            FormClosing += NetsECRForm_FormClosing;
            Load += NetsECRForm_Load;
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox4.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnXReport;
        private System.Windows.Forms.TextBox txtReceiptText;
        private System.Windows.Forms.Button btnZReport;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtNetsLogFolder;
        private System.Windows.Forms.Button btnReconcilation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbPrinter;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.CheckBox cbAutoPrint;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboAction;
        private System.Windows.Forms.Button btnExecuteAction;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtAmount;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblConnectionStatus;
        private System.Windows.Forms.Button btnDownloadDataset;
        private System.Windows.Forms.Button btnDownloadSoftware;
        private System.Windows.Forms.Button btnLastTransaction;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.TextBox txtDisplayText;
        private System.Windows.Forms.Button btnClearDisplayText;
        private System.Windows.Forms.Button btnClearReceipt;
        private System.Windows.Forms.Label lblTerminalStatus;
        private System.Windows.Forms.Button btnReprintRecept;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCashback;
    }
}
