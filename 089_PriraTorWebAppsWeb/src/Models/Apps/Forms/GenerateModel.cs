using System;
using System.Collections.Generic;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

namespace PriraTor.WebApps.Web.Models.Apps.Forms;

/// <summary>
/// What the form page shows: the open session with its fields, or why no session is shown (token needed,
/// link expired or disabled).
/// </summary>
public class GenerateModel
{
    public PageModel Page { get; set; }
    public SessionModel Session { get; set; }
    public Guid? ShareLinkId { get; set; }
    public RejectionModel? Rejection { get; set; }
    public PaymentModel Payment { get; set; }
    public bool TokenValid { get; set; } = true;
    public bool RequireToken { get; set; }
    public bool IsEmbedded { get; set; }
    public bool IsExpired { get; set; }
    public bool Disabled { get; set; }
    public string Title { get; set; }
    public string RefererUrl { get; set; }
    public DateTimeOffset? Expiry { get; set; }
    public string CssUrl { get; set; }
    public string Footer { get; set; }
    public string Header { get; set; }
    public bool UserControlPanelEnabled { get; set; }
    public bool CanManagePage { get; set; }
}

/// <summary>
/// The state of the payment taken with a submitted form.
/// </summary>
public class PaymentModel
{
    public PaymentStatus Status { get; set; }
    public Guid TransactionId { get; set; }
}

/// <summary>
/// An open form session: its fields (also split into sections at page separators) and the actions it offers.
/// </summary>
public class SessionModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public int ColumnCount { get; set; }
    public Guid SessionId { get; set; }
    public string TemplateId { get; set; }
    public bool AutoSubmit { get; set; }
    public string SubmitUrl { get; set; }
    public string OpenUrl { get; set; }
    public bool ShowInvalidFieldsModal { get; set; }
    public ItemMetaDataField[] Fields { get; set; }
    public VueFieldModel[] VueFields { get; set; }
    public IEnumerable<SectionModel> Sections { get; set; }
    public IEnumerable<SubmitAction> Actions { get; set; }
}

/// <summary>
/// The fields that follow one page separator.
/// </summary>
public class SectionModel
{
    public string Id { get; set; }
    public string Icon { get; set; }
    public string Name { get; set; }
    public string HelpText { get; set; }
    public ItemMetaDataField[] Fields { get; set; }
    public VueFieldModel[] VueFields { get; set; }
    public ItemMetaDataField SeparatorField { get; set; }
}

/// <summary>
/// A button of the form (save, submit, approve, reject ...) and what it needs before it is sent.
/// </summary>
public class SubmitAction
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Icon { get; set; }
    public string Style { get; set; }
    public bool RequiresValidation { get; set; }
    public bool RequiresPayload { get; set; }
    public bool RequiresPayment { get; set; }
    public bool RequiresBrilelinSession { get; set; }
    public bool QuotaExceeded { get; set; }
    public ActionInterface Interface { get; set; }
}

/// <summary>
/// The extra fields an action asks for before it is sent (e.g. reject comments).
/// </summary>
public class ActionInterface
{
    public IEnumerable<VueFieldModel> Fields { get; set; }
}
