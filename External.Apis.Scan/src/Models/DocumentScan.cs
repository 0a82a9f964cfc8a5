namespace External.Apis.Scan.Models
{
    /// <summary>
    /// Request body of the scan service: the scanned document's image as base64 and the fields
    /// read from it.
    /// </summary>
    public class DocumentScan
    {
        public string DocumentImage { get; set; }
        public string DocumentType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Nationality { get; set; }
        public string Sex { get; set; }
        public string Birthday { get; set; }
    }
}
