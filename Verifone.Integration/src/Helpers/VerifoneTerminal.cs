/*
 * Runs one payment terminal connection for the host. Requests come in through
 * ExecuteTerminalAction(Async) and are sent by CloudAction to connect, disconnect, payment,
 * administration, reconciliation or abort routines. Each routine drives the terminal through a
 * listener object and polls that listener's nullable IsSuccess until it has a value. The pending
 * request, the transaction info and a step counter are kept in the settings repository, so
 * CompleteLastTransactionAsync can finish an interrupted payment after the next login. A one-slot
 * semaphore lets only one terminal operation run at a time, and the TerminalReady and
 * TerminalConnected setters raise events and can start a reconnect. InitAsync must run before any
 * member that reads settings.
 */
using Ixnomex.CloudPrinter.Shared.Helpers;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using Verifone.Integration.Listeners;
using Verifone.Integration.Models;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;

namespace Verifone.Integration.Helpers
{
    public class VerifoneTerminal : INotifier, ITerminal
    {
        //singleton
        static VerifoneTerminal()
        {
        }

        /// <summary>
        /// Private, so instances come only through Instance; the terminal listener is built here
        /// and receives this object.
        /// </summary>
        private VerifoneTerminal()
        {
            _vimTerminal = new VimTerminalListener(this);
        }

        private static VerifoneTerminal _instance;

