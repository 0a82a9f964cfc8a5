using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace Verifone.Integration.Helpers
{
    public static class LogHelper
    {
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public static bool LogToFile(string logFolder, string logFile, string source, string logEntry, bool prefixDateToFileName = true, bool isReceipt = false)
        {
            // Blocks the calling thread until the async write finishes; returns the same bool. The
            // write runs on the thread pool, so its awaits never wait on this blocked thread's
            // synchronization context (a WinForms one once a message box was shown on it).
            return Task.Run(() => LogToFileAsync(logFolder, logFile, source, logEntry, prefixDateToFileName, isReceipt)).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        public static async Task<bool> LogToFileAsync(string logFolder, string logFile, string source, string logEntry, bool prefixDateToFileName = true, bool isReceipt = false)
        {
            // Only one write runs at a time across all callers, so entries from concurrent calls
            // never interleave within a file.
            await _semaphore.WaitAsync();

            try
            {
                if (string.IsNullOrWhiteSpace(logFolder))
                {
                    return false;
                }

                if (Directory.Exists(logFolder) == false)
                {
                    Directory.CreateDirectory(logFolder);
                }

                DateTime nowDateTime = DateTime.UtcNow;
                // Without the date prefix, logFile is used as given and logFolder is ignored, so
                // it must hold a full or relative path.
                string file = logFile;
                if (prefixDateToFileName)
                {
                    // The day in the file name comes from UTC, so a new file starts at UTC
                    // midnight, e.g. "20240101_app.log".
                    file = Path.Combine(logFolder, nowDateTime.ToString("yyyyMMdd") + "_" + logFile);
                }


                using (StreamWriter writer = new StreamWriter(file, append: true))
                {
                    if (isReceipt)
                    {
                        await writer.WriteLineAsync(
                           "*** RECEIPT START ***" + Environment.NewLine +
                           DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + Environment.NewLine +
                           logEntry + Environment.NewLine +
                            "*** RECEIPT END ***" + Environment.NewLine);
                    }
                    else
                    {
                        await writer.WriteLineAsync(
                       nowDateTime.ToString("dd-MM-yyyy HH:mm:ss:fff") + " " + source + Environment.NewLine +
                        logEntry + Environment.NewLine);
                    }

                    await writer.FlushAsync();
                }

                return true;
            }
            catch (Exception)
            {
                //In case writing to a log file fails, do not try to log this failure to the log file....
                return false;
            }
            finally
            {
                // Released in finally so an exception or early return never leaves later writers
                // waiting forever.
                _semaphore.Release();
            }
        }
    }
}
