namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum ExtractDataType : int
	{ 
		HtmlKeyValuePair = 0, 
		HtmlTable = 1
	}
}
