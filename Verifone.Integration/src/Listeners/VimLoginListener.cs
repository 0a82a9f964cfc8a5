/*
 * Builds a fixed set of login parameters once and submits them to the terminal API, receiving the
 * outcome through its own callbacks. Login passes this object as the listener. IsSuccess stays
 * null until OnSuccess sets it true or OnFailure or OnTimeout sets it false.
 */
using Verifone.Vim.Api;
using Verifone.Vim.Api.Common;
using Verifone.Vim.Api.Listeners;
using Verifone.Vim.Api.Parameters;
using Verifone.Vim.Api.Results;

namespace Verifone.Integration.Listeners
{
    public class VimLoginListener : ILoginResultListener
    {
        private IVimApi _terminalApi;
        LoginParameters loginParameters;

        public bool? IsSuccess { get; set; }

        public VimLoginListener(IVimApi terminalApi, string softwareManufacturer, string softwareName, 
            string softwareVersion, string ecrSerial, string ecrId)
        {
            _terminalApi = terminalApi;
            // Declares the register as able to pay, scan and display, with Danish language and
            // 40-character printer lines.
            loginParameters = new LoginParameters.Builder()
                .EcrId(ecrId)
                .SoftwareManufacturer(softwareManufacturer)
                .SoftwareName(softwareName)
                .SoftwareVersion(softwareVersion)
                .EcrSerial(ecrSerial)
                .AddEcrCapability(EcrCapabilitiesType.PaymentCapable)
                .AddEcrCapability(EcrCapabilitiesType.ScannerCapable)
                .AddEcrCapability(EcrCapabilitiesType.EcrDisplayCapable)
                .EcrLanguage(LanguageType.TheDanish) 
                .EcrPrinterLineLength(40)
                .PrintMerchantInformationFlag(true)
                .Build();
        }

        public void Login()
        {
            _terminalApi.Login(loginParameters, this);
        }

        public void OnSuccess(LoginResult result)
        {
            // The terminal details are read and discarded; only IsSuccess records the outcome.
            _ = result.TerminalSoftwareManufacturer;
            _ = result.TerminalSoftwareName;
            _ = result.TerminalSoftwareVersion;
            _ = result.TerminalSerialNumber;
            _ = result.TerminalCapabilities;
            _ = result.TerminalGlobalStatus;
            IsSuccess = true;
        }

        public void OnFailure(LoginFailureResult result)
        {
            // The error and reason are read and discarded, so a caller sees only false.
            _ = result.Error;
            _ = result.AdditionalReason;
            IsSuccess = false;
        }

        public void OnTimeout(TimeoutReason reason)
        {
            IsSuccess = false;
        }
    }
}
