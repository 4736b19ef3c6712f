/*
 * Handles a MediatR request to add an SMTP rule. The API rule is mapped to an SmtpRule through
 * SmtpRulesProfile and given a new Guid. It is then appended to the cached settings' rule list,
 * after which the settings are saved.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class CreateRuleHandler : IRequestHandler<CreateRuleRequest>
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

        public CreateRuleHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task Handle(CreateRuleRequest request, CancellationToken cancellationToken)
        {
            var rule = request.Rule;

            var rules = _settingsManager.Cached.SMTPRules;

            var sv = Mapper.Map<SmtpRule>(rule);
            // Any Id produced by the mapping is overwritten, so each created rule gets a new Id
            // whatever the request carried.
            sv.Id = System.Guid.NewGuid();
            rules.Add(sv);

            await _settingsManager.Save(true);
        }
    }
}
