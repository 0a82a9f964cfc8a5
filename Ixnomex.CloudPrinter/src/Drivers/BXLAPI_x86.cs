/*
 * Declares native entry points in BXLPDC.dll for driving a printer: connecting and disconnecting,
 * opening and closing a document and its pages, and placing text in a device font at given
 * coordinates. These are extern declarations only, so the class holds no state and the native
 * library keeps whatever connection state exists.
 */
using System.Runtime.InteropServices;

namespace Ixnomex.CloudPrinter.Drivers
{
	class BXLAPI_x86
	{
		[DllImport("BXLPDC.dll")]
		public static extern bool ConnectPrinter(string szPrinterName);
		/// <summary>
		/// The W variants marshal their strings as UTF-16 wide strings, while the unmarked variants
		/// use the default ANSI string marshaling of DllImport.
		/// </summary>
		[DllImport("BXLPDC.dll")]
		public static extern bool ConnectPrinterW([MarshalAs(UnmanagedType.LPWStr)] string szPrinterName);
		[DllImport("BXLPDC.dll")]
		public static extern void DisconnectPrinter();
		[DllImport("BXLPDC.dll")]
		public static extern bool Start_Doc(string szDocName);
		[DllImport("BXLPDC.dll")]
		public static extern bool Start_DocW([MarshalAs(UnmanagedType.LPWStr)] string szDocName);
		[DllImport("BXLPDC.dll")]
		public static extern void End_Doc();
		[DllImport("BXLPDC.dll")]
		public static extern bool Start_Page();
		[DllImport("BXLPDC.dll")]
		public static extern void End_Page();
		[DllImport("BXLPDC.dll")]
		public static extern int PrintDeviceFont(int nPositionX, int nPositionY, string szFontName, int nFontSize, string szData);
		[DllImport("BXLPDC.dll")]
		public static extern int PrintDeviceFontW(int nPositionX, int nPositionY, [MarshalAs(UnmanagedType.LPWStr)] string szFontName, int nFontSize, [MarshalAs(UnmanagedType.LPWStr)] string szData);
	}
}
