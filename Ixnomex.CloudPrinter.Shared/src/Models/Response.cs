/*
 * Outcome of an operation with a message; it carries two separate success flags.
 */
namespace Ixnomex.CloudPrinter.Shared.Models
{
    public class Response
    {
        public bool Success { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}
