/*
 * Plain data holder for a service id, a status code and receipt texts.
 */
using System.Collections.Generic;

namespace Verifone.Integration.Models
{
    public class TransactionInfo
    {
        public string ServiceId { get; set; }
        public int TransactionStatusType { get; set; }
        public List<string> Recepts { get; set; }
    }
}
