/*
 * Moves one cached SMTP rule to a new index for a MediatR request, writes the reordered list back
 * to the cached settings and then saves them. An unknown Id ends the call with a 404 response
 * before anything is changed.
 */
using PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Linq;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    /// <summary>
    /// Handler to move the rule entry.
    /// </summary>
    public class MoveRuleRequestHandler : IRequestHandler<MoveRuleRequest>
    {
        private readonly SettingsManager _settings;

        public MoveRuleRequestHandler(SettingsManager settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Moves the SMTP rule to the requested position and saves the settings.
        /// </summary>
        public async Task Handle(MoveRuleRequest request, CancellationToken cancellationToken)
        {
            var rules = _settings.Cached.SMTPRules.ToList();
            var rule = rules.Find(rule => rule.Id == request.Id);

            if (rule == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, (string)null);
            }

            rules.Remove(rule);
            // Order indexes the list after the rule is removed, so moving A to 2 in [A,B,C] gives
            // [B,C,A]. An Order below 0 or above the remaining count makes Insert throw.
            rules.Insert(request.Order, rule);

            _settings.Cached.SMTPRules = rules;
            await _settings.Save(true);
        }
    }
}
