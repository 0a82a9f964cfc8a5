using System;
using System.Runtime.ExceptionServices;

namespace VELTELIX.Base
{
    /// <summary>
    /// The outcome of a load or a print. The work is done when the call returns; Wait throws its failure.
    /// </summary>
    public class WaitableTask
    {
        readonly Exception _error;

        WaitableTask(Exception error)
        {
            this._error = error;
        }

        internal static WaitableTask Run(Action action)
        {
            try
            {
                action();
                return new WaitableTask(null);
            }
            catch (Exception e)
            {
                return new WaitableTask(e);
            }
        }

        /// <summary>
        /// Waits for the task; throws the exception it failed with.
        /// </summary>
        public void Wait()
        {
            if (this._error != null)
                ExceptionDispatchInfo.Capture(this._error).Throw();
        }
    }

    public delegate void LaunchUrlHandler(object sender, LaunchUrlEventArgs e);

    public class LaunchUrlEventArgs : EventArgs
    {
        public LaunchUrlEventArgs(string url)
        {
            this.Url = url;
        }

        public string Url { get; }
    }
}
