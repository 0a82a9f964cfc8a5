/*
 * Prints plain text on the receipt printer named in settings, splitting it into pages at
 * PAGE_BREAK characters. Init must supply the settings repository before Print is used. Print
 * builds a PrintDocument whose page handler draws one segment per page and asks for another page
 * while segments remain.
 */
using Ixnomex.CloudPrinter.Shared.Interfaces;
using System;
using System.Drawing;
using System.Drawing.Printing;


namespace Ixnomex.CloudPrinter.Shared.Helpers;

public static class PrintHelper
{
    /// <summary>
    /// Callers put this character between pages; the split removes it, so it never appears in the
    /// printed text.
    /// </summary>
    public const string PAGE_BREAK = "\x0E"; //Shift-Out
    private static ISettingsRepository _settingsRepository;

    public static void Init(ISettingsRepository settingsRepository)
    {
        _settingsRepository = settingsRepository;
    }

    public static void Print(string text)
    {
        string printer = _settingsRepository.Get<string>("ReceiptPrinter");
        // An empty or whitespace printer setting makes Print return without printing and without
        // raising an error.
        if (string.IsNullOrWhiteSpace(printer))
            return;

        PrinterSettings ps = new PrinterSettings();

        ps.PrinterName = printer;

        PrintDocument pd = new PrintDocument();
        pd.PrinterSettings = ps;

        int pageCounter = 0;
        // The captured pageCounter is advanced by each PrintPage call and picks the next segment.
        // Example: "A\x0EB" splits into two segments, so page 1 draws A and asks for more, and
        // page 2 draws B and stops. Empty text prints one blank page.
        pd.PrintPage += (sender, e) =>
        {
            string[] texts = text.Split(PAGE_BREAK.ToCharArray());
            using var font = new Font("Calibri", 9);
            e.Graphics.DrawString(texts[pageCounter], font, Brushes.Black,
                new RectangleF(0, 0, pd.DefaultPageSettings.PrintableArea.Width,
                    pd.DefaultPageSettings.PrintableArea.Height));

            //add a page break before creating the next page
            pageCounter++;

            if (texts.Length > pageCounter)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            }
        };           

        try
        {
            pd.Print();
        }
        catch (Exception ex)
        {
            // The original failure is kept as the InnerException.
            throw new Exception("Exception Occured While Printing", ex);
        }
    }
}
