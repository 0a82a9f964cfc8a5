/*
 * Checks the main window's settings boxes, terminal grid and tray menu, plus the payment helper
 * that talks to a terminal through command and answer files, each with a window started as the
 * program starts it. The tests share ApplicationSettings.Default, so most begin with FreshSettings
 * and read back what the window saved with Reload. The helpers drive the UI on the test thread:
 * Start shows a window and pumps messages, the Type overloads edit a box or a grid cell the way a
 * user ends an edit, and Until polls while pumping.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ixnomex.CloudPrinter;
using Ixnomex.CloudPrinter.Helpers;
using Ixnomex.CloudPrinter.Repositories;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Newtonsoft.Json;
using Verifone.Integration.Helpers;
using Xunit;

namespace Ixnomex.Tests
{
    /// <summary>
    /// The main window's own settings and tray jobs, and the file-exchange payment helper, each from the program's start.
    /// </summary>
    public class SettingsTests
    {
        private static ApplicationSettings Settings => ApplicationSettings.Default;

        // Mono's Reset leaves the saved values in place until they have been read once.
        internal static void FreshSettings()
        {
            _ = Settings.Identifier;
            Settings.Reset();
        }

        /// <summary>
        /// Shows the window and runs queued messages, so its load-time work has happened before any
        /// control is read.
        /// </summary>
        private static MainForm Start()
        {
            var form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        // Types into a box and leaves it for the Navn box, as a click elsewhere does.
        private static void Type(Form form, string box, string text)
        {
            // Focusing the box first and another box afterwards makes the first box raise its
            // leave and validation events, which is when the window saves it.
            Find<TextBox>(form, box).Focus();
            Find<TextBox>(form, box).Text = text;
            Find<TextBox>(form, "txtIdentifier").Focus();
            Application.DoEvents();
        }

        // Types into a grid cell and ends the edit, as Return does.
        private static void Type(DataGridView grid, int row, int column, string text)
        {
            // Making the cell current and beginning an edit creates the editing control; EndEdit
            // then commits its text to the cell and raises the grid's value events.
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs up to 100 rounds of 100 ms, about 10 s, pumping messages after each delay. On
        /// timeout it returns quietly and the asserts that follow fail.
        /// </summary>
        private static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                await Task.Delay(100);
                Application.DoEvents();
            }
        }

        [Fact]
        public void NameIsTheMachineNameUntilEditedAndEachEditIsSaved()
        {
            FreshSettings();
            using (var form = Start())
            {
                var name = Find<TextBox>(form, "txtIdentifier");
                Assert.Equal(Environment.MachineName, name.Text);

                // Setting the text alone, without leaving the box, saves the name; Reload proves
                // it reached the stored settings.
                name.Text = "Kasse 2";
                Settings.Reload();
                Assert.Equal("Kasse 2", Settings.Identifier);
                form.Hide();
            }
        }

        [Fact]
        public void SavesFromSeveralThreadsAtOnceKeepEachSettingAndEachDefault()
        {
            // A first start: no user.config yet, and new instances that read it as each start does.
            foreach (string file in Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "user.config", SearchOption.AllDirectories).Where(f => f.Contains("Ixnomex.Tests")))
                File.Delete(file);
            var settings = new ApplicationSettings { Identifier = "Kasse 3" };
            // Eight concurrent saves of one instance. A new instance must then read the edited
            // name and still get Color as the default mode, which a partial or mixed file would
            // break.
            Parallel.For(0, 8, i => settings.Save());
            var saved = new ApplicationSettings();
            Assert.Equal(new object[] { "Kasse 3", "Color" }, new object[] { saved.Identifier, saved.PlustekMode });
        }

        [Fact]
        public async Task ServerBoxesAreSavedOnLeavingAndAChangedIdConnects()
        {
            FreshSettings();
            using (var form = Start())
            {
                // A non-numeric id is not kept; the box is reset to 0.
                Type(form, "DanbaseResellerId", "abc");
                Assert.Equal("0", Find<TextBox>(form, "DanbaseResellerId").Text);

                Type(form, "DanbaseResellerId", "17");
                Type(form, "DanbaseApiKey", "reseller-key");
                Type(form, "DanbookingCompanyId", "5");
                Type(form, "DanbookingApiKey", "company-key");
                Type(form, "DanbookingHost", "booking.example");
                // Waits for both title labels to turn red after the ids and keys change; the
                // asserts below repeat the check so that a timeout fails.
                await Until(() => Find<Label>(form, "lblDanbaseTitle").ForeColor == Color.Red && Find<Label>(form, "lblDanBookingTitle").ForeColor == Color.Red);

                Assert.Equal(Color.Red, Find<Label>(form, "lblDanbaseTitle").ForeColor);
                Assert.Equal(Color.Red, Find<Label>(form, "lblDanBookingTitle").ForeColor);
                // Reload shows that every box was saved, with both ids stored as numbers.
                Settings.Reload();
                Assert.Equal(new object[] { 17, "reseller-key", 5, "company-key", "booking.example" },
                    new object[] { Settings.DanbaseResellerId, Settings.DanbaseApiKey, Settings.DanbookingCompanyId, Settings.DanbookingApiKey, Settings.DanbookingHost });
                form.Hide();
            }
        }

        [Fact]
        public void TerminalOperatorShowsTheTerminalsWhoseEditsAreSavedForTheNextStart()
        {
            FreshSettings();
            using (var form = Start())
            {
                // Tab 1 holds the terminal settings. With no operator chosen, the grid is hidden
                // and the functions button is disabled.
                Find<TabControl>(form, "tabControl1").SelectedIndex = 1;
                var grid = Find<DataGridView>(form, "dataGridViewPaymentTerminals");
                Assert.False(grid.Visible);
                Assert.False(Find<Button>(form, "btnShowTerminalFunctionsForm").Enabled);

                // Operator index 2 shows the grid, enables the button and is saved at once.
                Find<ComboBox>(form, "cbTerminalOperator").SelectedIndex = 2;
                Assert.True(grid.Visible);
                Assert.True(Find<Button>(form, "btnShowTerminalFunctionsForm").Enabled);
                Assert.Equal(2, Settings.DanplannerPaymentTerminalOperator);

                // Column 0 is the name and column 2 the command file path. Typing into the new-row
                // index adds a row, and each edit is written to the terminals setting right away.
                Type(grid, 0, 0, "Kasse");
                Type(grid, 0, 2, "/tmp/command.txt");
                Type(grid, grid.NewRowIndex, 0, "Gammel");
                Assert.Contains("Gammel", Settings.DanplannerPaymentTerminals);

                // Selects the added row so the delete removes exactly that row.
                grid.Rows.Cast<DataGridViewRow>().Single(row => "Gammel".Equals(row.Cells[0].Value)).Selected = true;
                // What the Delete key does with the selected row.
                typeof(DataGridView).GetMethod("ProcessDeleteKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { Keys.Delete });
                Assert.DoesNotContain("Gammel", Settings.DanplannerPaymentTerminals);
                form.Hide();
            }

            // Reloading and starting a second window shows that the edits came back from the
            // stored setting.
            Settings.Reload();
            using (var form = Start())
            {
                var row = Find<DataGridView>(form, "dataGridViewPaymentTerminals").Rows[0];
                Assert.Equal(new object[] { "Kasse", "/tmp/command.txt" }, new[] { row.Cells[0].Value, row.Cells[2].Value });
                form.Hide();
            }

            // The start logs in to the Verifone terminal in the background; logged out again, as the next tests start without it.
            var verifone = (VerifoneTerminal)VerifoneTerminal.Instance;
            // CloudProgram.Until waits for the terminal's background login and reports whether it
            // happened.
            Assert.True(CloudProgram.Until(() => verifone.TerminalConnected));
            verifone.ExecuteTerminalAction(new ActionRequest { CloudAction = CloudAction.CloseTerminal });
        }

        // Answers each closing question (Stop asks every open main window) from inside its modal loop; gives back the question.
        private static string Answer(DialogResult answer, Action close)
        {
            string question = null;
            // A WinForms timer ticks on the UI thread, and the modal message box keeps pumping
            // messages, so a tick can find and answer the box while close() is still blocked
            // inside it.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Stop");
                if (box == null)
                    return;
                // The question is read by reflection from the message box form's private
                // msgbox_text field.
                question = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                // Setting DialogResult ends the modal loop. The timer keeps running, so each
                // further Stop box gets the same answer until close returns.
                box.DialogResult = answer;
            };
            timer.Start();
            close();
            // The timer is disposed only after close() returns, so no later question is left
            // unanswered.
            timer.Dispose();
            return question;
        }

        [Fact]
        public void TrayMenuShowsTheWindowAndStopsTheProgramAfterTheQuestion()
        {
            FreshSettings();
            var form = Start();
            // Minimizing hides the window only under a window manager, which bare Xvfb lacks; hiding stands in for it.
            form.Hide();
            // The tray menu is a private field read by reflection; item 0 shows the window and
            // item 1 stops the program.
            var menu = (ContextMenuStrip)typeof(MainForm).GetField("contextMenuStrip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            menu.Items[0].PerformClick();
            Assert.True(form.Visible);

            // Answering No keeps the window open.
            Assert.Equal("Vil du standse Ixnomex Cloud Printer?", Answer(DialogResult.No, form.Close));
            Assert.True(form.Visible);

            // A setting changed just before stopping must still be saved when the program stops,
            // which Reload then shows.
            Settings.AutoPrint = true;
            Answer(DialogResult.Yes, menu.Items[1].PerformClick);
            Assert.True(form.IsDisposed);
            Settings.Reload();
            Assert.True(Settings.AutoPrint);
        }

        [Fact]
        public async Task PaymentWritesTheCommandAndReadsTheTerminalsAnswer()
        {
            FreshSettings();
            // A random temp folder holds empty command and answer files whose paths are handed to
            // the file terminal process.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string command = Path.Combine(folder, "command.txt"), answer = Path.Combine(folder, "answer.txt");
            File.WriteAllText(command, "");
            File.WriteAllText(answer, "");
            // One terminal named Kasse uses these files, and the payment request selects it
            // through PrinterName.
            Settings.DanplannerPaymentTerminals = JsonConvert.SerializeObject(new[] { new PaymentTerminal { Name = "Kasse", CommandFilePath = command, AnswerFilePath = answer } });
            // The cloud stand-in server (scripts/server.sh) takes the result.
            Settings.DanbookingHost = "booking.localtest";
            Settings.DanbookingApiKey = "booking-test-key";
            HttpClientHelper.Init(new SettingsRepository(Settings));

            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Runs the file terminal program under mono with the command and answer paths. Its
            // standard output is redirected so the test can wait for its first line before paying.
            var terminal = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileTerminal.exe")}\" \"{command}\" \"{answer}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                terminal.StandardOutput.ReadLine();
                // Step 4: the answer is read and posted to the booking server; the amount has no thousands separator.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("sv-SE");
                await VerifonePaymentTerminalHelper.MakePayment(new ActionRequest { PrinterName = "Kasse", Amount = 1234.50m, ExternalRequestId = 42 });

                Assert.Equal(4, Settings.ObsarenPaymentTerminalCurrentStep);
                Assert.Equal("-type Card -amount 123450 -refnr 42", File.ReadAllText(command));
                Assert.StartsWith("0;0;", File.ReadAllLines(answer)[0]);

                // A result the server refused on every try stays at step 3, and the next run reports it.
                Settings.ObsarenPaymentTerminalCurrentStep = 0;
                // Resets the step so the next run starts a new payment, then has the server refuse
                // the result posts.
                CloudProgram.Post("refuse?count=21");
                await VerifonePaymentTerminalHelper.MakePayment(new ActionRequest { PrinterName = "Kasse", Amount = 5m, ExternalRequestId = 43 });
                Assert.Equal(3, Settings.ObsarenPaymentTerminalCurrentStep);
                // Records how many requests the server has received, so WaitFor only looks at
                // requests from here on.
                int from = CloudProgram.Received().Count;
                await VerifonePaymentTerminalHelper.MakePayment(new ActionRequest { PrinterName = "Kasse", Amount = 5m, ExternalRequestId = 43 });
                Assert.Equal(4, Settings.ObsarenPaymentTerminalCurrentStep);
                // Waits for a post to this request id's path among the new requests and requires
                // its body to report success.
                Assert.True((bool)CloudProgram.WaitFor(from, o => (string)o["path"] == "/api/ExternalRequest/43")["body"]["IsSuccess"]);
            }
            finally
            {
                // Restores the thread's culture and stops the terminal process even when an assert
                // fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                terminal.Kill();
            }
        }
    }
}
