namespace Nets.Integration.Forms
{
    partial class ReceiptSelectorForm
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
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.lbRecepts = new System.Windows.Forms.ListBox();
            this.receiptBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.receiptBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dtpDate
            // 
            this.dtpDate.Location = new System.Drawing.Point(12, 12);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(228, 20);
            this.dtpDate.TabIndex = 0;
            this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            // 
            // lbRecepts
            // 
            this.lbRecepts.DataSource = this.receiptBindingSource;
            this.lbRecepts.DisplayMember = "Title";
            this.lbRecepts.FormattingEnabled = true;
            this.lbRecepts.Location = new System.Drawing.Point(12, 38);
            this.lbRecepts.Name = "lbRecepts";
            this.lbRecepts.Size = new System.Drawing.Size(228, 381);
            this.lbRecepts.TabIndex = 1;
            this.lbRecepts.SelectedIndexChanged += new System.EventHandler(this.lbRecepts_SelectedIndexChanged);
            // 
            // receiptBindingSource
            // 
            this.receiptBindingSource.DataSource = typeof(Ixnomex.CloudPrinter.Shared.Models.UI.ReceiptItem);
            // 
            // ReceiptSelectorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 429);
            this.Controls.Add(this.lbRecepts);
            this.Controls.Add(this.dtpDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReceiptSelectorForm";
            this.Text = "Vælg kvittering";
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.ReceiptSelectorForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.receiptBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.ListBox lbRecepts;
        private System.Windows.Forms.BindingSource receiptBindingSource;
    }
}
