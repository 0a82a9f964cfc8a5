/*
 * Puts a PdfViewer in a window. Once the window is shown, it loads args[0], writes whether the
 * viewer is empty and how many matches args[1] has, then prints on the printer named args[2].
 * Clicked links are written to the console.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using VELTELIX.WinForm;

// Hosts the PdfViewer in a form: PdfViewerExample.exe <PDF path or http(s) address> <word to find> <printer name>
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var viewer = new PdfViewer { Dock = DockStyle.Fill };
        viewer.LaunchUrl += (s, e) => Console.WriteLine("LaunchUrl: " + e.Url);
        var form = new Form { Text = "PdfViewer example", Width = 800, Height = 600 };
        form.Controls.Add(viewer);
        form.Shown += (s, e) =>
        {
            // Wait rethrows any load failure here, inside the Shown handler.
            viewer.Load(args[0]).Wait();
            Console.WriteLine("IsEmpty: " + viewer.IsEmpty);
            Console.WriteLine("Matches of " + args[1] + ": " + viewer.StartFindSession(args[1]).MatchCount);
            viewer.Print(new PrinterSettings { PrinterName = args[2] }).Wait();
            Console.WriteLine("Printed on " + args[2]);
        };
        Application.Run(form);
    }
}
