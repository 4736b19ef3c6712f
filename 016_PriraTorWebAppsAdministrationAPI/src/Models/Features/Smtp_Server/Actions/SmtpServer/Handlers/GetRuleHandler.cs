/*
 * Looks up one SMTP rule by Id in the cached settings and maps it to the API Rule model through
 * SmtpRulesProfile, without loading or saving settings.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class GetRuleHandler : IRequestHandler<GetRuleRequest, Rule>
    {
        private readonly SettingsManager _settingsManager;
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<SmtpRulesProfile>();
            });
            return configuration.CreateMapper();
        }

        public GetRuleHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }
        
        public async Task<Rule> Handle(GetRuleRequest request, CancellationToken cancellationToken)
        {
            var rule = _settingsManager.Cached.SMTPRules.FirstOrDefault(r => r.Id == request.Id);

            // When no rule has the Id, FirstOrDefault gives null and AutoMapper by default maps a
            // null source to null, so the caller receives null rather than an exception.
            return Mapper.Map<Rule>(rule);
        }
    }
}
