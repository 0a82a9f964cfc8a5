/*
 * Drives the running main window end to end against a local HTTP server whose admin endpoint
 * records every request the program makes and pushes actions down its sockets. CloudProgram is an
 * xUnit class fixture: its constructor resets and fills the saved settings, opens one MainForm and
 * waits for the three status titles to turn green, and every test in CloudTests shares that
 * window, those settings and the server. A test takes a mark, the count of recorded requests,
 * before it acts, then searches only the entries after it, so traffic from earlier tests cannot
 * satisfy it. Dispose stops the terminal, closes the window and clears the cloud and terminal
 * settings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using External.Apis.Scan.Services;
using Ixnomex.CloudPrinter;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Ixnomex.Tests
{
    /// <summary>
    /// The program as Program starts it, with ids, keys, the PDF printer and a Nets terminal in its settings, connected
    /// to the cloud stand-in server (scripts/server.sh); the server's admin endpoint sends actions and tells what came in.
    /// </summary>
    public class CloudProgram : IDisposable
    {
        /// <summary>
        /// Static, so the static helpers below share one client; relative paths such as "received"
        /// resolve under /admin/ because the base address ends with a slash.
        /// </summary>
        public static readonly HttpClient Admin = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/admin/") };
        /// <summary>
        /// Random per run so the assertions can pick this run's registration out of the server's
        /// records; the range is 1000 to 99999, since the upper bound is exclusive.
        /// </summary>
        public readonly int ResellerId = new Random().Next(1000, 100000);
        /// <summary>
        /// 100000 to 199999, which never overlaps the reseller range.
        /// </summary>
        public readonly int CompanyId = new Random().Next(100000, 200000);
        /// <summary>
        /// Also names the per-terminal temp file that Dispose deletes.
        /// </summary>
        public readonly string TerminalId = "C" + Environment.TickCount;
        public MainForm Form;
        /// <summary>
        /// Kept rather than asserted because a fixture constructor cannot fail a single test; the
        /// first test asserts it.
        /// </summary>
        public readonly bool StartedGreen;

        public CloudProgram()
        {
            // Reset first so values saved by earlier runs do not leak in; each value the tests
            // depend on is then set explicitly.
            ApplicationSettings.Default.Reset();
            var s = ApplicationSettings.Default;
            s.Identifier = "cloud-tests";
            s.DanbaseResellerId = ResellerId;
            s.DanbaseApiKey = "reseller-test-key";
            // A JSON array of printer names; the first test expects "PDF" back as the first entry
            // of the registered JsonData. The booking list starts empty so the tick test can add
            // PDF to it.
            s.DanbasePrinters = "[\"PDF\"]";
            s.DanbookingHost = "booking.localtest";
            s.DanbookingCompanyId = CompanyId;
            s.DanbookingApiKey = "booking-test-key";
            s.DanbookingPrinters = "[]";
            s.DanplannerPaymentTerminalOperator = 1;
            // The doubled braces emit literal braces, giving for example
            // [{"Name":"Kasse","TerminalId":"C12345"}].
            s.DanplannerPaymentTerminals = $"[{{\"Name\":\"Kasse\",\"TerminalId\":\"{TerminalId}\"}}]";
            s.LogFolderPath = "";
            // Starts with step 0 and no pending payment request, so the payment tests begin from a
            // clear state.
            s.ObsarenPaymentTerminalCurrentStep = 0;
            s.ObsarenPendingPaymentRequest = "";
            s.Save();

            Form = new MainForm();
            Form.Show();
            // Lets the messages queued by Show run once before polling starts.
            Application.DoEvents();
            // Waits up to the 15 s default for all three titles; the outcome is only recorded
            // here.
            StartedGreen = Until(() => Title("lblDanbaseTitle") == Color.Green && Title("lblDanBookingTitle") == Color.Green && Title("lblTerminalListTitle") == Color.Green);
        }

        /// <summary>
        /// Searches nested children too; Single throws if no control, or more than one, carries the
        /// name.
        /// </summary>
        public Control Find(string name) => Form.Controls.Find(name, true).Single();

        public Color Title(string name) => Find(name).ForeColor;

        public static bool Until(Func<bool> done, int seconds = 15)
        {
            // Runs the window's queued work meanwhile, as its message loop would: the titles are set through it.
            for (var watch = Stopwatch.StartNew(); !done() && watch.Elapsed.TotalSeconds < seconds; Application.DoEvents())
                Thread.Sleep(100);
            // Checked once more after the loop, so a condition that became true during the last
            // sleep still counts as met.
            return done();
        }

        /// <summary>
        /// Blocks on the admin call; each entry is an object whose path, body and kind fields the
        /// tests below read.
        /// </summary>
        public static JArray Received() => JArray.Parse(Admin.GetStringAsync("received").Result);

        /// <summary>What reached the server after the first <paramref name="from"/> entries.</summary>
        public static JObject[] Since(int from) => Received().Skip(from).Cast<JObject>().ToArray();

        /// <summary>
        /// The closure stores the first match it finds; the assertion turns a timeout into a test
        /// failure and otherwise the matching entry is returned.
        /// </summary>
        public static JObject WaitFor(int from, Func<JObject, bool> match, int seconds = 15)
        {
            JObject found = null;
            Until(() => (found = Since(from).FirstOrDefault(match)) != null, seconds);
            Assert.NotNull(found);
            return found;
        }

        /// <summary>
        /// Sends an empty body when no data is given; the action JSON goes into a header added
        /// without validation, so its quotes and braces are not rejected by header parsing. Returns
        /// the response text.
        /// </summary>
        public static string Post(string call, string action = null, byte[] data = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, call) { Content = new ByteArrayContent(data ?? new byte[0]) };
            if (action != null) request.Headers.TryAddWithoutValidation("Action", action);
            return Admin.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Serialises the anonymous action, e.g. new { CloudAction = 0 } becomes {"CloudAction":0},
        /// and has the server push it with the payload bytes over the socket named booking.
        /// </summary>
        public static string Send(object action, byte[] data = null) => Post("send?socket=booking", JsonConvert.SerializeObject(action), data);

        public void Dispose()
        {
            // The terminal is shut down before the window that uses it is disposed.
            Nets.Integration.Helpers.NetsTerminal.Instance.Shutdown();
            Form.Hide();
            Form.Dispose();
            // Later tests start the program without a cloud connection or terminal.
            var s = ApplicationSettings.Default;
            s.DanbaseResellerId = 0;
            s.DanbookingCompanyId = 0;
            s.DanplannerPaymentTerminalOperator = 0;
            s.DanplannerPaymentTerminals = "";
            s.Save();
            // File.Delete does not throw when the file is absent.
            File.Delete(Path.Combine(Path.GetTempPath(), $"baxi-terminal-{TerminalId}.json"));
        }
    }

    /// <summary>
    /// One CloudProgram serves every test in the class, so changes made by one test stay for the
    /// next; the reseller id changed in the first test is why the refresh test reads the saved
    /// setting instead of the fixture's id.
    /// </summary>
    public class CloudTests : IClassFixture<CloudProgram>
    {
        private readonly CloudProgram _p;

        public CloudTests(CloudProgram program)
        {
            _p = program;
        }

        /// <summary>
        /// Taken before a test acts; Since(mark) then returns only what arrived afterwards.
        /// </summary>
        private static int Mark() => CloudProgram.Received().Count;

        /// <summary>
        /// Gives for example "T123456789", enough to tell one printed file or scan from another.
        /// </summary>
        private static string Token() => "T" + new Random().Next(100000000, 999999999);

        [Fact]
        public void RegistersPrintersAndTerminalsAndTitlesTurnGreen_AWrongKeyIsRefusedAndTriedAgain()
        {
            Assert.True(_p.StartedGreen);
            var all = CloudProgram.Received();
            // Last picks the most recent match; JsonData holds a JSON string inside the body, so
            // it is parsed a second time.
            var reseller = all.Last(o => (string)o["path"] == "/Printer/setup/RegisterPrinter" && (int)o["body"]["ResellerId"] == _p.ResellerId);
            Assert.Equal("PDF", (string)JArray.Parse((string)reseller["body"]["JsonData"])[0]["Name"]);
            var booking = all.Last(o => (string)o["path"] == "/api/CloudPrinterApplications/" && (int)o["body"]["CompanyId"] == _p.CompanyId);
            Assert.Equal("cloud-tests", (string)booking["body"]["Identifier"]);
            Assert.Equal(_p.TerminalId, (string)booking["body"]["PaymentTerminals"][0]["TerminalId"]);
            Assert.Contains(all, o => (string)o["path"] == $"/api/CloudPrinterApplications/{_p.CompanyId}/RegisterWebsocket?identifier=cloud-tests");

            // A new reseller id with a wrong key: refused, red; the loop tries again every 10 s and takes the mended key.
            var from = Mark();
            // A new id, so the later CreateWebsocket call can be told apart from the start-up one.
            var resellerId = _p.ResellerId + 1;
            // The wrong key is put in before the id changes, so the registration the id change
            // starts uses that key.
            _p.Find("DanbaseApiKey").Text = "wrong-key";
            Leave("DanbaseApiKey_Leave");
            _p.Find("DanbaseResellerId").Text = resellerId.ToString();
            Leave("DanbaseResellerId_Leave");
            // Gives the refused attempt time to finish, then runs the queued title update before
            // the colour is read.
            Thread.Sleep(1500);
            Application.DoEvents();
            Assert.Equal(Color.Red, _p.Title("lblDanbaseTitle"));
            Assert.DoesNotContain(CloudProgram.Since(from), o => (string)o["path"] == "/Printer/setup/RegisterPrinter");

            _p.Find("DanbaseApiKey").Text = "reseller-test-key";
            Leave("DanbaseApiKey_Leave");
            // The 15 s wait is longer than the 10 s retry interval, so one retry with the mended
            // key falls inside it.
            CloudProgram.WaitFor(from, o => (string)o["path"] == $"/Printer/setup/CreateWebsocket?resellerId={resellerId}");
            Assert.True(CloudProgram.Until(() => _p.Title("lblDanbaseTitle") == Color.Green, 2));
        }

        [Fact]
        public void LeavingTheHostBoxUnchangedStartsNoNewConnection()
        {
            var from = Mark();
            // Left twice with its text unchanged; neither leave may start a new booking
            // registration.
            Leave("DanbookingHost_Leave");
            Leave("DanbookingHost_Leave");
            Thread.Sleep(1500);
            Application.DoEvents();
            // Some entries, such as socket messages, carry no path, so null is read as empty.
            Assert.DoesNotContain(CloudProgram.Since(from), o => ((string)o["path"] ?? "").StartsWith("/api/CloudPrinterApplications/"));
            Assert.Equal(Color.Green, _p.Title("lblDanBookingTitle"));
        }

        /// <summary>
        /// Calls the form's private handler by name, with the form as sender, as if focus had left
        /// that box.
        /// </summary>
        private void Leave(string handler) =>
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_p.Form, new object[] { _p.Form, EventArgs.Empty });

        [Fact]
        public void TickingAPrinterSavesItsColumnAndRegistersIt_RefreshRegistersBoth()
        {
            var grid = (DataGridView)_p.Find("dataGridView1");
            // Column 0 holds the printer name; column 2 is the one whose tick the assertion below
            // ties to DanbookingPrinters.
            var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "PDF").Index;
            var from = Mark();
            // Makes the cell current, then raises CellContentClick through the grid's protected
            // method, as a click on its content would.
            grid.CurrentCell = grid.Rows[row].Cells[2];
            typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(2, row) });

            // The saved list goes from [] to ["PDF"].
            Assert.Equal("[\"PDF\"]", ApplicationSettings.Default.DanbookingPrinters);
            var booking = CloudProgram.WaitFor(from, o => (string)o["path"] == "/api/CloudPrinterApplications/");
            Assert.Equal("PDF", (string)booking["body"]["Printers"][0]["Name"]);

            from = Mark();
            ((Button)_p.Find("Refresh")).PerformClick();
            // Read at once, with no wait, so both registrations must have reached the server by
            // the time PerformClick returns.
            var both = CloudProgram.Since(from);
            Assert.Contains(both, o => (string)o["path"] == "/Printer/setup/RegisterPrinter" && (int)o["body"]["ResellerId"] == ApplicationSettings.Default.DanbaseResellerId);
            Assert.Contains(both, o => (string)o["path"] == "/api/CloudPrinterApplications/" && (int)o["body"]["CompanyId"] == _p.CompanyId);
        }

        [Fact]
        public void TestPingIsAnsweredWithTestPing()
        {
            var from = Mark();
            // CloudAction 0 as a number; the answer comes back as a socket message whose body is a
            // JSON string, parsed again below.
            CloudProgram.Send(new { CloudAction = 0 });
            var answer = CloudProgram.WaitFor(from, o => (string)o["kind"] == "booking-text");
            Assert.Equal(0, (int)JObject.Parse((string)answer["body"])["CloudAction"]);
        }

        [Fact]
        public void PrintPdfAndPrintReceiptPrintOnTheNamedPrinter()
        {
            var pdfToken = Token();
            var builder = new PdfDocumentBuilder();
            // One A4 page with the token in 12 pt Helvetica at (50, 700), so the printed file can
            // be found by its text.
            builder.AddPage(PageSize.A4).AddText("Cloud " + pdfToken, 12, new PdfPoint(50, 700), builder.AddStandard14Font(Standard14Font.Helvetica));
            CloudProgram.Send(new { CloudAction = "PrintPdf", PrinterName = "PDF" }, builder.Build());
            Assert.Contains(pdfToken, Printed(pdfToken));

            // Bold 12 pt from the markup on, and the page-break line ends the first page.
            var token = Token();
            CloudProgram.Send(new { CloudAction = "PrintReceipt", PrinterName = "PDF" },
                System.Text.Encoding.UTF8.GetBytes($"<*B-12*>Kvittering {token}\nlinje 2\n{Ixnomex.CloudPrinter.Helpers.ReceiptPrinterHelper.PAGE_BREAK}\nside 2 {token}\n"));
            // pdftotext separates pages with a form feed, so index 0 is the first page and index 1
            // the second.
            var pages = Printed(token).Split('\f');
            Assert.Contains($"Kvittering {token}", pages[0]);
            Assert.Contains("linje 2", pages[0]);
            Assert.Contains($"side 2 {token}", pages[1]);
        }

        /// <summary>The text of the CUPS PDF that holds the token, once it has landed.</summary>
        private static string Printed(string token)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"), text = null;
            // Only the five newest files by write time are read on each poll, which keeps every
            // poll cheap; waits up to 20 s for the printed file.
            CloudProgram.Until(() => (text = Directory.GetFiles(folder, "*.pdf").OrderByDescending(File.GetLastWriteTime).Take(5).Select(PdfToText).FirstOrDefault(t => t.Contains(token))) != null, 20);
            Assert.NotNull(text);
            return text;
        }

        private static string PdfToText(string file)
        {
            // The "-" argument sends the text to standard output; the path is quoted for spaces,
            // and ReadToEnd returns once the process closes that output.
            using (var process = Process.Start(new ProcessStartInfo("pdftotext", $"\"{file}\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void WriteToCustomerDisplayShowsTheLines()
        {
            var display = "cloud-test-" + Token();
            // The display name is unique per run, and the lines shown on it are expected in a text
            // file of that name.
            var shown = Path.Combine("/tmp/customer-display", display + ".txt");
            CloudProgram.Send(new { CloudAction = "WriteToCustomerDisplay", PrinterName = display }, System.Text.Encoding.UTF8.GetBytes("Velkommen\nTotal 125,00\n"));
            // Waits for "Total" rather than for the file alone, so a file still being written is
            // not read too early.
            CloudProgram.Until(() => File.Exists(shown) && File.ReadAllText(shown).Contains("Total"));
            // The trailing newline yields no empty third line, since ReadAllLines drops it.
            Assert.Equal(new[] { "Velkommen", "Total 125,00" }, File.ReadAllLines(shown));
            File.Delete(shown);
        }

        [Fact]
        public void AClosedSocketTurnsItsTitleRed()
        {
            // The reconnect follows 60 s later (seen by hand); the other tests use the booking socket.
            CloudProgram.Post("close?socket=reseller");
            // Only the reseller socket is closed, so the booking socket the other tests use stays
            // up.
            Assert.True(CloudProgram.Until(() => _p.Title("lblDanbaseTitle") == Color.Red, 5));
        }

        [Fact]
        public void ExternalRequestUpdatesAreRetriedWhenRefusedAndTheLastAnswerReturned()
        {
            var id = new Random().Next(500000, 600000);
            var from = Mark();
            // The server refuses the next two requests with status 500.
            CloudProgram.Post("refuse?count=2");
            // Exactly two refused POSTs are expected below, so with 1 passed here the helper makes
            // two attempts and returns the last, failed answer.
            var refused = HttpClientHelper.RetryUpdateExternalRequest(new UpdateExternalRequestResponse { Id = id, IsSuccess = true, Amount = 12.5m }, 1).Result;
            Assert.False(refused.IsSuccess);
            Assert.Equal(2, CloudProgram.Since(from).Count(o => (string)o["kind"] == "POST refused with 500" && (string)o["path"] == $"/api/ExternalRequest/{id}"));

            // The refusals are used up, so a single post succeeds and echoes the receipt.
            var posted = HttpClientHelper.PostUpdateExternalRequest(new UpdateExternalRequestResponse { Id = id, IsSuccess = true, Receipt = "R" }).Result;
            Assert.True(posted.IsSuccess);
            Assert.Equal("R", posted.Receipt);

            CloudProgram.Post("refuse?count=1");
            // One refusal, then the retry succeeds; the status message goes as a PUT to its own
            // path.
            var status = HttpClientHelper.RetryUpdateExternalRequestStatusMessage(new UpdateExternalRequestResponse { Id = id, StatusMessage = "Indsæt kort" }, 1).Result;
            Assert.True(status.IsSuccess);
            Assert.Equal("Indsæt kort", status.StatusMessage);
            Assert.Contains(CloudProgram.Since(from), o => (string)o["kind"] == "PUT" && (string)o["path"] == $"/api/ExternalRequest/{id}/statusMessage");
        }

        [Fact]
        public void DocumentScanGivesTheServersIdOrMinusOne()
        {
            var image = Path.GetTempFileName() + ".png";
            // A 4 by 4 PNG is enough for the upload.
            using (var bitmap = new Bitmap(4, 4))
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            var name = Token();
            var from = Mark();

            // The server's id must come back positive, and the scan body must carry the first name
            // passed here.
            var id = DocumentScanApiService.CreateDocumentScan("scan-test-key", image, "P", name, "Jensen", "DNK", "", "1990-01-01");
            var scan = CloudProgram.WaitFor(from, o => (string)o["path"] == "/api/DocumentScans");
            Assert.True(id > 0);
            Assert.Equal(name, (string)scan["body"]["FirstName"]);
            // A refused key and a missing file both give -1.
            Assert.Equal(-1, DocumentScanApiService.CreateDocumentScan("wrong-key", image, "P", name, null, null, null, null));
            Assert.Equal(-1, DocumentScanApiService.CreateDocumentScan("scan-test-key", image + ".missing", "P", name, null, null, null, null));
            File.Delete(image);
        }

        [Fact]
        public void NetsPaymentFromTheBookingSocketReportsItsResult_ACancelForItsIdCancelsIt()
        {
            // Adjacent ids, so the cancel sent for cancelled + 1 below targets a request that does
            // not exist.
            int paid = new Random().Next(700000, 800000), cancelled = paid + 1;
            var from = Mark();
            CloudProgram.Send(new { CloudAction = "RequestPayment", Amount = 125.50m, ExternalRequestId = paid, EmployeeId = 5 });
            var result = CloudProgram.WaitFor(from, o => (string)o["path"] == $"/api/ExternalRequest/{paid}")["body"];
            Assert.True((bool)result["IsSuccess"]);
            Assert.Contains("GODKENDT", (string)result["Receipt"]);
            // The card type value is checked as the server received it.
            Assert.Equal(1, (int)result["CreditcardType"]);
            Assert.Equal(125.5m, (decimal)result["Amount"]);
            Assert.Equal(5, (int)result["EmployeeId"]);
            // Gathers every status message sent for the paid request, in order of arrival.
            var texts = CloudProgram.Since(from).Where(o => (string)o["path"] == $"/api/ExternalRequest/{paid}/statusMessage").Select(o => (string)o["body"]["StatusMessage"]).ToList();
            Assert.Contains(texts, t => t.Contains("Indsæt kort"));
            Assert.Contains("Godkendt", texts);

            from = Mark();
            CloudProgram.Send(new { CloudAction = "RequestPayment", Amount = 40m, ExternalRequestId = cancelled, EmployeeId = 5 });
            // Waits until the second payment is waiting for a card, so the cancels below reach a
            // pending payment.
            CloudProgram.WaitFor(from, o => (string)o["path"] == $"/api/ExternalRequest/{cancelled}/statusMessage" && ((string)o["body"]["StatusMessage"]).Contains("Indsæt kort"));
            CloudProgram.Send(new { CloudAction = "CancelPaymentRequest", ExternalRequestId = cancelled + 1 });
            // The cancel for a different id must leave the pending payment alone; 300 ms later no
            // result may have been posted for it.
            Thread.Sleep(300);
            Assert.DoesNotContain(CloudProgram.Since(from), o => (string)o["path"] == $"/api/ExternalRequest/{cancelled}");
            CloudProgram.Send(new { CloudAction = "CancelPaymentRequest", ExternalRequestId = cancelled });
            var cancel = CloudProgram.WaitFor(from, o => (string)o["path"] == $"/api/ExternalRequest/{cancelled}")["body"];
            Assert.False((bool)cancel["IsSuccess"]);
            Assert.Equal("Baxi-Afbrudt", (string)cancel["ResponseMessage"]);
        }

        [Fact]
        public void VerifonePaymentFromTheBookingSocketReportsItsResult_ACancelForItsIdAbortsIt()
        {
            int paid = new Random().Next(800000, 900000), cancelled = paid + 1;
            var verifone = Verifone.Integration.Helpers.VerifoneTerminal.Instance;
            // Opens the other terminal and sets the operator to 2 in memory only; the finally
            // block restores operator 1 and closes the terminal, so later tests start as before.
            verifone.ExecuteTerminalAction(new ActionRequest { CloudAction = Ixnomex.CloudPrinter.Shared.Models.Enums.CloudAction.OpenTerminal });
            ApplicationSettings.Default.DanplannerPaymentTerminalOperator = 2;
            try
            {
                var from = Mark();
                CloudProgram.Send(new { CloudAction = "RequestPayment", Amount = 60m, ExternalRequestId = paid, EmployeeId = 6 });
                var result = CloudProgram.WaitFor(from, o => (string)o["path"] == $"/api/ExternalRequest/{paid}")["body"];
                Assert.True((bool)result["IsSuccess"]);
                Assert.Contains("GODKENDT", (string)result["Receipt"]);

                from = Mark();
                CloudProgram.Send(new { CloudAction = "RequestPayment", Amount = 40m, ExternalRequestId = cancelled, EmployeeId = 6 });
                // Gives the payment time to start before the cancel arrives.
                Thread.Sleep(300);
                CloudProgram.Send(new { CloudAction = "CancelPaymentRequest", ExternalRequestId = cancelled });
                Assert.False((bool)CloudProgram.WaitFor(from, o => (string)o["path"] == $"/api/ExternalRequest/{cancelled}")["body"]["IsSuccess"]);
            }
            finally
            {
                ApplicationSettings.Default.DanplannerPaymentTerminalOperator = 1;
                verifone.ExecuteTerminalAction(new ActionRequest { CloudAction = Ixnomex.CloudPrinter.Shared.Models.Enums.CloudAction.CloseTerminal });
            }
        }
    }
}
