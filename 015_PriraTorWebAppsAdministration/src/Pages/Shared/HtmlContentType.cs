/*
 * The source of HTML content. Editor and DynamicHtml equal HtmlTemplate (1), and Html and
 * CustomHtml equal HtmlFile (2). HtmlContent is 0, so it is the value when none is set.
 */
namespace PriraTor.WebApps.Administration.Pages.Shared
{
	public enum HtmlContentType : int
	{ 
		HtmlContent = 0,
		HtmlTemplate = 1,
		HtmlFile = 2,
		// The names the administration API (016) gives a template made in the editor and an
		// uploaded HTML file (the share-link footer calls them DynamicHtml and CustomHtml).
		Editor = HtmlTemplate,
		Html = HtmlFile,
		DynamicHtml = HtmlTemplate,
		CustomHtml = HtmlFile,
	}
}
