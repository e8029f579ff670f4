using Microsoft.Web.WebView2.Wpf;

namespace Ticket.WPF.Util
{
    public static partial class WebUtils
    {
        /// <summary>
        /// Sample text for the font size preview; "??font-size??" is replaced by the size in pt.
        /// </summary>
        public const string HtmlFontSizeVariable = "<html><head><meta charset=\"utf-8\"></head><body style=\"font-family: Calibri, Arial, sans-serif; font-size: ??font-size??pt;\"><p>Sehr geehrte Damen und Herren,</p><p>so sieht eine Antwort in dieser Schriftgröße aus.</p></body></html>";

        /// <summary>
        /// The WebView2 cache lies in %TEMP%/dorbevel_ticket/webcache, which App.CleanTemp deletes.
        /// </summary>
        public static string WebCacheFolder => Path.Combine(Path.GetTempPath(), "dorbevel_ticket", "webcache");

        /// <summary>
        /// Shows the HTML in the WebView2, starting its browser first if needed. Errors are logged
        /// without a dialog, since the view stays usable.
        /// </summary>
        public static async void SetMailHTML(WebView2 web, string html)
        {
            try
            {
                web.CreationProperties ??= new CoreWebView2CreationProperties() { UserDataFolder = WebCacheFolder };
                await web.EnsureCoreWebView2Async();
                web.NavigateToString(string.IsNullOrEmpty(html) ? "<html></html>" : html);
            }
            catch (Exception ex)
            {
                App.LogException(ex, false);
            }
        }
    }
}
