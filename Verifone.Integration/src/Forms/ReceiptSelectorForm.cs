/*
 * Lists the receipts logged for a chosen day and reports the one the user picks. When the form is
 * shown, or the date changes, it reads the day's receipt file, splits it into receipts and binds
 * them in reverse file order. Each receipt's first line is its title, and selecting a receipt
 * raises ReceiptSelected with the rest of its text. The _ready flag keeps date and selection
 * events quiet while the list is rebuilt.
 */
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using Ixnomex.CloudPrinter.Shared.Models.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Verifone.Integration.Forms
{
    public partial class ReceiptSelectorForm : Form
    {
        /// <summary>
        /// Stays false until InitializeComponent finishes and while LoadReceipts rebinds, so
        /// binding-driven selection changes raise no event.
        /// </summary>
        private bool _ready;
        private string _logFolderPath;

        public event EventHandler<ReceiptSelectedArgs> ReceiptSelected;
        public void OnReceiptSelected(ReceiptItem receipt)
        {
            if (receipt != null)
            {
                // The event carries only the receipt body, with the title line removed.
                this.ReceiptSelected?.Invoke(this, new ReceiptSelectedArgs(receipt?.Text));
            }
        }

        public ReceiptSelectorForm(string logFolderPath)
        {
            _logFolderPath = logFolderPath;
            InitializeComponent();
            _ready = true;
        }

        private void ReceiptSelectorForm_Shown(object sender, EventArgs e)
        {
            // The time of day is ignored because only the date part forms the file name.
            LoadReceipts(dtpDate.Value);
        }

        private void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (_ready)
            {
                LoadReceipts(dtpDate.Value.Date);
            }
        }

        private void LoadReceipts(DateTime date)
        {
            _ready = false;
            receiptBindingSource.Clear();
            List<ReceiptItem> receipts = new List<ReceiptItem>();
            // The file name is the date formatted as yyyyMMdd followed by "_receipts.txt".
            var filePath = Path.Combine(_logFolderPath, date.ToString("yyyyMMdd") + "_receipts.txt");
            if (File.Exists(filePath))
            {
                var lines = "";
                using (TextReader tr = new StreamReader(filePath))
                {
                    lines = tr.ReadToEnd();
                }
                // The split yields the receipt bodies and also the text between markers;
                // whitespace-only gaps are dropped below.
                var recs = lines.Split(new string[] { "*** RECEIPT START ***", "*** RECEIPT END ***" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var rec in recs)
                {
                    if (!string.IsNullOrWhiteSpace(rec))
                    {
                        var line = FixNewline(rec);
                        // Leading newlines are removed so the title comes from the first real
                        // line.
                        while (line != null && line.Length > 2 && line.StartsWith(Environment.NewLine))
                        {
                            line = line.Substring(Environment.NewLine.Length);
                        }
                        receipts.Add(new ReceiptItem
                        {
                            Text = this.TrimFirstLine(line),
                            Title = this.GetFirstLine(line)
                        });
                    }
                }
            }
            receipts.Reverse();
            foreach (var receipt in receipts)
            {
                receiptBindingSource.Add(receipt);
            }
            _ready = true;
            // Reports whatever is selected after the rebind; an empty list gives null, so no event
            // is raised.
            this.OnReceiptSelected(lbRecepts.SelectedItem as ReceiptItem);
        }

        private string TrimFirstLine(string text)
        {
            if (!string.IsNullOrEmpty(text)
                && text.Contains(Environment.NewLine))
            {
                text = text.Substring(text.IndexOf(Environment.NewLine) + Environment.NewLine.Length);
            }
            return text;
        }

        private string FixNewline(string recepitText)
        {
            // A placeholder keeps "\r\n" from turning into two newlines once lone "\r" and "\n"
            // are replaced.
            return recepitText?.Replace("\r\n", "@@@").Replace("\n", "@@@").Replace("\r", "@@@").Replace("@@@", Environment.NewLine);
        }

        private string GetFirstLine(string recepitText)
        {
            string[] lines = recepitText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // A receipt with only one nonblank line gets "???" as its title.
            if (lines.Length > 1) return lines[0];
            else return "???";
        }

        private void lbRecepts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ready)
            {
                this.OnReceiptSelected(lbRecepts.SelectedItem as ReceiptItem);
            }
        }
    }
}
