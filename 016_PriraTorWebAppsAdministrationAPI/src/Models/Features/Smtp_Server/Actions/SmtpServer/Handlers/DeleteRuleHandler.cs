/*
 * Handles a MediatR request to remove an SMTP rule from the cached settings by Id. When no rule
 * has that Id it returns without changing or saving anything; otherwise it removes the rule and
 * then saves the settings.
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
    public class DeleteRuleHandler : IRequestHandler<DeleteRuleRequest>
    {
        private readonly SettingsManager _settingsManager;
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var configuration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<Rule, SMTPSettings>();
            });
            return configuration.CreateMapper();
        }

        public DeleteRuleHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task Handle(DeleteRuleRequest request, CancellationToken cancellationToken)
        {
            var id = request.Id;

            // Rules are matched by Id and only the first match is taken, so at most one rule is
            // targeted even if Ids repeat.
            var ruleToDelete = _settingsManager.Cached.SMTPRules.FirstOrDefault(r => r.Id == id);
            // An unknown Id is not treated as an error, and the settings are left unsaved.
            if (ruleToDelete == null)
            {
                return;
            }

            _settingsManager.Cached.SMTPRules.Remove(Mapper.Map<SmtpRule, SmtpRule>(ruleToDelete, new SmtpRule()));

            await _settingsManager.Save(true);
        }
    }
}
