/*
 * Html shares value 0 with HtmlKeyValuePair, so reading either name gives the same value, and
 * ToString may print either.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum ExtractDataType : int
	{ 
		HtmlKeyValuePair = 0, 
		HtmlTable = 1,
		// The e-mail content extractor's (056) name for reading key/value pairs from the HTML body's tables.
		Html = HtmlKeyValuePair
	}
}
