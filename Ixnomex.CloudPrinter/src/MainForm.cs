/*
 * Loads saved settings into the form, shows the installed printers with a tick box per server, and
 * sets up the payment-terminal grid and the scanner tab. After loading, it registers the ticked
 * printers with two servers over HTTPS and keeps a websocket open to each. Print, display and
 * payment requests arrive over those sockets. State is shared through static members (the
 * ticked-printer lists, `_Form`, `_shutdown`, `_registerLock`) so that the static connect and
 * receive methods can reach it from pool threads. `MainForm_Load` must run first, because it fills
 * those lists and initialises the helpers. A receiver whose socket ends waits 60 s and then
 * re-enters the connect loop for its server.
 */
using Ixnomex.CloudPrinter.Helpers;
using Ixnomex.CloudPrinter.Models;
using Ixnomex.CloudPrinter.Properties;
using Ixnomex.CloudPrinter.Repositories;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Ixnomex.CloudPrinter.Shared.Models.UI;
using CustomEventArgs = Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using EO.Pdf;
using Nets.Integration;
using Nets.Integration.Helpers;
using Newtonsoft.Json;
using Plustek.Integration.PlustekEventArgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Verifone.Integration.Forms;
using Verifone.Integration.Helpers;

namespace Ixnomex.CloudPrinter
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Size of the one reusable buffer handed to each ReceiveAsync call; a frame longer than
        /// this arrives over several reads, e.g. a 3000-byte message comes in three reads of 1024,
        /// 1024 and 952 bytes.
        /// </summary>
        private const int receiveChunkSize = 1024;

        /// <summary>
        /// Installed printer names, in grid-row order: the click handler maps row i back to
        /// Installed[i], so rows and array must stay aligned.
        /// </summary>
        public string[] Installed { get; set; }

        /// <summary>
        /// Names of the printers ticked for each server, kept in settings as JSON; static so the
        /// static registration methods can read them from pool threads.
        /// </summary>
        public static List<string> DanbasePrinters { get; set; }
        public static List<string> DanbookingPrinters { get; set; }

        /// <summary>
        /// Fixed host for both the Danbase HTTPS registration and its wss connection; the booking
        /// host is read from settings at each attempt instead.
        /// </summary>
        private static string danbaseHost = "www.resellerportal.example";

        /// <summary>
        /// Decodes the joined bytes of a websocket text message as UTF-8 before JSON parsing.
        /// </summary>
        private static UTF8Encoding encoder = new UTF8Encoding();
        /// <summary>
        /// Rebuilt from the ticked names on every registration call and sent with it.
        /// </summary>
        private static List<PrinterSpecs> DanbasePrinterSpecs { get; set; }
        private static List<PrinterSpecs> DanbookingPrinterSpecs { get; set; }

        public PrinterSettings printerSettings = new PrinterSettings();
        /// <summary>
        /// Set when the form closes; each connect loop checks it after every attempt and returns,
        /// so no new retry starts after that.
        /// </summary>
        private static bool _shutdown = false;
        // Under Mono, TLS handshakes made at once before any has finished can break TLS for the whole run,
        // so the registration posts, the program's first HTTPS calls, go one at a time.
        private static readonly object _registerLock = new object();
        /// <summary>
        /// The single form instance, set in the constructor, through which static methods reach
        /// labels and the scanner log; a later construction would replace it.
        /// </summary>
        private static MainForm _Form;

        /// <summary>
        /// One-shot timer that clears the scanned image; configured in InitScannerTab and started
        /// after each scan.
        /// </summary>
        private System.Timers.Timer _clearScannerImageTimer = new System.Timers.Timer();
        /// <summary>
        /// False while MainForm_Load fills the controls, so handlers that save on change (operator
        /// combo, Identifier box, scanner box) skip those programmatic changes.
        /// </summary>
        private bool _uiReady = false;
        /// <summary>
        /// Created in MainForm_Load and handed to the print, terminal, HTTP and scanner helpers and
        /// to the ECR forms.
        /// </summary>
        private ISettingsRepository _settingsRepository;
        /// <summary>
        /// While false, grid edits and row removals do not write the terminal list back to
        /// settings.
        /// </summary>
        public bool IsPaymentTerminalsLoaded { get; set; }

        /// <summary>
        /// Builds the controls first, then records this instance for the static methods.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            _Form = this;
        }

        /// <summary>
        /// Order matters here: the Identifier gets a value before anything that sends it, helpers
        /// get the repository before use, and both printer lists are loaded before
        /// GetAllPrinterList ticks boxes and before ConnectToServers registers them.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // An empty identifier becomes the machine name and is saved at once, so the booking
            // registration and websocket URL always carry a name.
            if (string.IsNullOrEmpty(ApplicationSettings.Default.Identifier))
            {
                ApplicationSettings.Default.Identifier = Environment.MachineName;
                ApplicationSettings.Default.Save();
            }

            _settingsRepository = new SettingsRepository(ApplicationSettings.Default);

            PrintHelper.Init(_settingsRepository);

            // JsonConvert returns null for an empty setting; a list with one blank terminal then
            // stands in, so the first-terminal lookups below have an entry, whose id may itself be
            // null.
            List<PaymentTerminal> paymentTerminals = JsonConvert.DeserializeObject<List<PaymentTerminal>>(ApplicationSettings.Default.DanplannerPaymentTerminals);
            if (paymentTerminals == null)
            {
                paymentTerminals = new List<PaymentTerminal>();
                paymentTerminals.Add(new PaymentTerminal());
            }

            // Nets gets the first saved terminal's id, Verifone gets null.
            NetsTerminal.Instance.Init(_settingsRepository, paymentTerminals.FirstOrDefault()?.TerminalId);
            VerifoneTerminal.Instance.Init(_settingsRepository, null);

            HttpClientHelper.Init(_settingsRepository);

            // Ids are shown with ToString, so an unset id shows as "0".
            DanbaseResellerId.Text = ApplicationSettings.Default.DanbaseResellerId.ToString();
            DanbaseApiKey.Text = ApplicationSettings.Default.DanbaseApiKey;
            // A null result becomes an empty list so later Contains and foreach calls never see
            // null.
            DanbasePrinters = JsonConvert.DeserializeObject<List<string>>(ApplicationSettings.Default.DanbasePrinters) ?? new List<string>();

            DanbookingHost.Text = ApplicationSettings.Default.DanbookingHost;
            DanbookingCompanyId.Text = ApplicationSettings.Default.DanbookingCompanyId.ToString();
            DanbookingApiKey.Text = ApplicationSettings.Default.DanbookingApiKey;
            DanbookingPrinters = JsonConvert.DeserializeObject<List<string>>(ApplicationSettings.Default.DanbookingPrinters) ?? new List<string>();
            txtIdentifier.Text = ApplicationSettings.Default.Identifier;

            // Items go in a fixed order because SelectedIndex below takes the saved operator
            // number directly; each item's position must equal the number its Key saves.
            cbTerminalOperator.Items.Add(new ComboItem((int)PaymentTerminalOperator.None, "Ingen"));
            cbTerminalOperator.Items.Add(new ComboItem((int)PaymentTerminalOperator.Danpos, PaymentTerminalOperator.Danpos.ToString()));
            cbTerminalOperator.Items.Add(new ComboItem((int)PaymentTerminalOperator.Verifone, PaymentTerminalOperator.Verifone.ToString()));

            // This raises SelectedValueChanged, but _uiReady is still false, so nothing is saved.
            cbTerminalOperator.SelectedIndex = ApplicationSettings.Default.DanplannerPaymentTerminalOperator;

            // Shows or hides the terminal controls from the saved operator.
            ShowHideTerminal();

            // Both terminals report connection state by colouring the terminal list title.
            NetsTerminal.Instance.TerminalConnectionStatusChanged += Nets_TerminalConnectionStatusChanged;
            VerifoneTerminal.Instance.TerminalConnectionStatusChanged += Verifone_TerminalConnectionStatusChanged;

            // The new-row placeholder is off while the rows go in: Mono's grid moves onto it on the first add
            // and fails. Turned off before the list is saved on changes: removing the placeholder raises RowsRemoved.
            dataGridViewPaymentTerminals.AllowUserToAddRows = false;

            // Set before the saved rows go in, so grid events from here on save the list.
            IsPaymentTerminalsLoaded = true;

            // Each saved terminal is added straight to the binding list behind the grid.
            if (paymentTerminals.Any())
                paymentTerminals.ForEach((paymentTerminal) => { paymentTerminalBindingSource.List.Add(paymentTerminal); });
            dataGridViewPaymentTerminals.AllowUserToAddRows = true;
            // For Mono's grid: its columns stay unmapped to the terminal's properties, so edits miss the list, until bound again.
            dataGridViewPaymentTerminals.DataSource = null;
            dataGridViewPaymentTerminals.DataSource = paymentTerminalBindingSource;

            // Reads the saved terminal list again and, for a chosen operator, starts a status
            // check.
            InitTerminalInterface();

            GetAllPrinterList();

            // The handler ignores this because _uiReady is false; InitScanner below applies the
            // setting.
            cbUserScanner.Checked = ApplicationSettings.Default.PlustekActive;

            // Scanner'
            PlustekScannerHelper.Instance.Init(_settingsRepository);
            // Handlers are attached before InitScannerTab, which may start the scanner.
            PlustekScannerHelper.Instance.ScannedData += Instance_ScannedData;
            PlustekScannerHelper.Instance.ScannedImage += Instance_ScannedImage;
            PlustekScannerHelper.Instance.ScannerAvailableMessage += Instance_ScannerAvailableMessage;
            PlustekScannerHelper.Instance.DebugMessage += Instance_DebugMessage;
            InitScannerTab();

            // Runs on a pool thread so the form shows without waiting for the network; ids are
            // read from settings now.
            Task.Run(() =>
            {
                ConnectToServers(ApplicationSettings.Default.DanbaseResellerId, ApplicationSettings.Default.DanbookingCompanyId);
            });

            // Set last so the operator combo, Identifier box and scanner box handlers ignore changes
            // made while loading.
            _uiReady = true;
        }

        /// <summary>
        /// For Danpos or Verifone, stops the binding source from adding rows and checks the
        /// terminal in the background; None does neither. Count is 0 only when the saved JSON is an
        /// empty array.
        /// </summary>
        private void InitTerminalInterface()
        {
            List<PaymentTerminal> paymentTerminals = JsonConvert.DeserializeObject<List<PaymentTerminal>>(ApplicationSettings.Default.DanplannerPaymentTerminals);
            if (paymentTerminals == null)
            {
                paymentTerminals = new List<PaymentTerminal>();
                paymentTerminals.Add(new PaymentTerminal());
            }

            if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Danpos && paymentTerminals.Count > 0)
            {
                paymentTerminalBindingSource.AllowNew = false;
                InitNetsTerminal(paymentTerminals.FirstOrDefault()?.TerminalId);
            }
            else if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Verifone && paymentTerminals.Count > 0)
            {
                paymentTerminalBindingSource.AllowNew = false;
                InitVerifoneTerminal(paymentTerminals.FirstOrDefault()?.TerminalId);
            }
        }

        /// <summary>
        /// Turns the terminal list title green when the terminal reports connected and red
        /// otherwise; any exception from setting the colour is dropped.
        /// </summary>
        private void Nets_TerminalConnectionStatusChanged(object sender, CustomEventArgs.BooleanEventArgs e)
        {
            try
            {
                if (e.Status)
                {
                    lblTerminalListTitle.ForeColor = Color.Green;
                }
                else
                {
                    lblTerminalListTitle.ForeColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Colours the same title as the Nets handler, so whichever event arrives last decides the
        /// colour.
        /// </summary>
        private void Verifone_TerminalConnectionStatusChanged(object sender, CustomEventArgs.BooleanEventArgs e)
        {
            try
            {
                if (e.Status)
                {
                    lblTerminalListTitle.ForeColor = Color.Green;
                }
                else
                {
                    lblTerminalListTitle.ForeColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends a status-check request to the Nets terminal on a pool thread; the caller does not
        /// wait, and any exception is dropped.
        /// </summary>
        private void InitNetsTerminal(string terminalId)
        {
            Task.Run(async () =>
            {
                try
                {
                    await NetsTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest() { CloudAction = CloudAction.CheckTerminalStatus });
                }
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// The Verifone counterpart of InitNetsTerminal, with the same fire-and-forget handling.
        /// </summary>
        private void InitVerifoneTerminal(string terminalId)
        {
            Task.Run(async () =>
            {
                try
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(new ActionRequest() { CloudAction = CloudAction.CheckTerminalStatus });
                }
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// Starts one independent loop per server on its own pool thread, each blocking that thread
        /// until its connect loop returns; an id of 0 or less starts nothing for that server.
        /// </summary>
        private static void ConnectToServers(int danbaseResellerId, int bookingCompanyId)
        {
            if (danbaseResellerId > 0)
            {
                Task.Run(async () =>
                {
                    ConnectToDanbaseAsync(danbaseResellerId).ConfigureAwait(true).GetAwaiter().GetResult();
                });
            }

            if(bookingCompanyId > 0)
            {
                Task.Run(async () =>
                {
                    ConnectToDanbookingAsync(bookingCompanyId).ConfigureAwait(true).GetAwaiter().GetResult();
                });
            }
        }

        /// <summary>
        /// Runs in two phases: first it registers the printers until the server accepts them, then
        /// it opens the websocket, retrying each phase every 10 s. Once the socket is open it hands
        /// it to a receiver and returns. The title is red until then.
        /// </summary>
        private static async Task ConnectToDanbaseAsync(int resellerId)
        {
            if (resellerId > 0)
            {
                DanBaseServerConnected(false);
            }
            // An id of 0 or less returns before any network call.
            if (resellerId <= 0) { return; }

            bool printerSendToDanbase = false;
            while (!printerSendToDanbase)
            {
                printerSendToDanbase = RegisterPrintersDanbase(resellerId);
                if (!printerSendToDanbase)
                {
                    // Waits 10 s before the next registration try; _shutdown is checked after each
                    // try.
                    await Task.Delay(10000);
                }
                if (_shutdown) { return; }
            }


            bool websocketConnectionReady = false;
            ClientWebSocket websocket;
            while (!websocketConnectionReady)
            {
                // The reseller id goes in the query string; the API key goes in the header set by
                // ConnectDanbase.
                websocket = await ConnectDanbase($"wss://{danbaseHost}/Printer/setup/CreateWebsocket?resellerId={resellerId}").ConfigureAwait(true);

                // A failed connect yields null; only an Open socket counts as connected.
                if (websocket != null && websocket.State == WebSocketState.Open)
                {
                    websocketConnectionReady = true;
                    DanBaseServerConnected(true);
                    // The receiver is not awaited, so this loop ends here; reconnecting after a
                    // drop is the receiver's job.
                    Task.Run(async () =>
                    {
                        await ReceivePrintRequests(websocket, Models.Server.Danbase);
                    });
                }
                if (!websocketConnectionReady)
                {
                    await Task.Delay(10000);
                }
                if (_shutdown) { return; }
            }
        }


        /// <summary>
        /// Same two phases as the Danbase loop, against the booking server with the company id.
        /// </summary>
        private static async Task ConnectToDanbookingAsync(int companyId)
        {
            if (companyId > 0)
            {
                DanBookingServerConnected(false);
            }
            // An id of 0 or less is never accepted, so no loop is started for it.
            if (companyId <= 0) { return; }

            bool printerSendToDanbooking = false;
            while (!printerSendToDanbooking)
            {
                printerSendToDanbooking = RegisterPrintersDanbooking(companyId);
                if (!printerSendToDanbooking)
                {
                    await Task.Delay(10000);
                }
                if (_shutdown) { return; }
            }

            bool websocketConnectionReady = false;
            ClientWebSocket websocket;
            while (!websocketConnectionReady)
            {
                // Host and Identifier are read from settings at each attempt, so an edited host is
                // used on the next try.
                websocket = await ConnectDanbooking($"wss://{ApplicationSettings.Default.DanbookingHost}/api/CloudPrinterApplications/{companyId}/RegisterWebsocket?identifier={ApplicationSettings.Default.Identifier}").ConfigureAwait(true);

                if (websocket != null && websocket.State == WebSocketState.Open)
                {
                    websocketConnectionReady = true;
                    DanBookingServerConnected(true);
                    Task.Run(async () =>
                    {
                        await ReceivePrintRequests(websocket, Models.Server.DanBooking);
                    });
                }
                if (!websocketConnectionReady)
                {
                    await Task.Delay(10000);
                }
                if (_shutdown) { return; }
            }
        }


        /// <summary>
        /// Colours the Danbase title from any thread.
        /// </summary>
        private static void DanBaseServerConnected(bool connected)
        {
            // The connect loops and receivers run off the UI thread; the title is set on it.
            if (_Form != null && _Form.InvokeRequired) { _Form.BeginInvoke(new MethodInvoker(() => DanBaseServerConnected(connected))); return; }
            // Before the form is constructed _Form is null and the call does nothing.
            if (_Form != null)
            {
                if (connected)
                {
                    _Form.lblDanbaseTitle.ForeColor = Color.Green;
                }
                else
                {
                    _Form.lblDanbaseTitle.ForeColor = Color.Red;
                }
            }

        }

        /// <summary>
        /// Same as DanBaseServerConnected, for the booking title.
        /// </summary>
        private static void DanBookingServerConnected(bool connected)
        {
            if (_Form != null && _Form.InvokeRequired) { _Form.BeginInvoke(new MethodInvoker(() => DanBookingServerConnected(connected))); return; }
            if (_Form != null)
            {
                if (connected)
                {
                    _Form.lblDanBookingTitle.ForeColor = Color.Green;
                }
                else
                {
                    _Form.lblDanBookingTitle.ForeColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Posts the specs of the Danbase-ticked printers and returns true only for HTTP 200 with a
        /// body whose Success is true. Any other status, and any exception (bad JSON, an empty
        /// body, a spec lookup failure), gives false. It blocks the calling thread for the whole
        /// round trip.
        /// </summary>
        private static bool RegisterPrintersDanbase(int resellerId)
        {
            try
            {
                if (resellerId <= 0)
                {
                    return false;
                }
                // Rebuilt from the current DanbasePrinters on each call, so the server always gets
                // the full ticked set.
                DanbasePrinterSpecs = new List<PrinterSpecs>();
                UpdatePrinterSpecs(DanbasePrinterSpecs, DanbasePrinters);

                // The spec list is sent as a JSON string inside JsonData, not as a nested object.
                CloudPrinterApplication application = new CloudPrinterApplication()
                {
                    ResellerId = resellerId,
                    JsonData = JsonConvert.SerializeObject(DanbasePrinterSpecs)
                };

                using (HttpClient client = new HttpClient())
                {
                    // The key is read from settings at call time, so an edited key applies to the
                    // next call.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", ApplicationSettings.Default.DanbaseApiKey);
                    var uri = "https://" + danbaseHost + "/Printer/setup/RegisterPrinter";
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(application), Encoding.UTF8, "application/json");

                    HttpResponseMessage response;
                    // The post runs under the shared lock, so a Danbase and a booking registration
                    // never overlap; the body is read after the lock is released.
                    lock (_registerLock)
                    {
                        response = client.PostAsync(uri, content).ConfigureAwait(true).GetAwaiter().GetResult();
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var responseContent = response.Content.ReadAsStringAsync().ConfigureAwait(true).GetAwaiter().GetResult();
                        // A body that parses to null throws here, and the catch turns that into
                        // false.
                        return JsonConvert.DeserializeObject<Response>(responseContent).Success;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        /// <summary>
        /// Posts this machine's identifier, company id, ticked booking printers and saved terminal
        /// list. It returns true only for HTTP 200 with IsSuccess set; anything else, or any
        /// exception, gives false.
        /// </summary>
        private static bool RegisterPrintersDanbooking(int companyId)
        {
            try
            {
                if (companyId <= 0)
                {
                    return false;
                }

                DanbookingPrinterSpecs = new List<PrinterSpecs>();
                UpdatePrinterSpecs(DanbookingPrinterSpecs, DanbookingPrinters);

                CloudPrinterApplication application = new CloudPrinterApplication()
                {
                    Identifier = ApplicationSettings.Default.Identifier,
                    CompanyId = companyId,
                    Printers = DanbookingPrinterSpecs,
                    PaymentTerminals = JsonConvert.DeserializeObject<List<PaymentTerminal>>(ApplicationSettings.Default.DanplannerPaymentTerminals)
                };

                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", ApplicationSettings.Default.DanbookingApiKey);
                    var uri = "https://" + ApplicationSettings.Default.DanbookingHost + "/api/CloudPrinterApplications/";
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(application), Encoding.UTF8, "application/json");

                    HttpResponseMessage response;
                    lock (_registerLock)
                    {
                        response = client.PostAsync(uri, content).ConfigureAwait(true).GetAwaiter().GetResult();
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var responseContent = response.Content.ReadAsStringAsync().ConfigureAwait(true).GetAwaiter().GetResult();
                        return JsonConvert.DeserializeObject<Response>(responseContent).IsSuccess;
                    }
                }

            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Despite the async signature, it blocks on ConnectAsync. It returns the connected socket,
        /// or logs the exception to the console, disposes the socket and returns null.
        /// </summary>
        public static async Task<ClientWebSocket> ConnectDanbooking(string uri)
        {
            ClientWebSocket webSocket = null;
            try
            {
                webSocket = new ClientWebSocket();
                webSocket.Options.SetRequestHeader("Authorization", $"bearer {ApplicationSettings.Default.DanbookingApiKey}");
                webSocket.ConnectAsync(new Uri(uri), CancellationToken.None).ConfigureAwait(true).GetAwaiter().GetResult();
                return webSocket;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: {0}", e);
                webSocket?.Dispose();
            }
            return null;

        }

        /// <summary>
        /// The Danbase counterpart of ConnectDanbooking, sending the Danbase key.
        /// </summary>
        public static async Task<ClientWebSocket> ConnectDanbase(string uri)
        {
            ClientWebSocket webSocket = null;
            try
            {
                webSocket = new ClientWebSocket();
                webSocket.Options.SetRequestHeader("Authorization", $"bearer {ApplicationSettings.Default.DanbaseApiKey}");
                webSocket.ConnectAsync(new Uri(uri), CancellationToken.None).ConfigureAwait(true).GetAwaiter().GetResult();
                return webSocket;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: {0}", e);
                webSocket?.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Adds one row per installed printer with a read-only name cell, and ticks column 1 or 2
        /// when the name is in the Danbase or booking list. rowCount starts at 0, so the grid must
        /// be empty for row indexes to match Installed.
        /// </summary>
        private void GetAllPrinterList()
        {
            Installed = PrinterSettings.InstalledPrinters.Cast<String>().ToArray();
            int rowCount = 0;
            for (int i = 0; i <= Installed.Length - 1; i++)
            {
                dataGridView1.Rows.Add(Installed[i]);
                dataGridView1.Rows[rowCount].Cells[0].ReadOnly = true;

                if (DanbasePrinters != null && DanbasePrinters.Contains(Installed[i]))
                {
                    dataGridView1.Rows[rowCount].Cells[1].Value = true;
                }
                if (DanbookingPrinters != null && DanbookingPrinters.Contains(Installed[i]))
                {
                    dataGridView1.Rows[rowCount].Cells[2].Value = true;
                }
                rowCount++;
            }
            // Mono's grid opens the first cell's editor (EditOnEnter) before its name is in; closing it shows the name.
            dataGridView1.CancelEdit();
        }

        /// <summary>
        /// Saves settings, shuts both terminals and the scanner, then sets _shutdown so connect
        /// loops stop after their current attempt; receivers already running are not stopped here.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ApplicationSettings.Default.Save();

            VerifoneTerminal.Instance.Shutdown();
            NetsTerminal.Instance.Shutdown();

            PlustekScannerHelper.Instance.CloseScanner();
            _shutdown = true;
        }

        /// <summary>
        /// Saves the key only; no reconnect starts, and the new key is used by the next
        /// registration or connection attempt.
        /// </summary>
        private void DanbaseApiKey_Leave(object sender, EventArgs e)
        {
            ApplicationSettings.Default.DanbaseApiKey = DanbaseApiKey.Text;
            ApplicationSettings.Default.Save();
        }

        private void DanbookingApiKey_Leave(object sender, EventArgs e)
        {
            ApplicationSettings.Default.DanbookingApiKey = DanbookingApiKey.Text;
            ApplicationSettings.Default.Save();
        }

        /// <summary>
        /// Handles leaving the company id box. A change that parses is
        /// saved and starts a new booking connection; text that does not parse is put back to the
        /// saved value. An unchanged value does nothing.
        /// </summary>
        private void DanbookingCompanyId_Leave(object sender, EventArgs e)
        {
            if (int.TryParse(DanbookingCompanyId.Text, out int companyId))
            {
                if (ApplicationSettings.Default.DanbookingCompanyId != companyId)
                {
                    ApplicationSettings.Default.DanbookingCompanyId = companyId;
                    ApplicationSettings.Default.Save();
                    // Typing "0" differs from a saved 5, so it is saved and the new loop returns
                    // at once because the id is not positive.
                    Task.Run(async () =>
                    {
                        await ConnectToDanbookingAsync(companyId);
                    });
                }
            }
            else
            {
                DanbookingCompanyId.Text = ApplicationSettings.Default.DanbookingCompanyId.ToString();
            }
            return;
        }

        /// <summary>
        /// Like the company id box: a changed number is saved and starts a new Danbase loop, e.g.
        /// "abc" is put back to the saved "42" and an unchanged "42" does nothing.
        /// </summary>
        private void DanbaseResellerId_Leave(object sender, EventArgs e)
        {

            if (int.TryParse(DanbaseResellerId.Text, out int resellerId))
            {
                if (ApplicationSettings.Default.DanbaseResellerId != resellerId)
                {
                    ApplicationSettings.Default.DanbaseResellerId = resellerId;
                    ApplicationSettings.Default.Save();
                    Task.Run(async () =>
                    {
                        await ConnectToDanbaseAsync(resellerId);
                    });
                }
            }
            else
            {
                DanbaseResellerId.Text = ApplicationSettings.Default.DanbaseResellerId.ToString();
            }
            return;
        }

        /// <summary>
        /// Flips the clicked tick box by hand, then rebuilds the whole list for that column from
        /// every row and saves and re-registers it.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (!dataGridView1.Columns[e.ColumnIndex].ReadOnly && e.ColumnIndex > 0)
            {
                // The current value decides the flip: FormattedValue "True" becomes false, and
                // anything else, such as "False" on an unticked cell, becomes true.
                dataGridView1.CurrentCell.Value = dataGridView1.CurrentCell.FormattedValue.ToString() == "True" ? false : true;
                // Mono's checkbox cell has no editing control and RefreshEdit throws there; the new value shows without it.
                try { dataGridView1.RefreshEdit(); } catch (InvalidOperationException) { }

            }

            // Column 1 is Danbase and column 2 Danplanner; row i is read as Installed[i].
            if (e.ColumnIndex == 1)
            {
                DanbasePrinters = new List<string>();
                for (int i = 0; i <= Installed.Length - 1; i++)
                {
                    if (Convert.ToBoolean(dataGridView1.Rows[i].Cells[1].Value))
                    {
                        DanbasePrinters.Add(Installed[i]);
                    }
                }
                ApplicationSettings.Default.DanbasePrinters = JsonConvert.SerializeObject(DanbasePrinters);
                ApplicationSettings.Default.Save();
                // Runs off the UI thread, so the form does not wait on the HTTP round trip.
                // A failure here is not retried; the list goes out again on the next connect or
                // Refresh.
                Task.Run(() => RegisterPrintersDanbase(ApplicationSettings.Default.DanbaseResellerId));
            }
            else if (e.ColumnIndex == 2)
            {
                DanbookingPrinters = new List<string>();
                for (int i = 0; i <= Installed.Length - 1; i++)
                {
                    if (Convert.ToBoolean(dataGridView1.Rows[i].Cells[2].Value))
                    {
                        DanbookingPrinters.Add(Installed[i]);
                    }
                }
                ApplicationSettings.Default.DanbookingPrinters = JsonConvert.SerializeObject(DanbookingPrinters);
                ApplicationSettings.Default.Save();
                // As for Danbase, registration runs off the UI thread and a failure is not retried
                // here.
                Task.Run(() => RegisterPrintersDanbooking(ApplicationSettings.Default.DanbookingCompanyId));
            }
        }

        /// <summary>
        /// Appends one spec per printer name to the given list, without clearing it first.
        /// Orientation holds the default page's Landscape flag, and Trays holds each paper source's
        /// name. Any exception goes up to the registration method, which returns false.
        /// </summary>
        private static void UpdatePrinterSpecs(List<PrinterSpecs> printerSpecs, List<string> Printers)
        {
            foreach (string Printer in Printers)
            {
                PrinterSpecs Specs = new PrinterSpecs()
                {
                    Name = Printer
                };

                PrinterSettings ps = new PrinterSettings()
                {
                    PrinterName = Printer
                };

                Specs.Orientation = ps.DefaultPageSettings.Landscape;

                for (int j = 0; j < ps.PaperSources.Count; j++)
                {
                    Specs.Trays.Add(ps.PaperSources[j].SourceName);
                }

                printerSpecs.Add(Specs);
            }
        }
        /// <summary>
        /// Reads one socket until it is no longer Open or throws. A text frame carries a JSON
        /// ActionRequest. A print or display request is followed by a binary message holding the
        /// document, written out once that message's last frame arrives. Payment requests run on
        /// their own threads. When the loop ends, the socket is disposed, the title turns red, and
        /// after 60 s the connect loop starts again.
        /// </summary>
        private static async Task ReceivePrintRequests(ClientWebSocket webSocket, Models.Server server)
        {

            WebSocketReceiveResult receiveResult;
            try
            {
                // One buffer serves every read; each read's bytes are copied out before the next
                // read.
                var buffer = new byte[receiveChunkSize];

                // Stays null until a print or display request arrives; a binary frame before then
                // throws here, ending the loop and leading to the reconnect below.
                MemoryStream ms = null;
                ActionRequest lastActionRequest = null;

                while (webSocket.State == WebSocketState.Open)
                {
                    receiveResult = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(true);
                    // Answers a server close; the state then leaves Open and the loop ends.
                    if (receiveResult.MessageType == WebSocketMessageType.Close)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    }
                    else if (receiveResult.MessageType == WebSocketMessageType.Text)
                    {
                        // A text message longer than receiveChunkSize (1024) bytes comes over
                        // several reads; its bytes are joined before it is decoded.
                        var text = new MemoryStream();
                        text.Write(buffer, 0, receiveResult.Count);
                        while (!receiveResult.EndOfMessage)
                        {
                            receiveResult = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(true);
                            text.Write(buffer, 0, receiveResult.Count);
                        }
                        var payloadMessage = encoder.GetString(text.ToArray());
                        var actionRequest = JsonConvert.DeserializeObject<ActionRequest>(payloadMessage);

                        // A ping is answered with a fresh request carrying only the ping action.
                        if (actionRequest.CloudAction == CloudAction.TestPing)
                        {
                            var testPing = new ActionRequest() { CloudAction = CloudAction.TestPing };
                            await webSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(testPing))), WebSocketMessageType.Text, true, CancellationToken.None);
                        }
                        else if (actionRequest.CloudAction == CloudAction.PrintPdf || actionRequest.CloudAction == CloudAction.PrintReceipt || actionRequest.CloudAction == CloudAction.WriteToCustomerDisplay)
                        {
                            // Remembers the request for its printer name and starts an empty
                            // stream for the binary message that follows.
                            lastActionRequest = actionRequest;
                            ms = new MemoryStream();
                        }
                        else if (actionRequest.CloudAction == CloudAction.RequestPayment ||
                                    actionRequest.CloudAction == CloudAction.RequestPaymentReceiptAsImages ||
                                    actionRequest.CloudAction == CloudAction.RequestPaymentWithOcrValuePrintedReceipt)
                        {
                            Console.WriteLine($"PRE: {actionRequest.CloudAction} task");
                            lastActionRequest = actionRequest;
                            // A separate thread keeps the loop reading while a payment runs, so a
                            // cancel can arrive meanwhile; HandlePaymentRequest catches its own
                            // exceptions.
                            new Thread(async () =>
                            {
                                await HandlePaymentRequest(actionRequest);
                            }).Start();

                            Console.WriteLine($"POST: {actionRequest.CloudAction} task");
                        }
                        else if (actionRequest.CloudAction == CloudAction.CancelPaymentRequest)
                        {
                            Console.WriteLine($"PRE: {actionRequest.CloudAction} task");
                            lastActionRequest = actionRequest;
                            new Thread(async () =>
                            {
                                // As with the payment: an exception left in this async lambda would end the program.
                                try { await HandleCancelPaymentRequest(actionRequest); } catch (Exception ex) { }
                            }).Start();

                            Console.WriteLine($"POST: {actionRequest.CloudAction} task");
                        }
                    }
                    else if (receiveResult.MessageType == WebSocketMessageType.Binary)
                    {
                        // Each binary read is appended; output happens only on the read that ends
                        // the message.
                        ms.Write(buffer, 0, receiveResult.Count);
                        if (receiveResult.EndOfMessage)
                        {
                            // A failure while printing or displaying is dropped, and the socket
                            // keeps reading.
                            try
                            {
                                if (lastActionRequest.CloudAction == CloudAction.PrintPdf)
                                {
                                    // Writing left the position at the end, so the stream is
                                    // rewound before it is read.
                                    ms.Position = 0;
                                    // EO.Pdf loads the PDF from the stream and prints it to the
                                    // printer named in the request.
                                    new PdfDocument(ms).Print(new PrinterSettings() { PrinterName = lastActionRequest.PrinterName }, null);
                                }
                                else if (lastActionRequest.CloudAction == CloudAction.PrintReceipt)
                                {
                                    ms.Position = 0;
                                    ReceiptPrinterHelper.PrintReceipt(lastActionRequest.PrinterName, ms);
                                }
                                else if (lastActionRequest.CloudAction == CloudAction.WriteToCustomerDisplay)
                                {
                                    ms.Position = 0;
                                    BixolonDisplayHelper.WriteToScreen(lastActionRequest.PrinterName, ms);
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Reached on a close, a drop or any exception in the loop.
            webSocket.Dispose();
            if (server == Models.Server.DanBooking)
            {
                DanBookingServerConnected(false);
            }
            else if (server == Models.Server.Danbase)
            {
                DanBaseServerConnected(false);
            }

            // Waits 60 s before reconnecting, e.g. a dropped booking socket turns its title red
            // and the loop restarts a minute later.
            await Task.Delay(60000);

            switch (server)
            {
                case Models.Server.Danbase:
                    {
                        if (ApplicationSettings.Default.DanbaseResellerId > 0)
                        {
                            // Ids are read again from settings, so an id set to 0 meanwhile means
                            // no reconnect; the new loop starts its own receiver, and this one
                            // then ends.
                            ConnectToDanbaseAsync(ApplicationSettings.Default.DanbaseResellerId).ConfigureAwait(true).GetAwaiter().GetResult();
                        }
                        break;
                    }
                case Models.Server.DanBooking:
                    {
                        if (ApplicationSettings.Default.DanbookingCompanyId > 0)
                        {
                            ConnectToDanbookingAsync(ApplicationSettings.Default.DanbookingCompanyId).ConfigureAwait(true).GetAwaiter().GetResult();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// A Windows shutdown closes without asking; any other close asks Yes/No, and No cancels
        /// it. The tray Stop item's Application.Exit comes through here too.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            if (e.CloseReason == CloseReason.WindowsShutDown) return;

            // Confirm user wants to close
            switch (MessageBox.Show(this, "Vil du standse Ixnomex Cloud Printer?", "Stop", MessageBoxButtons.YesNo))
            {
                case DialogResult.No:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Brings back the form that minimising hid.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Exits through the normal close path, so the confirmation is shown.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void DanbookingHost_Leave(object sender, EventArgs e)
        {
            // An unchanged host leaves the running connection alone.
            if (ApplicationSettings.Default.DanbookingHost == DanbookingHost.Text) { return; }
            ApplicationSettings.Default.DanbookingHost = DanbookingHost.Text;
            ApplicationSettings.Default.Save();
            // Starts a new booking loop with the saved company id; an id of 0 or less returns at
            // once.
            Task.Run(async () =>
            {
                await ConnectToDanbookingAsync(ApplicationSettings.Default.DanbookingCompanyId);
            });
        }

        /// <summary>
        /// Minimising hides the form to the tray icon and shows the balloon, with 500 ms given as
        /// its timeout.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == this.WindowState)
            {
                this.Hide();
                IxnomexCloudPrint.ShowBalloonTip(500);
            }
        }

        private void dataGridViewPaymentTerminals_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // For Mono's grid: it cancels a new row not yet committed when it moves on after the edit, and fails there.
            paymentTerminalBindingSource.EndEdit();
            SaveDanplannerPaymentTerminals();
        }

        /// <summary>
        /// Removals are saved like edits.
        /// </summary>
        private void dataGridViewPaymentTerminals_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            SaveDanplannerPaymentTerminals();
        }

        /// <summary>
        /// Writes the current binding list to settings through the helper, but only once loading
        /// has set the flag.
        /// </summary>
        private void SaveDanplannerPaymentTerminals()
        {
            if (!IsPaymentTerminalsLoaded)
                return;

            ApplicationSettingsHelper.SaveDanplannerPaymentTerminals(paymentTerminalBindingSource.List);
        }

        /// <summary>
        /// Sends both printer lists again on the UI thread, so the form waits for both round trips;
        /// results are ignored, and an id of 0 or less returns false without a call.
        /// </summary>
        private void Refresh_Click(object sender, EventArgs e)
        {
            RegisterPrintersDanbase(ApplicationSettings.Default.DanbaseResellerId);
            RegisterPrintersDanbooking(ApplicationSettings.Default.DanbookingCompanyId);
        }

        /// <summary>
        /// Passes the request to the terminal chosen in settings; with None, or a null request, it
        /// does nothing, and any exception is dropped.
        /// </summary>
        private static async Task HandlePaymentRequest(ActionRequest actionRequest)
        {
            try
            {
                if (actionRequest == null)
                    return;

                if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Danpos)
                {
                    await NetsTerminal.Instance.ExecuteTerminalActionAsync(actionRequest);
                    return;
                }

                if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Verifone)
                {
                    await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(actionRequest);
                    return;
                }

            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Cancels only the payment saved as pending: e.g. pending id A with a cancel for A goes to
        /// the terminal, while a cancel for B, or no pending request, returns false.
        /// </summary>
        private static async Task<bool> HandleCancelPaymentRequest(ActionRequest actionRequest)
        {
            if (!string.IsNullOrWhiteSpace(ApplicationSettings.Default.ObsarenPendingPaymentRequest))
            {
                var pendingActionRequest = JsonConvert.DeserializeObject<ActionRequest>(ApplicationSettings.Default.ObsarenPendingPaymentRequest);
                if (pendingActionRequest?.ExternalRequestId == actionRequest.ExternalRequestId)
                {
                    if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Danpos)
                    {
                        return await NetsTerminal.Instance.ExecuteTerminalActionAsync(actionRequest);
                    }
                    if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Verifone)
                    {
                        return await VerifoneTerminal.Instance.ExecuteTerminalActionAsync(actionRequest);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the picked operator and sets whether the binding source may add terminals. Only
        /// Danpos with rows blocks adding here; Verifone leaves it allowed.
        /// </summary>
        private void cbTerminalOperator_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!_uiReady)
                return;

            // An empty selection counts as None, which hides the terminal controls.
            ApplicationSettings.Default.DanplannerPaymentTerminalOperator = ((ComboItem)cbTerminalOperator.SelectedItem)?.Key ?? (int)PaymentTerminalOperator.None;
            ApplicationSettings.Default.Save();
            // Rows.Count includes the new-row placeholder while it is shown, so it can be above 0
            // with no saved terminal.
            if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Danpos && dataGridViewPaymentTerminals.Rows.Count > 0)
            {
                paymentTerminalBindingSource.AllowNew = false;
            }
            else
            {
                paymentTerminalBindingSource.AllowNew = true;
            }
            ShowHideTerminal();
        }

        /// <summary>
        /// Operator None hides the terminal grid, its labels and the ECR button; any other value
        /// shows them.
        /// </summary>
        private void ShowHideTerminal()
        {
            if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.None)
            {
                btnShowTerminalFunctionsForm.Enabled = false;
                dataGridViewPaymentTerminals.Visible = false;
                lblTerminalListTitle.Visible = false;
                lblOnlyDanplanner.Visible = false;
            }
            else
            {
                btnShowTerminalFunctionsForm.Enabled = true;
                dataGridViewPaymentTerminals.Visible = true;
                lblTerminalListTitle.Visible = true;
                lblOnlyDanplanner.Visible = true;
            }
        }

        /// <summary>
        /// Saved on every keystroke after load; the booking registration and websocket URL pick it
        /// up on their next attempt.
        /// </summary>
        private void txtIdentifier_TextChanged(object sender, EventArgs e)
        {
            if (_uiReady)
            {
                ApplicationSettings.Default.Identifier = txtIdentifier.Text;
                ApplicationSettings.Default.Save();
            }
        }

        private void dataGridViewPaymentTerminals_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {

        }

        /// <summary>
        /// Opens a new ECR window for the chosen operator with the first saved terminal's id on
        /// each click; with None nothing opens.
        /// </summary>
        private void btnShowTerminalFunctionsForm_Click(object sender, EventArgs e)
        {
            List<PaymentTerminal> paymentTerminals = JsonConvert.DeserializeObject<List<PaymentTerminal>>(ApplicationSettings.Default.DanplannerPaymentTerminals);
            if (paymentTerminals == null)
            {
                paymentTerminals = new List<PaymentTerminal>();
                paymentTerminals.Add(new PaymentTerminal());
            }

            if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Danpos)
            {
                NetsECRForm netsECRForm = new Nets.Integration.NetsECRForm(_settingsRepository, paymentTerminals.FirstOrDefault()?.TerminalId);
                netsECRForm.Show();
            }
            else if (ApplicationSettings.Default.DanplannerPaymentTerminalOperator == (int)PaymentTerminalOperator.Verifone)
            {
                VerifoneECRForm verifoneECRForm = new Verifone.Integration.Forms.VerifoneECRForm(_settingsRepository, paymentTerminals.FirstOrDefault()?.TerminalId);
                verifoneECRForm.Show();
            }

        }

        /// <summary>
        /// Sets the image-clearing timer to fire once, 10 s after it starts, then fills the format
        /// list from the helper's modes and selects the saved mode. That selection raises the
        /// format handler, which finds the mode unchanged and does nothing. Each call adds another
        /// Elapsed handler and appends the modes again.
        /// </summary>
        private void InitScannerTab()
        {
            _clearScannerImageTimer.Elapsed += _clearScannerImageTimer_Elapsed;
            _clearScannerImageTimer.Interval = 10000;
            _clearScannerImageTimer.AutoReset = false;

            ddlScannerFormat.DisplayMember = "Text";
            ddlScannerFormat.ValueMember = "Key";
            BindingSource bs = new BindingSource(PlustekScannerHelper.Instance.ScannerModes, null);
            foreach (var item in bs)
            {
                ddlScannerFormat.Items.Add(item);

                ListItem listItem = (ListItem)item;
                if (listItem.Key == ApplicationSettings.Default.PlustekMode)
                {
                    ddlScannerFormat.SelectedItem = item;
                }
            }

            InitScanner();
        }
        /// <summary>
        /// Shows the scanner controls only when the scanner is active. It then opens the scanner
        /// and lists devices in the background, or closes it when inactive. Errors are shown in a
        /// message box.
        /// </summary>
        private void InitScanner()
        {
            try
            {
                ddlScanners.Visible = ApplicationSettings.Default.PlustekActive;
                lblScanners.Visible = ApplicationSettings.Default.PlustekActive;
                ddlScannerFormat.Visible = ApplicationSettings.Default.PlustekActive;
                lblScannerFormat.Visible = ApplicationSettings.Default.PlustekActive;
                btnReInitScanner.Visible = ApplicationSettings.Default.PlustekActive;
                btnCalibrateScanner.Visible = ApplicationSettings.Default.PlustekActive;
                pbScannerImage.Visible = ApplicationSettings.Default.PlustekActive;
                txtScannerLog.Visible = ApplicationSettings.Default.PlustekActive;
                if (ApplicationSettings.Default.PlustekActive)
                {
                    PlustekScannerHelper.Instance.InitScanner();
                    GetScannerDevices();

                }
                else
                {
                    PlustekScannerHelper.Instance.CloseScanner();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fejl", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clears the scanned image and then disposes the old bitmap, so the box never paints a
        /// disposed image.
        /// </summary>
        private void _clearScannerImageTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The timer fires on a pool thread; the image is cleared on the UI thread.
                if (InvokeRequired) { BeginInvoke(new MethodInvoker(() => _clearScannerImageTimer_Elapsed(sender, e))); return; }
                var previous = pbScannerImage.Image;
                pbScannerImage.Image = null;
                previous?.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Asks the helper for scanners on a pool thread. A non-null result lists each known
        /// scanner type whose Key equals a returned device and selects the saved one. Null shows a
        /// single "Ingen Scanner" entry and the re-init button. Selecting an entry fires the
        /// scanner handler, which saves its Key; with no scanner, "none" is saved as the device
        /// name.
        /// </summary>
        private void GetScannerDevices()
        {
            Task.Run(() =>
            {
                List<string> ret = PlustekScannerHelper.Instance.GetScanners();

                // The list and the tab are filled on the UI thread: under Mono a write from this thread races its painting.
                BeginInvoke(new MethodInvoker(() =>
                {
                    ddlScanners.DisplayMember = "Text";
                    ddlScanners.ValueMember = "Key";
                    if (ret != null)
                    {
                        ddlScanners.Items.Clear();
                        BindingSource bs = new BindingSource(PlustekScannerHelper.Instance.ScannerTypes, null);
                        foreach (ListItem scannerType in bs)
                        {
                            foreach (var device in ret.ToArray())
                            {
                                if (scannerType.Key == device)
                                {
                                    ddlScanners.Items.Add(scannerType);
                                    if (ApplicationSettings.Default.PlustekDeviceName != null && device == ApplicationSettings.Default.PlustekDeviceName)
                                    {
                                        ddlScanners.SelectedItem = scannerType;
                                    }
                                }
                            }
                        }
                        // With the saved device not among them, the first entry is selected.
                        if (ddlScanners.SelectedIndex < 0 && ddlScanners.Items.Count > 0) ddlScanners.SelectedIndex = 0;
                        btnReInitScanner.Visible = false;
                        ddlScannerFormat.Visible = true;
                        btnCalibrateScanner.Visible = true;
                        ddlScannerFormat.Visible = true;
                        txtScannerLog.Visible = true;
                        label10.Visible = true;

                        // Runs even when no device matched and the list is empty.
                        PlustekScannerHelper.Instance.SetScannerProperties();
                        PlustekScannerHelper.Instance.ScannerStart();
                    }
                    else
                    {
                        ddlScanners.Items.Add(new ListItem() { Key = "none", Text = "Ingen Scanner" });
                        ddlScanners.SelectedIndex = 0;
                        ddlScannerFormat.Items.Clear();
                        btnCalibrateScanner.Visible = false;
                        ddlScannerFormat.Visible = false;
                        txtScannerLog.Visible = false;
                        label10.Visible = false;
                        btnReInitScanner.Visible = true;
                    }
                }));
            });
        }

        /// <summary>
        /// Saves the chosen device's Key, then applies the scanner properties and restarts it;
        /// errors go to a message box.
        /// </summary>
        private void ddlScanners_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListItem li = (ListItem)ddlScanners.SelectedItem;
                if (li != null)
                {
                    ApplicationSettings.Default.PlustekDeviceName = li.Key;
                    ApplicationSettings.Default.Save();
                }
                PlustekScannerHelper.Instance.SetScannerProperties();
                PlustekScannerHelper.Instance.ScannerStart();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fejl", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Acts only when the mode really changes; it saves, reapplies and restarts the scanner,
        /// and shows the re-init button.
        /// </summary>
        private void ddlScannerFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ListItem li = (ListItem)ddlScannerFormat.SelectedItem;
                if (li != null)
                {
                    if (ApplicationSettings.Default.PlustekMode != li.Key)
                    {
                        ApplicationSettings.Default.PlustekMode = li.Key;
                        ApplicationSettings.Default.Save();
                        PlustekScannerHelper.Instance.SetScannerProperties();
                        PlustekScannerHelper.Instance.ScannerStart();
                        btnReInitScanner.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fejl", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Calibrates through the helper; errors go to a message box.
        /// </summary>
        private void btnCalibrateScanner_Click(object sender, EventArgs e)
        {
            try
            {
                PlustekScannerHelper.Instance.Calibrate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fejl", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lists the devices again; errors raised on the pool thread are not caught here.
        /// </summary>
        private void btnReInitScanner_Click(object sender, EventArgs e)
        {
            try
            {
                GetScannerDevices();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fejl", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Changes the setting in memory only; it is written on form close, and InitScanner applies
        /// it at once.
        /// </summary>
        private void cbUserScanner_CheckedChanged(object sender, EventArgs e)
        {
            if (!_uiReady)
                return;

            ApplicationSettings.Default.PlustekActive = ((CheckBox)sender).Checked;
            InitScanner();
        }

        /// <summary>
        /// Puts each debug message above the earlier ones in the scanner log. Off the UI thread it
        /// throws on purpose, and the catch writes through a blocking Invoke; a failure there is
        /// dropped.
        /// </summary>
        private void Instance_DebugMessage(object sender, EventArgs e)
        {
            DebugMessageEventArgs args = e as DebugMessageEventArgs;
            try
            {
                if (args != null)
                {
                    // Mono lets the write through from another thread, where it races the UI thread's painting.
                    if (_Form.InvokeRequired)
                        throw new InvalidOperationException("Cross-thread operation");
                    _Form.txtScannerLog.Text = args.Message + Environment.NewLine + _Form.txtScannerLog.Text;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    if (args != null)
                    {
                        _Form.Invoke(new MethodInvoker(() => { _Form.txtScannerLog.Text = args.Message + Environment.NewLine + _Form.txtScannerLog.Text; }));
                    }
                }
                catch
                {
                }
            }
        }

        private void Instance_ScannerAvailableMessage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the scan from the event's file path and starts the timer that clears it.
        /// </summary>
        private void Instance_ScannedImage(object sender, EventArgs e)
        {
            try
            {
                ImageScannedEventArgs args = e as ImageScannedEventArgs;
                if (args != null)
                {
                    // The scan comes on the scanner's thread; it is shown on the UI thread.
                    if (InvokeRequired) { BeginInvoke(new MethodInvoker(() => Instance_ScannedImage(sender, e))); return; }
                    // The bitmap is loaded from the file path the scanner event gives; the one it replaces is released.
                    var previous = pbScannerImage.Image;
                    // The bitmap keeps its file open until it is disposed, either by the next scan
                    // or by the clearing timer.
                    pbScannerImage.Image = new Bitmap(args.Path);
                    previous?.Dispose();
                    _clearScannerImageTimer.Start();
                }
            }
            catch
            {

            }
        }
        private void Instance_ScannedData(object sender, EventArgs e)
        {
        }

    }
}
