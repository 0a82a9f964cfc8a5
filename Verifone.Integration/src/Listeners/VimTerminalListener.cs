/*
 * Owns the terminal library instance: it creates and initialises it, accepts connecting terminals
 * and exposes the API of the terminal that becomes ready. InitialiseVim must run first; it
 * registers this object for connect and library events. After that, OnTerminalConnect and
 * OnTerminalReady fill the VimApi property. Connection losses are reported to the notifier, and
 * Shutdown unregisters and uninitialises the instance.
 */
using System;
using System.IO;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Verifone.Vim.Api;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Configuration;
using Verifone.Vim.Api.Events;
using Verifone.Vim.Api.Listeners;

namespace Verifone.Integration.Listeners
{
    public class VimTerminalListener : ITerminalConnectListener, IVimListener, IVimApiListener
    {
        private IVim _vim = null;
        private IVimApi _terminalApi = null;
        private INotifier _notifier;

        public VimTerminalListener(INotifier notifier)
        {
            _notifier = notifier;
        }

        private void OnTerminalConnectionLost()
        {
            _notifier?.TerminalConnectionLost();
        }

        #region VimTerminal
        public void InitialiseVim()
        {
            try
            {
                // Logs go to the current working directory at debug level, and DKK is the default
                // currency; a configuration error is logged and rethrown, so the caller sees it.
                _vim = Vim.Api.VimFactory.CreateVim(new VimConfig.Builder()
                    .LogLocation(Directory.GetCurrentDirectory())
                    .LogLevel(VimLogLevel.Debug)
                    .DefaultCurrency(CurrencyType.Dkk)
                    .Build());
            }
            catch (VimConfigException e)
            {
                _notifier.CreateLog(EventType.Error, nameof(InitialiseVim), e.Message);
                throw;
            }

            _vim.SetTerminalConnectListener(this);
            _vim.AddVimListener(this);

            try
            {
                // An InvalidOperationException here is logged and not rethrown, so the method
                // returns normally.
                _vim.Initialise();
            }
            catch (InvalidOperationException e)
            {
                _notifier.CreateLog(EventType.Error, nameof(InitialiseVim), e.Message);
            }
        }

        #endregion VimTerminal

        #region ITerminalConnectListener

        public void OnTerminalConnect(TerminalConnectEvent connectEvent)
        {
            // Every connecting terminal is accepted without checks.
            connectEvent.AcceptTerminal();
        }

        public void OnTerminalReady(TerminalReadyEvent readyEvent)
        {
            var terminal = readyEvent.Terminal;
            // VimApi stays null until a terminal reports ready; a later ready terminal replaces
            // the stored API.
            _terminalApi = terminal.GetVimApi(this);
        }

        #endregion ITerminalConnectListener

        #region IVimListener

        public void OnConnectionChangedEvent(ConnectionChangedEvent connectionChangedEvent)
        {
            var type = connectionChangedEvent.Type;
            // Only a close on the terminal side or a lost connection is reported; other change
            // types are ignored.
            switch (type)
            {
                case ConnectionChangedEventType.ConnectionClosedOnTerminal:
                case ConnectionChangedEventType.LostConnectionToTerminal:
                    OnTerminalConnectionLost();
                    break;
            }
        }

        /// <summary>
        /// These events are received but not handled.
        /// </summary>
        public void OnCommunicationErrorEvent(CommunicationErrorEvent communicationErrorEvent)
        {
        }

        public void OnCardEvent(CardEvent cardEvent)
        {
        }

        public void OnTerminalMaintenanceEvent(MaintenanceEvent maintenanceEvent)
        {
        }

        public void OnBarcodeScanEvent(BarcodeScanEvent barcodeScanEvent)
        {
        }

        public void OnAccountSearchEvent(AccountSearchEvent accountSearchEvent)
        {
        }

        public void OnVimError(VimErrorEvent evnt)
        {
        }

        #endregion IVimListener

        public void Shutdown()
        {
            // Each call is skipped when InitialiseVim never created the instance.
            _vim?.RemoveTerminalConnectListener();
            _vim?.RemoveVimListener(this);
            _vim?.UnInitialise();
        }

        public IVimApi VimApi
        {
            get
            {
                return _terminalApi;
            }
        }
    }
}
