namespace Nets.Integration.Helpers
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Thread-safe logging class
    /// Logs to a file in the given log folder. The file name can be prefixed with the current date,
    /// so that a new log file is started every day
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Logs the specified parameters.
        /// </summary>
        /// <param name="logEntry">
        /// The log entry.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool LogToFile(string logFolder, string logFile, string source, string logEntry, bool prefixDateToFileName = true, bool isReceipt = false)
        {
            // Blocks the caller until the async write finishes, so the caller gets the real
            // outcome.
            return LogToFileAsync(logFolder, logFile, source, logEntry, prefixDateToFileName, isReceipt).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// One permit shared by every caller, so only one write to any file runs at a time.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public static async Task<bool> LogToFileAsync(string logFolder, string logFile, string source, string logEntry, bool prefixDateToFileName = true, bool isReceipt = false)
        {
            // Waiting happens before the try, so the finally only releases a permit that was
            // actually taken.
            await _semaphore.WaitAsync().ConfigureAwait(false);

            try
            {
                // make sure a log folder is given
                if (string.IsNullOrWhiteSpace(logFolder))
                {
                    // Returns false without throwing, so callers get the same failure signal as
                    // for a write error.
                    return false;
                }

                // make sure the log folder actually exists
                if (!Directory.Exists(logFolder))
                {
                    Directory.CreateDirectory(logFolder);
                }

                // The log-line timestamp uses UTC. The date prefix uses local time, like the receipt
                // timestamp and the date the receipt picker reads.
                var today = DateTime.UtcNow;

                // default file name
                var logFilename = Path.Combine(logFolder, logFile);

                // if we want to prefix date in the log, then ....
                if (prefixDateToFileName)
                {
                    logFilename = Path.Combine(logFolder, DateTime.Now.ToString("yyyyMMdd") + "_" + logFile);
                }

                // write, flush to the file
                using (StreamWriter writer = new StreamWriter(logFilename, true))
                {
                    if (isReceipt)
                    {
                        await writer.WriteLineAsync($"*** RECEIPT START ***{Environment.NewLine}{DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")}{Environment.NewLine}{logEntry}{Environment.NewLine}*** RECEIPT END ***{Environment.NewLine}").ConfigureAwait(false);
                    }
                    else
                    {
                        await writer.WriteLineAsync($"{today.ToString("dd-MM-yyyy HH:mm:ss:fff")} {source}{Environment.NewLine}{logEntry}{Environment.NewLine}").ConfigureAwait(false);
                    }
                    await writer.FlushAsync().ConfigureAwait(false);
                }

                return true;
            }
            catch (Exception)
            {
                // Any write failure becomes false, so a logging error never interrupts the payment
                // flow.
                return false;
            }
            finally
            {
                // release doesnt return value
                _semaphore.Release();
            }
        }
    }
}
