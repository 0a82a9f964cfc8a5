// Stand-in for the EO.Pdf library: reads the PDF with PdfPig and prints each page's text on the named printer.
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;

namespace EO.Pdf
{
    public class PdfDocument
    {
        private readonly string[] _pages;

        public PdfDocument(Stream stream)
        {
            using (var document = UglyToad.PdfPig.PdfDocument.Open(stream))
            {
                _pages = document.GetPages().Select(page => string.Join(" ", page.GetWords().Select(word => word.Text))).ToArray();
            }
        }

        public void Print(PrinterSettings printerSettings, PageSettings pageSettings)
        {
            var printDocument = new PrintDocument { PrinterSettings = printerSettings };
            if (pageSettings != null)
            {
                printDocument.DefaultPageSettings = pageSettings;
            }

            int page = 0;
            printDocument.PrintPage += (sender, e) =>
            {
                // Only each page's words, joined by single spaces, are drawn in Arial 11 inside
                // the margins, so layout, images and line breaks are lost, whereas EO.Pdf prints
                // the pages as they are laid out in the PDF.
                e.Graphics.DrawString(_pages.Length > 0 ? _pages[page] : "", new Font("Arial", 11), Brushes.Black, e.MarginBounds);
                e.HasMorePages = ++page < _pages.Length;
            };
            printDocument.Print();
        }
    }
}
