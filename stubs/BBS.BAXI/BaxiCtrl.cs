// Stand-in for the Nets card terminal library (BBS.BAXI): the terminal is a device that can't be had here.
// Only the members that Nets.Integration's NetsTerminal calls exist.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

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
        /// <summary>
        /// This stub never reads ComPort or the other connection properties and reaches no device,
        /// while the real library uses them to connect to the card terminal.
        /// </summary>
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

        // Type1 codes of TransferAmount and what the receipt calls them.
        private static readonly Dictionary<int, string> Kinds = new Dictionary<int, string>
        {
            [48] = "KØB", [51] = "KØB MED CASHBACK", [49] = "RETUR", [64] = "FORCE OFFLINE", [50] = "ANNULLERING"
        };

        // How long a transaction waits for the card; a CANCELLATION_REQUEST ends the wait.
        private const int CardWait = 2000;

        // The stand-in has no card reader: every card it takes is this one.
        private const string Card = "DANKORT";

        private readonly object _lock = new object();
        private readonly ManualResetEvent _cancel = new ManualResetEvent(false);
        private readonly Random _random = new Random();
        private bool _open, _busy, _cardWait;
        private Journal _journal;

        // What the terminal keeps between runs: its transactions since the last Z report or
        // reconciliation, the last financial transaction, the STAN counter and installed versions.
        private class Journal
        {
            public int Stan, Software = 1, Dataset = 1;
            public List<Transaction> Batch = new List<Transaction>();
            public Transaction Last;
        }

        private class Transaction
        {
            public int Type, Amount, Cashback;
            public DateTime Time;
            public string Card, StanAuth, Reason;
        }

        private string JournalPath => Path.Combine(Path.GetTempPath(), $"baxi-terminal-{TerminalID}.json");

        public int Open()
        {
            lock (_lock)
            {
                _journal = File.Exists(JournalPath) ? JsonConvert.DeserializeObject<Journal>(File.ReadAllText(JournalPath)) : new Journal();
                _open = true;
            }

            return Start(() => new LastFinancialResultEventArgs());
        }

        public bool IsOpen() => _open;

        public int Close()
        {
            lock (_lock)
            {
                _open = false;
                _cancel.Set();
            }

            return 1;
        }

        public int TransferAmount(TransferAmountArgs args)
        {
            if (!Kinds.ContainsKey(args.Type1))
            {
                return Reject(7003, $"Unknown transaction type {args.Type1}");
            }

            return Start(() =>
            {
                Display($"{Kinds[args.Type1]} DKK {args.Amount1 / 100m:0.00}\nIndsæt kort");

                var tx = new Transaction { Type = args.Type1, Amount = args.Amount1, Cashback = args.Type1 == 51 ? args.Amount1 - args.Amount2 : 0, Time = DateTime.Now, Card = Card };
                bool cancelled;

                // No card is read here: the wait ends after CardWait milliseconds or on
                // cancellation, and the fixed Card is used, whereas a real terminal waits for the
                // customer's card.
                _cancel.WaitOne(CardWait);
                lock (_lock)
                {
                    _cardWait = false;
                    cancelled = _cancel.WaitOne(0);
                }

                if (cancelled)
                {
                    tx.Reason = "Afbrudt";
                }
                else
                {
                    var last = _journal.Batch.LastOrDefault(t => t.Reason == null);

                    tx.Reason = args.Amount1 <= 0 ? "Ugyldigt beløb"
                        : args.Type1 == 51 && args.Amount2 < 0 ? "Cashback over beløbet"
                        : args.Type1 == 50 && (last == null || last.Type == 50 || last.Amount != args.Amount1) ? "Ingen transaktion at annullere"
                        : null;
                    // The auth part is a random six-digit number made here, not a code from an
                    // authorization host as with a real terminal.
                    tx.StanAuth = $"{++_journal.Stan:D6}{(tx.Reason == null ? _random.Next(100000, 1000000).ToString() : "")}";
                    _journal.Batch.Add(tx);
                    _journal.Last = tx;
                    Save();
                }

                Display(tx.Reason == null ? "Godkendt" : $"Afvist: {tx.Reason}");
                Print(Receipt(tx));

                return Answer(tx);
            }, true);
        }

        public int Administration(AdministrationArgs args)
        {
            switch (args.AdmCode)
            {
                case 12594: // CANCELLATION_REQUEST: stops a transaction that waits for the card
                    lock (_lock)
                    {
                        if (!_cardWait)
                        {
                            return Reject(7004, "No transaction to cancel");
                        }

                        _cancel.Set();
                        return 1;
                    }
                case 12598: return Admin(() => Report("X-RAPPORT", false));
                case 12599: return Admin(() => Report("Z-RAPPORT", true));
                case 12592: return Admin(() => Report("AFSTEMNING", true));
                case 12606: return Admin(() => $"SOFTWARE HENTET\nVERSION {++_journal.Software}");
                case 12607: return Admin(() => $"DATASET HENTET\nVERSION {++_journal.Dataset}");
                case 12604: return Admin(() => _journal.Last == null ? "KOPI\nINGEN TRANSAKTION" : Receipt(_journal.Last, "KOPI\n"), true);
                case 12605:
                    return Start(() =>
                    {
                        var answer = Answer(_journal.Last);
                        OnLastFinancialResult?.Invoke(this, answer);
                        return answer;
                    });
                default: return Reject(7003, $"Unknown administration code {args.AdmCode}");
            }
        }

        // Runs a job on the terminal's own thread: refused when closed or busy, otherwise answered
        // by OnLocalMode and OnTerminalReady, or by OnError when the terminal was closed meanwhile.
        private int Start(Func<LastFinancialResultEventArgs> job, bool waitsForCard = false)
        {
            lock (_lock)
            {
                if (!_open)
                {
                    return Reject(7001, "Terminal is not open");
                }

                if (_busy)
                {
                    return Reject(7002, "Terminal is busy");
                }

                _busy = true;
                _cardWait = waitsForCard;
                _cancel.Reset();
            }

            new Thread(() =>
            {
                var answer = job();

                lock (_lock)
                {
                    _busy = _cardWait = false;
                }

                if (!_open)
                {
                    OnError?.Invoke(this, new BaxiErrorEventArgs { ErrorCode = 7005, ErrorString = "Terminal closed during the operation" });
                    return;
                }

                OnLocalMode?.Invoke(this, answer);
                OnTerminalReady?.Invoke(this, new TerminalReadyEventArgs());
            }) { IsBackground = true }.Start();

            return 1;
        }

        private int Admin(Func<string> print, bool withLast = false) => Start(() =>
        {
            var text = print();
            Print(text);
            Save();
            return withLast ? Answer(_journal.Last) : new LastFinancialResultEventArgs();
        });

        private LastFinancialResultEventArgs Answer(Transaction tx) => tx == null
            ? new LastFinancialResultEventArgs { Result = 1, RejectionReason = "No transaction" }
            : new LastFinancialResultEventArgs { Result = tx.Reason == null ? 0 : 1, RejectionReason = tx.Reason, CardIssuerName = tx.Card, StanAuth = tx.StanAuth };

        private string Receipt(Transaction tx, string head = "") =>
            $"{head}NETS TERMINAL {TerminalID}\n{tx.Time:dd-MM-yyyy HH:mm:ss}\n{Kinds[tx.Type]}\nBELØB DKK {tx.Amount / 100m:0.00}\n"
            + (tx.Cashback > 0 ? $"HERAF CASHBACK DKK {tx.Cashback / 100m:0.00}\n" : "")
            + $"KORT {tx.Card}\nSTAN/AUTH {tx.StanAuth}\n" + (tx.Reason == null ? "GODKENDT" : $"AFVIST: {tx.Reason}");

        // Totals of the approved transactions per kind; closing starts a new batch.
        private string Report(string title, bool close)
        {
            var approved = _journal.Batch.Where(t => t.Reason == null).ToList();
            var text = $"{title}\nNETS TERMINAL {TerminalID}\n{DateTime.Now:dd-MM-yyyy HH:mm:ss}\n"
                + string.Concat(approved.GroupBy(t => t.Type).Select(g => $"{Kinds[g.Key]}: {g.Count()} STK DKK {g.Sum(t => t.Amount) / 100m:0.00}\n"))
                + $"NETTO DKK {approved.Sum(t => t.Type == 49 || t.Type == 50 ? -t.Amount : t.Amount) / 100m:0.00}";

            if (close)
            {
                _journal.Batch.Clear();
                text += "\nPERIODE AFSLUTTET";
            }

            return text;
        }

        private void Save() => File.WriteAllText(JournalPath, JsonConvert.SerializeObject(_journal));

        private void Display(string text) => OnDisplayText?.Invoke(this, new DisplayTextEventArgs { DisplayText = text });

        private void Print(string text) => OnPrintText?.Invoke(this, new PrintTextEventArgs { PrintText = text });

        private int Reject(int code, string info)
        {
            MethodRejectCode = code;
            MethodRejectInfo = info;
            return 0;
        }
    }
}
