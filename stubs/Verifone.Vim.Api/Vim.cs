// Stand-in for the Verifone terminal library (Verifone.Vim.Api): VIM, configuration, events and the terminal.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Configuration;
using Verifone.Vim.Api.DeviceRequests.Display;
using Verifone.Vim.Api.DeviceRequests.Input;
using Verifone.Vim.Api.DeviceRequests.Print;
using Verifone.Vim.Api.Events;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;
using Verifone.Vim.Api.Results;

namespace Verifone.Vim.Api.Configuration
{
    public enum VimLogLevel { Debug }

    public class VimConfigException : Exception
    {
        public VimConfigException(string message) : base(message) { }
    }

    public class VimConfig
    {
        public string LogLocation { get; private set; }
        public VimLogLevel LogLevel { get; private set; }
        public CurrencyType DefaultCurrency { get; private set; }

        public class Builder
        {
            private readonly VimConfig _config = new VimConfig();
            public Builder LogLocation(string value) { _config.LogLocation = value; return this; }
            public Builder LogLevel(VimLogLevel value) { _config.LogLevel = value; return this; }
            public Builder DefaultCurrency(CurrencyType value) { _config.DefaultCurrency = value; return this; }
            public VimConfig Build() => _config;
        }
    }
}

namespace Verifone.Vim.Api.Events
{
    public enum ConnectionChangedEventType { ConnectionClosedOnTerminal, LostConnectionToTerminal }

    public class TerminalConnectEvent
    {
        private readonly Action _accept;
        public TerminalConnectEvent(Action accept) { _accept = accept; }
        public void AcceptTerminal() => _accept();
    }

    public class TerminalReadyEvent
    {
        public Terminal Terminal { get; set; }
    }

    public class ConnectionChangedEvent
    {
        public ConnectionChangedEventType Type { get; set; }
    }

    public class CommunicationErrorEvent { }
    public class CardEvent { }
    public class MaintenanceEvent { }
    public class BarcodeScanEvent { }
    public class AccountSearchEvent { }
    public class VimErrorEvent { }
}

namespace Verifone.Vim.Api
{
    public interface IVim
    {
        void SetTerminalConnectListener(ITerminalConnectListener listener);
        void RemoveTerminalConnectListener();
        void AddVimListener(IVimListener listener);
        void RemoveVimListener(IVimListener listener);
        void Initialise();
        void UnInitialise();
    }

    public interface IVimApi
    {
        void Login(LoginParameters parameters, ILoginResultListener listener);
        void Logout(LogoutParameters parameters, ILogoutResultListener listener);
        void StartTransaction(TransactionParameters parameters, ITransactionResultListener listener);
        void Abort(AbortParameters parameters);
        void TransactionStatus(TransactionStatusParameters parameters, ITransactionStatusResultListener listener);
        void StartAdmin(AdminParameters parameters, IAdminResultListener listener);
        void StartReconciliation(ReconciliationParameters parameters, IReconciliationResultListener listener);
    }

    public static class VimFactory
    {
        public static IVim CreateVim(VimConfig config) => new Vim();
    }

    internal class Vim : IVim
    {
        private ITerminalConnectListener _connectListener;
        private readonly List<IVimListener> _listeners = new List<IVimListener>();
        private Terminal _terminal;

        public void SetTerminalConnectListener(ITerminalConnectListener listener) => _connectListener = listener;
        public void RemoveTerminalConnectListener() => _connectListener = null;
        public void AddVimListener(IVimListener listener) => _listeners.Add(listener);
        public void RemoveVimListener(IVimListener listener) => _listeners.Remove(listener);

        /// <summary>One terminal connects; once accepted it is reported ready.</summary>
        public void Initialise()
        {
            var listener = _connectListener ?? throw new InvalidOperationException("No terminal connect listener set");
            Terminal.Run(() => listener.OnTerminalConnect(new TerminalConnectEvent(() =>
            {
                _terminal = new Terminal();
                listener.OnTerminalReady(new TerminalReadyEvent { Terminal = _terminal });
            })));
        }

        public void UnInitialise() => _terminal = null;
    }

    /// <summary>
    /// The card terminal: answers each request on a background thread, as the device does, with
    /// display and print requests made from the request, and keeps the transactions it has taken.
    /// </summary>
    public class Terminal : IVimApi
    {
        private class Taken
        {
            public TransactionParameters Parameters;
            public string What;
            public List<Output> Receipts;
            public FailureErrorType? Error;
            public readonly ManualResetEvent Aborted = new ManualResetEvent(false);
            public decimal Total => Parameters.Amount + Parameters.CashbackAmount;
        }

