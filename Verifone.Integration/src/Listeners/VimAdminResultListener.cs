/*
 * Receives callbacks from the terminal API for an administrative operation and turns them into
 * notifier calls, console output and a result flag. Display text and receipts go to the notifier.
 * OnSuccess, OnFailure and OnTimeout set IsSuccess, which stays null until one of them runs, so a
 * caller can poll it to learn when the operation has finished and how it ended.
 */
using System;
using System.Linq;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Newtonsoft.Json;
using Verifone.Vim.Api.DeviceRequests.Display;
using Verifone.Vim.Api.DeviceRequests.Input;
using Verifone.Vim.Api.DeviceRequests.Print;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Results;

namespace Verifone.Integration.Listeners
{
    public class VimAdminResultListener : IAdminResultListener
    {
        private readonly INotifier _notifier;
        
        public VimAdminResultListener(INotifier notifier)
        {
            _notifier = notifier;
        }

        /// <summary>
        /// Null until a terminal callback arrives; true only after OnSuccess, false after OnFailure
        /// or OnTimeout.
        /// </summary>
        public bool? IsSuccess { get; set; }

        public void OnDisplayRequest(DisplayRequestData requestData)
        {
            // Each display line becomes one text line; a line whose content or text is null yields
            // an empty line, since string.Join writes null as empty.
            _notifier.ShowDisplayMessage(string.Join(Environment.NewLine, requestData.DisplayOutput.Select(m => m.Content?.Text?.PlainText)));
            Console.WriteLine($@"ADMIN: OnDisplayRequest{Environment.NewLine}{JsonConvert.SerializeObject(requestData)}");
        }

        public void OnFailure(AdminFailureResult result)
        {
            _notifier.ShowDisplayMessage(result.AdditionalReason);
            IsSuccess = false;
            Console.WriteLine($@"ADMIN: OnFailure{Environment.NewLine}{JsonConvert.SerializeObject(result)}");
        }

        /// <summary>
        /// Input requests are only logged; the receiver is never answered.
        /// </summary>
        public void OnInputRequest(InputRequestData requestData, IInputReceiver inputReceiver)
        {
            Console.WriteLine($@"ADMIN: OnInputRequest{Environment.NewLine}{JsonConvert.SerializeObject(requestData)}");
        }

        public void OnInputRequestAborted(InputRequestAbortedData requestAbortedData)
        {
            Console.WriteLine($@"ADMIN: OnInputRequestAborted{Environment.NewLine}{JsonConvert.SerializeObject(requestAbortedData)}");
        }

        public void OnPrintRequest(PrintRequestData requestData, IPrintReceiver printReceiver)
        {
            _notifier.ReceiptCreated(requestData.Content.Text.PlainText);
            _notifier.PrintReceipt(requestData.Content.Text.PlainText);
            _notifier.CreateLog(EventType.Information, nameof(OnPrintRequest), JsonConvert.SerializeObject(requestData));
            // Acknowledges the print only after the receipt text has been passed on and logged.
            printReceiver.PrintSuccess();
        }

        public void OnSuccess(AdminResult result)
        {
            IsSuccess = true;
            Console.WriteLine($@"ADMIN: OnSuccess{Environment.NewLine}{JsonConvert.SerializeObject(result)}");
        }

        public void OnTimeout(Vim.Api.Common.TimeoutReason reason)
        {
            IsSuccess = false;
            Console.WriteLine($@"ADMIN: OnTimeout{Environment.NewLine}{JsonConvert.SerializeObject(reason)}");
        }
    }
}
