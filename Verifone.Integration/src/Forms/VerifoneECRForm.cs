/*
 * A Windows Forms window that drives the shared VerifoneTerminal instance and shows what the
 * terminal sends back. The user picks a sale action and amounts or presses an administration
 * button, and each request is started on a new thread. The terminal's display text, receipts,
 * status flags and confirmation prompts arrive as events from other threads and are marshalled to
 * the UI thread with Invoke. The log folder, auto print flag and receipt printer are loaded from
 * the settings repository in Init and written back as soon as the user changes each control. The
 * constructor subscribes to the terminal's events and Dispose removes those subscriptions, so the
 * shared instance stops calling into a closed window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Ixnomex.CloudPrinter.Shared.Models.UI;
using Verifone.Integration.Helpers;

namespace Verifone.Integration.Forms
{
    public class VerifoneECRForm : Form
    {
        /// <summary>
        /// Settings store keyed by "LogFolderPath", "AutoPrint" and "ReceiptPrinter". Init reads
        /// it, the three settings handlers write to it, and the reprint button reads the log folder
        /// from it.
        /// </summary>
        private readonly ISettingsRepository _settingsRepository;

        public VerifoneECRForm(ISettingsRepository settingsRepository, string terminalId)
        {
            _settingsRepository = settingsRepository;
            // Must run before Init, because Init fills controls that are created here. The
            // designer handlers for cbAutoPrint and txtLogFolder are attached here too, so they
            // are already live while Init loads their values.
            InitializeComponent();
            Init();
            // Attached after Init has selected the saved printer, so only a user's pick is saved.
            cbPrinter.SelectedIndexChanged += cbPrinter_SelectedIndexChanged;

            // The terminal is a shared instance, and its events fire from other threads. The
            // handlers therefore marshal to the UI thread through Invoke.
            VerifoneTerminal.Instance.ShowDisplayMessageEvent += Instance_ShowDisplayMessageEvent;
            VerifoneTerminal.Instance.ShowReceiptEvent += Instance_ShowReceiptEvent;
            VerifoneTerminal.Instance.TerminalConnectionStatusChanged += Instance_TerminalConnectionStatusChanged;
            VerifoneTerminal.Instance.TerminalReadyChanged += Instance_TerminalReadyChanged;
            // This handler blocks the thread that raises the event until the user has answered the
            // prompt.
            VerifoneTerminal.Instance.RequestConfirmation += Instance_RequestConfirmation;
        }

        /// <summary>
        /// Shows a modal Yes/No box over this window, on its UI thread, and sends the answer back to
        /// the terminal. Because the box is YesNo, one of the two branches always runs.
        /// </summary>
        private void Instance_RequestConfirmation(object sender, Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs.TextEventArgs e)
        {
            // Invoke waits for the UI thread to run the lambda and returns the result as an
            // object, so the raising thread pauses while the box is open. Passing this as owner
            // keeps the box tied to this TopMost window.
            DialogResult result = (DialogResult)Invoke(new Func<DialogResult>(() => MessageBox.Show(this, e.Text, "Bekræft", MessageBoxButtons.YesNo)));
            if (result == DialogResult.Yes)
            {
                VerifoneTerminal.Instance.ConfirmationResponseAsync(true);
            }
            else if (result == DialogResult.No)
            {
                VerifoneTerminal.Instance.ConfirmationResponseAsync(false);
            }
        }

        #region Init 
        /// <summary>
        /// Loads the stored settings into the controls and fills the printer and action lists. It
        /// runs once, from the constructor, before cbPrinter's change handler is attached.
        /// </summary>
        private void Init()
        {
            // If the stored path is not empty, setting Text raises TextChanged, and the same value
            // is written back to the store.
            txtLogFolder.Text = _settingsRepository.Get<string>("LogFolderPath");
            cbAutoPrint.Checked = _settingsRepository.Get<bool>("AutoPrint");

            // Example: installed printers "A" and "B" with "B" saved. The placeholder is skipped,
            // the items become A and B, and the loop below selects index 1. If "C" is saved
            // instead, the items become the placeholder, A and B, and index 0 stays selected.
            string printer = _settingsRepository.Get<string>("ReceiptPrinter");
            // The installed names are read once into an array, so the Contains checks and the item
            // loop work on the same snapshot.
            string[] printerList = PrinterSettings.InstalledPrinters.Cast<string>().ToArray();
            // The placeholder is added only when no saved printer exists or it is no longer
            // installed. In that case it sits at index 0 and is selected.
            if (string.IsNullOrEmpty(printer) || !printerList.Contains(printer))
            {
                cbPrinter.Items.Add("Vælg printer");
                cbPrinter.SelectedIndex = 0;
            }
            foreach (var printerName in printerList)
            {
                cbPrinter.Items.Add(printerName);
            }

            // Reselects the saved printer by name. When the setting is empty, no item matches and
            // the placeholder stays selected. When the saved name is missing, this block is
            // skipped and the placeholder set above stays selected.
            if (string.IsNullOrEmpty(printer) || printerList.Contains(printer))
            {
                // The loop does not stop at the first match. If two items have the same text, the
                // last one is selected.
                for (int i = 0; i < cbPrinter.Items.Count; i++)
                {
                    if (cbPrinter.Items[i].ToString() == printer)
                    {
                        cbPrinter.SelectedIndex = i;
                    }
                }
            }

            // Each item stores its CloudAction as an int key, and btnExecute_Click casts it back.
            // Only these three actions use the amount fields. The other actions have their own
            // buttons.
            comboAction.Items.Add(new ComboItem((int)CloudAction.Payment, "Betaling"));
            comboAction.Items.Add(new ComboItem((int)CloudAction.Refund, "Tilbagebetaling"));
            comboAction.Items.Add(new ComboItem((int)CloudAction.ForceOffline, "Tving Offline"));
            // Makes Payment the default action.
            comboAction.SelectedIndex = 0;
        }

        /// <summary>
        /// Hooked to Load in InitializeComponent. The window handle exists by then, so the Invoke
        /// calls in the state handlers can succeed. In the constructor they would throw and be
        /// swallowed.
        /// </summary>
        private void VerifoneECRForm_Load(object sender, EventArgs e)
        {
            // Asks the terminal to raise its current state again. The status labels are then
            // filled as soon as the window is loaded, not only on the next change.
            VerifoneTerminal.Instance.PublishState();
        }

        /// <summary>
        /// Maps the flag onto the connection label: true shows green "Online", false shows red
        /// "Offline". Invoke blocks the terminal's thread until the label is updated.
        /// </summary>
        private void Instance_TerminalConnectionStatusChanged(object sender, Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs.BooleanEventArgs e)
        {
            try
            {
                // Invoke throws if the label's handle is not created yet or is already destroyed,
                // for example while the form is closing. The empty catch drops the update in that
                // case.
                lblConnectionStatus.Invoke(new MethodInvoker(() =>
                {
                    if (e.Status)
                    {
                        lblConnectionStatus.Text = "Online";
                        lblConnectionStatus.ForeColor = Color.Green;
                    }
                    else
                    {
                        lblConnectionStatus.Text = "Offline";
                        lblConnectionStatus.ForeColor = Color.Red;
                    }
                }));
            }
            catch { }
        }

        /// <summary>
        /// Same pattern as the connection handler: true shows green "Ready", false shows red
        /// "Busy".
        /// </summary>
        private void Instance_TerminalReadyChanged(object sender, Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs.BooleanEventArgs e)
        {
            try
            {
                lblTerminalStatus.Invoke(new MethodInvoker(() =>
                {
                    if (e.Status)
                    {
                        lblTerminalStatus.Text = "Ready";
                        lblTerminalStatus.ForeColor = Color.Green;
                    }
                    else
                    {
                        lblTerminalStatus.Text = "Busy";
                        lblTerminalStatus.ForeColor = Color.Red;
                    }
                }));
            }
            catch { }
        }
        /// <summary>
        /// Each event replaces the whole receipt box text and does not append to it.
        /// </summary>
        private void Instance_ShowReceiptEvent(object sender, Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs.TextEventArgs e)
        {
            try
            {
                txtReceiptText.Invoke(new MethodInvoker(() =>
                {
                    txtReceiptText.Text = e.Text;
                }));
            }
            catch { }
        }

        /// <summary>
        /// Each event replaces the whole display box text, just as receipts do.
        /// </summary>
        private void Instance_ShowDisplayMessageEvent(object sender, Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs.TextEventArgs e)
        {
            try
            {
                txtDisplayText.Invoke(new MethodInvoker(() =>
                {
                    txtDisplayText.Text = e.Text;
                }));
            }
            catch { }
        }

        private void cbAutoPrint_CheckedChanged(object sender, EventArgs e)
        {
            // Every toggle is written straight to the settings store. Because Init sets Checked
            // after the handler is attached, loading can also trigger a write of the same value.
            _settingsRepository.Update<bool>("AutoPrint", cbAutoPrint.Checked);
        }

        private void txtLogFolder_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so partial paths are stored while the user types.
            // ReprintReceipt reads the value from the store, not from the text box.
            _settingsRepository.Update<string>("LogFolderPath", txtLogFolder.Text);
        }

        /// <summary>
        /// Picking the placeholder stores its own text. On the next start that name is not an
        /// installed printer, so Init adds the placeholder again and selects it.
        /// </summary>
        private void cbPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            _settingsRepository.Update<string>("ReceiptPrinter", cbPrinter.SelectedItem.ToString());
        }

        #endregion

        #region btn events

        private void btnReprintReceipt_Click(object sender, EventArgs e)
        {
            string logFolderPath = _settingsRepository.Get<string>("LogFolderPath");
            // A separate, non-modal window lists receipts from the stored log folder. A selection
            // is copied into the receipt box through ReceiptSelected.
            ReceiptSelectorForm form = new ReceiptSelectorForm(logFolderPath)
            {
                TopLevel = true
            };
            // The handler is attached on every click, and each opened selector has its own
            // subscription.
            form.ReceiptSelected += ReceiptSelectorForm_ReceiptSelected;
            form.Show();
        }
        /// <summary>
        /// Invoke moves the update onto the UI thread whichever thread the selector raises the
        /// event on. The selected text overwrites anything the terminal put in the receipt box.
        /// </summary>
        private void ReceiptSelectorForm_ReceiptSelected(object sender, Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs.ReceiptSelectedArgs e)
        {
            txtReceiptText.Invoke(new MethodInvoker(() =>
            {
                txtReceiptText.Text = e.ReceiptText;
            }));
        }

        /// <summary>
        /// Builds one ActionRequest from the chosen action and the two amount fields.
        /// decimal.TryParse uses the current culture, so under a culture with a comma decimal
        /// separator "12,50" parses as 12.50.
        /// </summary>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            decimal amount;
            // The action key comes from the ComboItem added in Init and is cast back to
            // CloudAction. SelectedIndex is set to 0 there, so SelectedItem is not null here.
            var cloudAction = (CloudAction)((ComboItem)comboAction.SelectedItem).Key;
            // A blank or unparsable cashback leaves cashAmount at zero, so the request is still
            // sent with no cashback.
            decimal.TryParse(txtCashbackAmount.Text, out decimal cashAmount);
            // Receipt and display text are cleared before the request starts, so the terminal
            // events that follow fill empty boxes.
            txtReceiptText.Text = "";
            txtDisplayText.Text = "";

            // The request is sent only if the purchase amount parses. Either way both amount
            // fields are cleared below, so an invalid entry is discarded without a message.
            if (decimal.TryParse(txtPurchaseAmount.Text, out amount))
            {
                // Each action runs on a new thread whose async lambda returns at its first await,
                // so the thread ends early and nothing here observes the result. An exception is
                // caught and dropped, since one leaving the async lambda would end the process.
                // The UI thread never blocks while the terminal works.
                Thread thread = new Thread(async () =>
                {
                    try
                    {
                        // The lambda captures amount, cashAmount and cloudAction, which are new
                        // locals on each click. Clearing the text boxes below therefore cannot
                        // change a request that has already been sent.
                        await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                        {
                            Amount = amount,
                            CashbackAmount = cashAmount,
                            CloudAction = cloudAction
                        });
                    }
                    catch { }
                });
                thread.Start();
            }

            // The fields are cleared right after the thread starts, not after the terminal
            // finishes, so the user can type the next amounts at once.
            txtPurchaseAmount.Text = "";
            txtCashbackAmount.Text = "";
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // A Cancel request carries no amount. It is sent regardless of whether an action is
            // running.
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.Cancel
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Sends ZReport with no amounts, using the same start-and-forget thread pattern as Cancel.
        /// The click returns at once.
        /// </summary>
        private void btnZReport_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.ZReport
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Sends XReport with no amounts, using the same thread pattern. Any failure is dropped
        /// silently.
        /// </summary>
        private void btnXReport_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.XReport
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Sends Reconciliation with no amounts, using the same thread pattern.
        /// </summary>
        private void btnReconcilation_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.Reconciliation
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Sends OpenTerminal. The connection label is not touched here. It changes only when the
        /// terminal raises TerminalConnectionStatusChanged.
        /// </summary>
        private void btnConnectToTerminal_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.OpenTerminal
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Sends CloseTerminal with the same thread pattern. As with opening, status labels follow
        /// the terminal's events, not this click.
        /// </summary>
        private void btnCloseTerminal_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.CloseTerminal
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Sends LastTransaction with no amounts, using the same thread pattern.
        /// </summary>
        private void btnLastTransaction_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest
                    {
                        CloudAction = CloudAction.LastTransaction
                    });
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Wired to btnClear, the "Ryd" button in the sale group.
        /// </summary>
        private void btnClearAmounts_Click(object sender, EventArgs e)
        {
            // Clears only the input fields. Nothing is sent to the terminal.
            txtPurchaseAmount.Clear();
            txtCashbackAmount.Clear();
        }

        /// <summary>
        /// Prints the receipt box text exactly as shown, whether it came from the terminal or from
        /// the reprint selector.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintHelper.Print(txtReceiptText.Text);
        }

        /// <summary>
        /// Clears only the receipt box on screen. Nothing is sent to the terminal.
        /// </summary>
        private void btnClearReceipt_Click(object sender, EventArgs e)
        {
            txtReceiptText.Clear();
        }

        /// <summary>
        /// Clears only the display text box on screen.
        /// </summary>
        private void btnClearDisplayText_Click(object sender, EventArgs e)
        {
            txtDisplayText.Clear();
        }
        #endregion

        #region generated code
        private IContainer components = null;
        private GroupBox groupBox1;
        private Button btnExecute;
        private Label label2;
        private TextBox txtCashbackAmount;
        private Label label1;
        private ComboBox comboAction;
        private TextBox txtPurchaseAmount;
        private Label lblAction;
        private Button btnCancel;
        private GroupBox groupBox2;
        private Button btnReprintReceipt;
        private Button btnCloseTerminal;
        private Button btnConnectToTerminal;
        private GroupBox groupBox3;
        private TextBox txtLogFolder;
        private CheckBox cbAutoPrint;
        private Label label3;
        private Label label4;
        private ComboBox cbPrinter;
        private GroupBox groupBox4;
        private Label lblConnectionStatus;
        private TextBox txtDisplayText;
        private Button btnClearDisplayText;
        private TextBox txtReceiptText;
        private Button btnPrint;
        private Button btnClearReceipt;
        private Label lblTerminalStatus;
        private Button btnClear;
        private Button btnZReport;
        private Button btnXReport;
        private Button btnReconcilation;
        private Button btnLastTransaction;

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
            // The terminal is a shared instance that outlives this window. Without removing these
            // handlers it would keep the form referenced and keep calling handlers whose Invoke
            // throws on a destroyed handle.
            if (disposing)
            {
                VerifoneTerminal.Instance.ShowDisplayMessageEvent -= Instance_ShowDisplayMessageEvent;
                VerifoneTerminal.Instance.ShowReceiptEvent -= Instance_ShowReceiptEvent;
                VerifoneTerminal.Instance.TerminalConnectionStatusChanged -= Instance_TerminalConnectionStatusChanged;
                VerifoneTerminal.Instance.TerminalReadyChanged -= Instance_TerminalReadyChanged;
                VerifoneTerminal.Instance.RequestConfirmation -= Instance_RequestConfirmation;
            }
            // Lets Form release its window handle and child controls after the terminal handlers
            // are gone.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the sale, administration, settings and status group boxes plus the display and
        /// receipt column. It wires each button's Click, the auto print and log folder change
        /// events, and Load. No handler is attached to cbPrinter here. TopMost keeps the window
        /// above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExecute = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCashbackAmount = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboAction = new System.Windows.Forms.ComboBox();
            this.txtPurchaseAmount = new System.Windows.Forms.TextBox();
            this.lblAction = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnLastTransaction = new System.Windows.Forms.Button();
            this.btnReconcilation = new System.Windows.Forms.Button();
            this.btnXReport = new System.Windows.Forms.Button();
            this.btnZReport = new System.Windows.Forms.Button();
            this.btnReprintReceipt = new System.Windows.Forms.Button();
            this.btnCloseTerminal = new System.Windows.Forms.Button();
            this.btnConnectToTerminal = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtLogFolder = new System.Windows.Forms.TextBox();
            this.cbAutoPrint = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbPrinter = new System.Windows.Forms.ComboBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblTerminalStatus = new System.Windows.Forms.Label();
            this.lblConnectionStatus = new System.Windows.Forms.Label();
            this.txtDisplayText = new System.Windows.Forms.TextBox();
            this.btnClearDisplayText = new System.Windows.Forms.Button();
            this.txtReceiptText = new System.Windows.Forms.TextBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnClearReceipt = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // groupBox1
            this.groupBox1.Controls.Add(this.btnClear);
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.btnExecute);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtCashbackAmount);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboAction);
            this.groupBox1.Controls.Add(this.txtPurchaseAmount);
            this.groupBox1.Controls.Add(this.lblAction);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(320, 147);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Salg";
            // btnClear
            this.btnClear.Location = new System.Drawing.Point(82, 98);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(70, 40);
            this.btnClear.TabIndex = 23;
            this.btnClear.Text = "Ryd";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClearAmounts_Click);
            // btnCancel
            this.btnCancel.Location = new System.Drawing.Point(158, 98);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 40);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Annuller";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // btnExecute
            this.btnExecute.Location = new System.Drawing.Point(239, 98);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(75, 40);
            this.btnExecute.TabIndex = 3;
            this.btnExecute.Text = "Kør";
            this.btnExecute.UseVisualStyleBackColor = true;
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Retur (DKK)";
            // txtCashbackAmount
            this.txtCashbackAmount.Location = new System.Drawing.Point(82, 72);
            this.txtCashbackAmount.Name = "txtCashbackAmount";
            this.txtCashbackAmount.Size = new System.Drawing.Size(232, 20);
            this.txtCashbackAmount.TabIndex = 2;
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Beløb (DKK)";
            // comboAction
            this.comboAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAction.FormattingEnabled = true;
            this.comboAction.Location = new System.Drawing.Point(82, 19);
            this.comboAction.Name = "comboAction";
            this.comboAction.Size = new System.Drawing.Size(232, 21);
            this.comboAction.TabIndex = 0;
            // txtPurchaseAmount
            this.txtPurchaseAmount.Location = new System.Drawing.Point(82, 46);
            this.txtPurchaseAmount.Name = "txtPurchaseAmount";
            this.txtPurchaseAmount.Size = new System.Drawing.Size(232, 20);
            this.txtPurchaseAmount.TabIndex = 1;
            // lblAction
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(6, 22);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(49, 13);
            this.lblAction.TabIndex = 0;
            this.lblAction.Text = "Handling";
            // groupBox2
            this.groupBox2.Controls.Add(this.btnLastTransaction);
            this.groupBox2.Controls.Add(this.btnReconcilation);
            this.groupBox2.Controls.Add(this.btnXReport);
            this.groupBox2.Controls.Add(this.btnZReport);
            this.groupBox2.Controls.Add(this.btnReprintReceipt);
            this.groupBox2.Controls.Add(this.btnCloseTerminal);
            this.groupBox2.Controls.Add(this.btnConnectToTerminal);
            this.groupBox2.Location = new System.Drawing.Point(12, 165);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(320, 162);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Administration";
            // btnLastTransaction
            this.btnLastTransaction.Location = new System.Drawing.Point(212, 111);
            this.btnLastTransaction.Name = "btnLastTransaction";
            this.btnLastTransaction.Size = new System.Drawing.Size(96, 39);
            this.btnLastTransaction.TabIndex = 9;
            this.btnLastTransaction.Text = "Vis seneste transaktion";
            this.btnLastTransaction.UseVisualStyleBackColor = true;
            this.btnLastTransaction.Click += new System.EventHandler(this.btnLastTransaction_Click);
            // btnReconcilation
            this.btnReconcilation.Location = new System.Drawing.Point(212, 65);
            this.btnReconcilation.Name = "btnReconcilation";
            this.btnReconcilation.Size = new System.Drawing.Size(96, 40);
            this.btnReconcilation.TabIndex = 6;
            this.btnReconcilation.Text = "Afstemning";
            this.btnReconcilation.UseVisualStyleBackColor = true;
            this.btnReconcilation.Click += new System.EventHandler(this.btnReconcilation_Click);
            // btnXReport
            this.btnXReport.Location = new System.Drawing.Point(111, 65);
            this.btnXReport.Name = "btnXReport";
            this.btnXReport.Size = new System.Drawing.Size(96, 40);
            this.btnXReport.TabIndex = 4;
            this.btnXReport.Text = "Vis X rapport";
            this.btnXReport.UseVisualStyleBackColor = true;
            this.btnXReport.Click += new System.EventHandler(this.btnXReport_Click);
            // btnZReport
            this.btnZReport.Location = new System.Drawing.Point(9, 65);
            this.btnZReport.Name = "btnZReport";
            this.btnZReport.Size = new System.Drawing.Size(96, 40);
            this.btnZReport.TabIndex = 3;
            this.btnZReport.Text = "Vis Z rapport";
            this.btnZReport.UseVisualStyleBackColor = true;
            this.btnZReport.Click += new System.EventHandler(this.btnZReport_Click);
            // btnReprintReceipt
            this.btnReprintReceipt.Location = new System.Drawing.Point(213, 19);
            this.btnReprintReceipt.Name = "btnReprintReceipt";
            this.btnReprintReceipt.Size = new System.Drawing.Size(96, 40);
            this.btnReprintReceipt.TabIndex = 2;
            this.btnReprintReceipt.Text = "Genudskriv kvittering";
            this.btnReprintReceipt.UseVisualStyleBackColor = true;
            this.btnReprintReceipt.Click += new System.EventHandler(this.btnReprintReceipt_Click);
            // btnCloseTerminal
            this.btnCloseTerminal.Location = new System.Drawing.Point(111, 19);
            this.btnCloseTerminal.Name = "btnCloseTerminal";
            this.btnCloseTerminal.Size = new System.Drawing.Size(96, 40);
            this.btnCloseTerminal.TabIndex = 1;
            this.btnCloseTerminal.Text = "Luk terminal";
            this.btnCloseTerminal.UseVisualStyleBackColor = true;
            this.btnCloseTerminal.Click += new System.EventHandler(this.btnCloseTerminal_Click);
            // btnConnectToTerminal
            this.btnConnectToTerminal.Location = new System.Drawing.Point(9, 19);
            this.btnConnectToTerminal.Name = "btnConnectToTerminal";
            this.btnConnectToTerminal.Size = new System.Drawing.Size(96, 40);
            this.btnConnectToTerminal.TabIndex = 0;
            this.btnConnectToTerminal.Text = "Åben terminal";
            this.btnConnectToTerminal.UseVisualStyleBackColor = true;
            this.btnConnectToTerminal.Click += new System.EventHandler(this.btnConnectToTerminal_Click);
            // groupBox3
            this.groupBox3.Controls.Add(this.txtLogFolder);
            this.groupBox3.Controls.Add(this.cbAutoPrint);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.cbPrinter);
            this.groupBox3.Location = new System.Drawing.Point(12, 333);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(320, 110);
            this.groupBox3.TabIndex = 25;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Indstillinger";
            // txtLogFolder
            this.txtLogFolder.Location = new System.Drawing.Point(86, 19);
            this.txtLogFolder.Name = "txtLogFolder";
            this.txtLogFolder.Size = new System.Drawing.Size(222, 20);
            this.txtLogFolder.TabIndex = 4;
            this.txtLogFolder.TextChanged += new System.EventHandler(this.txtLogFolder_TextChanged);
            // cbAutoPrint
            this.cbAutoPrint.AutoSize = true;
            this.cbAutoPrint.Location = new System.Drawing.Point(86, 72);
            this.cbAutoPrint.Name = "cbAutoPrint";
            this.cbAutoPrint.Size = new System.Drawing.Size(85, 17);
            this.cbAutoPrint.TabIndex = 11;
            this.cbAutoPrint.Text = "Auto udskriv";
            this.cbAutoPrint.UseVisualStyleBackColor = true;
            this.cbAutoPrint.CheckedChanged += new System.EventHandler(this.cbAutoPrint_CheckedChanged);
            // label3
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Bonprinter";
            // label4
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Log folder";
            // cbPrinter
            this.cbPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrinter.FormattingEnabled = true;
            this.cbPrinter.Location = new System.Drawing.Point(86, 45);
            this.cbPrinter.Name = "cbPrinter";
            this.cbPrinter.Size = new System.Drawing.Size(222, 21);
            this.cbPrinter.TabIndex = 8;
            // groupBox4
            this.groupBox4.Controls.Add(this.lblTerminalStatus);
            this.groupBox4.Controls.Add(this.lblConnectionStatus);
            this.groupBox4.Location = new System.Drawing.Point(12, 479);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(320, 60);
            this.groupBox4.TabIndex = 28;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Status";
            // lblTerminalStatus
            this.lblTerminalStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTerminalStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTerminalStatus.Location = new System.Drawing.Point(169, 25);
            this.lblTerminalStatus.Name = "lblTerminalStatus";
            this.lblTerminalStatus.Size = new System.Drawing.Size(145, 20);
            this.lblTerminalStatus.TabIndex = 28;
            this.lblTerminalStatus.Text = "[TerminalStatus]";
            this.lblTerminalStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // lblConnectionStatus
            this.lblConnectionStatus.AutoSize = true;
            this.lblConnectionStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConnectionStatus.Location = new System.Drawing.Point(6, 25);
            this.lblConnectionStatus.Name = "lblConnectionStatus";
            this.lblConnectionStatus.Size = new System.Drawing.Size(64, 20);
            this.lblConnectionStatus.TabIndex = 26;
            this.lblConnectionStatus.Text = "[Status]";
            // txtDisplayText
            this.txtDisplayText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDisplayText.Location = new System.Drawing.Point(338, 12);
            this.txtDisplayText.Multiline = true;
            this.txtDisplayText.Name = "txtDisplayText";
            this.txtDisplayText.ReadOnly = true;
            this.txtDisplayText.Size = new System.Drawing.Size(299, 66);
            this.txtDisplayText.TabIndex = 29;
            // btnClearDisplayText
            this.btnClearDisplayText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearDisplayText.Location = new System.Drawing.Point(338, 84);
            this.btnClearDisplayText.Name = "btnClearDisplayText";
            this.btnClearDisplayText.Size = new System.Drawing.Size(299, 39);
            this.btnClearDisplayText.TabIndex = 30;
            this.btnClearDisplayText.Text = "Ryd";
            this.btnClearDisplayText.UseVisualStyleBackColor = true;
            this.btnClearDisplayText.Click += new System.EventHandler(this.btnClearDisplayText_Click);
            // txtReceiptText
            this.txtReceiptText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReceiptText.Location = new System.Drawing.Point(338, 129);
            this.txtReceiptText.Multiline = true;
            this.txtReceiptText.Name = "txtReceiptText";
            this.txtReceiptText.ReadOnly = true;
            this.txtReceiptText.Size = new System.Drawing.Size(299, 365);
            this.txtReceiptText.TabIndex = 31;
            // btnPrint
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Location = new System.Drawing.Point(433, 500);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(204, 39);
            this.btnPrint.TabIndex = 32;
            this.btnPrint.Text = "Udskriv";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // btnClearReceipt
            this.btnClearReceipt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClearReceipt.Location = new System.Drawing.Point(338, 500);
            this.btnClearReceipt.Name = "btnClearReceipt";
            this.btnClearReceipt.Size = new System.Drawing.Size(89, 39);
            this.btnClearReceipt.TabIndex = 33;
            this.btnClearReceipt.Text = "Ryd";
            this.btnClearReceipt.UseVisualStyleBackColor = true;
            this.btnClearReceipt.Click += new System.EventHandler(this.btnClearReceipt_Click);
            // VerifoneECRForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 544);
            this.Controls.Add(this.btnClearReceipt);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.txtReceiptText);
            this.Controls.Add(this.btnClearDisplayText);
            this.Controls.Add(this.txtDisplayText);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "VerifoneECRForm";
            this.Text = "Verifone terminal";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.VerifoneECRForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
