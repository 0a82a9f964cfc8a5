/*
 * Describes one installed application: its identifier, reseller and company ids, a raw JSON
 * string, and its printers and payment terminals. The lists are not initialised here and may be
 * null.
 */
using System.Collections.Generic;

namespace Ixnomex.CloudPrinter.Shared.Models
{
    public class CloudPrinterApplication
    {
        public string Identifier { get; set; }

        public int ResellerId { get; set; }

        public int CompanyId { get; set; }

        public string JsonData { get; set; }

        public List<PrinterSpecs> Printers { get; set; }

        public List<PaymentTerminal> PaymentTerminals { get; set; }
    }
}
