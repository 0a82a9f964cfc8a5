// Stand-in for the Verifone terminal library's shared types (Verifone.Vim.Api.Common, .Common.Token).
using System;
using System.Collections.Generic;

namespace Verifone.Vim.Api.Common
{
    public enum CurrencyType { Dkk }
    public enum EcrCapabilitiesType { PaymentCapable, ScannerCapable, EcrDisplayCapable }
    public enum LanguageType { TheDanish }
    /// <summary>One refund under two names.</summary>
    public enum TransactionType { Purchase, Refund, ReturnOfGoods = Refund }
    /// <summary>Numbered as TransactionType, since callers cast one to the other.</summary>
    public enum TransactionStatusType { Purchase, Refund }
    public enum ReconciliationType { EndOfDay }
    public enum ServiceIdentificationType { TransactionLog, VerifoneServiceProtocol, SoftwareUpdate, MofRefresh }
    public enum FailureErrorType { VIM_TIMEOUT, TransactionNotFound, NotLoggedIn, Aborted, Declined }
    public enum DisplayFormatType { PlainText }
    public enum DeviceType { Cashier, Customer, Printer }
    public enum PaymentInstrumentType { Card }
    public enum TransactionTotalType { Debit, Credit }

    public class TimeoutReason
    {
        public string EcrId { get; set; }
        public string TerminalId { get; set; }
    }

    public class TransactionId
    {
        public TransactionId(string id, DateTime time) { Id = id; Time = time; }
        public string Id { get; }
        public DateTime Time { get; }
    }

    /// <summary>Text for a display, an input prompt or a receipt.</summary>
    public class Output
    {
        public Output(DeviceType deviceType, string text)
        {
            DeviceType = deviceType;
            Content = new OutputContent { Format = DisplayFormatType.PlainText, Text = new OutputText { PlainText = text } };
        }
        public DeviceType DeviceType { get; set; }
        public OutputContent Content { get; set; }
    }

    public class OutputContent
    {
        public DisplayFormatType Format { get; set; }
        public OutputText Text { get; set; }
    }

    public class OutputText
    {
        public string PlainText { get; set; }
    }
}

namespace Verifone.Vim.Api.Common.Token
{
    public enum TokenType { Full }

    public class TokenRequest
    {
        public TokenType Type { get; private set; }

        public class Builder
        {
            private readonly TokenRequest _request = new TokenRequest();
            public Builder Type(TokenType type) { _request.Type = type; return this; }
            public TokenRequest Build() => _request;
        }
    }
}
