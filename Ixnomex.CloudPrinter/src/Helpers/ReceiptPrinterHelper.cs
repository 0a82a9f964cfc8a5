/*
 * Prints plain text from a stream to a named Windows printer, one line after another in Consolas
 * 9. A line can start with a font tag, and a page-break line ends the current page. PrintReceipt
 * stores the reader in a static field and starts the print job. The job then calls
 * PrintReceiptPage once per page, and each call continues reading from where the last one stopped.
 */
using System;
using System.Data.SqlTypes;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace Ixnomex.CloudPrinter.Helpers
{
	public class ReceiptPrinterHelper
	{
		public const string PAGE_BREAK = "\u000E"; // SHIFT OUT CONTROL
		private static Font _defaultFont = new Font("Consolas", 9);
		private static System.IO.StreamReader _streamToPrint;

		public static void PrintReceipt(string printerName, System.IO.MemoryStream dataStream)
		{
			// The reader is static and is shared across every PrintPage callback of the job, so
			// only one receipt can print at a time.
			_streamToPrint = new System.IO.StreamReader(dataStream);

			PrinterSettings printerSettings = new PrinterSettings()
			{
				PrinterName = printerName
			};

			PrintDocument m_doc = new PrintDocument()
			{
				PrinterSettings = printerSettings
			};

			m_doc.PrintPage += new PrintPageEventHandler(PrintReceiptPage);
			m_doc.Print();
		}

		private static void PrintReceiptPage(object sender, PrintPageEventArgs ev)
		{
			float linesPerPage = 0;
			float yPos = 0;
			int count = 0;
			float leftMargin = 0;
			float topMargin = 0;
			string line = null;

			// This is how many lines of the default font fit in the margin bounds, and it caps the
			// lines drawn on each page.
			linesPerPage = ev.MarginBounds.Height / _defaultFont.GetHeight(ev.Graphics);
			var currentFont = _defaultFont;

			while (count < linesPerPage && ((line = _streamToPrint.ReadLine()) != null))
			{
				// The page-break line has already been read, so it is consumed and never drawn,
				// and the next page starts after it.
				if (line == PAGE_BREAK)
				{
					break;
				}

				yPos = topMargin + (count * _defaultFont.GetHeight(ev.Graphics));

				// A tag such as "<*B-12*>Total" is removed from the text. Its content "B-12"
				// splits on '-' into a style and a size, giving "Total" in bold at 12 points. Any
				// first part other than "B" gives regular style.
				if (!string.IsNullOrEmpty(line) && line.Length > 6)
				{
					if (line.StartsWith("<*"))
					{
						string startString = line.Substring(0, line.IndexOf("*>") + 2);
						line = line.Substring(startString.Length);
						startString = startString.Replace("<*", "").Replace("*>", "");
						string[] commands = startString.Split('-');
						// Any font made for an earlier tag on this page is disposed before it is
						// replaced, but the shared default font is never disposed.
						if (currentFont != _defaultFont)
							currentFont.Dispose();
						currentFont = new Font(_defaultFont.FontFamily, Convert.ToInt32(commands[1]), commands[0] == "B" ? FontStyle.Bold : FontStyle.Regular);
					}
				}

				ev.Graphics.DrawString(line, currentFont, Brushes.Black, leftMargin, yPos, new StringFormat());
				count++;
			}

			if (currentFont != _defaultFont)
				currentFont.Dispose();

			// A non-null line means the page limit or a page break stopped the loop; a page follows
			// only while lines are left.
			if (line != null && _streamToPrint.Peek() >= 0)
			{
				ev.HasMorePages = true;
			}
			else
			{
				ev.HasMorePages = false;
			}
		}
	}
}
