/*
 * How an imported email becomes items. EmlFile is 0, so an unset value means EmlFile.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports
{
	public enum EmailImportModes : int
	{
		EmlFile = 0,
		RenderedEmailAndAttachments = 1,
		RenderedEmailOnly = 2,
		AttachmentsOnly = 3,
		ItemPerAttachment = 4,
		ItemPerAttachmentWithSubject=5,
		ItemPerAttachmentWithRenderedSubject=6,
	}
}
