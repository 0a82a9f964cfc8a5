/*
 * One printer with its name, an orientation flag and tray names. The constructor sets Trays to an
 * empty list, so it is not null unless reassigned.
 */
using System.Collections.Generic;

namespace Ixnomex.CloudPrinter.Shared.Models
{
    public class PrinterSpecs
    {
        public string Name { get; set; }

        public bool Orientation { get; set; }

        public List<string> Trays { get; set; }

        public PrinterSpecs()
        {
            Trays = new List<string>();
        }
    }
}
