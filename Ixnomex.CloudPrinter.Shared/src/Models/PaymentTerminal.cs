/*
 * Settings for one payment terminal: its name, terminal id, and command and answer file paths.
 */
namespace Ixnomex.CloudPrinter.Shared.Models
{
    public class PaymentTerminal
    {
        public string Name { get; set; }

        public string TerminalId { get; set; }

        public string CommandFilePath { get; set; }

        public string AnswerFilePath { get; set; }
    }
}
