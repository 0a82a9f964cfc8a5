/*
 * Result record sent as the request body and parsed back from the reply in HttpClientHelper. Id
 * forms the URL path, and IsSuccess drives the retry loops. A new instance has IsSuccess false.
 */
using Ixnomex.CloudPrinter.Shared.Models.Enums;

namespace Ixnomex.CloudPrinter.Shared.Models
{
    public class UpdateExternalRequestResponse
    {
        public int Id { get; set; }
        public bool IsSuccess { get; set; }
        public string ResponseMessage { get; set; }
        public string StatusMessage { get; set; }
        public string Receipt { get; set; }
        public decimal Amount { get; set; }
        public int? EmployeeId { get; set; }
        public CreditCardType? CreditcardType { get; set; }
    }
}
