/*
 * Event arguments carrying one bool, set through the constructor.
 */
using System;

namespace Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs
{
    public class BooleanEventArgs : EventArgs
    {
        public bool Status { get; set; }
        public BooleanEventArgs(bool status)
        {
            Status = status;
        }
    }
}
