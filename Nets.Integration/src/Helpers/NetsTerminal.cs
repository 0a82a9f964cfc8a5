/*
 * Drives a card payment terminal through the BAXI BaxiCtrl control for cloud-issued action
 * requests, as a lazily created singleton behind ITerminal. ExecuteTerminalActionAsync routes each
 * request to connection handling, a money transfer or an administration call. These normally take
 * _baxiSemaphore, mark the terminal busy, start the control operation and then block in
 * AwaitCallback until a control event clears _await. The control's events finish the work:
 * Baxi_OnLocalMode and Baxi_OnLastFinancialResult build the receipt from collected print text,
 * report the outcome to the external request and reset the persisted state, while
 * Baxi_OnTerminalReady makes the terminal available again. The pending request, a step counter and
 * the last transaction identifier live in the settings repository, so after a reconnect a transfer
 * whose outcome was never seen is recovered by asking the terminal for its latest transaction;
 * InitAsync must run first, since nearly every member reads _settingsRepository.
 */
using BBS.BAXI;
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Nets.Integration.Models;
using Baxi.NewtonSoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Nets.Integration.Helpers
{
    public class NetsTerminal : ITerminal
    {
        #region Public variables
        /// <summary>
        /// Busy flag for the terminal: methods clear it before starting a control operation and
        /// wait in 100 ms steps until it is true again. Every assignment raises
        /// TerminalReadyChanged, even when the value does not change.
        /// </summary>
        private bool TerminalReadyForTransaction
        {
            get { return _terminalReadyForTransaction; }
            set
            {
                _terminalReadyForTransaction = value;
                OnTerminalReadyChanged();
            }
        }
        /// <summary>
        /// Connection flag set by OpenConnection and cleared by CloseConnection or Baxi_OnError;
        /// every assignment raises TerminalConnectionStatusChanged.
        /// </summary>
        private bool TerminalConnection
        {
            get { return _terminalConnected; }
            set
            {
                _terminalConnected = value;
                OnTerminalConnectionStatusChanged();
            }
        }

        #endregion

        #region Private variables

        // General constants
        private const string RECEIPT_LOG_FILENAME = "receipts.txt";

        private const string EVENT_LOG_FILENAME = "events.txt";

        // Singleton
        private static NetsTerminal _instance = null;

        // Private variables
        private static ActionRequest? _actionRequest;

        /// <summary>
        /// Static, so the repository and the control outlive any one instance; they are set only by
        /// InitAsync and OpenConnection.
        /// </summary>
        private static ISettingsRepository _settingsRepository;
        /// <summary>
        /// Created once on the first OpenConnection and reused across reconnects, so its event
        /// handlers are attached just once.
        /// </summary>
        private static BaxiCtrl _baxi;

        /// <summary>
        /// Serialises access to the control with a count of one. SemaphoreSlim is not reentrant,
        /// which is why code already holding it calls ExecuteAdminActionAsync with allowInterupt
        /// set instead of waiting again.
        /// </summary>
        private SemaphoreSlim _baxiSemaphore = new SemaphoreSlim(1,1);

        private string _terminalId = "";
        private string _vendorExtendedInfo = "";

        /// <summary>
        /// Operator id passed with every transfer and administration call.
        /// </summary>
        private string _operId = "0000";

        /// <summary>
        /// Print text collected by Baxi_OnPrintText for the current operation; GetReceipt joins it,
        /// and callers replace the list to start a fresh receipt.
        /// </summary>
        private List<string> _receipts = new List<string>();

        /// <summary>
        /// Handshake between a started control operation and its callback: set to true before the
        /// call, AwaitCallback spins while it stays true, and Baxi_OnLocalMode or Baxi_OnError set
        /// it to false.
        /// </summary>
        private static bool _await = true; 

        private bool _terminalReadyForTransaction;
        private bool _terminalConnected;

        /// <summary>
        /// True while ConnectToTerminalAsync loops; it blocks a second concurrent connect attempt,
        /// and CloseConnection clears it to stop the loop.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Which operation the control is running; the callbacks read it to decide what to do with
        /// a receipt, and Baxi_OnLocalMode resets it to Idle.
        /// </summary>
        private TerminalState _lastTerminalState;

        #endregion

        public event EventHandler<TextEventArgs> ShowDisplayMessageEvent;

        public event EventHandler<TextEventArgs> ShowReceiptEvent;

        public event EventHandler<BooleanEventArgs> TerminalConnectionStatusChanged;

        public event EventHandler<BooleanEventArgs> TerminalReadyChanged;

        public event EventHandler<TextEventArgs> RequestConfirmation;

        /// <summary>
        /// Created lazily on first access; Init must still be called before the instance is used.
        /// </summary>
        public static ITerminal Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetsTerminal();
                }

                return _instance;
            }
        }

        private void OnTerminalConnectionStatusChanged()
        {
            TerminalConnectionStatusChanged?.Invoke(this, new BooleanEventArgs(TerminalConnection));
        }

        /// <summary>
        /// Reports ready only while also connected, so a ready flag left true after a disconnect is
        /// not published as ready.
        /// </summary>
        private void OnTerminalReadyChanged()
        {
            TerminalReadyChanged?.Invoke(this, new BooleanEventArgs(TerminalReadyForTransaction && TerminalConnection));
        }

        /// <summary>
        /// Raises the display event first, then, for a request with an id, pushes the same text as
        /// its status message and blocks until that call ends. Any error from the status update is
        /// swallowed, so showing a message never throws.
        /// </summary>
        public void OnShowDisplayMessage(string message, int? externalRequestId = null)
        {
            ShowDisplayMessageEvent?.Invoke(this, new TextEventArgs(message));

            try
            {
                if (externalRequestId != null)
                {
                    HttpClientHelper.RetryUpdateExternalRequestStatusMessage(new UpdateExternalRequestResponse { Id = externalRequestId.Value, StatusMessage = message  }).ConfigureAwait(true).GetAwaiter().GetResult();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Raises the receipt event, then prints a non-blank receipt when AutoPrint is set or
        /// forcePrint is passed.
        /// </summary>
        public void OnShowReceiptEvent(string receipt, bool forcePrint = false)
        {
            ShowReceiptEvent?.Invoke(this, new TextEventArgs(receipt));

            if (!string.IsNullOrWhiteSpace(receipt) && AutoPrint | forcePrint)
            {
                PrintHelper.Print(receipt);
            }
        }

        public bool AutoPrint
        {
            get
            {
                return _settingsRepository.Get<bool>("AutoPrint");
            }
        }

        /// <summary>
        /// Progress of the current money transfer, kept in settings so it survives a restart: 0
        /// after CleanupTransaction, 1 once a request is accepted, 2 right before the transfer goes
        /// to the control. A value of 2 means a transfer was started but its outcome not yet
        /// handled.
        /// </summary>
        private int Step
        {
            get
            {
                return _settingsRepository.Get<int>("ObsarenPaymentTerminalCurrentStep");
            }
            set
            {
                _settingsRepository.Update<int>("ObsarenPaymentTerminalCurrentStep", value);
                // Reads the value back from settings for the log line, so the log shows what was
                // stored.
                LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "Step", $"Step: {Step}").ConfigureAwait(true).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// StanAuth value of the last finished transaction, compared in Baxi_OnLastFinancialResult
        /// to tell whether the terminal's latest transaction is a newer one.
        /// </summary>
        private string? LastTransactionIdentifier
        {
            get
            {
                return _settingsRepository.Get<string?>("ObsarenPaymentTerminalLastTransactionIdentifier");
            }
            set
            {
                _settingsRepository.Update<string?>("ObsarenPaymentTerminalLastTransactionIdentifier", value);
            }
        }

        /// <summary>
        /// Persisted pending request: the getter deserializes the JSON stored in settings on every
        /// read and returns null for a blank value; the setter also updates the static
        /// _actionRequest copy that the callbacks read.
        /// </summary>
        public ActionRequest? ActionRequest
        {
            get
            {
                var actionRequest = _settingsRepository.Get<string?>("ObsarenPendingPaymentRequest");

                return string.IsNullOrWhiteSpace(actionRequest) ? null : JsonConvert.DeserializeObject<ActionRequest>(actionRequest);
            }
            set
            {
                _actionRequest = value;

                // Null is stored as an empty string, which the getter maps back to null.
                _settingsRepository.Update("ObsarenPendingPaymentRequest", value != null ? JsonConvert.SerializeObject(value) : "");
            }
        }

        /// <summary>
        /// Like the other synchronous wrappers here, blocks the caller until the async version
        /// completes.
        /// </summary>
        public void Init(ISettingsRepository settingsRepository, string identifier)
        {
            InitAsync(settingsRepository, identifier).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Stores the repository and identifier and must run before anything else. The vendor info
        /// is built here so the control created later in OpenConnection receives it.
        /// </summary>
        public async Task InitAsync(ISettingsRepository settingsRepository, string identifier)
        {
            _settingsRepository = settingsRepository;
            _terminalId = identifier;

            // Initialise helpers
            _vendorExtendedInfo = GetVendorExtendedInfo();

        }

        public void PublishState()
        {
            PublishStateAsync().ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Re-raises both status events with the current values, for listeners that subscribed
        /// after the last change.
        /// </summary>
        public async Task PublishStateAsync()
        {
            OnTerminalReadyChanged();
            
            OnTerminalConnectionStatusChanged();
        }

        public void Shutdown()
        {
            ShutdownAsync().ConfigureAwait(true).GetAwaiter().GetResult();
        }

        public async Task ShutdownAsync()
        {
            await CloseConnection();
        }

        /// <summary>
        /// The Nets terminal never asks for a confirmation, so there is nothing to answer.
        /// </summary>
        public async Task ConfirmationResponseAsync(bool response)
        {
        }

        public bool ExecuteTerminalAction(ActionRequest request)
        {
            return ExecuteTerminalActionAsync(request).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Shows the action, then dispatches it. Setting _lastTerminalState before an admin call
        /// tells Baxi_OnLocalMode how to treat the receipt that follows.
        /// </summary>
        public async Task<bool> ExecuteTerminalActionAsync(ActionRequest request)
        {
            OnShowDisplayMessage($"Admin: {request.CloudAction}");

            switch (request.CloudAction)
            {
                case CloudAction.InitTerminal:
                {
                    _lastTerminalState = TerminalState.AdminAction;
                    await ConnectToTerminalAsync();

                    break;
                }
                case CloudAction.CloseTerminal:
                {
                    _lastTerminalState = TerminalState.AdminAction;
                    await CloseConnection();

                    break;
                }
                case CloudAction.CreatePayment:
                case CloudAction.RefundPayment:
                case CloudAction.ForceOffline:
                case CloudAction.CancelTransaction:
                {
                    await MakePaymentAsync(request);
                    break;
                }

                // This state makes Baxi_OnLocalMode store the printed transaction's identifier and
                // clear the pending request without reporting to the external request.
                case CloudAction.PrintLatest:
                {
                    _lastTerminalState = TerminalState.UserPrintLastTransaction;

                    return await ExecuteAdminActionAsync(AdmCode.PRINT_LATEST_TRANSACTION);
                }
                case CloudAction.Xreport:
                {
                    _lastTerminalState = TerminalState.AdminAction;

                    return await ExecuteAdminActionAsync(AdmCode.X_REPORT);
                }
                case CloudAction.Zreport:
                {
                    _lastTerminalState = TerminalState.AdminAction;

                    return await ExecuteAdminActionAsync(AdmCode.Z_REPORT);
                }
                case CloudAction.Reconciliation:
                {
                    _lastTerminalState = TerminalState.AdminAction;

                    return await ExecuteAdminActionAsync(AdmCode.RECONCILIATION);
                }
                case CloudAction.DownloadSoftware:
                {
                    _lastTerminalState = TerminalState.AdminAction;

                    return await ExecuteAdminActionAsync(AdmCode.DOWNLOAD_SOFTWARE);
                }
                case CloudAction.DownloadDataset:
                {
                    _lastTerminalState = TerminalState.AdminAction;

                    return await ExecuteAdminActionAsync(AdmCode.DOWNLOAD_DATASET);
                }
                // With allowInterupt and the cancellation code, the call waits neither for the
                // semaphore nor for the ready flag, so it reaches the control while a payment
                // still holds both.
                case CloudAction.CancelLastAction:
                {
                    return await ExecuteAdminActionAsync(AdmCode.CANCELLATION_REQUEST, true);
                }
                default:
                {
                    OnShowDisplayMessage($"Action not supported: {request.CloudAction}");

                    return false;
                }
            }

            // Connect, close and money actions return true whatever their outcome; those outcomes
            // reach the caller through events and the external request instead.
            return true;
        }

        /// <summary>
        /// Starts a connect loop unless one is running. If already connected, _initializing stays
        /// false, the loop is skipped and only the last-transaction check runs.
        /// </summary>
        public async Task ConnectToTerminalAsync()
        {
            if (_initializing)
            {
                // Already trying to connect
                return;
            }

            if (!TerminalConnection)
            {
                _initializing = true;
            }

            // Blocks the calling thread for five seconds before the first attempt.
            Thread.Sleep(5000);

            // Retries once a second until OpenConnection sets the connection flag or
            // CloseConnection clears _initializing.
            while (_initializing)
            {
                await OpenConnection();

                if (!TerminalConnection)
                {
                    Thread.Sleep(1000);
                }
                else
                {
                    _initializing = false;
                }
            }

            // After connecting, a transfer left unfinished before the connection dropped is
            // resolved.
            if (TerminalConnection)
            {
                await HandleLastTransaction();
            }
        }

        /// <summary>
        /// One connection attempt under the semaphore; it does nothing when already connected or
        /// when the connect loop was cancelled meanwhile.
        /// </summary>
        private async Task OpenConnection()
        {
            await _baxiSemaphore.WaitAsync();

            if (!TerminalConnection && _initializing)
            {
                _lastTerminalState = TerminalState.Connecting;

                try
                {
                    _await = true;

                    // The control and its handlers are created only once; later attempts call Open
                    // on the same object.
                    if (_baxi == null)
                    {
                        _baxi = new BBS.BAXI.BaxiCtrl
                        {
                            LogFilePrefix = "",
                            TraceLevel = 2,
                            ComPort = 0,
                            BluetoothTunnel = 0,
                            UseMultiInstance = 0,
                            SocketListener = 1,
                            SocketListenerPort = 6001,
                            TerminalID = _terminalId,
                            VendorInfoExtended = _vendorExtendedInfo
                        };
                        _baxi.OnLocalMode += new LocalModeEventHandler(Baxi_OnLocalMode);
                        _baxi.OnError += new BaxiErrorEventHandler(Baxi_OnError);
                        _baxi.OnTerminalReady += new TerminalReadyEventHandler(Baxi_OnTerminalReady);
                        _baxi.OnPrintText += new PrintTextEventHandler(Baxi_OnPrintText);
                        _baxi.OnLastFinancialResult += new LastFinancialResultEventHandler(Baxi_OnLastFinancialResult);
                        _baxi.OnDisplayText += new DisplayTextEventHandler(Baxi_OnDisplayText);

                        _baxi.OnTLDReceived += _baxi_OnTLDReceived;
                        _baxi.OnJsonReceived += _baxi_OnJsonReceived;
                        _baxi.OnStdRsp += _baxi_OnStdRsp;
                    }

                    var result = _baxi.Open();

                    // A non-zero result waits for a callback before the result is judged; a zero
                    // result clears the handshake and returns at once.
                    AwaitCallback(result);

                    await HandleBaxiActionResult(result, AdmCode.CONNECTION);

                    // Connection requires approval by the terminal unit
                    if (result == 0 && _baxi.MethodRejectCode == 7102)
                    {
                        _baxi.Close();

                        return;
                    }

                    // Only a result of 1 with the control reporting open counts as connected; any
                    // other outcome leaves the flag false, so the connect loop tries again.
                    if (result == 1 && _baxi.IsOpen())
                    {
                        await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OpenConnection", $"Connection is open");

                        TerminalConnection = true;
                    }
                }
                catch (Exception ex)
                {
                    await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OpenConnection", ex.ToString());
                }
                finally
                {
                    _baxiSemaphore.Release();
                }
            }
            else
            {
                // Nothing to do, but the semaphore taken above must still be released.
                _baxiSemaphore.Release();
            }
        }

        /// <summary>
        /// Clearing _initializing stops a running connect loop and makes a queued OpenConnection
        /// skip its attempt. The flags are cleared only when a control exists.
        /// </summary>
        private async Task CloseConnection()
        {
            try
            {
                await _baxiSemaphore.WaitAsync();

                _initializing = false;

                if (_baxi is not null)
                {
                    _baxi.Close();
                    TerminalConnection = false;
                    TerminalReadyForTransaction = false;
                }
            }
            finally
            {
                _baxiSemaphore.Release();
            }
        }

        /// <summary>
        /// Runs after each successful connect, under the semaphore.
        /// </summary>
        private async Task HandleLastTransaction()
        {
            try
            {
                await _baxiSemaphore.WaitAsync();

                // Reloads the persisted request so that callbacks after a restart report to the
                // right external request.
                _actionRequest = ActionRequest;

                if (TerminalConnection)
                {
                    await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "HandleLastTransaction", $"Current step: {Step}");

                    // Blocks for three seconds before the step check.
                    Thread.Sleep(3000);

                    // Step 2 means a transfer was sent but its outcome never handled, so the
                    // latest transaction is printed and then requested. allowInterupt is passed
                    // because this method already holds the semaphore; waiting on it again would
                    // never return. Baxi_OnLastFinancialResult then reports the result and resets
                    // Step.
                    if (Step == 2)
                    {
                        _lastTerminalState = TerminalState.SystemPrintLastTransaction;

                        await ExecuteAdminActionAsync(AdmCode.PRINT_LATEST_TRANSACTION, true);

                        _lastTerminalState = TerminalState.SystemGetLastTransaction;

                        // GET_LATEST_TRANSACTION keeps _receipts, so the lines printed by the call
                        // above become the receipt that Baxi_OnLastFinancialResult sends.
                        await ExecuteAdminActionAsync(AdmCode.GET_LATEST_TRANSACTION, true);

                        _receipts = new List<string>();
                    }

                    TerminalReadyForTransaction = true;
                }
            }
            catch (Exception ex)
            {
                OnShowDisplayMessage(ex.Message);

                // Makes the terminal available even when recovery failed, so it does not stay
                // locked.
                TerminalReadyForTransaction = true;
            }
            finally
            {
                _baxiSemaphore.Release();
            }
        }

        /// <summary>
        /// Runs one money transfer under the semaphore; the terminal's answer arrives later in
        /// Baxi_OnLocalMode, which reports it and resets the persisted state.
        /// </summary>
        private async Task MakePaymentAsync(ActionRequest actionRequest)
        {
            OnShowDisplayMessage("Afventer", actionRequest.ExternalRequestId);

            await _baxiSemaphore.WaitAsync();

            OnShowDisplayMessage("Begynd betaling", actionRequest.ExternalRequestId);

            try
            {
                _receipts = new List<string>();

                // A transfer whose outcome is still unknown blocks new ones until
                // HandleLastTransaction resolves it.
                if (Step == 2)
                {
                    UpdateExternalRequest(false, "Baxi-TransactionIsRunning", "", null, actionRequest.ExternalRequestId, actionRequest.Amount, actionRequest.EmployeeId);

                    OnShowDisplayMessage("Terminal has unfinished transaction", actionRequest.ExternalRequestId);
                    return;
                }

                if (!TerminalConnection)
                {
                    UpdateExternalRequest(false, "Baxi-TerminalOffline", "", null, actionRequest.ExternalRequestId, actionRequest.Amount, actionRequest.EmployeeId);

                    OnShowDisplayMessage("Terminal offline", actionRequest.ExternalRequestId);

                    return;
                }

                // Persisted before the transfer starts, so the request and its step survive a
                // crash or reconnect.
                ActionRequest = actionRequest;
                Step = 1;

                if (_baxi == null)
                {      
                    UpdateExternalRequest(false, "Baxi-IsNull", "", null, actionRequest.ExternalRequestId, actionRequest.Amount, actionRequest.EmployeeId);

                    OnShowDisplayMessage("Baxi-IsNull", actionRequest.ExternalRequestId);

                    return;
                }

                // Waits in 100 ms steps for the terminal to finish its previous operation, giving
                // up only if the connection drops.
                while (TerminalReadyForTransaction == false)
                {
                    Thread.Sleep(100);

                    if (!TerminalConnection)
                    {
                        UpdateExternalRequest(false, "Baxi-TerminalOffline", "", null, actionRequest?.ExternalRequestId, actionRequest.Amount, actionRequest.EmployeeId);

                        OnShowDisplayMessage("Terminal offline", actionRequest?.ExternalRequestId);

                        return;
                    }
                }

                // Marks the terminal busy; Baxi_OnTerminalReady or a rejected result sets it back.
                TerminalReadyForTransaction = false;

                _await = true;

                _lastTerminalState = TerminalState.MakePayment;

                int result = 0;

                switch (actionRequest.CloudAction)
                {
                    case CloudAction.CreatePayment:
                    {
                        // Math.Abs makes the sign of the request amounts irrelevant; the kind of
                        // transfer comes from the action. Each helper sets Step to 2 before
                        // handing its args to the control.
                        result = CreatePayment(_baxi, Math.Abs(actionRequest.Amount), Math.Abs(actionRequest.CashbackAmount));
                        break;
                    }
                    case CloudAction.RefundPayment:
                    {
                        result = CreateRefund(_baxi, Math.Abs(actionRequest.Amount));
                        break;
                    }
                    case CloudAction.ForceOffline:
                    {
                        result = ForceOffline(_baxi, Math.Abs(actionRequest.Amount));
                        break;
                    }
                    case CloudAction.CancelTransaction:
                    {
                        result = CancelLastTransaction(_baxi, Math.Abs(actionRequest.Amount));
                        break;
                    }
                }

                // Blocks until Baxi_OnLocalMode or Baxi_OnError clears _await, unless the control
                // rejected the call.
                AwaitCallback(result);

                // The callback has already used the collected lines, so the list is emptied for
                // the next operation.
                _receipts = new List<string>();

                await HandleBaxiActionResult(result, AdmCode.PAYMENT);

                // A rejected call gets no callback, so the request is reported and Step reset here.
                if (result == 0)
                {
                    CleanupTransaction(false, _baxi.MethodRejectInfo, "", null, LastTransactionIdentifier);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _baxiSemaphore.Release();
            }
        }

        /// <summary>
        /// Logs the outcome. For a rejected call (result 0) it shows the control's reject code and
        /// text and marks the terminal ready, since no callback will do so.
        /// </summary>
        private async Task HandleBaxiActionResult(int result, AdmCode admCode)
        {
            await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "ExecuteAdminActionAsync", $"{admCode}: " + result);

            if (result == 0)
            {
                OnShowDisplayMessage($"{_baxi.MethodRejectCode}: {_baxi.MethodRejectInfo}", _actionRequest?.ExternalRequestId);

                TerminalReadyForTransaction = true;

                await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "ExecuteAdminActionAsync", $"{admCode} - MethodRejectCode: {_baxi.MethodRejectCode}");
                await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "ExecuteAdminActionAsync", $"{admCode} - MethodRejectInfo: {_baxi.MethodRejectInfo}");
            }
        }

        /// <summary>
        /// Runs one administration command and returns true only when the control accepted it
        /// (result 1); offline, rejected or failing calls return false. With allowInterupt set, the
        /// semaphore is neither taken nor released, for callers that already hold it.
        /// </summary>
        private async Task<bool> ExecuteAdminActionAsync(AdmCode admCode, bool allowInterupt = false)
        {
            if (!allowInterupt)
            {
                await _baxiSemaphore.WaitAsync();
            }

            try
            {
                if (!TerminalConnection)
                {
                    UpdateExternalRequest(false, "Baxi-TerminalOffline", "", null, _actionRequest?.ExternalRequestId, _actionRequest?.Amount ?? 0, _actionRequest?.EmployeeId);

                    OnShowDisplayMessage("Terminal offline", _actionRequest?.ExternalRequestId);

                    return false;
                }

                // A cancellation must reach the terminal while it is busy, so it skips the wait
                // for the ready flag.
                if (admCode != AdmCode.CANCELLATION_REQUEST)
                {
                    while (TerminalReadyForTransaction == false)
                    {
                        Thread.Sleep(100);

                        if (!TerminalConnection)
                        {
                            UpdateExternalRequest(false, "Baxi-TerminalOffline", "", null, _actionRequest?.ExternalRequestId, _actionRequest?.Amount ?? 0, _actionRequest?.EmployeeId);

                            OnShowDisplayMessage("Terminal offline", _actionRequest?.ExternalRequestId);

                            return false;
                        }
                    }
                }

                await LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "ExecuteAdminActionAsync", $"{admCode}: " + "Terminal locked");

                TerminalReadyForTransaction = false;
                _await = true;

                // Keeps the lines printed by a preceding PRINT_LATEST_TRANSACTION so they become
                // the receipt for the latest-transaction result.
                if (admCode != AdmCode.GET_LATEST_TRANSACTION)
                {
                    _receipts = new List<string>();
                }

                var result = _baxi.Administration(new AdministrationArgs((int)admCode, _operId));

                AwaitCallback(result);

                await HandleBaxiActionResult(result, admCode);

                return result == 1;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (!allowInterupt)
                {
                    _baxiSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Reports a result to the external request and does nothing without an id. It blocks the
        /// caller while the post is retried, which can take about a minute.
        /// </summary>
        private void UpdateExternalRequest(bool isSuccess, string responseMessage, string receipt, CreditCardType? creditCardType, int? externalRequestId, decimal amount, int? employeeId)
        {
            if (externalRequestId == null)
            {
                return;
            }

            UpdateExternalRequestResponse request = new UpdateExternalRequestResponse
            {
                Id = externalRequestId.Value,
                IsSuccess = isSuccess,
                ResponseMessage = responseMessage,
                Receipt = receipt,
                Amount = amount,
                EmployeeId = employeeId,
                CreditcardType = creditCardType
            };

            var response = RetryUpdateExternalRequest(request).ConfigureAwait(true).GetAwaiter().GetResult();

            // When the server does not accept the result, a connected terminal prints the latest
            // transaction again so that a paper record still exists. allowInterupt is passed
            // because callers may already hold the semaphore.
            if (!response.IsSuccess && TerminalConnection)
            {
                ExecuteAdminActionAsync(AdmCode.PRINT_LATEST_TRANSACTION, true).ConfigureAwait(true).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Posts until the server accepts, waiting three seconds between tries. With retries 20,
        /// current drops by one after each failure and the method returns once it goes below zero:
        /// at most 21 posts and 20 delays (60 seconds), after which the last failed response is
        /// returned.
        /// </summary>
        private async Task<UpdateExternalRequestResponse> RetryUpdateExternalRequest(UpdateExternalRequestResponse request, int retries = 20)
        {
            var current = retries;
            var delay = 3000;

            while (true)
            {
                var response = await HttpClientHelper.PostUpdateExternalRequest(request);

                if (response.IsSuccess || --current < 0)
                    return response;

                await Task.Delay(delay);
            }
        }

        /// <summary>
        /// Amounts become whole hundredths with truncation: 12.345 gives 1234 (the int cast of
        /// 1234.5). With cashback, Amount1 carries the full amount and Amount2 the amount less
        /// cashback: amount 150 and cashback 50 give 15000 and 10000.
        /// </summary>
        private int CreatePayment(BaxiCtrl baxi, decimal amount, decimal cashbackAmount)
        {
            TransferAmountArgs args = new TransferAmountArgs();

            if (cashbackAmount > 0)
            {
                args = new TransferAmountArgs
                {
                    Amount1 = (int)(amount * 100),
                    Type1 = 51,
                    Amount2 = (int)((amount - cashbackAmount) * 100),
                    Type2 = 48,
                    Amount3 = 0,
                    Type3 = 48,
                    OperID = _operId
                };
            }
            else
            {
                args = new TransferAmountArgs
                {
                    Amount1 = (int)(amount * 100),
                    Type1 = 48,
                    Amount2 = 0,
                    Type2 = 48,
                    Amount3 = 0,
                    Type3 = 48,
                    OperID = _operId
                };
            }

            // Set before the call, so if the process stops while the transfer runs,
            // HandleLastTransaction finds step 2 after the next connect.
            Step = 2;

            return baxi.TransferAmount(args);
        }

        /// <summary>
        /// Same layout and hundredths conversion as a plain payment, with a different Type1 and no
        /// cashback part.
        /// </summary>
        private int CreateRefund(BaxiCtrl baxi, decimal amount)
        {
            TransferAmountArgs args = new TransferAmountArgs
            {
                Amount1 = (int)(amount * 100),
                Type1 = 49,
                Amount2 = 0,
                Type2 = 48,
                Amount3 = 0,
                Type3 = 48,
                OperID = _operId
            };

            Step = 2;

            return baxi.TransferAmount(args);
        }

        /// <summary>
        /// Same layout as CreateRefund with its own Type1; Step is set to 2 before the call for the
        /// same recovery reason.
        /// </summary>
        private int ForceOffline(BaxiCtrl baxi, decimal amount)
        {
            TransferAmountArgs args = new TransferAmountArgs
            {
                Amount1 = (int)(amount * 100),
                Type1 = 64,
                Amount2 = 0,
                Type2 = 48,
                Amount3 = 0,
                Type3 = 48,
                OperID = _operId
            };


            Step = 2;

            return baxi.TransferAmount(args);
        }

        /// <summary>
        /// Same layout again with its own Type1; the amount is sent in hundredths like the other
        /// transfers.
        /// </summary>
        private int CancelLastTransaction(BaxiCtrl baxi, decimal amount)
        {
            TransferAmountArgs args = new TransferAmountArgs
            {
                Amount1 = (int)(amount * 100),
                Type1 = 50,
                Amount2 = 0,
                Type2 = 48,
                Amount3 = 0,
                Type3 = 48,
                OperID = _operId
            };


            Step = 2;

            return baxi.TransferAmount(args);
        }

        /// <summary>
        /// Closes the current transfer: optionally reports it, stores the identifier used by
        /// Baxi_OnLastFinancialResult, resets Step to 0 and clears the persisted request. The
        /// report goes first because it reads _actionRequest, which the last step sets to null.
        /// </summary>
        private void CleanupTransaction(bool success, string? rejectReason, string? receipt, CreditCardType? creditCardType, string? transactionIdentifier, bool updateExternalRef = true)
        {
            if (updateExternalRef)
            {
                // The reason is reported with a prefix: a reason of X is sent as Baxi-X.
                UpdateExternalRequest(success, $"Baxi-{rejectReason}", receipt, creditCardType, _actionRequest?.ExternalRequestId, _actionRequest.Amount, _actionRequest.EmployeeId);
            }

            LastTransactionIdentifier = transactionIdentifier;

            Step = 0;

            ActionRequest = null;
        }

        /// <summary>
        /// Blocks the calling thread, polling every 100 ms, until a control callback clears _await.
        /// A result of 0 is a rejected call with no callback coming, so it clears the flag and
        /// returns; the default of 1 waits.
        /// </summary>
        private void AwaitCallback(int result = 1)
        {
            if (result == 0)
            {
                _await = false;

                return;
            }

            while (_await)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Builds the vendor string from the Identifier setting, cut to ten characters:
        /// ABCDEFGHIJKL becomes ABCDEFGHIJ. The setting must not be null, and the identifier
        /// argument of InitAsync is not used here.
        /// </summary>
        private string GetVendorExtendedInfo()
        {
            var identifier = _settingsRepository.Get<string>("Identifier");

            if (identifier.Length > 10)
            {
                identifier = identifier.Substring(0, 10);
            }

            return $"DLI;Obsaren;1.0;{identifier};";
        }

        #region BaxiEvents

        private void Baxi_OnError(object sender, BaxiErrorEventArgs args)
        {
            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnError", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();

            // The waiting call is released first, so it frees the semaphore that the reconnect
            // below needs. Connection state is dropped only when the control reports it is closed.
            _await = false;

            if (!_baxi.IsOpen())
            {
                TerminalReadyForTransaction = false;
                TerminalConnection = false;

                // A running connect loop is left to retry by itself; otherwise a new one starts
                // and blocks this handler until it finishes.
                if (!_initializing)
                {
                    ConnectToTerminalAsync().ConfigureAwait(true).GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// This is how a busy terminal becomes available again after an operation.
        /// </summary>
        private void Baxi_OnTerminalReady(object sender, TerminalReadyEventArgs args)
        {
            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnTerminalReady", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();

            TerminalReadyForTransaction = true;
        }

        /// <summary>
        /// Completion callback for payments and admin actions; it builds the receipt from the lines
        /// collected so far.
        /// </summary>
        private void Baxi_OnLocalMode(object sender, LocalModeEventArgs args)
        {
            try
            {
                LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnLocalMode", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();

                // A result of 99 is only shown as a lost connection; the pending transfer keeps
                // its step for later recovery.
                if (args.Result == 99)
                {
                    OnShowDisplayMessage("Lost connection to terminal.", _actionRequest?.ExternalRequestId);
                }
                else
                {
                    var receipt = GetReceipt();

                    // Decides from the state set before the operation: a payment is reported and
                    // closed, with success meaning result 0; an admin receipt is only shown; a
                    // user print of the last transaction closes the pending request without
                    // reporting it. Other states do nothing here.
                    switch (_lastTerminalState)
                    {
                        case TerminalState.MakePayment:
                        {
                            var success = args.Result == 0;

                            CleanupTransaction(success, args.RejectionReason, receipt, GetCreditCardType(args.CardIssuerName), args.StanAuth);

                            OnShowReceiptEvent(receipt, _lastTerminalState == TerminalState.SystemGetLastTransaction);

                            break;
                        }
                        case TerminalState.AdminAction:
                        {
                            OnShowReceiptEvent(receipt);

                            break;
                        }
                        case TerminalState.UserPrintLastTransaction:
                        {
                            CleanupTransaction(true, args.RejectionReason, receipt, GetCreditCardType(args.CardIssuerName), args.StanAuth, false);

                            OnShowReceiptEvent(receipt);

                            break;
                        }
                        default: break;
                    }
                }
            }
            catch (Exception e)
            {
                OnShowDisplayMessage(e.Message);
            }

            // These run after the catch as well, so the waiting call is always released and the
            // state returned to Idle.
            _lastTerminalState = TerminalState.Idle;

            _await = false;
        }

        /// <summary>
        /// Matches the issuer name by case-insensitive substring, checking three names in order so
        /// the first match wins; a non-empty name with no match gives Unknown, and an empty or null
        /// name gives null.
        /// </summary>
        private CreditCardType? GetCreditCardType(string? cardIssuerName)
        {
            if (!string.IsNullOrEmpty(cardIssuerName))
            {
                cardIssuerName = cardIssuerName.ToLower();

                if (cardIssuerName.Contains("dankort"))
                {
                    return CreditCardType.Dankort;
                }

                if (cardIssuerName.Contains("mastercard"))
                {
                    return CreditCardType.Mastercard;
                }

                if (cardIssuerName.Contains("visa"))
                {
                    return CreditCardType.Visa;
                }

                return CreditCardType.Unknown;
            }

            return null;
        }

        private void Baxi_OnPrintText(object sender, PrintTextEventArgs args)
        {
            // Two control characters are removed; GetReceipt later puts one of them back as the
            // separator between parts.
            var message = args.PrintText.Replace("\u000C", "").Replace("\u000E", "");

            // Blank text and text containing ERROR: go only to the event log, not into the
            // receipt.
            if (!string.IsNullOrWhiteSpace(message) && !message.Contains("ERROR:"))
            {
                _receipts.Add(message);

                LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), RECEIPT_LOG_FILENAME, "OnPrintText", message, true, true).ConfigureAwait(true).GetAwaiter().GetResult();
            }

            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnPrintText", message).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void Baxi_OnDisplayText(object sender, DisplayTextEventArgs args)
        {
            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnDisplayText", args.DisplayText).ConfigureAwait(true).GetAwaiter().GetResult();

            OnShowDisplayMessage(args.DisplayText, _actionRequest?.ExternalRequestId);
        }

        /// <summary>
        /// Answer to the GET_LATEST_TRANSACTION that HandleLastTransaction sends; in any other
        /// state it is only logged.
        /// </summary>
        private void Baxi_OnLastFinancialResult(object sender, LastFinancialResultEventArgs args)
        {
            if (_lastTerminalState == TerminalState.SystemGetLastTransaction)
            {
                var receipt = GetReceipt();

                // A StanAuth different from the stored one is a transaction the terminal finished
                // after the last recorded one, so its result is reported; the same value means the
                // pending transfer never completed, and it is reported as canceled.
                if (args.StanAuth != LastTransactionIdentifier)
                {
                    var success = args.Result == 0;

                    CleanupTransaction(success, args.RejectionReason, receipt, GetCreditCardType(args.CardIssuerName), args.StanAuth);
                }
                else
                {
                    CleanupTransaction(false, "transactionCanceled", "", null, args.StanAuth);
                }

                // forcePrint is true inside this branch, so a non-blank recovered receipt is
                // printed even with AutoPrint off.
                OnShowReceiptEvent(receipt, _lastTerminalState == TerminalState.SystemGetLastTransaction);

                _lastTerminalState = TerminalState.Idle;
            }

            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnLastFinancialResult", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void _baxi_OnTLDReceived(object sender, TLDReceivedArgs args)
        {
            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnTLDReceived", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void _baxi_OnJsonReceived(object sender, JsonReceivedArgs args)
        {
            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnJsonReceived", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        private void _baxi_OnStdRsp(object sender, StdRspReceivedArgs args)
        {
            LogHelper.LogToFileAsync(_settingsRepository.Get<string>("LogFolderPath"), EVENT_LOG_FILENAME, "OnStdRsp", JsonConvert.SerializeObject(args)).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        #endregion

        /// <summary>
        /// Joins the collected parts with newline, U+000E, newline between them: parts A and B give
        /// A, newline, U+000E, newline, B; an empty list gives an empty string.
        /// </summary>
        private string GetReceipt()
        {
            return string.Join(Environment.NewLine + "\u000E" + Environment.NewLine, _receipts);
        }
    }
}
