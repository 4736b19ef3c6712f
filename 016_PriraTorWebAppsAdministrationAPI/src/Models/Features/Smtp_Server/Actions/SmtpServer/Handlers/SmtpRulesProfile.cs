/*
 * Defines two-way AutoMapper maps between the API SMTP rule models and the SmtpRule entities kept
 * in settings, covering rules, conditions, the shared action base, each action kind and the
 * attachment file selection. Each concrete action map includes its base map, so members declared
 * on Action or SmtpActionBase are carried over too. CreateRuleHandler, GetRuleHandler,
 * GetRulesHandler and UpdateRuleHandler build their mappers from this profile.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using Condition = PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Condition;
using Rule = PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Rule;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Handlers
{
    /// <summary>
    /// Map values in API layer/models to core entities
    /// </summary>
    internal class SmtpRulesProfile : Profile
    {
        public SmtpRulesProfile()
        {
            // Rules
            CreateMap<Rule, SmtpRule>();
            CreateMap<SmtpRule, Rule>();

            // Conditions
            CreateMap<SmtpCondition, Condition>();
            CreateMap<Condition, SmtpCondition>();
            
            // Base
            CreateMap<PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action,
                SmtpActionBase>();
            // Both directions are declared because writes map API to entity and reads map entity
            // to API, and a missing direction makes the matching Map call fail at run time.
            CreateMap<SmtpActionBase, PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action>();

            // Actions
            CreateMap<RelayAction, SmtpRelayAction>().IncludeBase<PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action, SmtpActionBase>();
            // IncludeBase names the base pair in the same direction as the derived map, which is
            // why the reverse maps list SmtpActionBase first. It also lets AutoMapper choose the
            // derived map when actions are mapped through the base type.
            CreateMap<SmtpRelayAction, RelayAction>().IncludeBase<SmtpActionBase, PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action>();

            CreateMap<IndexingAction, SmtpIndexingAction>().IncludeBase<PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action, SmtpActionBase>();
            CreateMap<SmtpIndexingAction, IndexingAction>().IncludeBase<SmtpActionBase, PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action>();
            
            CreateMap<DeleteAction, SmtpDeleteAction>().IncludeBase<PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action, SmtpActionBase>();
            CreateMap<SmtpDeleteAction, DeleteAction>().IncludeBase<SmtpActionBase, PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action>();

            // ReverseMap declares the opposite direction in one call, matching the paired
            // CreateMap lines used for the other types.
            CreateMap<SmtpAttachmentFileSelection, SmtpFileSelection>().ReverseMap();

            CreateMap<AzureBlobAction, SmtpAzureBlobAction>().IncludeBase<PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action, SmtpActionBase>();
            CreateMap<SmtpAzureBlobAction, AzureBlobAction>().IncludeBase<SmtpActionBase, PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions.SmtpServer.Action>();
        }
    }
}
