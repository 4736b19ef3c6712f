// Missing from the shipped part: the attachments of a stored form (IForm.Attachments), listed in
// order; 053's filesystem store implements it.
namespace PriraTor.WebApps.Forms.Forms;

public interface IFormAttachmentCollection : IEnumerable<IFormAttachment>
{
}
