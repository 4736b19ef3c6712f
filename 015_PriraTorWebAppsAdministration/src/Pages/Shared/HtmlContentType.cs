namespace PriraTor.WebApps.Administration.Pages.Shared
{
	public enum HtmlContentType : int
	{ 
		HtmlContent = 0,
		HtmlTemplate = 1,
		HtmlFile = 2,
	}
}
