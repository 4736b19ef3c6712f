/*
 * Works out the common data folder path. It uses the startup override when that value is not blank
 * and the application default otherwise. It then substitutes any "<<" placeholders and finally
 * expands environment variables. A failure during placeholder replacement is logged and the path
 * is passed on unreplaced, so Execute still returns a path rather than throwing.
 */
using PriraTor.Configuration;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

#nullable enable

namespace PriraTor.Core.StartupAndExit
{
    internal sealed class CommonDataFolderQuery
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        
        public CommonDataFolderQuery(AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;
        }

        public string Execute()
        {
            var folder_path = !string.IsNullOrWhiteSpace(_appContext.Startup.CommonDataFolder)
                ? _appContext.Startup.CommonDataFolder
                : ApplicationInstance.DefaultCommonDataFolder;

            // Placeholders are replaced before environment expansion, so a %VAR% token produced by
            // a placeholder is still expanded.
            folder_path = ReplaceAnyPlaceholders(folder_path);

            return System.Environment.ExpandEnvironmentVariables(folder_path);
        }

        private string ReplaceAnyPlaceholders(string folder_path)
        {
            try
            {
                // The replacer session is only built when the path contains "<<", so plain paths
                // skip server identification entirely.
                if (folder_path.Contains("<<"))
                {
                    _logger.LogInformation("Replacing placeholders in the overriden Common Data folder path '{FolderPath}'", folder_path);
                    var placeholder_replacer = PlaceholderReplacerFactory.CreateSession(
                        new UserSessionDetailsAdaptor(_appContext), 
                        ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings),
                        _logger);
                    var replaced_path = placeholder_replacer.Replace(folder_path);
                    _logger.LogInformation("Common Data folder path = '{FolderPath}'", replaced_path);
                    return replaced_path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // Reached when there is no "<<" or when replacement threw, so the caller gets the path
            // as it came in.
            return folder_path;
        }
    }
}
