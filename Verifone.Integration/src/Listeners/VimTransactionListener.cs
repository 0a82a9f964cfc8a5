/*
 * Runs one card payment or refund on the terminal and collects its outcome. The constructor fixes
 * the transaction parameters, and StartTransaction clears IsSuccess and hands them to the API with
 * this object as listener. While the transaction runs, display text and receipts go to the
 * notifier, and a confirmation request is forwarded so the caller can answer through
 * SendConfirmation. OnSuccess, OnFailure or OnTimeout finally set IsSuccess. OnSuccess and
 * OnFailure also replace Receipts, and a failure sets ErrorType, which ResponseMessage turns into
 * a status string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Newtonsoft.Json;
using Verifone.Vim.Api;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Common.Token;
using Verifone.Vim.Api.DeviceRequests.Display;
using Verifone.Vim.Api.DeviceRequests.Input;
using Verifone.Vim.Api.DeviceRequests.Print;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;
using Verifone.Vim.Api.Results;

namespace Verifone.Integration.Listeners
{
    public class VimTransactionListener : ITransactionResultListener
    {
        private INotifier _notifier;
        private IVimApi _vimApi;
        private TransactionParameters _transactionParameters;
        /// <summary>
        /// Set by OnInputRequest and used by SendConfirmation to answer the pending request.
        /// </summary>
        private IInputReceiver _inputReceiver;

        public bool? IsSuccess { get; set; }
        public FailureErrorType ErrorType { get; set; }
        public TransactionParameters TransactionParameters => _transactionParameters;
        public List<string> Receipts { get; set; } = new List<string>();
        /// <summary>
        /// Read only after IsSuccess is set, since Value throws while it is null. A success gives
        /// PaymentStatus-success; a failure whose ErrorType has the value 3 gives
        /// PaymentStatus-error-3.
        /// </summary>
        public string ResponseMessage => $"PaymentStatus-{(IsSuccess.Value ? "success" : $"error-{(int)ErrorType}")}";

        public VimTransactionListener(INotifier notifer, IVimApi vimApi, string ecrId, TransactionType transactionType, decimal amount, decimal cashback, string ecrTransactionId, bool forceOffline = false)
        {
            _notifier = notifer;
            _vimApi = vimApi;
            // Purchase uses amount, cashback and forceOffline; Refund uses amount only, ignoring
            // cashback and forceOffline; any other type throws NotImplementedException. Both ask
            // for a full token, use DKK and stamp the ecrTransactionId with the time of
            // construction.
            _transactionParameters = transactionType switch
            {
                TransactionType.Purchase => new TransactionParameters.PurchaseBuilder()
                    .EcrId(ecrId)
                    .EcrTransactionId(new TransactionId(ecrTransactionId, DateTime.Now))
                    .Amount(amount)
                    .CashbackAmount(cashback)
                    .Currency(CurrencyType.Dkk)
                    .ForceOffline(forceOffline)
                    .AddTokenRequest(new TokenRequest.Builder().Type(TokenType.Full).Build())
                    .Build(),
                TransactionType.Refund => new TransactionParameters.RefundBuilder()
                    .EcrId(ecrId)
                    .EcrTransactionId(new TransactionId(ecrTransactionId, DateTime.Now))
                    .Amount(amount)
                    .Currency(CurrencyType.Dkk)
                    .AddTokenRequest(new TokenRequest.Builder().Type(TokenType.Full).Build())
                    .Build(),
                _ => throw new NotImplementedException($"TransactionType: {transactionType}")
            };
        }

        public void StartTransaction()
        {
            // Clearing the flag first lets a caller wait for it to become non-null after the
            // start, even when the listener is reused.
            IsSuccess = null;
            _vimApi.StartTransaction(_transactionParameters, this);
        }

        #region ITransactionResultListener
        public void OnSuccess(TransactionResult result)
        {
            _notifier.CreateLog(EventType.Information, $"{nameof(OnSuccess)}", JsonConvert.SerializeObject(result));
            // Replaces the receipt list rather than adding to it; a null result or receipt list
            // gives an empty list, and a receipt without text gives a null entry.
            Receipts = result?.Receipts?.Select(m => m.Content?.Text?.PlainText)?.ToList() ?? new List<string>();
            IsSuccess = true;
        }

        public void OnFailure(TransactionFailureResult result)
        {
            _notifier.CreateLog(EventType.Information, $"{nameof(OnFailure)}", JsonConvert.SerializeObject(result));
            Receipts = result?.Receipts?.Select(m => m.Content?.Text?.PlainText)?.ToList() ?? new List<string>();
            // Keeps the previous ErrorType when the result or its error is null.
            ErrorType = result?.Error ?? ErrorType;
            IsSuccess = false;
        }
        #endregion ITransactionResultListener

        #region IDisplayRequestListener
        public void OnDisplayRequest(DisplayRequestData displayRequestData)
        {
            _notifier.ShowDisplayMessage(string.Join(Environment.NewLine, displayRequestData.DisplayOutput.Select(m => m.Content.Text.PlainText)));
        }
        #endregion IDisplayRequestListener

        #region IInputRequestListener
        public void OnInputRequest(InputRequestData requestData, IInputReceiver inputReceiver)
        {
            _inputReceiver = inputReceiver;
            // These values are read and discarded; they do not affect what follows.
            _ = requestData.InputType;
            _ = requestData.DeviceType;
            _ = requestData.DefaultInputString;
            _ = requestData.TimeoutInSeconds;
            _ = requestData.MinLength;
            _ = requestData.MaxLength;
            var displayOutput = requestData.DisplayOutput;
            _ = displayOutput.DeviceType;
            var content = displayOutput.Content;
            if (content.Format == DisplayFormatType.PlainText)
                _ = content.Text.PlainText;

            // Only a confirmation request is forwarded for an answer; any other type is logged as
            // a warning, and the receiver is never answered.
            switch(requestData.InputType)
            {
                case InputRequestType.Confirmation:
                    _notifier.SendRequestConfirmation(requestData.DisplayOutput.Content.Text.PlainText);
                    break;
                default:
                    _notifier.CreateLog(EventType.Warning, $"{nameof(VimTransactionListener)}.{nameof(OnInputRequest)}", $"Unsupported {nameof(InputRequestType)}: {requestData.InputType}");
                    break;
            }

            // Shows the prompt text followed by the input type in parentheses, for every type.
            _notifier.ShowDisplayMessage($"{requestData.DisplayOutput.Content.Text.PlainText} ({requestData.InputType})");

            _notifier.CreateLog(EventType.Information, $"{nameof(VimTransactionListener)}.{nameof(OnInputRequest)}", JsonConvert.SerializeObject(requestData));
        }

        /// <summary>
        /// Must follow an OnInputRequest; before that the stored receiver is null and the call
        /// throws.
        /// </summary>
        public void SendConfirmation(bool accept)
        {
            if (accept)
                _inputReceiver.InputConfirmation(ConfirmType.Yes);
            else
                _inputReceiver.InputConfirmation(ConfirmType.No);
        }

        public void OnInputRequestAborted(InputRequestAbortedData inputRequestAbortedData)
        {
        }
        #endregion IInputRequestListener

        #region IPrintRequestListener
        public void OnPrintRequest(PrintRequestData requestData, IPrintReceiver printReceiver)
        {
            _notifier.ReceiptCreated(requestData.Content.Text.PlainText);
            // Only ReceiptCreated is called here, without PrintReceipt, before the print is
            // confirmed.
            printReceiver.PrintSuccess();
        }
        #endregion IPrintRequestListener

        public void OnTimeout(TimeoutReason timeoutReason)
        {
            // A timeout counts as a failed transaction, so a caller waiting for a result stops.
            _notifier.CreateLog(EventType.Error, $"{nameof(VimTransactionListener)}.{nameof(OnTimeout)}", "");
            IsSuccess = false;
        }
    }
}
