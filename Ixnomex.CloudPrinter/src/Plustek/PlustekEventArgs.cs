/*
 * Event data the scanner helper sends: a debug message text, or a saved scan's file path.
 */
using System;

namespace Plustek.Integration.PlustekEventArgs
{
    public class DebugMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class ImageScannedEventArgs : EventArgs
    {
        public string Path { get; set; }
    }
}
