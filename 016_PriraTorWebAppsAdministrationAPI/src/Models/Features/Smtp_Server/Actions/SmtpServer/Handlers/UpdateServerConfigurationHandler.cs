/*
 * Applies new SMTP server settings and brings the running server in line with them. The payload is
 * mapped onto the cached SMTPSettings object in place and the settings are saved. Only after that
 * is the server started, restarted or stopped, according to the Enabled flag.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.SMTP.Infrastructure.SmtpServer;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class UpdateServerConfigurationHandler : IRequestHandler<UpdateServerConfigurationRequest>
    {
        private readonly SettingsManager _settingsManager;
        
        private readonly SMTP.Infrastructure.SmtpServer.Server _server;
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<ServerConfiguration, SMTPSettings>();
            });
            return configuration.CreateMapper();
        }
        
        
        
        /// <summary>
        /// Serilog logger that tags entries with this handler's type as their source context.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<UpdateServerConfigurationHandler>();

        public UpdateServerConfigurationHandler(SettingsManager settingsManager,
            PriraTor.WebApps.SMTP.Infrastructure.SmtpServer.Server server)
        {
            _settingsManager = settingsManager;
            _server = server;
        }

        public async Task Handle(UpdateServerConfigurationRequest request, CancellationToken cancellationToken)
        {
            var smtpServerConfig = request.Payload;

            var smtpSettings = _settingsManager.Cached.SMTPSettings;

            // Mapping onto the existing cached instance changes it for every reader of the cache
            // instead of replacing it.
            Mapper.Map(smtpServerConfig, smtpSettings);

            await _settingsManager.Save(true);

            // Because the toggle runs after the save, an exception from Save leaves the server
            // untouched.
            await toggleServer(smtpSettings, cancellationToken);
        }

        /// <summary>
        /// Enabled and running restarts the server, enabled and stopped starts it, disabled and
        /// running stops it, and disabled and stopped does nothing.
        /// </summary>
        private async Task toggleServer(SMTPSettings settings, CancellationToken cancellationToken)
        {
            if (settings.Enabled)
            {
                if (_server.IsRunning)
                {
                    _logger.Debug("Settings updated. Restarting server...");
                    await _server.Restart(cancellationToken);
                }
                else
                {
                    _logger.Debug("Settings updated. Starting server...");
                    await _server.Start(cancellationToken);
                }
            }
            else
            {
                if (_server.IsRunning)
                {
                    _logger.Debug("Settings updated. Stopping server...");
                    await _server.Stop(cancellationToken);
                }
            }
        }
    }
}
