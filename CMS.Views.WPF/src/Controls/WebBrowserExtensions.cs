using System.Reflection;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// Extensions of WPF's web browser, used by the main window's intranet page and the links
    /// panel's preview.
    /// </summary>
    public static class WebBrowserExtensions
    {
        /// <summary>
        /// Sets the browser control underneath silent, so the script errors of a page show no
        /// dialog. The control exists only once the browser navigates; until then the setting
        /// waits for its first navigation.
        /// </summary>
        public static void SupressScriptErrors(this WebBrowser webBrowser)
        {
            var field = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            var activeX = field?.GetValue(webBrowser);
            if (activeX == null)
            {
                NavigatedEventHandler handler = null;
                handler = (sender, e) =>
                {
                    webBrowser.Navigated -= handler;
                    SetSilent(field?.GetValue(webBrowser));
                };
                webBrowser.Navigated += handler;
                return;
            }
            SetSilent(activeX);
        }

        private static void SetSilent(object activeX)
        {
            activeX?.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, activeX, new object[] { true });
        }
    }
}
