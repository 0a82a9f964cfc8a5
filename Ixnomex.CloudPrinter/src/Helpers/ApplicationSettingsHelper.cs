using System;
using System.Collections;
using Newtonsoft.Json;

namespace Ixnomex.CloudPrinter.Helpers
{
    /// <summary>
    /// Saves the values that the main window and the file-exchange payment helper keep in settings.
    /// </summary>
    public static class ApplicationSettingsHelper
    {
        /// <summary>
        /// Same text format that VerifonePaymentTerminalHelper compares the answer file's time in.
        /// </summary>
        private const string DateTimeStringFormat = "dd-MM-yyyy HH:mm:ss.fff";

        public static void SaveDanplannerPaymentTerminals(IList paymentTerminals)
        {
            ApplicationSettings.Default.DanplannerPaymentTerminals = JsonConvert.SerializeObject(paymentTerminals);
            ApplicationSettings.Default.Save();
        }

        public static void SetObsarenPaymentTerminalCurrentStepTo(int step)
        {
            ApplicationSettings.Default.ObsarenPaymentTerminalCurrentStep = step;
            ApplicationSettings.Default.Save();
        }

        public static void SaveAnswerFileLastWriteTimeInSettings(DateTime lastWriteTime)
        {
            ApplicationSettings.Default.ObsarenPaymentTerminalAnswerFileLastWriteTime = lastWriteTime.ToString(DateTimeStringFormat);
            ApplicationSettings.Default.Save();
        }

        public static void SaveCommandFileLastWriteTimeInSettings(DateTime lastWriteTime)
        {
            ApplicationSettings.Default.ObsarenPaymentTerminalCommandFileLastWriteTime = lastWriteTime.ToString(DateTimeStringFormat);
            ApplicationSettings.Default.Save();
        }
    }
}
