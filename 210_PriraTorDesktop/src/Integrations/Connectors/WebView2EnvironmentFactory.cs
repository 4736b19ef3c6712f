/*
 * Creates a WebView2 environment whose user data folder comes from IWebView2UserDataFolder,
 * calling the folder-creation helper on that path and logging it first. The environment is
 * returned as object, so callers must cast it to CoreWebView2Environment to use it.
 */
using PriraTor.Core.Integrations.Connectors;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using System.Threading.Tasks;

namespace PriraTor.Desktop.Integrations.Connectors
{
    internal class WebView2EnvironmentFactory : IWebView2EnvironmentFactory
    {
        private readonly ILogger _logger;
        private readonly IWebView2UserDataFolder _userDataFolder;

        public WebView2EnvironmentFactory(ILogger logger, IWebView2UserDataFolder user_data_folder)
        {
            _logger = logger;
            _userDataFolder = user_data_folder;
        }

        public async Task<object> CreateAsync()
        {
            // The folder-creation call runs before WebView2 is given the path.
            DirectoryUtil.Create(_userDataFolder.Path, _logger);
            
            _logger.LogInformation("Creating WebView2 environment: UserDataFolder={Path}", _userDataFolder.Path);

            return await CoreWebView2Environment.CreateAsync(userDataFolder: _userDataFolder.Path);
        }
    }
}
