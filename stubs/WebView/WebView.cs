// Stand-in for the browser engine that WebViewHost hosts: shows the text of what it is given instead of rendering it.
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace VELTELIX.WebBrowser
{
    public class WebView : RichTextBox
    {
        public WebView()
        {
            this.ReadOnly = true;
            this.DetectUrls = true;
            this.HideSelection = false;
            this.Dock = DockStyle.Fill;
        }

        public void LoadHtml(string html)
        {
            this.Text = WebUtility.HtmlDecode(Regex.Replace(html ?? "", "<[^>]*>", ""));
        }
    }
}
