// Stand-in for the Verifone terminal library's results (Verifone.Vim.Api.Results).
using System.Collections.Generic;
using Verifone.Vim.Api.Common;

namespace Verifone.Vim.Api.Results
{
    public abstract class FailureResult
    {
        public FailureErrorType Error { get; set; }
        public string AdditionalReason { get; set; }
    }

    public class LoginResult
    {
        public string TerminalSoftwareManufacturer { get; set; }
        public string TerminalSoftwareName { get; set; }
        public string TerminalSoftwareVersion { get; set; }
        public string TerminalSerialNumber { get; set; }
        public List<string> TerminalCapabilities { get; set; }
        public string TerminalGlobalStatus { get; set; }
    }

    public class LoginFailureResult : FailureResult { }
    public class LogoutResult { }
    public class LogoutFailureResult : FailureResult { }
    public class AdminResult { }
    public class AdminFailureResult : FailureResult { }
    public class ReconciliationFailureResult : FailureResult { }
    public class TransactionStatusFailureResult : FailureResult { }

    public class TransactionResult
    {
        public List<Output> Receipts { get; set; }
    }

    public class TransactionFailureResult : FailureResult
    {
        public List<Output> Receipts { get; set; }
    }

    public class TransactionStatusResult
    {
        public bool IsTransactionSuccess { get; set; }
        public TransactionResult TransactionResult { get; set; }
        public TransactionFailureResult TransactionFailureResult { get; set; }
    }

    public class ReconciliationResult
    {
        public ReconciliationType ReconciliationType { get; set; }
        public List<TransactionTotal> TransactionTotals { get; set; }
    }

    public class TransactionTotal
    {
        public PaymentInstrumentType PaymentInstrumentType { get; set; }
        public string HostReconciliationId { get; set; }
        public string CardBrand { get; set; }
        public CurrencyType PaymentCurrency { get; set; }
        public List<PaymentTotal> PaymentTotals { get; set; }
    }

    public class PaymentTotal
    {
        public TransactionTotalType TransactionTotalType { get; set; }
        public int TransactionCount { get; set; }
        public decimal TransactionAmount { get; set; }
    }
}
