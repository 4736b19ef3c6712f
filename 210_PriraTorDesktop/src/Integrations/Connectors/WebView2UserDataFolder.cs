/*
 * Supplies the WebView2 user data folder as a "WebBrowserData" subfolder of the application's
 * common data folder. The path is recomputed on every read from the current context.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.IO;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Integrations.Connectors
{
    internal class WebView2UserDataFolder : IWebView2UserDataFolder
    {
        private readonly AppContext _appContext;

        public WebView2UserDataFolder(AppContext app_context)
        {
            _appContext = app_context;
        }

        public string Path => PathUtil.Combine(_appContext.CommonDataFolder, "WebBrowserData");
    }
}
