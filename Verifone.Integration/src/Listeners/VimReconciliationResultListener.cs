/*
 * Runs an end-of-day reconciliation on the terminal and handles the callbacks it produces.
 * StartReconciliation builds the parameters, shows a start message and passes this object as the
 * listener. The terminal then calls back with display and print requests and finally one of
 * OnSuccess, OnFailure or OnTimeout. Those three set IsSuccess and write a log entry through the
 * notifier, and the flag stays null until then.
 */
using System;
using System.Linq;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Verifone.Vim.Api;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.DeviceRequests.Display;
using Verifone.Vim.Api.DeviceRequests.Input;
using Verifone.Vim.Api.DeviceRequests.Print;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;
using Verifone.Vim.Api.Results;

namespace Verifone.Integration.Listeners
{
    public class VimReconciliationResultListener : IReconciliationResultListener
    {
        private INotifier _notifier;
        private IVimApi _terminalApi;
        private ReconciliationParameters reconciliationParameters;

        public bool? IsSuccess { get; set; }

        public VimReconciliationResultListener(INotifier notifier, IVimApi terminalApi)
        {
            _terminalApi = terminalApi;
            _notifier = notifier;
        }

        /// <summary>
        /// Requires a terminal API; the parameters are rebuilt on every call, so the stored field
        /// holds the last request.
        /// </summary>
        public void StartReconciliation(string ecrId)
        {
            reconciliationParameters = new ReconciliationParameters.Builder()
                .EcrId(ecrId)
                .ReconciliationType(ReconciliationType.EndOfDay)
                .Build();

            _notifier.ShowDisplayMessage("Start afstemning");
            _terminalApi.StartReconciliation(reconciliationParameters, this);
        }

        public void OnSuccess(ReconciliationResult result)
        {
            _ = result.ReconciliationType;
            // Walks every transaction total and its payment totals, reading each value and
            // discarding it; only the log entry and the flag carry the outcome.
            foreach (var transactionTotal in result.TransactionTotals)
            {
                _ = transactionTotal.PaymentInstrumentType;
                _ = transactionTotal.HostReconciliationId;
                _ = transactionTotal.CardBrand;
                _ = transactionTotal.PaymentCurrency;
                foreach (var paymentTotal in transactionTotal.PaymentTotals)
                {
                    _ = paymentTotal.TransactionTotalType;
                    _ = paymentTotal.TransactionCount;
                    _ = paymentTotal.TransactionAmount;
                }
            }
            IsSuccess = true;
            _notifier.CreateLog(EventType.Information, $"{nameof(VimReconciliationResultListener)}.{nameof(OnSuccess)}", "Reconciliation succeeded");
        }

        public void OnFailure(ReconciliationFailureResult result)
        {
            _ = result.Error;
            _ = result.AdditionalReason;
            IsSuccess = false;
            _notifier.CreateLog(EventType.Error, $"{nameof(VimReconciliationResultListener)}.{nameof(OnFailure)}", "Reconciliation failed");
        }

        public void OnDisplayRequest(DisplayRequestData requestData)
        {
            // Each display line becomes one line of the message shown by the notifier.
            _notifier.ShowDisplayMessage(string.Join(Environment.NewLine, requestData.DisplayOutput.Select(m => m.Content.Text.PlainText)));
        }

        /// <summary>
        /// Input requests and their abort are ignored, so no answer is sent to the receiver.
        /// </summary>
        public void OnInputRequest(InputRequestData requestData, IInputReceiver inputReceiver)
        {
            
        }

        public void OnInputRequestAborted(InputRequestAbortedData inputRequestAbortedData)
        {
            
        }

        public void OnPrintRequest(PrintRequestData requestData, IPrintReceiver printReceiver)
        {
            _notifier.ReceiptCreated(requestData.Content.Text.PlainText);
            _notifier.PrintReceipt(requestData.Content.Text.PlainText);
            // Confirms the print once the receipt text has been passed to both ReceiptCreated and
            // PrintReceipt.
            printReceiver.PrintSuccess();
        }

        public void OnTimeout(TimeoutReason timeoutReason)
        {
            IsSuccess = false;
            // Logs with the PageTimeout event type, naming the register and terminal ids taken
            // from the timeout.
            _notifier.CreateLog(EventType.PageTimeout, $"{nameof(VimReconciliationResultListener)}.{nameof(OnTimeout)}", $"Ecid: {timeoutReason.EcrId}, TerminalId: {timeoutReason.TerminalId}");
        }
    }
}
