/*
 * Contract for a payment terminal driver. Events report display text, receipts, connection and
 * ready state changes and confirmation requests, using the text and boolean argument classes. Each
 * operation comes as a blocking method and a Task-returning method. Init takes the settings store
 * and an identifier, and ExecuteTerminalAction reports its outcome as a bool.
 */
using Ixnomex.CloudPrinter.Shared.Models;
using Ixnomex.CloudPrinter.Shared.Models.CustomEventArgs;
using System;
using System.Threading.Tasks;


namespace Ixnomex.CloudPrinter.Shared.Interfaces;

public interface ITerminal
{
    public event EventHandler<TextEventArgs> ShowDisplayMessageEvent;
    public event EventHandler<TextEventArgs> ShowReceiptEvent;    
    public event EventHandler<BooleanEventArgs> TerminalConnectionStatusChanged;
    public event EventHandler<BooleanEventArgs> TerminalReadyChanged;
    public event EventHandler<TextEventArgs> RequestConfirmation;

    void Init(ISettingsRepository settingsRepository, string identifier);
    Task InitAsync(ISettingsRepository settingsRepository, string identifier);
    void PublishState();
    Task PublishStateAsync();
    void Shutdown();
    Task ShutdownAsync();    
    bool ExecuteTerminalAction(ActionRequest request);
    Task<bool> ExecuteTerminalActionAsync(ActionRequest request);
    Task ConfirmationResponseAsync (bool response);
}
