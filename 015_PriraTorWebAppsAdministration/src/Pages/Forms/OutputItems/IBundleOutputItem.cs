/*
 * Describes an output item that writes a form as one named bundle, with a subject name and
 * optional attachments.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms.OutputItems
{
    public interface IBundleOutputItem : IOutputItem
    {
        string Name { get; }
        string SubjectName { get; set; }
        bool IncludeAttachments { get; set; }

    }
}
