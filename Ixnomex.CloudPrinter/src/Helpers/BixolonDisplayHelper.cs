using System.IO;
using Ixnomex.CloudPrinter.Drivers;

namespace Ixnomex.CloudPrinter.Helpers
{
	/// <summary>
	/// Writes text to the customer display through its driver, one line of the stream per display row.
	/// </summary>
	public class BixolonDisplayHelper
	{
		private const string DisplayFont = "FontA1x1";
		private const int RowHeight = 24;

		public static void WriteToScreen(string printerName, MemoryStream dataStream)
		{
			if (!BXLAPI_x86.ConnectPrinterW(printerName))
			{
				return;
			}

			BXLAPI_x86.Start_DocW("CustomerDisplay");
			BXLAPI_x86.Start_Page();

			using (StreamReader reader = new StreamReader(dataStream))
			{
				string line;
				int row = 0;
				while ((line = reader.ReadLine()) != null)
				{
					BXLAPI_x86.PrintDeviceFontW(0, row++ * RowHeight, DisplayFont, 9, line);
				}
			}

			BXLAPI_x86.End_Page();
			BXLAPI_x86.End_Doc();
			BXLAPI_x86.DisconnectPrinter();
		}
	}
}
