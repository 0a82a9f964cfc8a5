/*
 * Drives the payment-terminal window through its controls from the test thread, while the window
 * runs its own message loop on a second thread. NetsWindow is an xUnit class fixture, so one
 * window, one terminal connection and one settings store serve every test in NetsTests and are
 * torn down after the last one. Each call into a control goes through OnUi, which uses Invoke to
 * run it on the window's thread. The terminal answers asynchronously, so tests poll labels, text
 * boxes and saved settings with Until and WaitFor instead of waiting on events.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixnomex.CloudPrinter;
using Ixnomex.CloudPrinter.Repositories;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Ixnomex.CloudPrinter.Shared.Models.UI;
using Nets.Integration;
using Nets.Integration.Forms;
using Nets.Integration.Helpers;
using Newtonsoft.Json;
using Xunit;

namespace Ixnomex.Tests
{
    /// <summary>
    /// The Nets ECR window on its own UI thread, joined to NetsTerminal over the program's settings, and opened
    /// once (Åbn) on the stand-in terminal.
    /// </summary>
    public class NetsWindow : IDisposable
    {
        /// <summary>
        /// Reads and writes the process-wide default settings, so a value saved by one test is seen
        /// by the next unless it is reset.
        /// </summary>
        public readonly SettingsRepository Settings = new SettingsRepository(ApplicationSettings.Default);
        public readonly string LogFolder = Path.Combine(Path.GetTempPath(), "nets-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Names the terminal for NetsTerminal and for the window, and also names the json state
        /// file in the temp folder that Dispose deletes.
        /// </summary>
        private readonly string _terminalId = "T" + Environment.TickCount;
        /// <summary>
        /// Set on the UI thread inside the thread start, so it may only be read after the Shown
        /// wait below has returned.
        /// </summary>
        public NetsECRForm Form;

        public NetsWindow()
        {
            // Starts from default settings and points the log folder at a fresh temp directory
            // before either helper is given the repository.
            ApplicationSettings.Default.Reset();
            Settings.Update("LogFolderPath", LogFolder);
            PrintHelper.Init(Settings);
            NetsTerminal.Instance.Init(Settings, _terminalId);

            var shown = new ManualResetEventSlim();
            // WinForms controls belong to the thread that created them, so the form is created and
            // its message loop runs on a dedicated STA thread. Application.Run returns only when
            // Dispose closes the form.
            var ui = new Thread(() =>
            {
                Form = new NetsECRForm(Settings, _terminalId);
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Blocks until the form has been shown, which also means Form has been assigned.
            shown.Wait();

            // Opens the terminal once for the whole class; the tests that close it open it again
            // before they end.
            Click("btnOpen");
            WaitFor("lblTerminalStatus", "Ready");
        }

        public Control Find(string name) => Form.Controls.Find(name, true).Single();

        /// <summary>
        /// Control.Invoke runs f on the window's thread, waits for it and returns its result boxed
        /// as object, hence the cast.
        /// </summary>
        public T OnUi<T>(Func<T> f) => (T)Form.Invoke(f);

        /// <summary>
        /// PerformClick runs the button's handler on the UI thread; the 0 only gives OnUi a result
        /// type.
        /// </summary>
        public void Click(string name) => OnUi(() => { ((Button)Find(name)).PerformClick(); return 0; });

        public string Text(string name) => OnUi(() => Find(name).Text);

        /// <summary>
        /// The assignment expression yields the new text, which lets it serve as the Func that OnUi
        /// needs.
        /// </summary>
        public void Set(string name, string text) => OnUi(() => Find(name).Text = text);

        /// <summary>
        /// action is the index into comboAction. As the receipts the tests expect show, 0 is a
        /// payment, 1 a refund, 2 a force offline and 3 a cancel of the last transaction. The
        /// default empty cashback blanks any value left by an earlier call.
        /// </summary>
        public void Pay(int action, string amount, string cashback = "")
        {
            OnUi(() => ((ComboBox)Find("comboAction")).SelectedIndex = action);
            Set("txtAmount", amount);
            Set("txtCashback", cashback);
            Click("btnExecuteAction");
        }

        /// <summary>
        /// Polls every 100 ms for at most 15 s and returns without failing on timeout, so callers
        /// assert the condition afterwards to get a failure.
        /// </summary>
        public static void Until(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(15); !done() && DateTime.Now < end;)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Waits for the control's text to contain part, fails if it never does, and returns the
        /// full text so callers can check more of it. The text is read again on the UI thread each
        /// time.
        /// </summary>
        public string WaitFor(string name, string part)
        {
            Until(() => Text(name).Contains(part));
            Assert.Contains(part, Text(name));
            return Text(name);
        }

        /// <summary>
        /// The terminal is shut down before the form closes, and closing the form ends
        /// Application.Run so the UI thread exits. The temp state file and the log folder are
        /// removed last.
        /// </summary>
        public void Dispose()
        {
            NetsTerminal.Instance.Shutdown();
            OnUi(() => { Form.Close(); return 0; });
            File.Delete(Path.Combine(Path.GetTempPath(), $"baxi-terminal-{_terminalId}.json"));
            Directory.Delete(LogFolder, true);
        }
    }

    public class NetsTests : IClassFixture<NetsWindow>
    {
        private readonly NetsWindow _w;

        public NetsTests(NetsWindow window)
        {
            // xUnit builds a new test-class instance for every test, so the display is cleared
            // before each one and text left by an earlier test cannot satisfy a WaitFor.
            _w = window;
            _w.Click("btnClearDisplayText");
        }

        [Fact]
        public void LukClosesAndOpenSettlesAPaymentLeftAtStep2()
        {
            // Waiting for Connecting makes sure the close has taken effect before the saved state
            // is changed.
            _w.Click("btnClose");
            _w.WaitFor("lblConnectionStatus", "Connecting");

            // What a program stopped after TransferAmount leaves behind.
            _w.Settings.Update("ObsarenPaymentTerminalCurrentStep", 2);
            _w.Settings.Update("ObsarenPendingPaymentRequest", JsonConvert.SerializeObject(new ActionRequest { CloudAction = CloudAction.Payment, Amount = 75 }));

            _w.Click("btnOpen");
            // Reopening settles the pending payment in the background; the step going back to 0
            // marks that, and only then is Ready awaited.
            NetsWindow.Until(() => _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep") == 0);
            _w.WaitFor("lblTerminalStatus", "Ready");

            Assert.Equal("Connected", _w.Text("lblConnectionStatus"));
            Assert.Equal(0, _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep"));
            Assert.Equal("", _w.Settings.Get<string>("ObsarenPendingPaymentRequest"));
        }

        [Fact]
        public void PaymentShowsTheTerminalTextsAndReceiptAndLogsIt()
        {
            // An amount that is not a number has to be refused before anything reaches the
            // terminal, so half a second later the display that the constructor cleared is still
            // empty.
            _w.Pay(0, "abc");
            Thread.Sleep(500);
            Assert.Equal("", _w.Text("txtDisplayText"));

            // A machine whose local day is not UTC's at this hour.
            Environment.SetEnvironmentVariable("TZ", DateTime.UtcNow.Hour < 12 ? "Etc/GMT+12" : "Etc/GMT-14");
            // Drops the cached local zone so that DateTime.Now in this process picks up the new
            // TZ.
            TimeZoneInfo.ClearCachedData();
            try
            {
                _w.Pay(0, "150", "50");
                var receipt = _w.WaitFor("txtReceiptText", "GODKENDT");

                Assert.Contains("KØB MED CASHBACK", receipt);
                // Formatted with the test's current culture, so the expected decimal separator
                // matches the machine's.
                Assert.Contains($"HERAF CASHBACK DKK {50m:0.00}", receipt);
                Assert.Contains($"DKK {150m:0.00}\r\nIndsæt kort", _w.Text("txtDisplayText"));
                // Takes the receipt line that starts with the 10-character STAN/AUTH prefix and
                // keeps the rest. That value must equal the saved last-transaction identifier and
                // must appear in the day's receipts log.
                var stan = receipt.Split('\n').Single(l => l.StartsWith("STAN/AUTH ")).Substring(10).Trim();
                Assert.Equal(stan, _w.Settings.Get<string>("ObsarenPaymentTerminalLastTransactionIdentifier"));
                Assert.Contains(stan, File.ReadAllText(Path.Combine(_w.LogFolder, $"{DateTime.Now:yyyyMMdd}_receipts.txt")));
            }
            finally
            {
                // Restores the machine's zone even if an assert failed, since the fixture and
                // later tests run in this same process.
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void APaymentThatThrowsIsShownAndLeavesTheWindowRunning()
        {
            // This amount makes the payment throw. The exception text, which names Int32, ends up
            // in the display while the window keeps running.
            _w.Pay(0, "30000000");
            _w.WaitFor("txtDisplayText", "Int32");

            // The terminal was claimed for the payment; closing and opening it frees it.
            _w.Click("btnClose");
            _w.WaitFor("lblConnectionStatus", "Connecting");
            _w.Click("btnOpen");
            _w.WaitFor("lblTerminalStatus", "Ready");
        }

        [Fact]
        public void ATerminalThatDropsSettlesThePaymentAndConnectsAgain()
        {
            // Reads NetsTerminal's private static terminal control by reflection, so the
            // connection can be closed without the window knowing.
            var baxi = (BBS.BAXI.BaxiCtrl)typeof(NetsTerminal).GetField("_baxi", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            // Dropped while idle: the window still counts it open, and the terminal refuses the transfer.
            baxi.Close();
            _w.Pay(0, "10");
            _w.WaitFor("txtDisplayText", "7001: Terminal is not open");
            // Even after the refused transfer, no step and no pending request may be left behind.
            NetsWindow.Until(() => _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep") == 0);
            Assert.Equal(0, _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep"));
            Assert.Equal("", _w.Settings.Get<string>("ObsarenPendingPaymentRequest"));
            _w.Click("btnClose");
            _w.WaitFor("lblConnectionStatus", "Connecting");
            _w.Click("btnOpen");
            _w.WaitFor("lblTerminalStatus", "Ready");

            // Dropped while a payment waits for the card: the error connects again and the payment is settled.
            _w.Pay(0, "20");
            _w.WaitFor("txtDisplayText", "Indsæt kort");
            // Closing while the payment waits for a card raises the terminal error that makes the
            // window reconnect. The two waits, in this order, show that it went through Connecting
            // and back to Connected.
            baxi.Close();
            _w.WaitFor("lblConnectionStatus", "Connecting");
            _w.WaitFor("lblConnectionStatus", "Connected");
            _w.WaitFor("lblTerminalStatus", "Ready");
            NetsWindow.Until(() => _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep") == 0);
            Assert.Equal(0, _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep"));
        }

        [Fact]
        public void LoggingFromTheWindowsThreadReturns()
        {
            // BeginInvoke queues the logging call on the window's thread without blocking the test
            // thread. A call that never returns therefore shows up as the 10 s wait timing out,
            // not as a hung test.
            var call = _w.Form.BeginInvoke(new Func<bool>(() => LogHelper.LogToFile(_w.LogFolder, "ui.txt", "Test", "Logged from the window")));
            Assert.True(call.AsyncWaitHandle.WaitOne(10000));
            // EndInvoke yields the value LogToFile returned, which must be true.
            Assert.True((bool)_w.Form.EndInvoke(call));
        }

        [Fact]
        public void RefundForceOfflineAndCancelLastReachTheTerminal()
        {
            _w.Pay(1, "20");
            Assert.Contains("RETUR", _w.WaitFor("txtReceiptText", "GODKENDT"));

            _w.Pay(2, "30");
            Assert.Contains("FORCE OFFLINE", _w.WaitFor("txtReceiptText", "GODKENDT"));

            // Cancel last transaction reverses the force offline, and there is then nothing left to cancel.
            _w.Pay(3, "30");
            Assert.Contains("ANNULLERING", _w.WaitFor("txtReceiptText", "GODKENDT"));

            _w.Pay(3, "30");
            _w.WaitFor("txtReceiptText", "AFVIST: Ingen transaktion at annullere");
        }

        [Fact]
        public void AnnullerCancelsTheRunningPayment()
        {
            _w.Pay(0, "40");
            _w.WaitFor("txtDisplayText", "Indsæt kort");

            // Clicked while the terminal waits for a card, so it interrupts a payment in progress;
            // afterwards the step must be back at 0.
            _w.Click("btnCancel");

            _w.WaitFor("txtReceiptText", "AFVIST: Afbrudt");
            Assert.Contains("Afvist: Afbrudt", _w.Text("txtDisplayText"));
            Assert.Equal(0, _w.Settings.Get<int>("ObsarenPaymentTerminalCurrentStep"));
        }

        [Fact]
        public void AdminButtonsReachTheTerminalAndThePickerListsTheirReceiptsNewestFirst()
        {
            _w.Click("btnXReport");
            _w.WaitFor("txtReceiptText", "X-RAPPORT");
            _w.Click("btnZReport");
            _w.WaitFor("txtReceiptText", "PERIODE AFSLUTTET");

            // The Z report closed the period, so the reconciliation finds no transactions.
            _w.Click("btnReconcilation");
            // Zero is formatted with the current culture so the expected net line uses the same
            // separator as the receipt.
            Assert.Contains($"NETTO DKK {0m:0.00}", _w.WaitFor("txtReceiptText", "AFSTEMNING"));

            _w.Click("btnLastTransaction");
            _w.WaitFor("txtReceiptText", "KOPI");
            _w.Click("btnDownloadSoftware");
            _w.WaitFor("txtReceiptText", "SOFTWARE HENTET");
            _w.Click("btnDownloadDataset");
            _w.WaitFor("txtReceiptText", "DATASET HENTET");

            _w.Click("btnReprintRecept");
            ListBox list = null;
            // Polls on the UI thread, where the picker form lives, until the picker is open and
            // lists more than three receipts. The ListBox it finds is kept in list for the steps
            // below.
            NetsWindow.Until(() => _w.OnUi(() => (list = Application.OpenForms.OfType<ReceiptSelectorForm>().SingleOrDefault()?.Controls.Find("lbRecepts", true).Cast<ListBox>().Single())?.Items.Count > 3));

            // Items are read on the UI thread. Index 0 is the newest receipt, so the order is the
            // reverse of the clicks above.
            var receipts = _w.OnUi(() => list.Items.Cast<ReceiptItem>().Select(r => r.Text).ToList());
            Assert.Contains("DATASET HENTET", receipts[0]);
            Assert.Contains("SOFTWARE HENTET", receipts[1]);
            Assert.Contains("KOPI", receipts[2]);
            Assert.Contains("AFSTEMNING", receipts[3]);

            // Picking a receipt shows it in the window.
            _w.OnUi(() => list.SelectedIndex = 1);
            _w.WaitFor("txtReceiptText", "SOFTWARE HENTET");
            // Closes the picker on the UI thread so Application.OpenForms holds no leftover
            // picker.
            _w.OnUi(() => { list.FindForm().Close(); return 0; });
        }

        [Fact]
        public void UdskrivPrintsTheShownReceiptAndTheSettingsShowAgainWhenReopened()
        {
            // Setting the printer and auto print through the controls is what stores them in the
            // settings that the reopened window reads.
            _w.OnUi(() => ((ComboBox)_w.Find("cbPrinter")).SelectedItem = "PDF");
            _w.OnUi(() => ((CheckBox)_w.Find("cbAutoPrint")).Checked = true);
            // A random eight-digit token singles out this print among older PDFs in the output
            // folder.
            var token = "Kvittering " + new Random().Next(10000000, 99999999);
            _w.Set("txtReceiptText", token);
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Going one second back allows for the coarse last-write time of the printed file.
            var before = DateTime.Now.AddSeconds(-1);
            _w.Click("btnPrint");
            string printed = null;
            // Polls the PDF printer's output folder under the user profile for files written since
            // before, extracting their text with pdftotext until one contains the token.
            NetsWindow.Until(() => (printed = Directory.GetFiles(folder, "*.pdf").Where(f => File.GetLastWriteTime(f) > before).Select(PdfText).FirstOrDefault(t => t.Contains(token))) != null);
            Assert.NotNull(printed);

            // A second window, built on the UI thread from the same settings and with no terminal
            // id, must show the saved log folder, printer and auto print.
            var reopened = _w.OnUi(() => { var form = new NetsECRForm(_w.Settings, null); form.Show(); return form; });
            try
            {
                Assert.Equal(_w.LogFolder, _w.OnUi(() => reopened.Controls.Find("txtNetsLogFolder", true).Single().Text));
                Assert.Equal("PDF", _w.OnUi(() => ((ComboBox)reopened.Controls.Find("cbPrinter", true).Single()).SelectedItem));
                Assert.True(_w.OnUi(() => ((CheckBox)reopened.Controls.Find("cbAutoPrint", true).Single()).Checked));
            }
            finally
            {
                // Runs whatever the asserts did, so later tests do not start with auto print on a
                // chosen printer.
                _w.OnUi(() => { reopened.Close(); _w.Settings.Update("AutoPrint", false); _w.Settings.Update("ReceiptPrinter", ""); return 0; });
            }
        }

        /// <summary>
        /// Runs pdftotext with "-" as output so the text arrives on standard output, and reads all
        /// of it before the process is disposed.
        /// </summary>
        private static string PdfText(string file)
        {
            using (var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", $"\"{file}\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                return process.StandardOutput.ReadToEnd();
        }
    }
}