        private class Receiver : IInputReceiver, IPrintReceiver
        {
            public readonly ManualResetEvent Answered = new ManualResetEvent(false);
            public ConfirmType Answer;
            public void InputConfirmation(ConfirmType confirmType) { Answer = confirmType; Answered.Set(); }
            public void PrintSuccess() => Answered.Set();
        }

        /// <summary>How long the terminal waits for the card to be presented.</summary>
        private const int CardWaitMs = 1000;
        private readonly List<Taken> _taken = new List<Taken>();
        private int _reconciled, _batch = 1;
        private string _ecrId;
        private Taken _running;

        internal static void Run(Action action) => new Thread(() => action()) { IsBackground = true }.Start();

        public IVimApi GetVimApi(IVimApiListener listener) => this;

        public void Login(LoginParameters parameters, ILoginResultListener listener) => Run(() =>
        {
            _ecrId = parameters.EcrId;
            listener.OnSuccess(new LoginResult());
        });

        public void Logout(LogoutParameters parameters, ILogoutResultListener listener) => Run(() =>
        {
            _ecrId = null;
            listener.OnSuccess(new LogoutResult());
        });

        /// <summary>Reports a failure when no ECR is logged in.</summary>
        private bool LoggedOut<T>(Action<T> onFailure) where T : FailureResult, new()
        {
            if (_ecrId != null)
                return false;
            onFailure(new T { Error = FailureErrorType.NotLoggedIn, AdditionalReason = "Terminal ikke logget ind" });
            return true;
        }

        private static DisplayRequestData Display(string text) => new DisplayRequestData { DisplayOutput = new List<Output> { new Output(DeviceType.Customer, text) } };

        private static void Print(IDeviceRequestListener listener, Output receipt)
        {
            var receiver = new Receiver();
            listener.OnPrintRequest(new PrintRequestData { Content = receipt.Content }, receiver);
            receiver.Answered.WaitOne();
        }

        private string Head(string title) => $"{title}{Environment.NewLine}{DateTime.Now:dd-MM-yyyy HH:mm:ss}{Environment.NewLine}ECR: {_ecrId}";

        public void StartTransaction(TransactionParameters parameters, ITransactionResultListener listener) => Run(() =>
        {
            if (LoggedOut<TransactionFailureResult>(listener.OnFailure))
                return;
            var t = _running = new Taken { Parameters = parameters };
            var refund = parameters.TransactionType == TransactionType.Refund;
            var what = t.What = $"{(refund ? "RETUR" : "KØB")} {t.Total:N2} {parameters.Currency}";
            listener.OnDisplayRequest(Display(what));
            if (refund)
            {
                // The terminal asks the operator before money goes back to the card.
                var receiver = new Receiver();
                listener.OnInputRequest(new InputRequestData { InputType = InputRequestType.Confirmation, DeviceType = DeviceType.Cashier, DisplayOutput = new Output(DeviceType.Cashier, $"Godkend {what}?") }, receiver);
                if (WaitHandle.WaitAny(new WaitHandle[] { receiver.Answered, t.Aborted }) == 1)
                {
                    listener.OnInputRequestAborted(new InputRequestAbortedData());
                    t.Error = FailureErrorType.Aborted;
                }
                else if (receiver.Answer == ConfirmType.No)
                    t.Error = FailureErrorType.Declined;
            }
            else
            {
                listener.OnDisplayRequest(Display("Indsæt eller fremvis kort"));
                if (t.Aborted.WaitOne(CardWaitMs))
                    t.Error = FailureErrorType.Aborted;
            }
            var status = t.Error == null ? (parameters.ForceOffline ? "GODKENDT OFFLINE" : "GODKENDT") : t.Error == FailureErrorType.Aborted ? "AFBRUDT" : "AFVIST";
            var lines = $"{what}{Environment.NewLine}Beløb: {parameters.Amount:N2}{Environment.NewLine}"
                + (parameters.CashbackAmount != 0 ? $"Kontant: {parameters.CashbackAmount:N2}{Environment.NewLine}" : "")
                + $"Ref: {parameters.ServiceId}{Environment.NewLine}{status}";
            t.Receipts = new List<Output>
            {
                new Output(DeviceType.Printer, $"{Head("KUNDEKVITTERING")}{Environment.NewLine}{lines}"),
                new Output(DeviceType.Printer, $"{Head("FORRETNINGSKVITTERING")}{Environment.NewLine}{lines}"),
            };
            t.Receipts.ForEach(r => Print(listener, r));
            _taken.Add(t);
            _running = null;
            listener.OnDisplayRequest(Display(status));
            if (t.Error == null)
                listener.OnSuccess(new TransactionResult { Receipts = t.Receipts });
            else
                listener.OnFailure(new TransactionFailureResult { Error = t.Error.Value, AdditionalReason = status, Receipts = t.Receipts });
        });

