using System;
using System.Windows.Forms;
using VELTELIX.Internal;

namespace VELTELIX.WebBrowser
{
    /// <summary>
    /// A control that hosts a web view.
    /// </summary>
    public class WebViewHost : Control
    {
        internal readonly WebView View = new WebView();

        internal WebViewHost(WebViewHostKind kind)
        {
            this.View.LinkClicked += (s, e) => this.OnLaunchUrl(e.LinkText);
            this.Controls.Add(this.View);
        }

        protected virtual void OnLaunchUrl(String url)
        {
        }

        protected virtual bool atwf()
        {
            return false;
        }

        /// <summary>
        /// Starts to find the specified text in the view and selects the first match.
        /// </summary>
        public FindSession StartFindSession(string text, bool matchCase)
        {
            return new FindSession(this.View, text, matchCase);
        }
    }

    /// <summary>
    /// The result of a search in a web view.
    /// </summary>
    public class FindSession
    {
        /// <summary>
        /// Gets the number of matches.
        /// </summary>
        public int MatchCount { get; }

        internal FindSession(TextBoxBase view, string text, bool matchCase)
        {
            var comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string content = view.Text;
            for (int i = content.IndexOf(text, comparison); i >= 0 && text.Length > 0; i = content.IndexOf(text, i + text.Length, comparison))
            {
                if (this.MatchCount++ == 0)
                {
                    view.Select(i, text.Length);
                    view.ScrollToCaret();
                }
            }
        }
    }
}
