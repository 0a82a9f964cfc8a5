/*
 * Shows a dialog that lists the receipts logged for one day and reports the one the user picks.
 * Choosing a date reads one receipts text file from the log folder and splits it into receipts at
 * the start and end markers. Each receipt becomes an item whose first line is its list title and
 * whose remaining lines are its body. The `_ready` flag stops list and date events from firing
 * while controls are being built or the list is being refilled. Each selection raises
 * `ReceiptSelected` with the body text only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using Ixnomex.CloudPrinter.Shared.Models.UI;

namespace Nets.Integration.Forms
{
    public partial class ReceiptSelectorForm : Form
    {
        /// <summary>
        /// Stays false until `InitializeComponent` returns, so control events raised during setup
        /// are ignored.
        /// </summary>
        bool _ready;
        string _logFolderPath;

        public event EventHandler<ReceiptSelectedArgs> ReceiptSelected;

        /// <summary>
        /// A null receipt, such as when the list is empty, raises nothing. Otherwise the event
        /// carries `Text`, which is the body without the title line.
        /// </summary>
        public void OnReceiptSelected(ReceiptItem receipt)
        {
            if (receipt != null)
                this.ReceiptSelected?.Invoke(this, new ReceiptSelectedArgs(receipt?.Text));
        }

        public ReceiptSelectorForm(string logFolderPath)
        {
            this._logFolderPath = logFolderPath;

            InitializeComponent();
            this._ready = true;
        }

        private void ReceiptSelectorForm_Shown(object sender, EventArgs e)
        {
            this.LoadReceipts(this.dtpDate.Value);
        }

        private void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (this._ready)
                this.LoadReceipts(this.dtpDate.Value.Date);
        }

        private void LoadReceipts(DateTime date)
        {
            // Clearing and refilling the binding source changes the selection. With the flag off,
            // that raises no event per item, and only the single call at the end reports the
            // result.
            this._ready = false;

            this.receiptBindingSource.Clear();

            var itemList = new List<ReceiptItem>();

            var receiptFilePath = Path.Combine(this._logFolderPath, $"{date:yyyyMMdd}_receipts.txt");

            if(File.Exists(receiptFilePath))
            {
                var receiptFileText = "";

                using (var streamReader = new StreamReader(receiptFilePath))
                    receiptFileText = streamReader.ReadToEnd();

                // Text between an end marker and the next start marker also becomes a segment. It
                // is usually only line breaks, which the whitespace check below skips.
                var segments = receiptFileText.Split(new string[] { "*** RECEIPT START ***", "*** RECEIPT END ***" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var s in segments)
                {
                    if (string.IsNullOrWhiteSpace(s)) continue;

                    var receiptText = this.FixNewline(s);

                    // Removes leading line breaks so the first line is the title. The loop stops
                    // once two or fewer characters remain.
                    while(receiptText != null && receiptText.Length > 2 && receiptText.StartsWith(Environment.NewLine))
                        receiptText = receiptText.Substring(Environment.NewLine.Length);

                    itemList.Add(new ReceiptItem { Text = this.TrimFirstLine(receiptText), Title = this.GetFirstLine(receiptText) });
                }
            }

            // Lists the last receipt in the file first.
            itemList.Reverse();

            foreach(var item in itemList)
                this.receiptBindingSource.Add(item);

            this._ready = true;

            this.OnReceiptSelected(this.lbRecepts.SelectedItem as ReceiptItem);
        }

        private string TrimFirstLine(string text)
        {
            // If the text has no line break, it is returned unchanged and doubles as the body.
            if (!string.IsNullOrEmpty(text) && text.Contains(Environment.NewLine))
                text = text.Substring(text.IndexOf(Environment.NewLine) + Environment.NewLine.Length);

            return text;
        }

        private string FixNewline(string recepitText)
        {
            // Converts every break to a placeholder first, so "\r\n" counts as one break. For
            // example, "a\r\nb\rc" becomes "a@@@b@@@c", which then becomes three lines.
            return recepitText?
                .Replace("\r\n", "@@@")
                .Replace("\n", "@@@")
                .Replace("\r", "@@@")
                .Replace("@@@", Environment.NewLine);
        }

        private string GetFirstLine(string recepitText)
        {
            var parts = recepitText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // Blank lines are dropped before counting. A receipt with only one non-empty line
            // therefore gets the title "???".
            if (parts.Length <= 1) return "???";

            return parts[0];
        }

        private void lbRecepts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._ready)
                this.OnReceiptSelected(this.lbRecepts.SelectedItem as ReceiptItem);
        }
    }
}
