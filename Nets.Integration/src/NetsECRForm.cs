/*
 * Drives a payment terminal through the NetsTerminal singleton. Buttons start threads that send
 * ActionRequest values to ExecuteTerminalActionAsync. Terminal events come back as display text,
 * receipt text, connection state and readiness, and the handlers move them onto the UI thread with
 * Invoke. The log folder, receipt printer and auto-print flag are read from ISettingsRepository at
 * construction and written back when the controls change. The constructor subscribes five handlers
 * and FormClosing removes the same five, so the singleton holds no reference to a closed form.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using Ixnomex.CloudPrinter.Shared.Models.UI;
using Nets.Integration.Helpers;
using Nets.Integration.Forms;


namespace Nets.Integration
{
    public partial class NetsECRForm : Form
    {
        private readonly ISettingsRepository _settingsRepository;
        private readonly string? _terminalId;
        private readonly string? _vendorExtendedInfo;
        /// <summary>
        /// Stays false while InitSettings fills the controls, so the printer and auto-print change
        /// handlers do not write settings during start-up.
        /// </summary>
        private bool _initializeComponentCompleted = false;

        /// <summary>
        /// Order matters: InitSettings and InitECR need the controls that InitializeComponent
        /// creates, and the flag is set last so that setting selections in InitSettings is not
        /// saved as a user change. Handlers are subscribed only after the controls they write to
        /// exist.
        /// </summary>
        public NetsECRForm(ISettingsRepository settingsRepository, string? terminalId)
        {
            _settingsRepository = settingsRepository;
            _terminalId = terminalId;

            InitializeComponent();
            InitSettings();
            InitECR();
            NetsTerminal.Instance.ShowDisplayMessageEvent += Instance_ShowDisplayMessageEvent;
            NetsTerminal.Instance.ShowReceiptEvent += Instance_ShowReceiptEvent;
            NetsTerminal.Instance.TerminalConnectionStatusChanged += Instance_TerminalConnectionStatusChanged;
            NetsTerminal.Instance.TerminalReadyChanged += Instance_TerminalReadyChanged;
            NetsTerminal.Instance.RequestConfirmation += Instance_RequestConfirmation;

            _initializeComponentCompleted = true;
        }

        /// <summary>
        /// MessageBox.Show runs on whichever thread raised the event, with no Invoke. The Yes or No
        /// answer is sent back through ConfirmationResponseAsync.
        /// </summary>
        private void Instance_RequestConfirmation(object? sender, TextEventArgs e)
        {
            DialogResult result = MessageBox.Show(e.Text, "Bekræft", MessageBoxButtons.YesNo);
            NetsTerminal.Instance.ConfirmationResponseAsync(result == DialogResult.Yes);
        }

        /// <summary>
        /// Line endings are first reduced to \n and then expanded to \r\n so the TextBox breaks
        /// lines. For example "A\rB\r\nC" becomes "A\nB\nC" and then "A\r\nB\r\nC". Each new
        /// message is put above the older text after a blank line, so the newest is on top; a null
        /// text adds only the blank line.
        /// </summary>
        private void Instance_ShowDisplayMessageEvent(object? sender, TextEventArgs e)
        {
            txtDisplayText.Invoke(new MethodInvoker(delegate {
                txtDisplayText.Text = e.Text?.Replace("\r\n", "\n")?.Replace("\r", "\n")?.Replace("\n", "\r\n") + Environment.NewLine + Environment.NewLine + txtDisplayText.Text;
            }));
        }

        /// <summary>
        /// true gives a green "Connected" and false gives a red "Connecting". This replaces the
        /// "[ConnectionStatus]" text set in the designer.
        /// </summary>
        private void Instance_TerminalConnectionStatusChanged(object? sender, BooleanEventArgs e)
        {
            lblConnectionStatus.Invoke(new MethodInvoker(delegate {
                lblConnectionStatus.ForeColor = e.Status ? Color.Green : Color.Red;
                lblConnectionStatus.Text = e.Status ? "Connected" : "Connecting";
            }));
        }

        /// <summary>
        /// true gives a green "Ready" and false gives a red "Busy".
        /// </summary>
        private void Instance_TerminalReadyChanged(object? sender, BooleanEventArgs e)
        {
            lblTerminalStatus.Invoke(new MethodInvoker(delegate {
                lblTerminalStatus.ForeColor = e.Status ? Color.Green : Color.Red;
                lblTerminalStatus.Text = e.Status ? "Ready" : "Busy";
            }));
        }

        /// <summary>
        /// Unlike the display box, each receipt replaces the previous text instead of being added
        /// to it.
        /// </summary>
        private void Instance_ShowReceiptEvent(object? sender, TextEventArgs e)
        {
            txtReceiptText.Invoke(new MethodInvoker(delegate {
                txtReceiptText.Text = e.Text?.Replace("\n", "\r\n");
            }));
        }

        /// <summary>
        /// The "Vælg printer" entry is added at index 0 only when the stored printer is empty or
        /// not installed. With stored "P2" and installed printers [P1, P2], the list is [P1, P2]
        /// and the loop below selects index 1. With stored "X", the list is [Vælg printer, P1, P2]
        /// and index 0 stays selected.
        /// </summary>
        private void InitSettings()
        {
            txtNetsLogFolder.Text = _settingsRepository.Get<string>("LogFolderPath");

            cbAutoPrint.Checked = _settingsRepository.Get<bool>("AutoPrint");

            string? printerSelected = _settingsRepository.Get<string>("ReceiptPrinter");
            // InstalledPrinters is a non-generic collection of printer names, so Cast<string> is
            // needed before using LINQ on it.
            string[] printers = PrinterSettings.InstalledPrinters.Cast<string>().ToArray();

            if (string.IsNullOrEmpty(printerSelected) || !printers.Contains(printerSelected))
            {
                cbPrinter.Items.Add("Vælg printer");
                cbPrinter.SelectedIndex = 0;
            }

            foreach (string printer in printers)
            {
                cbPrinter.Items.Add(printer);
            }

            if (!string.IsNullOrEmpty(printerSelected) && printers.Contains(printerSelected))
            {
                for (int i = 0; i < cbPrinter.Items.Count; i++)
                {
                    if (cbPrinter.Items[i].ToString() == printerSelected)
                    {
                        cbPrinter.SelectedIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Each ComboItem pairs a CloudAction value, stored as an int, with its label.
        /// btnExecuteAction_Click casts Key back to CloudAction. Selecting index 0 means a
        /// SelectedItem exists from the start, and the DropDownList style keeps the user from
        /// clearing it.
        /// </summary>
        private void InitECR()
        {
            comboAction.Items.Add(new ComboItem((int)CloudAction.Payment, "Betaling"));
            comboAction.Items.Add(new ComboItem((int)CloudAction.Refund, "Tilbagebetaling"));
            comboAction.Items.Add(new ComboItem((int)CloudAction.ForceOffline, "Tving Offline"));
            comboAction.Items.Add(new ComboItem((int)CloudAction.VoidTransaction, "Annuller seneste transaktion"));
            comboAction.SelectedIndex = 0;
        }

        /// <summary>
        /// Like the other terminal buttons, this starts a dedicated thread that blocks on the
        /// terminal call, so the UI thread stays free to handle the events the call raises.
        /// </summary>
        private void btnXReport_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(XReport);
            thread.Start();
        }

        private void btnZReport_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(ZReport);
            thread.Start();
        }

        private void txtNetsLogFolder_TextChanged(object sender, EventArgs e)
        {
            // Has no initialization guard, so it saves on every keystroke and also when
            // InitSettings loads the stored value.
            _settingsRepository.Update<string>("LogFolderPath", txtNetsLogFolder.Text);
        }

        private void btnReconcilation_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(ReconcilationTerminal);
            thread.Start();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(OpenTerminalConnection);
            thread.Start();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            txtAmount.Clear();
            txtCashback.Clear();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(CancelTerminal);
            thread.Start();
        }

        /// <summary>
        /// The amount must parse. An empty cashback counts as valid and stays 0. Both inputs are
        /// cleared before the check, so invalid input is dropped and no request is sent. For
        /// example, amount "abc" sends nothing, while amount "100" with an empty cashback sends
        /// Amount 100 and CashbackAmount 0.
        /// </summary>
        private void btnExecuteAction_Click(object sender, EventArgs e)
        {
            bool success = decimal.TryParse(txtAmount.Text, out decimal amount);
            bool successC = true;
            decimal cashback = default;
            if (!string.IsNullOrEmpty(txtCashback.Text))
            {
                successC = decimal.TryParse(txtCashback.Text, out cashback);
            }
            txtAmount.Clear();
            txtCashback.Clear();
            txtReceiptText.Clear();
            if (success && successC)
            {
                var action = new ActionRequest
                {
                    CloudAction = (CloudAction)((ComboItem)comboAction.SelectedItem).Key,
                    Amount = amount,
                    CashbackAmount = cashback
                };

                // The async lambda lets the thread finish at its first await. The rest of the
                // request runs on pool threads, and MakePayment shows any exception in the display
                // box.
                Thread thread = new Thread(async () => await MakePayment(action));
                thread.Start();
            }
        }

        /// <summary>
        /// GetResult blocks this worker thread until the terminal call finishes. Any exception is
        /// raised on this thread and is not caught here, unlike in MakePayment. The other terminal
        /// methods below follow the same pattern with their own CloudAction.
        /// </summary>
        private void OpenTerminalConnection()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.ShowConnectTerminal })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void CloseTerminalConnection()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.ShowDisconnectTerminal })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void ReconcilationTerminal()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.ShowReconciliation })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void CancelTerminal()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.Cancel })
               .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void ZReport()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.ShowZReport })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void XReport()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.ShowXReport })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void LastTransaction()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.ShowLastTransactions })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void DownloadSoftware()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.DownloadSoftware })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void DownloadDataset()
        {
            NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest { CloudAction = CloudAction.DownloadDataset })
                .ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void cbPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the "Vælg printer" entry saves that text as the printer name too, because
            // the handler stores SelectedItem.ToString() as it stands.
            if (_initializeComponentCompleted)
            {
                _settingsRepository.Update<string>("ReceiptPrinter", cbPrinter.SelectedItem.ToString());
            }
        }

        private void cbAutoPrint_CheckedChanged(object sender, EventArgs e)
        {
            if (_initializeComponentCompleted)
            {
                _settingsRepository.Update<bool>("AutoPrint", cbAutoPrint.Checked);
            }
        }

        /// <summary>
        /// Awaited failures are passed to the display handler. That handler uses Invoke, so it is
        /// safe to call from the pool thread this method continues on.
        /// </summary>
        private async Task MakePayment(ActionRequest request)
        {
            try
            {
                await NetsTerminal.Instance.ExecuteTerminalActionAsync(request);
            }
            catch (Exception ex)
            {
                Instance_ShowDisplayMessageEvent(this, new TextEventArgs(ex.Message));
            }
        }

        /// <summary>
        /// The status handlers were already subscribed in the constructor, so any events
        /// PublishState raises update the status labels when the form first shows.
        /// </summary>
        private void NetsECRForm_Load(object sender, EventArgs e)
        {
            NetsTerminal.Instance.PublishState();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints whatever the receipt box currently holds, including text loaded through the
            // reprint selector.
            PrintHelper.Print(txtReceiptText.Text);
        }

        /// <summary>
        /// Prints only when the auto-print box is checked, using the current receipt text.
        /// </summary>
        private void AutoPrint()
        {
            if (cbAutoPrint.Checked)
            {
                PrintHelper.Print(txtReceiptText.Text);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(CloseTerminalConnection);
            thread.Start();
        }

        private void btnLastTransaction_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(LastTransaction);
            thread.Start();
        }

        private void btnDownloadSoftware_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(DownloadSoftware);
            thread.Start();
        }

        private void btnDownloadDataset_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(DownloadDataset);
            thread.Start();
        }

        /// <summary>
        /// Removes the same five handlers the constructor added. Without this, the singleton would
        /// keep the closed form alive and call Invoke on its disposed controls.
        /// </summary>
        private void NetsECRForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            NetsTerminal.Instance.ShowDisplayMessageEvent -= Instance_ShowDisplayMessageEvent;
            NetsTerminal.Instance.ShowReceiptEvent -= Instance_ShowReceiptEvent;
            NetsTerminal.Instance.TerminalConnectionStatusChanged -= Instance_TerminalConnectionStatusChanged;
            NetsTerminal.Instance.TerminalReadyChanged -= Instance_TerminalReadyChanged;
            NetsTerminal.Instance.RequestConfirmation -= Instance_RequestConfirmation;
        }

        private void btnClearDisplayText_Click(object sender, EventArgs e)
        {
            txtDisplayText.Text = "";
        }

        private void btnClearReceipt_Click(object sender, EventArgs e)
        {
            txtReceiptText.Text = "";
        }

        private void btnReprintRecept_Click(object sender, EventArgs e)
        {
            // The log folder is read from the settings store, which txtNetsLogFolder_TextChanged
            // updates on every edit, so it matches the text box.
            string? logFolderPath = _settingsRepository.Get<string>("LogFolderPath");
            // The selector is shown modeless. It reports its choice through the ReceiptSelected
            // event instead of a dialog result.
            ReceiptSelectorForm receiptSelectorForm = new ReceiptSelectorForm(logFolderPath) { TopLevel = true };
            receiptSelectorForm.ReceiptSelected += ReceiptSelectorForm_ReceiptSelected;
            receiptSelectorForm.Show();
        }

        /// <summary>
        /// Invoke allows the event to come from a non-UI thread. The chosen receipt replaces the
        /// receipt box text without normalizing line endings.
        /// </summary>
        private void ReceiptSelectorForm_ReceiptSelected(object? sender, ReceiptSelectedArgs e)
        {
            txtReceiptText.Invoke(new MethodInvoker(delegate {
                txtReceiptText.Text = e.ReceiptText;
            }));
        }
    }
}
