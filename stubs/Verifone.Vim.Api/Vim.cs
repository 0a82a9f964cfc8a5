// Stand-in for the Verifone terminal library (Verifone.Vim.Api): VIM, configuration, events and the terminal.
using System;
using System.Collections.Generic;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Configuration;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;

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
        public static IVim CreateVim(VimConfig config) => new Vim(config);
    }

    internal class Vim : IVim
    {
        private readonly VimConfig _config;
        private ITerminalConnectListener _connectListener;
        private readonly List<IVimListener> _listeners = new List<IVimListener>();

        public Vim(VimConfig config) { _config = config; }

        public void SetTerminalConnectListener(ITerminalConnectListener listener) => _connectListener = listener;
        public void RemoveTerminalConnectListener() => _connectListener = null;
        public void AddVimListener(IVimListener listener) => _listeners.Add(listener);
        public void RemoveVimListener(IVimListener listener) => _listeners.Remove(listener);
        public void Initialise() { }
        public void UnInitialise() { }
    }

    public class Terminal : IVimApi
    {
        public IVimApi GetVimApi(IVimApiListener listener) => this;
        public void Login(LoginParameters parameters, ILoginResultListener listener) { }
        public void Logout(LogoutParameters parameters, ILogoutResultListener listener) { }
        public void StartTransaction(TransactionParameters parameters, ITransactionResultListener listener) { }
        public void Abort(AbortParameters parameters) { }
        public void TransactionStatus(TransactionStatusParameters parameters, ITransactionStatusResultListener listener) { }
        public void StartAdmin(AdminParameters parameters, IAdminResultListener listener) { }
        public void StartReconciliation(ReconciliationParameters parameters, IReconciliationResultListener listener) { }
    }
}
