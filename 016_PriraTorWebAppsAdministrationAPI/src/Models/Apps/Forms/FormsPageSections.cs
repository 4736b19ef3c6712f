using PriraTor.WebApps.Administration.API.Models.Apps.Forms.Artefacts;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// Who may use, manage and own the form; RequiresAuthentication is stored on the page itself.
/// </summary>
public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Managers { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
    public bool RequiresAuthentication { get; set; }
}

/// <summary>
/// How the form is generated, styled and templated.
/// </summary>
public class Display
{
    public Generate Generate { get; set; } = new();
    public Styling Styling { get; set; } = new();
    public Templating Templating { get; set; } = new();
}

public class Generate
{
    public bool GenerateNew { get; set; }
    public bool GeneratePdf { get; set; }
    public bool ShowStartOverButton { get; set; }
    public bool ShowInvalidFieldsModal { get; set; }
}

public class Styling
{
    public string? CustomCss { get; set; }
}

public class Templating
{
    public string? TemplatePath { get; set; }
}

/// <summary>
/// What a form's user may do in the control panel.
/// </summary>
public class ControlPanel
{
    public bool UserEnabled { get; set; }
    public bool UserAllowTemplateUpload { get; set; }
}

/// <summary>
/// The files generated from a submission and where they are sent.
/// </summary>
public class Output
{
    public GeneratedArtefact[] Artefacts { get; set; } = [];
    public Destination[] Destinations { get; set; } = [];
}

/// <summary>
/// The page's share links.
/// </summary>
public class Sharing
{
    public Link[] Links { get; set; } = [];
}

/// <summary>
/// One share link of a form page; Url is filled when the page is read.
/// </summary>
public class Link
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public string? Alias { get; set; }
    public string? Url { get; set; }
    public string? ReferrerCheck { get; set; }
    public bool RequireToken { get; set; }
    public bool Enabled { get; set; } = true;
    public bool Public { get; set; }
    public string? CustomCss { get; set; }
    public string? Title { get; set; }
    public string? Favicon { get; set; }
    public DateTimeOffset? Expiry { get; set; }
    public Guid? FooterHtmlTemplateId { get; set; }
    public HtmlContentTypeModel FooterHtmlType { get; set; }
    public Guid? HeaderHtmlTemplateId { get; set; }
    public HtmlContentTypeModel HeaderHtmlType { get; set; }
}

/// <summary>
/// Saving of part-filled forms and how long stored forms are kept.
/// </summary>
public class Sessions
{
    public bool EnableSaving { get; set; }
    public bool PersistSaveTokenInBrowserStorage { get; set; }
    public int ApprovedFormRetentionDays { get; set; }
    public int SavedFormRetentionDays { get; set; }
    public Contact Contact { get; set; } = new();
}

public class Contact
{
    public string? UpdateEmailFrom { get; set; }
}

/// <summary>
/// The payment provider instance a form charges through, its settings and the charge.
/// </summary>
public class Payments
{
    public string? InstanceId { get; set; }
    public string? CapabilityId { get; set; }
    public Features.Payments.SettingValue[] Settings { get; set; } = [];
    public Charge? Charge { get; set; }
}

public class Charge
{
    public string? Amount { get; set; }
    public string? Currency { get; set; }
    public bool Credit { get; set; }
}

public class Review
{
    public bool Enabled { get; set; }
}

public class Verification
{
    public bool Enabled { get; set; }
}

/// <summary>
/// Which e-mail template and body each form notification uses.
/// </summary>
public class FormNotifications
{
    public bool EnableReviewNotifications { get; set; }
    public Guid? DispatchEmailTemplateId { get; set; }
    public EmailBodyTypeModel DispatchBodyType { get; set; }
    public Guid? FormAccessEmailTemplateId { get; set; }
    public EmailBodyTypeModel FormAccessBodyType { get; set; }
    public Guid? RejectionEmailTemplateId { get; set; }
    public EmailBodyTypeModel RejectionBodyType { get; set; }
    public Guid? ReviewEmailTemplateId { get; set; }
    public EmailBodyTypeModel ReviewBodyType { get; set; }
    public Guid? VerificationEmailTemplateId { get; set; }
    public EmailBodyTypeModel VerificationBodyType { get; set; }
}
