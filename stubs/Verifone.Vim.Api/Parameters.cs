// Stand-in for the Verifone terminal library's request parameters (Verifone.Vim.Api.Parameters).
using System.Collections.Generic;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Common.Token;

namespace Verifone.Vim.Api.Parameters
{
    public abstract class ParametersBase
    {
        public string EcrId { get; set; }
    }

    public abstract class BuilderBase<TBuilder, TParameters> where TBuilder : BuilderBase<TBuilder, TParameters> where TParameters : ParametersBase, new()
    {
        protected readonly TParameters P = new TParameters();
        protected TBuilder Set(System.Action<TParameters> set) { set(P); return (TBuilder)this; }
        public TBuilder EcrId(string ecrId) => Set(p => p.EcrId = ecrId);
        public TParameters Build() => P;
    }

    public class LoginParameters : ParametersBase
    {
        public string SoftwareManufacturer { get; set; }
        public string SoftwareName { get; set; }
        public string SoftwareVersion { get; set; }
        public string EcrSerial { get; set; }
        public List<EcrCapabilitiesType> EcrCapabilities { get; } = new List<EcrCapabilitiesType>();
        public LanguageType EcrLanguage { get; set; }
        public int EcrPrinterLineLength { get; set; }
        public bool PrintMerchantInformationFlag { get; set; }

        public class Builder : BuilderBase<Builder, LoginParameters>
        {
            public Builder SoftwareManufacturer(string value) => Set(p => p.SoftwareManufacturer = value);
            public Builder SoftwareName(string value) => Set(p => p.SoftwareName = value);
            public Builder SoftwareVersion(string value) => Set(p => p.SoftwareVersion = value);
            public Builder EcrSerial(string value) => Set(p => p.EcrSerial = value);
            public Builder AddEcrCapability(EcrCapabilitiesType value) => Set(p => p.EcrCapabilities.Add(value));
            public Builder EcrLanguage(LanguageType value) => Set(p => p.EcrLanguage = value);
            public Builder EcrPrinterLineLength(int value) => Set(p => p.EcrPrinterLineLength = value);
            public Builder PrintMerchantInformationFlag(bool value) => Set(p => p.PrintMerchantInformationFlag = value);
        }
    }

    public class LogoutParameters : ParametersBase
    {
        public class Builder : BuilderBase<Builder, LogoutParameters> { }
    }

    public class AbortParameters : ParametersBase
    {
        public class Builder : BuilderBase<Builder, AbortParameters> { }
    }

    public class AdminParameters : ParametersBase
    {
        public ServiceIdentificationType ServiceIdentification { get; set; }

        public class Builder : BuilderBase<Builder, AdminParameters>
        {
            public Builder ServiceIdentification(ServiceIdentificationType value) => Set(p => p.ServiceIdentification = value);
        }
    }

    public class ReconciliationParameters : ParametersBase
    {
        public ReconciliationType ReconciliationType { get; set; }

        public class Builder : BuilderBase<Builder, ReconciliationParameters>
        {
            public Builder ReconciliationType(ReconciliationType value) => Set(p => p.ReconciliationType = value);
        }
    }

    public class TransactionStatusParameters : ParametersBase
    {
        public string ReferenceServiceId { get; set; }
        public TransactionStatusType TransactionStatusType { get; set; }

        public class Builder : BuilderBase<Builder, TransactionStatusParameters>
        {
            public Builder ReferenceServiceId(string value) => Set(p => p.ReferenceServiceId = value);
            public Builder TransactionStatusType(TransactionStatusType value) => Set(p => p.TransactionStatusType = value);
        }
    }

    public class TransactionParameters : ParametersBase
    {
        public TransactionType TransactionType { get; set; }
        public TransactionId EcrTransactionId { get; set; }
        /// <summary>The ECR's transaction id names the transaction on the terminal.</summary>
        public string ServiceId => EcrTransactionId?.Id;
        public decimal Amount { get; set; }
        public decimal CashbackAmount { get; set; }
        public CurrencyType Currency { get; set; }
        public bool ForceOffline { get; set; }
        public List<TokenRequest> TokenRequests { get; } = new List<TokenRequest>();

        public abstract class Builder<TBuilder> : BuilderBase<TBuilder, TransactionParameters> where TBuilder : Builder<TBuilder>
        {
            protected Builder(TransactionType type) { P.TransactionType = type; }
            public TBuilder EcrTransactionId(TransactionId value) => Set(p => p.EcrTransactionId = value);
            public TBuilder Amount(decimal value) => Set(p => p.Amount = value);
            public TBuilder Currency(CurrencyType value) => Set(p => p.Currency = value);
            public TBuilder AddTokenRequest(TokenRequest value) => Set(p => p.TokenRequests.Add(value));
        }

        public class PurchaseBuilder : Builder<PurchaseBuilder>
        {
            public PurchaseBuilder() : base(TransactionType.Purchase) { }
            public PurchaseBuilder CashbackAmount(decimal value) => Set(p => p.CashbackAmount = value);
            public PurchaseBuilder ForceOffline(bool value) => Set(p => p.ForceOffline = value);
        }

        public class RefundBuilder : Builder<RefundBuilder>
        {
            public RefundBuilder() : base(TransactionType.Refund) { }
        }
    }
}
