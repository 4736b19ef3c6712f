using System.ComponentModel.DataAnnotations;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Features.Payments;

/// <summary>
/// This enum has the same members as the external API SelectDisplayType but is a separate type in
/// another namespace, so values do not convert implicitly between them.
/// </summary>
public enum SelectDisplayType
{
    Dropdown,
    Checkbox,
    Radio
}

/// <summary>
/// The outcome states of a payment transaction.
/// </summary>
public enum TransactionStatus
{
    Pending,
    Accepted,
    Rejected,
    // The names the transaction handlers give a payment the provider accepted or refused.
    Success = Accepted,
    Failed = Rejected
}
