/*
 * One requested action with its printer, tray, orientation, amounts and optional request and
 * employee ids. The obsolete Action property reads and writes CloudAction, so both names hold one
 * value.
 */
using System;
using Ixnomex.CloudPrinter.Shared.Models.Enums;

namespace Ixnomex.CloudPrinter.Shared.Models
{
    public class ActionRequest
    {
        public CloudAction CloudAction { get; set; }
        public string PrinterName { get; set; }
        public string Tray { get; set; }
        public bool Landscape { get; set; }
        public decimal Amount { get; set; }
        public decimal CashbackAmount { get; set; }
        public int? ExternalRequestId { get; set; }
        public int? EmployeeId { get; set; }
        [Obsolete("Action renamed to CloudAction")]
        public CloudAction Action { get => CloudAction; set => CloudAction = value; }
    }
}
