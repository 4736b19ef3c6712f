/*
 * Returns every cached SMTP rule mapped to API Rule models through SmtpRulesProfile, in the list's
 * order.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class GetRulesHandler : IRequestHandler<GetRulesRequest, Rule[]>
    {
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// Built once per type by the static initializer and shared by all handler instances.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<SmtpRulesProfile>();
            });
            return configuration.CreateMapper();
        }

        public GetRulesHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }
        
        public async Task<Rule[]> Handle(GetRulesRequest request, CancellationToken cancellationToken)
        {
            // Reads the cached settings only, and an empty rule list maps to an empty array.
            return Mapper.Map<Rule[]>(_settingsManager.Cached.SMTPRules);
        }
    }
}
