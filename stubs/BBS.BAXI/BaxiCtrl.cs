// Stand-in for the Nets card terminal library (BBS.BAXI): the terminal is a device that can't be had here.
// Only the members that 006's NetsTerminal calls exist.
using System;

namespace BBS.BAXI
{
    public delegate void LocalModeEventHandler(object sender, LocalModeEventArgs args);
    public delegate void BaxiErrorEventHandler(object sender, BaxiErrorEventArgs args);
    public delegate void TerminalReadyEventHandler(object sender, TerminalReadyEventArgs args);
    public delegate void PrintTextEventHandler(object sender, PrintTextEventArgs args);
    public delegate void LastFinancialResultEventHandler(object sender, LastFinancialResultEventArgs args);
    public delegate void DisplayTextEventHandler(object sender, DisplayTextEventArgs args);

    public class LocalModeEventArgs : EventArgs
    {
        public int Result { get; set; }
        public string RejectionReason { get; set; }
        public string CardIssuerName { get; set; }
        public string StanAuth { get; set; }
    }

    public class LastFinancialResultEventArgs : LocalModeEventArgs { }

    public class BaxiErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public string ErrorString { get; set; }
    }

    public class TerminalReadyEventArgs : EventArgs { }

    public class PrintTextEventArgs : EventArgs
    {
        public string PrintText { get; set; }
    }

    public class DisplayTextEventArgs : EventArgs
    {
        public string DisplayText { get; set; }
    }

    public class TLDReceivedArgs : EventArgs { public string Data { get; set; } }
    public class JsonReceivedArgs : EventArgs { public string Data { get; set; } }
    public class StdRspReceivedArgs : EventArgs { public string Data { get; set; } }

    public class TransferAmountArgs
    {
        public int Amount1 { get; set; }
        public int Type1 { get; set; }
        public int Amount2 { get; set; }
        public int Type2 { get; set; }
        public int Amount3 { get; set; }
        public int Type3 { get; set; }
        public string OperID { get; set; }
    }

    public class AdministrationArgs
    {
        public int AdmCode { get; }
        public string OperID { get; }

        public AdministrationArgs(int admCode, string operId)
        {
            AdmCode = admCode;
            OperID = operId;
        }
    }

    public class BaxiCtrl
    {
        public string LogFilePrefix { get; set; }
        public int TraceLevel { get; set; }
        public int ComPort { get; set; }
        public int BluetoothTunnel { get; set; }
        public int UseMultiInstance { get; set; }
        public int SocketListener { get; set; }
        public int SocketListenerPort { get; set; }
        public string TerminalID { get; set; }
        public string VendorInfoExtended { get; set; }
        public int MethodRejectCode { get; private set; }
        public string MethodRejectInfo { get; private set; }

        public event LocalModeEventHandler OnLocalMode;
        public event BaxiErrorEventHandler OnError;
        public event TerminalReadyEventHandler OnTerminalReady;
        public event PrintTextEventHandler OnPrintText;
        public event LastFinancialResultEventHandler OnLastFinancialResult;
        public event DisplayTextEventHandler OnDisplayText;
        public event EventHandler<TLDReceivedArgs> OnTLDReceived;
        public event EventHandler<JsonReceivedArgs> OnJsonReceived;
        public event EventHandler<StdRspReceivedArgs> OnStdRsp;

        private bool _open;

        public int Open()
        {
            _open = true;
            return 1;
        }

        public bool IsOpen() => _open;

        public int Close()
        {
            _open = false;
            return 1;
        }

        public int TransferAmount(TransferAmountArgs args) => Reject(7000, "Not implemented");

        public int Administration(AdministrationArgs args) => Reject(7000, "Not implemented");

        private int Reject(int code, string info)
        {
            MethodRejectCode = code;
            MethodRejectInfo = info;
            return 0;
        }
    }
}
