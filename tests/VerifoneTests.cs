/*
 * Drives the Verifone ECR window end to end under xUnit. One shared window is opened lazily on its
 * own STA thread, and every read, write or click is sent to that thread through Invoke. Most tests
 * connect, fill in an action and amounts, press buttons, then poll with Until until the receipt
 * box fills and the terminal status reads Ready, and check receipt text, settings, log files or
 * printed PDFs. The window, the settings repository and the terminal singleton are shared by all
 * tests in the class, so state left by one test can reach the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Ixnomex.CloudPrinter;
using Ixnomex.CloudPrinter.Repositories;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Ixnomex.CloudPrinter.Shared.Models.UI;
using Newtonsoft.Json;
using Verifone.Integration.Forms;
using Verifone.Integration.Helpers;
using Verifone.Integration.Listeners;
using Verifone.Integration.Models;
using Verifone.Vim.Api.Common;
using Xunit;

namespace Ixnomex.Tests
{
    /// <summary>
    /// The Verifone ECR window on the stand-in terminal, joined as MainForm joins them. The window
    /// runs on its own UI thread, so the terminal's events reach it through Invoke.
    /// </summary>
    public class VerifoneTests : IClassFixture<VerifoneTests.Window>
    {
        /// <summary>
        /// Takes the class's windows off the terminal's events when the class is done (the window itself keeps them): once
        /// another test's Stop has closed the windows, a later event's Invoke to them waits for good under Mono.
        /// </summary>
        public class Window : IDisposable
        {
            /// <summary>
            /// Reads every private instance field of the terminal that holds a delegate and
            /// rebuilds its invocation list without handlers whose target is a VerifoneECRForm;
            /// Aggregate seeded with null gives null when nothing is left, which empties the event.
            /// </summary>
            public void Dispose()
            {
                foreach (var field in typeof(VerifoneTerminal).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                    if (field.GetValue(VerifoneTerminal.Instance) is Delegate handlers)
                        field.SetValue(VerifoneTerminal.Instance, handlers.GetInvocationList().Where(h => !(h.Target is VerifoneECRForm)).Aggregate((Delegate)null, Delegate.Combine));
            }
        }

        /// <summary>
        /// Tests put this folder into txtLogFolder and then read a receipt's reference back from
        /// the log file written there.
        /// </summary>
        static readonly string LogFolder = Path.Combine(Path.GetTempPath(), "verifone-tests");
        /// <summary>
        /// One repository over the default settings is shared by the window, the print helper and
        /// the terminal, so a value a test writes here is the value they read.
        /// </summary>
        static readonly SettingsRepository Settings = new SettingsRepository(ApplicationSettings.Default);
        static VerifoneECRForm _form;
        // Opened on first use, not in the type's initializer, which the UI thread would wait for.
        static VerifoneECRForm Form => _form ?? (_form = Open());

        static VerifoneECRForm Open()
        {
            // Reset drops values stored by earlier runs before the overrides below are applied.
            ApplicationSettings.Default.Reset();
            // Receipts are printed only where a test picks the printer.
            Settings.Update("ReceiptPrinter", "");
            Settings.Update("AutoPrint", false);
            // The print helper and the terminal are set up on the shared settings before the
            // window is built on top of them.
            PrintHelper.Init(Settings);
            VerifoneTerminal.Instance.Init(Settings, null);
            // The form is built on the new thread, so its handle belongs to that thread and every
            // later access must go through Invoke.
            return OnNewUiThread(() => new VerifoneECRForm(Settings, null));
        }

        /// <summary>
        /// Starts a background STA thread that creates the form and runs its message loop, and
        /// blocks the caller until the form's Shown event fires, so the returned form already has a
        /// handle that Invoke can use.
        /// </summary>
        static T OnNewUiThread<T>(Func<T> create) where T : Form
        {
            T form = null;
            var shown = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                form = create();
                // The Shown handler is attached before Application.Run, so the first showing
                // cannot be missed.
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            }) { IsBackground = true };
            // The apartment state must be set before Start.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            shown.WaitOne();
            return form;
        }

        /// <summary>
        /// Control.Invoke runs f on the form's thread and blocks until it returns; the boxed result
        /// is cast back to T.
        /// </summary>
        static T On<T>(Form form, Func<T> f) => (T)form.Invoke(f);
        /// <summary>
        /// Searches the whole control tree by name, and Single throws when no control or more than
        /// one control matches; with no form given, the shared window is searched.
        /// </summary>
        static Control C(string name, Form form = null) => (form ?? Form).Controls.Find(name, true).Single();
        static string Text(string name) => On(Form, () => C(name).Text);
        /// <summary>
        /// The action is wrapped in a function that returns 0, so it can go through On.
        /// </summary>
        static void Do(Action<Control> act, string name) => On(Form, () => { act(C(name)); return 0; });
        static void Click(string name) => Do(c => ((Button)c).PerformClick(), name);

        /// <summary>
        /// Calls done every 20 ms and fails the test after 15 seconds, naming in the message where
        /// the caller invoked Until.
        /// </summary>
        static void Until(Func<bool> done, [CallerLineNumber] int line = 0)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), $"timed out at line {line}");
                Thread.Sleep(20);
            }
        }

        static void Connect()
        {
            Click("btnConnectToTerminal");
            // The connection counts as complete only when both labels agree: Online and Ready.
            Until(() => Text("lblConnectionStatus") == "Online" && Text("lblTerminalStatus") == "Ready");
        }

        /// <summary>Clicks an ECR button and gives back the receipt shown once the terminal is ready again.</summary>
        static string Receipt(string button)
        {
            // Clearing first makes the non-empty check wait for this button's receipt rather than
            // one left from before.
            Click("btnClearReceipt");
            Click(button);
            Until(() => Text("txtReceiptText") != "" && Text("lblTerminalStatus") == "Ready");
            return Text("txtReceiptText");
        }

        static void Start(string action, string amount, string cashback = "")
        {
            // Picks the ComboItem whose Value matches exactly; Single throws if no item has that
            // value.
            Do(c => ((ComboBox)c).SelectedItem = ((ComboBox)c).Items.Cast<ComboItem>().Single(i => i.Value == action), "comboAction");
            Do(c => c.Text = amount, "txtPurchaseAmount");
            // An empty cashback is written as well, so a value from an earlier test does not carry
            // over.
            Do(c => c.Text = cashback, "txtCashbackAmount");
            Click("btnClearReceipt");
            Click("btnExecute");
        }

        static string Pay(string action, string amount, string cashback = "")
        {
            Start(action, amount, cashback);
            Until(() => Text("txtReceiptText") != "" && Text("lblTerminalStatus") == "Ready");
            return Text("txtReceiptText");
        }

        static string PdfText(string pdf)
        {
            // The "-" argument makes pdftotext write the text to standard output, which is read to
            // the end.
            var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", $"\"{pdf}\" -") { RedirectStandardOutput = true, UseShellExecute = false });
            // The font draws "ff" (in a receipt's reference) as a ligature that reads back as \x01.
            return pdftotext.StandardOutput.ReadToEnd().Replace("\x01", "ff");
        }

        /// <summary>
        /// Takes the first line that starts with "Ref: ", drops those five characters and trims, so
        /// "Ref: 42 " gives "42"; First throws if there is no such line.
        /// </summary>
        static string Ref(string receipt) => receipt.Split('\n').First(l => l.StartsWith("Ref: ")).Substring(5).Trim();

        /// <summary>
        /// Runs a refund, answering the Bekræft box that each open ECR window shows (each is
        /// subscribed to the terminal), and gives back the receipt.
        /// </summary>
        static string Refund(DialogResult answer)
        {
            Start("Tilbagebetaling", "120");
            Until(() =>
            {
                // The matches are copied first, because answering a box closes it; an
                // InvalidOperationException from a box that is already gone is swallowed, and the
                // next poll tries again.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Bekræft").ToList())
                    try { On(box, () => box.DialogResult = answer); } catch (InvalidOperationException) { }
                return Text("txtReceiptText") != "" && Text("lblTerminalStatus") == "Ready";
            });
            return Text("txtReceiptText");
        }

        [Fact]
        public void OpenTerminalLogsInAndCloseTerminalLogsOut()
        {
            Connect();
            Click("btnCloseTerminal");
            Until(() => Text("lblConnectionStatus") == "Offline");
        }

        [Fact]
        public void PurchaseWithCashbackAndForcedOfflineShowReceiptsWrittenToTheLogFolder()
        {
            // The log folder is set before Connect.
            Do(c => c.Text = LogFolder, "txtLogFolder");
            Connect();

            var receipt = Pay("Betaling", "250", "50");
            // A purchase of 250 with 50 cashback is shown as a total of 300; N2 follows the
            // current culture's number format.
            Assert.Contains($"KØB {300m:N2}", receipt);
            Assert.Contains($"Kontant: {50m:N2}", receipt);
            Assert.Equal("GODKENDT", Text("txtDisplayText"));
            // The receipt log file is named by today's UTC date in yyyyMMdd form followed by
            // "_receipts.txt".
            Assert.Contains(Ref(receipt), File.ReadAllText(Path.Combine(LogFolder, DateTime.UtcNow.ToString("yyyyMMdd") + "_receipts.txt")));

            Assert.Contains("GODKENDT OFFLINE", Pay("Tving Offline", "80"));
        }

        [Fact]
        public void RefundAsksTheOperatorYesCompletesNoDeclines()
        {
            Connect();
            // The same 120 refund runs twice: answering Yes gives a RETUR receipt, and answering
            // No gives AFVIST.
            Assert.Contains($"RETUR {120m:N2}", Refund(DialogResult.Yes));
            Assert.Contains("GODKENDT", Text("txtReceiptText"));
            Assert.Contains("AFVIST", Refund(DialogResult.No));
        }

        [Fact]
        public void CancelAbortsTheRunningPurchase()
        {
            Connect();
            Start("Betaling", "75");
            // Cancel is clicked only once the terminal prompts for a card, so a purchase is in
            // progress when it is aborted.
            Until(() => Text("txtDisplayText") == "Indsæt eller fremvis kort");
            Click("btnCancel");
            Until(() => Text("txtReceiptText").Contains("AFBRUDT") && Text("lblTerminalStatus") == "Ready");
        }

        [Fact]
        public void XAndZReportsRunAsAdminReceipts()
        {
            Connect();
            Pay("Betaling", "40");
            // On the X report's fourth line (index 3), the 40 purchase just made appears.
            Assert.Contains($"KØB {40m:N2}", Receipt("btnXReport").Split('\n')[3]);
            Assert.StartsWith("TransactionLog", Receipt("btnZReport"));
        }

        [Fact]
        public void ReconciliationTotalsTheTransactionsSinceTheLastOne()
        {
            Connect();
            // A first reconciliation clears the totals left by earlier tests, so the second counts
            // only the purchase below.
            Receipt("btnReconcilation");
            Pay("Betaling", "100");
            // The declined refund must not show up as a Credit total.
            Refund(DialogResult.No);
            var receipt = Receipt("btnReconcilation");
            Assert.Contains($"Debit Dkk: 1 stk {100m:N2}", receipt);
            Assert.DoesNotContain("Credit", receipt);
        }

        [Fact]
        public void GenudskrivShowsTheNewestReceiptUdskrivPrintsItAndSettingsShowAgain()
        {
            Do(c => c.Text = LogFolder, "txtLogFolder");
            // PDF is chosen as the receipt printer before connecting.
            Do(c => ((ComboBox)c).SelectedItem = "PDF", "cbPrinter");
            Connect();
            var reference = Ref(Pay("Betaling", "60"));

            Click("btnClearReceipt");
            Click("btnReprintReceipt");
            ListBox list = null;
            // The lookup runs on the UI thread and keeps polling until the newest selector
            // window's list box has items.
            Until(() => On(Form, () => (list = Application.OpenForms.OfType<ReceiptSelectorForm>().LastOrDefault()?.Controls.Find("lbRecepts", true).Single() as ListBox)?.Items.Count > 0));
            // Selecting the first entry loads it into the main window; the test then waits for the
            // payment's reference to appear there.
            On(Form, () => list.SelectedIndex = 0);
            Until(() => Text("txtReceiptText").Contains(reference));
            // This snapshot of existing PDFs lets the wait below look only at files the print
            // creates.
            var printed = Directory.GetFiles("/root/PDF");
            Click("btnPrint");
            Until(() => Directory.GetFiles("/root/PDF").Except(printed).Any(pdf => PdfText(pdf).Contains(reference)));

            // Kept open: the window stays subscribed to the terminal's events. Not hidden: under Mono its queued painting
            // then fails in GDI+ and takes the thread's windows with it.
            var reopened = On(Form, () => { var f = new VerifoneECRForm(Settings, null); f.Show(); return f; });
            // The new window reads the chosen printer and log folder back from the shared
            // settings.
            Assert.Equal("PDF", On(Form, () => ((ComboBox)C("cbPrinter", reopened)).SelectedItem));
            Assert.Equal(LogFolder, On(Form, () => C("txtLogFolder", reopened).Text));
            // The printer choice is cleared so later tests do not print.
            Settings.Update("ReceiptPrinter", "");
        }

        [Fact]
        public void UnfinishedPaymentIsSettledAfterTheNextLogin()
        {
            Connect();
            // The first pass uses a real payment's reference, and the second uses an id the
            // terminal cannot find.
            foreach (var serviceId in new[] { Ref(Pay("Betaling", "90")), "unknown to the terminal" })
            {
                Click("btnCloseTerminal");
                Until(() => Text("lblConnectionStatus") == "Offline");
                // A stored transaction together with step 2 marks a payment left unfinished; after
                // the next login both must be reset, to empty and 0.
                Settings.Update("TransactionInfo", JsonConvert.SerializeObject(new TransactionInfo { ServiceId = serviceId }));
                Settings.Update("ObsarenPaymentTerminalCurrentStep", 2);
                Click("btnClearReceipt");
                Connect();
                Assert.Equal(0, Settings.Get<int>("ObsarenPaymentTerminalCurrentStep"));
                Assert.Equal("", Settings.Get<string>("TransactionInfo"));
                // A transaction the terminal does not know is settled by printing its transaction log.
                Assert.Equal(serviceId.StartsWith("unknown"), Text("txtReceiptText").StartsWith("TransactionLog"));
            }
        }

        [Fact]
        public void APaymentTheTerminalRefusesOrTimesOutCountsAsFailed()
        {
            Connect();
            Click("btnCloseTerminal");
            Until(() => Text("lblConnectionStatus") == "Offline");
            // With the terminal offline, ExecuteTerminalAction refuses the purchase and returns
            // false.
            Assert.False(VerifoneTerminal.Instance.ExecuteTerminalAction(new ActionRequest { CloudAction = CloudAction.Purchase, Amount = 30 }));

            var terminal = (VerifoneTerminal)VerifoneTerminal.Instance;
            // The listeners are built directly and fed timeout and failure callbacks, with no
            // round trip to the terminal.
            var payment = new VimTransactionListener(terminal, null, "ECR", TransactionType.Purchase, 30, 0, "timed out");
            payment.OnTimeout(new TimeoutReason());
            Assert.False(payment.IsSuccess);
            payment.OnFailure(new Verifone.Vim.Api.Results.TransactionFailureResult { Error = FailureErrorType.Declined });
            // The message ends with the failure type's integer value.
            Assert.Equal($"PaymentStatus-error-{(int)FailureErrorType.Declined}", payment.ResponseMessage);
            var admin = new VimAdminResultListener(terminal);
            admin.OnTimeout(new TimeoutReason());
            Assert.False(admin.IsSuccess);
        }

        [Fact]
        public void AClosedWindowLeavesTheTerminalsEvents()
        {
            // The window is opened and closed on the shared UI thread; the payment below only
            // finishes if the terminal's events no longer Invoke into the closed window.
            On(Form, () => { var closed = new VerifoneECRForm(Settings, null); closed.Show(); closed.Close(); return 0; });
            Connect();
            Assert.Contains("GODKENDT", Pay("Betaling", "30"));
        }
    }
}