        /// <summary>
        /// Creates the instance on the first read; every later read returns that same object.
        /// </summary>
        public static ITerminal Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VerifoneTerminal();
                }
                return _instance;
            }
        }

        //settings
        private const string RECEIPT_LOG_FILENAME = "receipts.txt";
        private const string EVENT_LOG_FILENAME = "events.txt";
        private const string ERROR_LOG_FILENAME = "errors.txt";

        /// <summary>
        /// The step counter shows how far the current payment got: 0 means none is in progress,
        /// MakePaymentAsync raises it from 1 to 5, and ClearTransaction sets it back to 0. A
        /// nonzero value at login or at the start of a payment triggers
        /// CompleteLastTransactionAsync.
        /// </summary>
        private int GetStep()
        {
            return _settingsRepository.Get<int>("ObsarenPaymentTerminalCurrentStep");
        }

        private void UpdateStep(int step)
        {
            _settingsRepository.Update("ObsarenPaymentTerminalCurrentStep", step);
        }
        /// <summary>
        /// Read from settings on every use, so a changed setting applies to the next print
        /// decision.
        /// </summary>
        private bool AutoPrint => _settingsRepository.Get<bool>("AutoPrint");
        private string LogFolderPath => _settingsRepository.Get<string>("LogFolderPath");

        /// <summary>
        /// Stored in settings as JSON. A missing or empty string reads back as null, and assigning
        /// null stores an empty string. Each get deserializes a new object, so changes to the
        /// returned object last only if it is assigned back, as MakePaymentAsync does with the
        /// receipts.
        /// </summary>
        private TransactionInfo CurrentTransactionInfo
        {
            get
            {
                var info = _settingsRepository.Get<string>("TransactionInfo");
                if (string.IsNullOrEmpty(info))
                    return null;
                return JsonConvert.DeserializeObject<TransactionInfo>(info);
            }
            set
            {
                _settingsRepository.Update("TransactionInfo", value != null ? JsonConvert.SerializeObject(value) : "");
            }
        }
        /// <summary>
        /// Passed to every terminal call: login, logout, abort, admin, reconciliation and
        /// transactions.
        /// </summary>
        private string EcrId => _settingsRepository.Get<string>("Identifier");

        /// <summary>
        /// Kept in settings beside the step counter so CompleteLastTransactionAsync can report on
        /// the request after a later login.
        /// </summary>
        private ActionRequest PaymentRequest
        {
            get
            {
                var request = _settingsRepository.Get<string>("ObsarenPendingPaymentRequest");
                if (string.IsNullOrEmpty(request))
                    return null;
                return JsonConvert.DeserializeObject<ActionRequest>(request);
            }
            set
            {
                _settingsRepository.Update("ObsarenPendingPaymentRequest", value != null ? JsonConvert.SerializeObject(value) : "");
            }
        }

        //init
        private ISettingsRepository _settingsRepository;
        private VimTerminalListener _vimTerminal;
        private VimLoginListener _vimLoginSession;
        private VimTransactionListener _vimTransaction;
        /// <summary>
        /// One slot. MakePaymentAsync and ReconcileAsync always take it; AdministrationActionAsync
        /// and CompleteLastTransactionAsync take it only when their lock flag is true.
        /// </summary>
        public SemaphoreSlim _terminalSemaphore = new SemaphoreSlim(1, 1);


        //state
        private bool _connectToTerminal = true;
        /// <summary>
        /// Stops a second ConnectToTerminalAsync call from starting its own login loop while one is
        /// already running.
        /// </summary>
        private bool _initializingTerminalConnection;
        private bool _terminalReady;
        private bool _terminalConnected;
        /// <summary>
        /// Once set, ends the wait loops in ConnectToTerminalAsync and silences the events and logs
        /// raised by the state setters.
        /// </summary>
        private bool _shutDown;

        //methods

        public void SendRequestConfirmation(string text)
        {
            // Subscribers answer through ConfirmationResponseAsync, which passes the reply to the
            // current transaction listener.
            OnRequestConfirmation(text);
        }

        public void ShowDisplayMessage(string message)
        {
            ShowDisplayMessageEvent?.Invoke(this, new TextEventArgs(message));
        }

        /// <summary>
        /// Shows the receipt to subscribers and appends it to the receipt log.
        /// </summary>
        public void ReceiptCreated(string receipt)
        {
            ShowReceiptEvent?.Invoke(this, new TextEventArgs(receipt));
            CreateLog(EventType.EventReceipt, "ReceiptCreated", receipt);
        }

        /// <summary>
        /// Picks a log file by event type and drops any other type. The receipt log call passes
        /// true for the last flag, unlike the other two.
        /// </summary>
        public void CreateLog(EventType type, string source, string message)
        {
            switch (type)
            {
                case EventType.EventInfo:
                    LogHelper.LogToFile(LogFolderPath, EVENT_LOG_FILENAME, source, message, true, false);
                    break;
                case EventType.EventError:
                    LogHelper.LogToFile(LogFolderPath, ERROR_LOG_FILENAME, source, message, true, false);
                    break;
                case EventType.EventReceipt:
                    LogHelper.LogToFile(LogFolderPath, RECEIPT_LOG_FILENAME, source, message, true, true);
                    break;
                default:
                    break;
            }
        }

        public void PrintReceipt(string receipts)
        {
            PrintHelper.Print(receipts);
        }

        /// <summary>
        /// The false value raises the connection event, which starts a reconnect while
        /// _connectToTerminal is true.
        /// </summary>
        public void TerminalConnectionLost()
        {
            TerminalConnected = false;
            TerminalReady = false;
        }

        public void Shutdown()
        {
            // Blocks the caller until ShutdownAsync has finished.
            ShutdownAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public async Task ShutdownAsync()
        {
            // Set before disconnecting so the setters raise no events, no reconnect starts, and a
            // running connect loop returns.
            _shutDown = true;
            await DisconectFromTerminalAsync();
            _vimTerminal?.Shutdown();
        }

        public void Init(ISettingsRepository settingsRepository, string identifier)
        {
            // Blocks until InitAsync has stored the repository that every settings-backed member
            // reads.
            InitAsync(settingsRepository, identifier).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public async Task InitAsync(ISettingsRepository settingsRepository, string identifier)
        {
            _settingsRepository = settingsRepository;
        }

        public void PublishState()
        {
            PublishStateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Raises both events again with the current values; the connection event also starts a
        /// reconnect when the terminal is down and connecting is wanted.
        /// </summary>
        public async Task PublishStateAsync()
        {
            OnTerminalReadyChanged();
            OnTerminalConnectionStatusChanged();
        }

        public bool ExecuteTerminalAction(ActionRequest request)
        {
            return ExecuteTerminalActionAsync(request).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Connect, disconnect and abort always report true. Payment, admin and reconcile return
        /// their own results, and any other action throws. XReport and ZReport reach the default
        /// branch in AdministrationActionAsync, so they use TransactionLog.
        /// </summary>
        public async Task<bool> ExecuteTerminalActionAsync(ActionRequest request)
        {
            switch (request.CloudAction)
            {
                case CloudAction.TerminalConnect:
                    await ConnectToTerminalAsync();
                    return true;
                case CloudAction.TerminalDisconnect:
                    await DisconectFromTerminalAsync();
                    return true;
                case CloudAction.Purchase:
                case CloudAction.Refund:
                case CloudAction.Cashback:
                    return await MakePaymentAsync(request);
                case CloudAction.PrintTibuskvitto:
                case CloudAction.PrintOpenservice:
                case CloudAction.PrintAdmreceipt:
                case CloudAction.XReport:
                case CloudAction.ZReport:
                    return await AdministrationActionAsync(request);
                case CloudAction.Reconcile:
                    return await ReconcileAsync(request);
                case CloudAction.Abort:
                    await AbortTransactionAsync();
                    return true;
                default:
                    throw new NotImplementedException($"Cloudaction: {request.CloudAction}");
            }
        }

        /// <summary>
        /// Does not take the semaphore, so it can reach the terminal while MakePaymentAsync holds
        /// it. Failures are only logged.
        /// </summary>
        private async Task AbortTransactionAsync()
        {
            try
            {
                var abortParams = new AbortParameters.Builder()
                    .EcrId(EcrId)
                    .Build();
                _vimTerminal.VimApi.Abort(abortParams);
            }
            catch (Exception ex)
            {
                CreateLog(EventType.EventError, "AbortTransactionAsync", ex.Message);
            }
        }
        /// <summary>
        /// Marks connecting as wanted, then returns at once if an attempt is already running or the
        /// terminal is connected. Otherwise it starts the API if needed, then retries login until
        /// one succeeds, finishes any interrupted payment under the lock, and sets TerminalReady.
        /// </summary>
        private async Task ConnectToTerminalAsync()
        {
            _connectToTerminal = true;
            if (_initializingTerminalConnection || TerminalConnected)
            {
                return;
            }
            _initializingTerminalConnection = true;
            try
            {
                if (_vimTerminal.VimApi == null)
                {
                    _vimTerminal.InitialiseVim();
                }
                while (_vimTerminal.VimApi == null)
                {
                    // Waits in 100 ms steps for the API object to appear; a shutdown ends the
                    // wait.
                    await Task.Delay(100);
                    if (_shutDown)
                        return;
                }

                while (!TerminalConnected)
                {
                    // Each attempt gets a new login listener, whose IsSuccess is polled every 10
                    // ms.
                    _vimLoginSession = new VimLoginListener(_vimTerminal.VimApi, "ExampleVendor", "ObsarenECR", "1.0.0.0", "POS-PC", EcrId);
                    _vimLoginSession.Login();
                    while (!_vimLoginSession.IsSuccess.HasValue)
                    {
                        Thread.Sleep(10);
                        if (_shutDown)
                            return;
                    }
                    if (_vimLoginSession.IsSuccess.Value)
                    {
                        // Raises the connection event; no reconnect starts because the terminal
                        // now counts as connected.
                        TerminalConnected = true;
                        //clear if last transaction was not concluded
                        if (GetStep() != 0)
                        {
                            // Runs before TerminalReady is set, so no new payment is offered until
                            // the interrupted one has been handled.
                            await CompleteLastTransactionAsync();
                        }
                    }
                    else
                    {
                        // The raised event starts a reconnect task, but it returns at once because
                        // _initializingTerminalConnection is still true; this loop makes the next
                        // attempt itself.
                        TerminalConnected = false;
                    }

                }

                TerminalReady = true;
            }
            finally
            {
                // Reset on every way out, so a failed attempt does not block later connects.
                _initializingTerminalConnection = false;
            }
        }
        private async Task DisconectFromTerminalAsync()
        {
            // Cleared first so the false TerminalConnected below does not start a reconnect.
            _connectToTerminal = false;
            if (_vimTerminal?.VimApi != null)
            {
                // Logs out only if the API exists and waits for the logout result; both state
                // flags are cleared in either case.
                var logout = new VimLogoutListener(this, _vimTerminal.VimApi);
                logout.Logout(EcrId);
                while (!logout.IsSuccess.HasValue)
                {
                    Thread.Sleep(10);
                }
            }
            TerminalConnected = false;
            TerminalReady = false;
        }


        /// <summary>
        /// Runs one terminal admin service. Pass aquireTerminalLock as false when the caller
        /// already holds the semaphore: SemaphoreSlim is not reentrant, so a second wait would
        /// block forever. Exceptions are logged and give false.
        /// </summary>
        private async Task<bool> AdministrationActionAsync(ActionRequest actionRequest, bool aquireTerminalLock = true)
        {
            try
            {
                if (aquireTerminalLock)
                {
                    await _terminalSemaphore.WaitAsync();
                    TerminalReady = false;
                }
                CreateLog(EventType.EventInfo, "AdministrationActionAsync", $"Start admin action: {actionRequest.CloudAction}");
                // Defaults to TransactionLog, so every action not listed below, including XReport
                // and ZReport, uses that service.
                ServiceIdentificationType transactionId = ServiceIdentificationType.TransactionLog;
                switch (actionRequest.CloudAction)
                {
                    case CloudAction.PrintOpenservice:
                        transactionId = ServiceIdentificationType.VerifoneServiceProtocol;
                        break;

                    case CloudAction.PrintTibuskvitto:
                        transactionId = ServiceIdentificationType.SoftwareUpdate;
                        break;
                    case CloudAction.Reconcile:
                        transactionId = ServiceIdentificationType.MofRefresh;
                        break;
                    case CloudAction.PrintAdmreceipt:
                        transactionId = ServiceIdentificationType.TransactionLog;
                        break;
                    default:
                        break;
                }

                var adminParams = new AdminParameters.Builder()
                    .EcrId(EcrId)
                    .ServiceIdentification(transactionId)
                    .Build();
                var adminListener = new VimAdminResultListener(this);
                _vimTerminal.VimApi.StartAdmin(adminParams, adminListener);
                // Polls every 10 ms until the admin listener reports a result.
                while (!adminListener.IsSuccess.HasValue)
                {
                    await Task.Delay(10);
                }
                // Adds a fixed one-second pause after the result and before the lock is released.
                await Task.Delay(1000);
                return adminListener.IsSuccess.Value;
            }
            catch (Exception ex)
            {
                CreateLog(EventType.EventError, "AdministrationActionAsync", ex.Message);
                return false;
            }
            finally
            {
                CreateLog(EventType.EventInfo, "AdministrationActionAsync", $"End admin action: {actionRequest.CloudAction}");
                // Restores readiness and releases the semaphore only if this call took it.
                if (aquireTerminalLock)
                {
                    TerminalReady = true;
                    _terminalSemaphore.Release();
                }

            }
        }

        /// <summary>
        /// Holds the lock for the whole reconciliation, polls its listener every 10 ms and returns
        /// its result. Exceptions are logged and give false. Readiness is restored and the lock
        /// released on every exit.
        /// </summary>
        private async Task<bool> ReconcileAsync(ActionRequest actionRequest)
        {
            try
            {
                await _terminalSemaphore.WaitAsync();
                TerminalReady = false;
                CreateLog(EventType.EventInfo, "ReconcileAsync", $"Start Reconcile");
                var adminListener = new VimReconciliationResultListener(this, _vimTerminal.VimApi);
                adminListener.StartReconciliation(EcrId);
                while (!adminListener.IsSuccess.HasValue)
                {
                    await Task.Delay(10);
                }

                return adminListener.IsSuccess.Value;
            }
            catch (Exception ex)
            {
                CreateLog(EventType.EventError, "ReconcileAsync", ex.Message);
                return false;
            }
            finally
            {
                CreateLog(EventType.EventInfo, "ReconcileAsync", $"End Reconcile");
                TerminalReady = true;
                _terminalSemaphore.Release();
            }
        }

        private async Task<bool> MakePaymentAsync(ActionRequest actionRequest)
        {
            // Checked before taking the lock, so a disconnected terminal fails fast with a
            // message.
            if (!TerminalConnected)
            {
                ShowDisplayMessage("Terminal not connected");
                return false;
            }
            try
            {
                await _terminalSemaphore.WaitAsync();
                TerminalReady = false;
                CreateLog(EventType.EventInfo, "MakePaymentAsync", $"Start makepayment: {actionRequest.CloudAction}");
                // A nonzero step means an earlier payment was left unfinished. It is completed
                // with the lock already held, and this request reports false, so it has to be sent
                // again.
                if (GetStep() != 0)
                {
                    ShowDisplayMessage("Last transaction not completed");
                    await CompleteLastTransactionAsync(false);
                    return false;
                }

                // The request and step 1 are saved before the terminal is contacted, so an
                // interruption from here on can be resolved after the next login.
                PaymentRequest = actionRequest;
                UpdateStep(1);
                TransactionType transactionType = TransactionType.Purchase;

                var separateCashback = false;
                switch (actionRequest.CloudAction)
                {
                    case Ixnomex.CloudPrinter.Shared.Models.Enums.CloudAction.Purchase:
                        transactionType = TransactionType.Purchase;
                        break;
                    case Ixnomex.CloudPrinter.Shared.Models.Enums.CloudAction.Refund:
                        transactionType = TransactionType.ReturnOfGoods;
                        break;
                    // Cashback runs as a purchase with the separate-cashback flag set.
                    case Ixnomex.CloudPrinter.Shared.Models.Enums.CloudAction.Cashback:
                        transactionType = TransactionType.Purchase;
                        separateCashback = true;
                        break;
                }
                // The amount is sent without its sign, so a refund of -250 goes out as 250 with
                // type ReturnOfGoods. Each transaction gets a new GUID.
                _vimTransaction = new VimTransactionListener(this, _vimTerminal.VimApi, EcrId, transactionType, Math.Abs(actionRequest.Amount), actionRequest.CashbackAmount, Guid.NewGuid().ToString(), separateCashback);

                // Saves the ServiceId and the numeric transaction type, which
                // CompleteLastTransactionAsync needs to query the transaction's status later.
                CurrentTransactionInfo = new TransactionInfo
                {
                    ServiceId = _vimTransaction.TransactionParameters.ServiceId,
                    TransactionStatusType = (int)_vimTransaction.TransactionParameters.TransactionType,
                };

                _vimTransaction.StartTransaction();
                UpdateStep(2);
                while (_vimTransaction.IsSuccess == null)
                {
                    // If login reports failure, the loop exits without a result. Reading Value
                    // below then throws, the catch returns false, and the step stays at 2, so the
                    // payment is left for CompleteLastTransactionAsync.
                    if (_vimLoginSession.IsSuccess == false)
                        break;
                    await Task.Delay(100);
                }
                var transactionSuccess = _vimTransaction.IsSuccess.Value;
                var transactionInfo = CurrentTransactionInfo;

                // Receipts are written back into the stored info before step 3, so a later
                // completion still finds them.
                transactionInfo.Recepts = _vimTransaction?.Receipts;
                CurrentTransactionInfo = transactionInfo;
                ReceiptCreated(string.Join(Environment.NewLine, transactionInfo.Recepts));
                UpdateStep(3);
                if (AutoPrint)
                {
                    // Receipts are joined with the character of code 0x0E between them; the same
                    // joining is used for the external report and for every printout.
                    PrintHelper.Print(string.Join(Convert.ToChar(0x0E).ToString(), transactionInfo.Recepts));
                    UpdateStep(4);
                }
                // If the result cannot be delivered and nothing was auto-printed, the receipt is
                // printed here, so it is printed at least once.
                if (!await UpdateExternalRequestResponseAsync(PaymentRequest, _vimTransaction.IsSuccess.Value, string.Join(Convert.ToChar(0x0E).ToString(), transactionInfo.Recepts), _vimTransaction.ResponseMessage))
                {
                    if (!AutoPrint)
                    {
                        PrintHelper.Print(string.Join(Convert.ToChar(0x0E).ToString(), transactionInfo.Recepts));
                    }
                }
                UpdateStep(5);
                ClearTransaction();
                // Returns the terminal's own outcome, which can be false even though every step
                // above succeeded.
                return _vimTransaction.IsSuccess.Value;
            }
            catch (Exception ex)
            {
                CreateLog(EventType.EventError, "MakePaymentAsync", ex.Message);
                return false;
            }
            finally
            {
                CreateLog(EventType.EventInfo, "MakePaymentAsync", $"End makepayment: {actionRequest.CloudAction}");
                TerminalReady = true;
                _terminalSemaphore.Release();
            }
        }



        /// <summary>
        /// Always returns false; callers use it only for its side effects. With a known ServiceId
        /// it asks the terminal for the last transaction's status and reports it. Without one, or
        /// if the terminal does not know the transaction, it prints an admin receipt instead. Saved
        /// state is cleared only on these settled paths, so other failures are retried later.
        /// </summary>
        private async Task<bool> CompleteLastTransactionAsync(bool aquireTerminalLock = true)
        {
            if (!TerminalConnected)
                return false;
            try
            {
                if (aquireTerminalLock)
                {
                    await _terminalSemaphore.WaitAsync();
                    // A payment that held the lock may have finished and cleared its state meanwhile.
                    if (GetStep() == 0)
                        return false;
                }
                CreateLog(EventType.EventInfo, "CompleteLastTransactionAsync", "Start get last transaction");
                if (CurrentTransactionInfo?.ServiceId != null)
                {
                    var transactionListener = new VimTransactionStatusResultListener(this, _vimTerminal.VimApi, EcrId, CurrentTransactionInfo?.ServiceId, CurrentTransactionInfo?.TransactionStatusType ?? 0);
                    transactionListener.TransactionStatus();
                    while (transactionListener.IsSuccess == null)
                    {
                        await Task.Delay(100);
                    }
                    if (transactionListener.IsSuccess.Value)
                    {
                        // Reports the transaction's own outcome, not whether the status query
                        // worked, and prints if AutoPrint is on or the report was not delivered.
                        var success = await UpdateExternalRequestResponseAsync(PaymentRequest, transactionListener.TransactionStateIsSuccess.Value, string.Join(Convert.ToChar(0x0E).ToString(), transactionListener.Receipts), transactionListener.ResponseMessage);

                        if (AutoPrint || !success)
                        {
                            PrintHelper.Print(string.Join(Convert.ToChar(0x0E).ToString(), transactionListener.Receipts));
                        }
                        ClearTransaction();
                    }
                    else if (transactionListener.ErrorType == FailureErrorType.TransactionNotFound)
                    {
                        // Passes false because this method may already hold the semaphore. The
                        // state is cleared whatever the admin result is.
                        await AdministrationActionAsync(new ActionRequest() { CloudAction = CloudAction.PrintAdmreceipt }, false);
                        ClearTransaction();
                    }
                }
                else
                {
                    // Without a ServiceId the payment stopped before the transaction info was
                    // saved; the state is cleared only if the admin receipt succeeds.
                    if (await AdministrationActionAsync(new ActionRequest() { CloudAction = CloudAction.PrintAdmreceipt }, false))
                    {
                        ClearTransaction();
                    }
                }
            }
            catch (Exception ex)
            {
                CreateLog(EventType.EventError, "CompleteLastTransactionAsync", ex.Message);
            }
            finally
            {
                CreateLog(EventType.EventInfo, "CompleteLastTransactionAsync", "End get last transaction");
                if (aquireTerminalLock)
                {
                    _terminalSemaphore.Release();
                }
            }
            return false;
        }

        /// <summary>
        /// Without an ExternalRequestId there is nothing to report, and the method returns true, so
        /// callers skip the fallback print. Otherwise it sends the result with 20 as the helper's
        /// final argument and returns the helper's success flag. Amount keeps its sign here, so a
        /// refund reports -250, not 250.
        /// </summary>
        private async Task<bool> UpdateExternalRequestResponseAsync(ActionRequest actionRequest, bool isSuccess, string receipt, string responseMessage)
        {
            if (actionRequest?.ExternalRequestId != null)
            {
                var response = await HttpClientHelper.RetryUpdateExternalRequest(new UpdateExternalRequestResponse
                {
                    Id = actionRequest.ExternalRequestId.Value,
                    IsSuccess = isSuccess,
                    ResponseMessage = responseMessage,
                    Receipt = receipt,
                    Amount = actionRequest.Amount,
                    EmployeeId = actionRequest.EmployeeId,
                }, 20);

                return response.IsSuccess;
            }
            else
            {
                return true;
            }
        }

        private void ClearTransaction()
        {
            // The step is reset first, so even if clearing the stored objects fails, no later call
            // treats the payment as unfinished.
            UpdateStep(0);
            PaymentRequest = null;
            CurrentTransactionInfo = null;
        }



        /// <summary>
        /// Public get and private set. Setting the value raises TerminalReadyChanged and writes a
        /// log entry unless shutdown has started.
        /// </summary>
        public bool TerminalReady
        {
            get
            {
                return _terminalReady;
            }
            private set
            {
                _terminalReady = value;
                if (!_shutDown)
                {
                    OnTerminalReadyChanged();
                    CreateLog(EventType.EventInfo, "TerminalReady", $"TerminalReady changed to {value}");
                }
            }
        }
        /// <summary>
        /// As with TerminalReady, the setter raises the event and logs. The event handler can also
        /// start a reconnect.
        /// </summary>
        public bool TerminalConnected
        {
            get
            {
                return _terminalConnected;
            }
            private set
            {
                _terminalConnected = value;
                if (!_shutDown)
                {
                    OnTerminalConnectionStatusChanged();
                    CreateLog(EventType.EventInfo, "TerminalConnected", $"TerminalConnected changed to {value}");
                }
            }
        }

        public event EventHandler<TextEventArgs> ShowDisplayMessageEvent;
        public event EventHandler<TextEventArgs> ShowReceiptEvent;
        public event EventHandler<BooleanEventArgs> TerminalConnectionStatusChanged;
        public event EventHandler<BooleanEventArgs> TerminalReadyChanged;
        public event EventHandler<TextEventArgs> RequestConfirmation;

        private void OnTerminalConnectionStatusChanged()
        {
            TerminalConnectionStatusChanged?.Invoke(this, new BooleanEventArgs(TerminalConnected));
            // The reconnect runs on the thread pool so the setter that raised the event is not
            // blocked. No one awaits the task, so its exceptions are caught and logged here.
            if (!TerminalConnected && _connectToTerminal)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await ConnectToTerminalAsync();
                    }
                    catch (Exception ex)
                    {
                        CreateLog(EventType.EventError, "OnTerminalConnectionStatusChanged", ex.Message);
                    }
                });
            }
        }
        private void OnTerminalReadyChanged()
        {
            TerminalReadyChanged?.Invoke(this, new BooleanEventArgs(TerminalReady));
        }

        private void OnRequestConfirmation(string text)
        {
            RequestConfirmation?.Invoke(this, new TextEventArgs(text));
        }

        public async Task ConfirmationResponseAsync(bool response)
        {
            // _vimTransaction is the listener of the most recent payment and is null until the
            // first payment starts.
            _vimTransaction.SendConfirmation(response);
        }
    }
}
