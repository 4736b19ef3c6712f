/*
 * Page type an SMTP rule can target; its single member is written as ria where EnumMember is
 * honoured.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server;
public enum SMTPRulePageType
{ 
    [EnumMember(Value = "ria")]
    RIA
}
