// Stand-in for the Verifone terminal library's device requests (display, input, print) and listeners.
using System.Collections.Generic;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.DeviceRequests.Display;
using Verifone.Vim.Api.DeviceRequests.Input;
using Verifone.Vim.Api.DeviceRequests.Print;
using Verifone.Vim.Api.Events;
using Verifone.Vim.Api.Results;

namespace Verifone.Vim.Api.DeviceRequests.Display
{
    public class DisplayRequestData
    {
        public List<Output> DisplayOutput { get; set; }
    }
}

namespace Verifone.Vim.Api.DeviceRequests.Input
{
    public enum InputRequestType { Confirmation }
    public enum ConfirmType { Yes, No }

    public class InputRequestData
    {
        public InputRequestType InputType { get; set; }
        public DeviceType DeviceType { get; set; }
        public string DefaultInputString { get; set; }
        public int TimeoutInSeconds { get; set; }
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
        public Output DisplayOutput { get; set; }
    }

    public class InputRequestAbortedData { }

    public interface IInputReceiver
    {
        void InputConfirmation(ConfirmType confirmType);
    }
}

namespace Verifone.Vim.Api.DeviceRequests.Print
{
    public class PrintRequestData
    {
        public OutputContent Content { get; set; }
    }

    public interface IPrintReceiver
    {
        void PrintSuccess();
    }
}

namespace Verifone.Vim.Api.Listeners
{
    public interface ITerminalConnectListener
    {
        void OnTerminalConnect(TerminalConnectEvent connectEvent);
        void OnTerminalReady(TerminalReadyEvent readyEvent);
    }

    public interface IVimListener
    {
        void OnConnectionChangedEvent(ConnectionChangedEvent connectionChangedEvent);
        void OnCommunicationErrorEvent(CommunicationErrorEvent communicationErrorEvent);
        void OnCardEvent(CardEvent cardEvent);
        void OnTerminalMaintenanceEvent(MaintenanceEvent maintenanceEvent);
        void OnBarcodeScanEvent(BarcodeScanEvent barcodeScanEvent);
        void OnAccountSearchEvent(AccountSearchEvent accountSearchEvent);
        void OnVimError(VimErrorEvent evnt);
    }

    public interface IVimApiListener { }

    public interface IResultListener<TResult, TFailure>
    {
        void OnSuccess(TResult result);
        void OnFailure(TFailure result);
        void OnTimeout(TimeoutReason reason);
    }

    public interface IDeviceRequestListener
    {
        void OnDisplayRequest(DisplayRequestData requestData);
        void OnInputRequest(InputRequestData requestData, IInputReceiver inputReceiver);
        void OnInputRequestAborted(InputRequestAbortedData requestAbortedData);
        void OnPrintRequest(PrintRequestData requestData, IPrintReceiver printReceiver);
    }

    public interface ILoginResultListener : IResultListener<LoginResult, LoginFailureResult> { }
    public interface ILogoutResultListener : IResultListener<LogoutResult, LogoutFailureResult> { }
    public interface ITransactionStatusResultListener : IResultListener<TransactionStatusResult, TransactionStatusFailureResult> { }
    public interface IAdminResultListener : IResultListener<AdminResult, AdminFailureResult>, IDeviceRequestListener { }
    public interface IReconciliationResultListener : IResultListener<ReconciliationResult, ReconciliationFailureResult>, IDeviceRequestListener { }
    public interface ITransactionResultListener : IResultListener<TransactionResult, TransactionFailureResult>, IDeviceRequestListener { }
}
