using System;
using External.Apis.Scan.Services;

// Posts one document scan: ScanExample.exe <api key> <image path> [document type] [first name] [last name] [nationality] [sex] [birthday]
// and prints the id the scan service gave it (-1 when it was refused or the image could not be read).
static class Program
{
    static void Main(string[] args)
    {
        string Arg(int i) => i < args.Length ? args[i] : null;
        Console.WriteLine(DocumentScanApiService.CreateDocumentScan(Arg(0), Arg(1), Arg(2) ?? "P", Arg(3), Arg(4), Arg(5), Arg(6), Arg(7)));
    }
}
