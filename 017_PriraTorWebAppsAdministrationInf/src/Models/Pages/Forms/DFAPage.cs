using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Administration.Payments;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms
{
    /// <summary>
    /// A forms page (Digital Forms Assistant) as stored in the settings file: its fields, sharing
    /// links, generated artefacts and outputs, sessions, review, verification, payments and
    /// notification choices.
    /// </summary>
    public class DFAPage : AppPage, IDFAPage
    {
        public DFAPage()
        {
            PageType = PageType.DFA;
        }

        public List<Field> Fields { get; set; } = new List<Field>();
        public int ColumnCount { get; set; }
        public bool GenerateNew { get; set; }
        public bool GeneratePdf { get; set; }
        public OutputSettings OutputSettings { get; set; } = new OutputSettings();
        public ControlPanelSettings ControlPanelSettings { get; set; } = new ControlPanelSettings();
        public List<SharingLink> Links { get; set; } = new List<SharingLink>();
        public string CustomCss { get; set; }
        public bool ShowStartOverButton { get; set; }
        public bool ShowInvalidFieldsModal { get; set; }
        public string TemplatePath { get; set; }
        public string EmailAddress { get; set; }
        public bool EnableSaving { get; set; }
        public bool PersistSaveTokenInBrowserStorage { get; set; }
        public int ApprovedFormRetentionDays { get; set; }
        public int SavedFormRetentionDays { get; set; }
        public bool ReviewEnabled { get; set; }
        public bool VerificationEnabled { get; set; }
        public PaymentsSettings Payments { get; set; } = new PaymentsSettings();
        public FormNotificationSettings NotificationSettings { get; set; } = new FormNotificationSettings();
        // Set from the page's permissions by the administration API (016); read by the forms page
        // permission providers (022).
        public bool RequiresAuthentication { get; set; }
    }

    /// <summary>
    /// What a submission produces: generated artefacts and the outputs it is sent to.
    /// </summary>
    public class OutputSettings
    {
        public List<ArtefactConfiguration> Artefacts { get; set; } = new List<ArtefactConfiguration>();
        public List<OutputConfiguration> Outputs { get; set; } = new List<OutputConfiguration>();
    }

    public class ControlPanelSettings
    {
        public bool UserEnabled { get; set; }
        public bool UserAllowTemplateUpload { get; set; }
    }

    /// <summary>
    /// A link through which the form is shared, with its access rules and look.
    /// </summary>
    public class SharingLink
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Alias { get; set; }
        public string ReferrerCheck { get; set; }
        public bool RequireToken { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Public { get; set; }
        public string CustomCss { get; set; }
        public string Title { get; set; }
        public string Favicon { get; set; }
        public DateTimeOffset? Expiry { get; set; }
        public Guid? FooterHtmlTemplateId { get; set; }
        public HtmlContentType FooterHtmlType { get; set; }
        public Guid? HeaderHtmlTemplateId { get; set; }
        public HtmlContentType HeaderHtmlType { get; set; }
    }

    /// <summary>
    /// The payment a submission takes: the provider instance and capability, its settings and the
    /// charge.
    /// </summary>
    public class PaymentsSettings
    {
        public string InstanceId { get; set; }
        public string CapabilityId { get; set; }
        public List<ProviderSetting> Settings { get; set; } = new List<ProviderSetting>();
        public PaymentsCharge Charge { get; set; }
    }

    /// <summary>
    /// The amount is kept as written (it may hold placeholders).
    /// </summary>
    public class PaymentsCharge
    {
        public string Amount { get; set; }
        public string Currency { get; set; }
        public bool Credit { get; set; }
    }

    /// <summary>
    /// Which e-mail template and body each form notification uses.
    /// </summary>
    public class FormNotificationSettings
    {
        public bool EnableReviewNotifications { get; set; }
        public Guid? DispatchEmailTemplateId { get; set; }
        public EmailBodyType DispatchBodyType { get; set; }
        public Guid? FormAccessEmailTemplateId { get; set; }
        public EmailBodyType FormAccessBodyType { get; set; }
        public Guid? RejectionEmailTemplateId { get; set; }
        public EmailBodyType RejectionBodyType { get; set; }
        public Guid? ReviewEmailTemplateId { get; set; }
        public EmailBodyType ReviewBodyType { get; set; }
        public Guid? VerificationEmailTemplateId { get; set; }
        public EmailBodyType VerificationBodyType { get; set; }
    }

    /// <summary>
    /// An artefact generated from a submission.
    /// </summary>
    [XmlInclude(typeof(PdfArtefactConfiguration))]
    [XmlInclude(typeof(PdfHtmlArtefactConfiguration))]
    public abstract class ArtefactConfiguration
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
    }

    /// <summary>
    /// A PDF of the submitted fields: which fields it includes or leaves out, and whether attachments
    /// and metadata with no field are appended.
    /// </summary>
    public class PdfArtefactConfiguration : ArtefactConfiguration
    {
        public bool AppendAttachments { get; set; }
        public bool AppendUnmatchedMetadata { get; set; }

        // The names the administration API's forms mapping (016) gives the two switches above.
        [System.Xml.Serialization.XmlIgnore]
        public bool AttachmentAppendix { get => AppendAttachments; set => AppendAttachments = value; }

        [System.Xml.Serialization.XmlIgnore]
        public bool IncludeUnmatchedMetadata { get => AppendUnmatchedMetadata; set => AppendUnmatchedMetadata = value; }

        public string[] IncludeFields { get; set; } = Array.Empty<string>();
        public string[] ExcludeFields { get; set; } = Array.Empty<string>();
    }

    /// <summary>
    /// A PDF rendered from an HTML template.
    /// </summary>
    public class PdfHtmlArtefactConfiguration : ArtefactConfiguration
    {
        public string HtmlContent { get; set; }
        public Guid? HtmlTemplateId { get; set; }
    }
}
