/*
 * Replaces an existing SMTP rule in the cached settings with the request payload, keeps its
 * position in the list and then saves. The payload's Id is overwritten with the request's RuleId
 * before mapping, so the stored rule keeps the Id that was asked for. An unknown Id throws a 404
 * HttpResponseException before anything changes.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    public class UpdateRuleHandler : IRequestHandler<UpdateRuleRequest>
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

        public UpdateRuleHandler(SettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public async Task Handle(UpdateRuleRequest request, CancellationToken cancellationToken)
        {
            var settingsRule = request.Payload;

            settingsRule.Id = request.RuleId;
            
            var rules = _settingsManager.Cached.SMTPRules;
            var matchedRule = rules.FirstOrDefault(r => r.Id == request.RuleId);
            if (matchedRule == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound);
            }

            // The index is read before the removal so that the replacement goes back into the old
            // slot; a rule at index 2 of 4 is still at index 2 afterwards.
            var index = rules.IndexOf(matchedRule);
            
            
            rules.Remove(matchedRule);
            // The payload is mapped onto a new SmtpRule through SmtpRulesProfile, so the stored
            // entry is not the request object.
            rules.Insert(index, Mapper.Map<Rule, SmtpRule>(settingsRule, new SmtpRule()));

            await _settingsManager.Save(true);
        }
    }
}
