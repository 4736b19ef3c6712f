// Written for the build: keeps the server settings (Cache) and writes them back to Authority.cfg
// through IniSerialiser, as the migrations and the SSL certificate commands do.
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Settings.IniSerialisers;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.Settings;

namespace PriraTor.AuthorityServer.Settings
{
    public class SettingsManager
    {
        private readonly AuthorityServerContext _context;
        private readonly ILogger<SettingsManager> _logger;

        public SettingsManager(AuthorityServerContext context, ILogger<SettingsManager> logger)
        {
            _context = context;
            _logger = logger;
        }

        public ServerSettings Cache => _context.Settings;

        public bool SerialiseAndSave() => SerialiseAndSave(_context, _context.Settings, _logger);

        public static bool SerialiseAndSave(AuthorityServerContext context, ServerSettings settings, ILogger logger)
        {
            context.ConfigFile ??= new IniConfig(logger);
            IniSerialiser.Serialise(settings, context.ConfigFile);
            if (context.ConfigFile.SaveAs(context.ConfigFilePath))
            {
                return true;
            }
            logger.LogError("Could not save settings to '{ConfigFilePath}'", context.ConfigFilePath);
            return false;
        }
    }
}
