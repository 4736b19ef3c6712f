/*
 * Decides whether a feature is on by looking for a marker file named ralrotro_customisations.txt
 * beside the executing assembly. The check runs on the first read of IsEnabled, and its answer is
 * cached in a nullable field. Later reads never touch the disk again, even if the file appears or
 * disappears afterwards.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Reflection;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro
{
    internal class RalrotroFeature
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Null means not yet checked; true or false is the cached answer.
        /// </summary>
        private bool? _isEnabled = null;
        public RalrotroFeature(ILogger logger)
        {
            _logger = logger;
        }
        public bool IsEnabled
        {
            get
            {
                // GetValueOrDefault gives false before the first check; HasValue, not this value,
                // decides whether the file must be checked.
                bool isEnabled = _isEnabled.GetValueOrDefault();
                if (!_isEnabled.HasValue)
                {
                    isEnabled = CheckRalrotroFileExists();
                    _isEnabled = isEnabled;
                    return isEnabled;
                }
                else
                {
                    return isEnabled;
                }
            }
        }
        private bool CheckRalrotroFileExists()
        {
            try
            {
                var path = Path.Combine(GetThisAssemblyDirectory(), "ralrotro_customisations.txt");
                _logger.LogDebug("Checking for RALROTRO file: {Path}", path);
                var fileExists = File.Exists(path);
                _logger.LogDebug("RALROTRO file exists = {Exists}", fileExists);
                return fileExists;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Check RALROTRO file exists failed. Ex={Exception}", ex);
                return false;
            }
        }
        private static string GetThisAssemblyDirectory()
        {
            // Uses the folder of the loaded assembly, not the process working directory, as the
            // place to look for the marker.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
