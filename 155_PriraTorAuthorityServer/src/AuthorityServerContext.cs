// Written for the build: the state StartupUtil builds before either mode runs (paths, the loaded
// Authority.cfg and its ServerSettings) and that every console command and the host receive.
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.Settings;

namespace PriraTor.AuthorityServer
{
    public class AuthorityServerContext
    {
        /// <summary>
        /// The folder holding the program, where override.ini, appsettings.json and Resources live.
        /// </summary>
        public string ApplicationPath { get; } = AppContext.BaseDirectory;

        public string WebRootPath => Path.Combine(ApplicationPath, "wwwroot");

        public string OverrideConfigFilePath { get; set; }

        public string ServerDataPath { get; set; }

        public string ConfigFilePath { get; set; }

        public IniConfig ConfigFile { get; set; }

        public ServerSettings Settings { get; set; }
    }
}
