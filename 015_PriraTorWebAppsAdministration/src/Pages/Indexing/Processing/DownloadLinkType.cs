namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum DownloadLinkType : int
	{ 
		SearchSubjectFile = 0, 
		Placeholder = 1
	}
}
