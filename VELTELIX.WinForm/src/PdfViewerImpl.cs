/*
 * Shows a PDF as plain text in the host's text view and prints that text. Load reads the bytes
 * from a file or over http(s), and PdfPig extracts each page's text in content order into the
 * view. The page list doubles as the loaded flag, with null meaning empty and EmptyHtml shown.
 * Enter in the toolbar's find box starts a case-insensitive search. Load and Print do their work
 * at once through WaitableTask.Run, which keeps any exception for Wait.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;
using VELTELIX.Base;
using VELTELIX.Pdf;
using VELTELIX.WebBrowser;

namespace VELTELIX.Internal
{
    enum WebViewHostKind
    {
        pdfViewer,
    }

    class PdfViewerImpl
    {
        readonly WebViewHost _host;
        readonly ToolStrip _toolbar = new ToolStrip { Dock = DockStyle.Top };
        readonly ToolStripLabel _pageLabel = new ToolStripLabel();
        readonly ToolStripTextBox _findBox = new ToolStripTextBox();
        string _emptyHtml = "No PDF file loaded.";
        List<string> _pages;

        public PdfViewerImpl(WebViewHost host)
        {
            this._host = host;
            this._toolbar.Items.Add(this._pageLabel);
            this._toolbar.Items.Add(this._findBox);
            this._findBox.Control.MinimumSize = new Size(150, 0);
            this._findBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) host.StartFindSession(this._findBox.Text, false); };
            host.Controls.Add(this._toolbar);
            this.Clear();
        }

        public string EmptyHtml
        {
            get { return this._emptyHtml; }
            // While empty the new text is shown at once; otherwise it waits for the next Clear.
            set { this._emptyHtml = value; if (this.IsEmpty) this._host.View.LoadHtml(value); }
        }

        public bool IsEmpty
        {
            get { return this._pages == null; }
        }

        public WaitableTask Load(string url)
        {
            // The http prefix check also catches https addresses; anything else is read as a file
            // path, and its last segment names the page label.
            return WaitableTask.Run(() => this.Show(url.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                ? new WebClient().DownloadData(url) : File.ReadAllBytes(url), Path.GetFileName(url)));
        }

        public WaitableTask Load(byte[] pdfData, string fileName)
        {
            return WaitableTask.Run(() => this.Show(pdfData, fileName));
        }

        void Show(byte[] pdfData, string fileName)
        {
            using (var document = PdfDocument.Open(pdfData))
                this._pages = document.GetPages().Select(p => ContentOrderTextExtractor.GetText(p)).ToList();
            this._pageLabel.Text = $"{fileName} ({this._pages.Count} pages)";
            this._host.View.Text = string.Join("\n\n", this._pages);
        }

        public void Clear()
        {
            this._pages = null;
            this._pageLabel.Text = "";
            this._host.View.LoadHtml(this._emptyHtml);
        }

        public WaitableTask Print(PrinterSettings printerSettings, PageSettings pageSettings)
        {
            return WaitableTask.Run(() =>
            {
                if (this.IsEmpty)
                    throw new InvalidOperationException("No PDF file loaded.");
                var document = new PrintDocument();
                if (printerSettings != null) document.PrinterSettings = printerSettings;
                if (pageSettings != null) document.DefaultPageSettings = pageSettings;
                int page = 0;
                document.PrintPage += (s, e) =>
                {
                    e.Graphics.DrawString(this._pages[page], this._host.View.Font, Brushes.Black, e.MarginBounds);
                    // The page counter lives in the closure: for 3 pages HasMorePages goes true,
                    // true, false.
                    e.HasMorePages = ++page < this._pages.Count;
                };
                document.Print();
            });
        }

        public void ShowUIElement(PdfViewerUIElement uiElement, bool show)
        {
            if (uiElement == PdfViewerUIElement.Toolbar)
                this._toolbar.Visible = show;
            else
                this._toolbar.Items[(int)uiElement - 1].Visible = show;
        }
    }
}
