/*
 * Three event argument classes, each holding one string that the constructor sets. They differ
 * only in the property name: Text, Message or ReceiptText. ITerminal raises its text events with
 * TextEventArgs.
 */
using System;

namespace Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs
{
    public class TextEventArgs : EventArgs
    {
        public string Text { get; set; }
        public TextEventArgs(string text)
        {
            this.Text = text;
        }
    }

    public class DisplayMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public DisplayMessageEventArgs(string message)
        {
            Message = message;
        }
    }

    public class ReceiptSelectedArgs : EventArgs
    {
        public string ReceiptText { get; set; }
        public ReceiptSelectedArgs(string receiptText)
        {
            ReceiptText = receiptText;
        }
    }
}
