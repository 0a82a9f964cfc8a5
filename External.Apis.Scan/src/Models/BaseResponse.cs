/*
 * Reply body of the scan endpoint; the service here reads only Id.
 */
namespace External.Apis.Scan.Models
{
    public class BaseResponse
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public int Id { get; set; }
    }
}
