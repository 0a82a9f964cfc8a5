/*
 * Asks the payment terminal for the status of an earlier transaction and stores the answer on
 * public properties. The caller builds it with the ids, calls TransactionStatus, and then reads
 * IsSuccess, TransactionStateIsSuccess, ErrorType and Receipts as set by whichever callback the
 * API invokes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Verifone.Vim.Api;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;

using Verifone.Vim.Api.Results;

namespace Verifone.Integration.Listeners
{
    public class VimTransactionStatusResultListener : ITransactionStatusResultListener
    {
        private readonly INotifier _notifier;
        private readonly IVimApi _terminalApi;
        private readonly TransactionStatusParameters _transactionStatusParameters;
        public List<string> Receipts { get; set; } = new List<string>();
        public FailureErrorType ErrorType { get; set; }
        /// <summary>
        /// Stays null until a callback runs, and is true whenever the status query got an answer,
        /// even if the queried transaction itself failed.
        /// </summary>
        public bool? IsSuccess { get; set; }

        public bool? TransactionStateIsSuccess { get; set; }

        /// <summary>
        /// Throws if read while TransactionStateIsSuccess is null, which is the case before
        /// OnSuccess and after OnFailure or OnTimeout; a failed transaction yields
        /// "PaymentStatus-error-" plus ErrorType's numeric value.
        /// </summary>
        public string ResponseMessage => $"PaymentStatus-{(TransactionStateIsSuccess.Value ? "success" : $"error-{(int)ErrorType}")}";

        public VimTransactionStatusResultListener(INotifier notifier, IVimApi terminalApi, string ecrId, string transactionServiceId, int transactionStatusType)
        {
            _notifier = notifier;
            _terminalApi = terminalApi;

            _transactionStatusParameters = new TransactionStatusParameters
                .Builder()
                .EcrId(ecrId)
                .ReferenceServiceId(transactionServiceId)
                .TransactionStatusType((TransactionStatusType)transactionStatusType)
                .Build();
        }

        public void TransactionStatus()
        {
            // Passing this as the listener routes the terminal's reply back into OnSuccess,
            // OnFailure or OnTimeout below.
            _terminalApi.TransactionStatus(_transactionStatusParameters, this);
        }


        public void OnSuccess(TransactionStatusResult statusResult)
        {
            if (statusResult.IsTransactionSuccess)
            {
                TransactionResult transactionResult = statusResult.TransactionResult;
                // When the result has no receipts, Receipts becomes null rather than an empty
                // list, replacing the initial list.
                Receipts = transactionResult.Receipts?.Select(m => m.Content.Text.PlainText).ToList();
                TransactionStateIsSuccess = true;
            }
            else
            {
                TransactionFailureResult transactionFailureResult = statusResult.TransactionFailureResult;

                Receipts = transactionFailureResult.Receipts?.Select(m => m.Content.Text.PlainText).ToList();
                ErrorType = transactionFailureResult.Error;
                TransactionStateIsSuccess = false;
            }

            IsSuccess = true;

            _notifier.CreateLog(EventType.Information, "VimTransactionStatusResultListener.OnSuccess", $"TransactionServiceId:{_transactionStatusParameters.ReferenceServiceId}, TransactionStateIsSuccess: {TransactionStateIsSuccess}");
        }

        public void OnFailure(TransactionStatusFailureResult result)
        {
            // Leaves TransactionStateIsSuccess and Receipts as they were.
            ErrorType = result.Error;
            string additionalReason = result.AdditionalReason;

            IsSuccess = false;

            _notifier.CreateLog(EventType.Error, "VimTransactionStatusResultListener.OnFailure", $" ErrorType:{ErrorType}, AdditionalReason:{additionalReason}");
        }

        public void OnTimeout(TimeoutReason reason)
        {
            ErrorType = FailureErrorType.VIM_TIMEOUT;
            IsSuccess = false;

            _notifier.CreateLog(EventType.Error, "VimTransactionStatusResultListener.OnTimeout", "");
        }
    }
}
