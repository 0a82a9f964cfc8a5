/*
 * Callbacks through which terminal events, receipts, display text, log entries and confirmation
 * prompts are passed to the host application.
 */
using Ixnomex.CloudPrinter.Shared.Models.Enums;

namespace Ixnomex.CloudPrinter.Shared.Interfaces;

public interface INotifier
{
    void TerminalConnectionLost();
    void ShowDisplayMessage(string message);
    void ReceiptCreated(string receipt);
    void CreateLog(EventType type, string source, string message);
    void PrintReceipt(string message);
    void SendRequestConfirmation(string text);
}