        public void Abort(AbortParameters parameters) => _running?.Aborted.Set();

        public void TransactionStatus(TransactionStatusParameters parameters, ITransactionStatusResultListener listener) => Run(() =>
        {
            if (LoggedOut<TransactionStatusFailureResult>(listener.OnFailure))
                return;
            var t = _taken.FindLast(m => m.Parameters.ServiceId == parameters.ReferenceServiceId);
            if (t == null)
                listener.OnFailure(new TransactionStatusFailureResult { Error = FailureErrorType.TransactionNotFound, AdditionalReason = parameters.ReferenceServiceId });
            else
                listener.OnSuccess(new TransactionStatusResult
                {
                    IsTransactionSuccess = t.Error == null,
                    TransactionResult = t.Error == null ? new TransactionResult { Receipts = t.Receipts } : null,
                    TransactionFailureResult = t.Error != null ? new TransactionFailureResult { Error = t.Error.Value, Receipts = t.Receipts } : null,
                });
        });

        public void StartAdmin(AdminParameters parameters, IAdminResultListener listener) => Run(() =>
        {
            if (LoggedOut<AdminFailureResult>(listener.OnFailure))
                return;
            var service = parameters.ServiceIdentification;
            listener.OnDisplayRequest(Display(service.ToString()));
            var text = Head(service.ToString()) + Environment.NewLine + (service switch
            {
                // Newest first.
                ServiceIdentificationType.TransactionLog => string.Join(Environment.NewLine, _taken.AsEnumerable().Reverse().Select(t =>
                    $"{t.Parameters.EcrTransactionId.Time:dd-MM HH:mm} {t.What} {t.Error?.ToString() ?? "OK"}")),
                ServiceIdentificationType.VerifoneServiceProtocol => $"Transaktioner: {_taken.Count}{Environment.NewLine}Afstemninger: {_batch - 1}",
                ServiceIdentificationType.SoftwareUpdate => $"Version {typeof(Terminal).Assembly.GetName().Version}: ingen ny software",
                _ => "Opdateret",
            });
            Print(listener, new Output(DeviceType.Printer, text));
            listener.OnSuccess(new AdminResult());
        });

        /// <summary>End of day: totals of the approved transactions since the last reconciliation.</summary>
        public void StartReconciliation(ReconciliationParameters parameters, IReconciliationResultListener listener) => Run(() =>
        {
            if (LoggedOut<ReconciliationFailureResult>(listener.OnFailure))
                return;
            listener.OnDisplayRequest(Display("Afstemning"));
            var totals = _taken.Skip(_reconciled).Where(t => t.Error == null).GroupBy(t => t.Parameters.Currency).Select(g => new TransactionTotal
            {
                PaymentInstrumentType = PaymentInstrumentType.Card,
                HostReconciliationId = _batch.ToString(),
                PaymentCurrency = g.Key,
                PaymentTotals = g.GroupBy(t => t.Parameters.TransactionType == TransactionType.Refund ? TransactionTotalType.Credit : TransactionTotalType.Debit)
                    .Select(k => new PaymentTotal { TransactionTotalType = k.Key, TransactionCount = k.Count(), TransactionAmount = k.Sum(t => t.Total) }).ToList(),
            }).ToList();
            var text = Head($"AFSTEMNING {_batch}") + string.Concat(totals.SelectMany(m => m.PaymentTotals.Select(p =>
                $"{Environment.NewLine}{p.TransactionTotalType} {m.PaymentCurrency}: {p.TransactionCount} stk {p.TransactionAmount:N2}")));
            _reconciled = _taken.Count;
            _batch++;
            Print(listener, new Output(DeviceType.Printer, text));
            listener.OnSuccess(new ReconciliationResult { ReconciliationType = parameters.ReconciliationType, TransactionTotals = totals });
        });
    }
}
