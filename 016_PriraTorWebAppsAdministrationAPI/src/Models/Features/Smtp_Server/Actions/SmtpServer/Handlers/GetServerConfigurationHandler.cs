/*
 * Copies the cached SMTP server settings into a new ServerConfiguration for the caller, using a
 * mapper configured only for the SMTPSettings-to-ServerConfiguration direction.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class GetServerConfigurationHandler : IRequestHandler<GetServerConfigurationRequest, ServerConfiguration>
    {
        private readonly SettingsManager _settingsManager;
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(cfg =>
            {
                // Members are matched by name, and a ServerConfiguration member with no
                // counterpart in SMTPSettings keeps its default value.
                cfg.CreateMap<SMTPSettings, ServerConfiguration>();
            });
            return configuration.CreateMapper();
        }
        
        
        public GetServerConfigurationHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }
        
        public async Task<ServerConfiguration> Handle(GetServerConfigurationRequest request,
            CancellationToken cancellationToken)
        {
            var config = new ServerConfiguration();
            // Mapping onto a fresh ServerConfiguration means the cached SMTPSettings object itself
            // is never handed back in the response.
            Mapper.Map(_settingsManager.Cached.SMTPSettings, config);

            return config;
        }
    }
}
