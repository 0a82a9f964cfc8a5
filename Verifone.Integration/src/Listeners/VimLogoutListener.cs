/*
 * Sends a logout request for the given ecrId through the terminal API and records in IsSuccess
 * when the request has been answered, with this object acting as its own result listener.
 */
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models.Enums;
using Newtonsoft.Json;
using Verifone.Vim.Api;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;
using Verifone.Vim.Api.Results;

namespace Verifone.Integration.Listeners
{
    public class VimLogoutListener : ILogoutResultListener
    {
        private IVimApi _terminalApi;
        private LogoutParameters _logoutParameters = null;
        private INotifier _notifier;

        public bool? IsSuccess { get; set; }

        public VimLogoutListener(INotifier notifier, IVimApi terminalApi)
        {
            _terminalApi = terminalApi;
            _notifier = notifier;
        }

        public void Logout(string ecrId)
        {
            _logoutParameters = new LogoutParameters.Builder()
                .EcrId(ecrId)
                .Build();
            // Without a terminal API no request is sent, and the logout counts as done at once.
            if(_terminalApi != null)
                _terminalApi.Logout(_logoutParameters, this);
            else
            {
                IsSuccess = true;
            }
        }

        #region ILogoutResultListener

        /// <summary>
        /// Every callback, including failure and timeout, sets IsSuccess to true, so after Logout
        /// the flag does not tell the outcomes apart.
        /// </summary>
        public void OnSuccess(LogoutResult result)
        {
            IsSuccess = true;
        }

        public void OnFailure(LogoutFailureResult result)
        {
            IsSuccess = true;
        }

        public void OnTimeout(TimeoutReason reason)
        {
            IsSuccess = true;
        }

        #endregion ILogoutResultListener
    }
}
