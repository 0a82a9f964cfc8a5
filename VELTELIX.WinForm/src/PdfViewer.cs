using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using VELTELIX.Base;
using VELTELIX.Internal;
using VELTELIX.Pdf;
using VELTELIX.WebBrowser;

namespace VELTELIX.WinForm
{
    /// <summary>
    /// A control to display PDF file.
    /// </summary>
    [Description("A control to display PDF file.")]
    [ToolboxBitmap(typeof(PdfViewer), "PdfViewer.bmp")]
    public class PdfViewer : WebViewHost
    {
        readonly PdfViewerImpl _impl;
        public PdfViewer() : base(WebViewHostKind.pdfViewer)
        {
            this._impl = new PdfViewerImpl(this);
        }

        /// <summary>
        /// Gets or sets the HTML to be displayed when the PdfViewer is empty.
        /// </summary>
        [DefaultValue("No PDF file loaded.")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(UITypeEditor))]
        [Description("Gets or sets the HTML to be displayed when the PdfViewer is empty.")]
        public string EmptyHtml
        {
            get { return this._impl.EmptyHtml; }
            set { this._impl.EmptyHtml = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the PdfViewer is empty.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [Description("Gets a value indicating whether the PdfViewer is empty.")]
        public bool IsEmpty
        {
            get { return this._impl.IsEmpty; }
        }

        /// <summary>
        /// Occurs when the PdfViewer needs to launch an external Url.
        /// </summary>
        [Description("Occurs when the PdfViewer needs to launch an external Url.")]
        public event LaunchUrlHandler LaunchUrl;






        /// <summary>
        /// Called when the viewer needs to open an external link. A subscribed LaunchUrl handler
        /// takes over completely, so the default program is never started while any handler is
        /// attached.
        /// </summary>
        protected override void OnLaunchUrl(String url)
        {
            if (LaunchUrl != null)
            {
                this.LaunchUrl(this, new LaunchUrlEventArgs(url));
                return;
            }
            else
            {
                // With no handler, only absolute http, https and mailto addresses reach
                // Process.Start. Relative, malformed or other-scheme links are dropped without
                // notice.
                if (!IsWebUrl(url))
                    return;
                System.Diagnostics.Process.Start(url);
                return;
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            // TryCreate returns false rather than throwing on null or malformed input, so a bad
            // link simply counts as not a web address.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return false;
            return uri.Scheme == Uri.UriSchemeHttp
                || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeMailto;
        }


        /// <summary>
        /// Load a PDF file from the given URL.
        /// </summary>
        public WaitableTask Load(string url)
        {
            return this._impl.Load(url);
        }

        /// <summary>
        /// Load a PDF file from the given PDF data.
        /// </summary>
        public WaitableTask Load(byte[] pdfData, string fileName = null)
        {
            // fileName is optional and may be null. It is handed on together with the bytes.
            return this._impl.Load(pdfData, fileName);
        }

        /// <summary>
        /// Close the PDF file.
        /// </summary>
        public void Clear()
        {
            this._impl.Clear();
        }

        /// <summary>
        /// Print the PDF file.
        /// </summary>
        public WaitableTask Print(
            System.Drawing.Printing.PrinterSettings printerSettings = null,
            System.Drawing.Printing.PageSettings pageSettings = null)
        {
            return this._impl.Print(printerSettings, pageSettings);
        }

        /// <summary>
        /// Starts to find the specified text in the PDF file.
        /// </summary>
        public FindSession StartFindSession(string text, bool matchCase = false)
        {
            // This wrapper re-exposes the base search with matchCase defaulting to false, so
            // callers get a case-insensitive search unless they ask otherwise.
            return base.StartFindSession(text, matchCase);
        }

        /// <summary>
        /// This override returns true unconditionally, for every instance.
        /// </summary>
        protected override bool atwf()
        {
            return true;
        }

        /// <summary>
        /// Shows the specified UI element in the PdfViewer.
        /// </summary>
        public void ShowUIElement(PdfViewerUIElement uiElement, bool show)
        {
            this._impl.ShowUIElement(uiElement, show);
        }
    }
}
