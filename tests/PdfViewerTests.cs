/*
 * Exercises the PdfViewer control with small PDFs built in memory with PdfPig. Documents are
 * loaded from a file, an HTTP address or a byte array, and the viewer's RichTextBox child is read
 * to see what it displays. Further tests cover the empty state, printing to the PDF printer, text
 * search, toolbar visibility and the link event.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using VELTELIX.Pdf;
using VELTELIX.WinForm;
using Xunit;

namespace Ixnomex.Tests
{
    public class PdfViewerTests
    {
        /// <summary>
        /// Builds a one-page A4 PDF with the text in 12-point Helvetica, 50 points from the left
        /// and 700 points up from the bottom, and returns its bytes.
        /// </summary>
        static byte[] Pdf(string text)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            builder.AddPage(PageSize.A4).AddText(text, 12, new PdfPoint(50, 700), font);
            return builder.Build();
        }

        /// <summary>
        /// The tests treat the text of the viewer's single RichTextBox child as what it displays.
        /// </summary>
        static string Shown(PdfViewer viewer) => viewer.Controls.OfType<RichTextBox>().Single().Text;

        /// <summary>
        /// A subclass that exposes the protected OnLaunchUrl, so a link activation can be raised
        /// directly.
        /// </summary>
        class LinkViewer : PdfViewer
        {
            public void Open(string url) => this.OnLaunchUrl(url);
        }

        [Fact]
        public void LoadsFromPathAddressAndBytes()
        {
            var viewer = new PdfViewer();
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Pdf("From a file"));
            viewer.Load(path).Wait();
            File.Delete(path);
            Assert.False(viewer.IsEmpty);
            Assert.Contains("From a file", Shown(viewer));

            // A local listener answers one request with a freshly built PDF; BeginGetContext is
            // called once, so a second fetch would get no answer.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8767/");
            listener.Start();
            listener.BeginGetContext(ar =>
            {
                var context = listener.EndGetContext(ar);
                var data = Pdf("From an address");
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }, null);
            viewer.Load("http://127.0.0.1:8767/a.pdf").Wait();
            // The listener is stopped only after Load has finished, so the single response has
            // already been sent.
            listener.Stop();
            Assert.Contains("From an address", Shown(viewer));

            viewer.Load(Pdf("From bytes"), "b.pdf").Wait();
            Assert.Contains("From bytes", Shown(viewer));
        }

        [Fact]
        public void MissingFileFailsAndLeavesTheViewerEmpty()
        {
            var viewer = new PdfViewer();
            var task = viewer.Load(Path.Combine(Path.GetTempPath(), "missing.pdf"));
            // Load returns a task, and the failure surfaces when the test waits on it; after that
            // the viewer must still report IsEmpty.
            Assert.Throws<FileNotFoundException>(() => task.Wait());
            Assert.True(viewer.IsEmpty);
        }

        [Fact]
        public void ClearShowsTheEmptyHtml()
        {
            var viewer = new PdfViewer();
            viewer.Load(Pdf("Some text"), null).Wait();
            viewer.Clear();
            Assert.True(viewer.IsEmpty);
            Assert.Equal("No PDF file loaded.", Shown(viewer));
            // EmptyHtml is displayed as text, so the markup disappears and only "Nothing here"
            // remains.
            viewer.EmptyHtml = "<b>Nothing</b> here";
            Assert.Equal("Nothing here", Shown(viewer));
        }

        [Fact]
        public void PrintsTheTextOnThePdfPrinter()
        {
            var viewer = new PdfViewer();
            string token = "Token" + new Random().Next(10000000, 99999999);
            viewer.Load(Pdf("Printed " + token), "p.pdf").Wait();
            // Going one second back allows for file time resolution when matching new output
            // files.
            var started = DateTime.Now.AddSeconds(-1);
            viewer.Print(new PrinterSettings { PrinterName = "PDF" }).Wait();

            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Polls up to 60 times at 250 ms, about 15 s, for a PDF written since the start whose
            // text holds the random token. It then asserts the same condition, so a timeout fails.
            for (int i = 0; i < 60 && !Directory.GetFiles(folder, "*.pdf").Any(f => File.GetLastWriteTime(f) >= started && PdfToText(f).Contains(token)); i++)
                Thread.Sleep(250);
            Assert.Contains(Directory.GetFiles(folder, "*.pdf"), f => File.GetLastWriteTime(f) >= started && PdfToText(f).Contains(token));
        }

        static string PdfToText(string file)
        {
            using (var process = Process.Start(new ProcessStartInfo("pdftotext", $"\"{file}\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void FindIgnoresCaseUnlessMatchCase()
        {
            var viewer = new PdfViewer();
            viewer.Load(Pdf("Hello hello HELLO"), null).Wait();
            // Matching ignores case by default, so all three spellings count; with the match-case
            // flag only the lowercase "hello" matches.
            Assert.Equal(3, viewer.StartFindSession("hello").MatchCount);
            Assert.Equal(1, viewer.StartFindSession("hello", true).MatchCount);
        }

        [Fact]
        public void ShowUIElementShowsAndHides()
        {
            using (var form = new Form())
            {
                var viewer = new PdfViewer();
                form.Controls.Add(viewer);
                // The viewer is hosted on a shown form, since Visible only reports true when the
                // control's parents are shown.
                form.Show();
                var toolbar = viewer.Controls.OfType<ToolStrip>().Single();
                // Hiding the find box makes its toolbar item unavailable while the toolbar stays;
                // after that the whole toolbar is hidden and shown again.
                viewer.ShowUIElement(PdfViewerUIElement.FindBox, false);
                Assert.False(toolbar.Items.OfType<ToolStripTextBox>().Single().Available);
                viewer.ShowUIElement(PdfViewerUIElement.Toolbar, false);
                Assert.False(toolbar.Visible);
                viewer.ShowUIElement(PdfViewerUIElement.Toolbar, true);
                Assert.True(toolbar.Visible);
                form.Hide();
            }
        }

        [Fact]
        public void LinkGoesToTheLaunchUrlHandler()
        {
            var viewer = new LinkViewer();
            string launched = null;
            // The handler records the Url from the event args, which must be the same string that
            // was opened.
            viewer.LaunchUrl += (s, e) => launched = e.Url;
            viewer.Open("file:///tmp/a.pdf");
            Assert.Equal("file:///tmp/a.pdf", launched);
        }
    }
}
