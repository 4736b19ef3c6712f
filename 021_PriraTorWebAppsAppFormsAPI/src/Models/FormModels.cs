using System;

namespace PriraTor.WebApps.App.Forms.API.Models
{
    // Missing from the shipped part: the forms app's response models, written from the handlers that fill them.

    /// <summary>
    /// A forms page the user may view.
    /// </summary>
    public class FormsPage
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A share link of a forms page and the address that opens it.
    /// </summary>
    public class Link
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool Public { get; set; }

        public string LinkUrl { get; set; }
    }

    /// <summary>
    /// The states of a form, its submission and the submission's payment.
    /// </summary>
    public class FormStatusModel
    {
        public Guid FormId { get; set; }

        public string FormStatus { get; set; }

        public string SubmissionStatus { get; set; }

        public string PaymentStatus { get; set; }
    }

    /// <summary>
    /// A saved form of a page.
    /// </summary>
    public class FormSummary
    {
        public Guid Id { get; set; }

        public string PageId { get; set; }

        public DateTimeOffset Created { get; set; }

        public DateTimeOffset Modified { get; set; }
    }

    /// <summary>
    /// A template of a page.
    /// </summary>
    public class TemplateSummary
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The answer to CreateSavedForm.
    /// </summary>
    public class SavedForm
    {
    }

    /// <summary>
    /// The body of CreateSavedForm.
    /// </summary>
    public class SavedFormPayload
    {
    }

    /// <summary>
    /// The answer to GetTemplatesQuery.
    /// </summary>
    public class PageTemplatesModel
    {
    }
}
