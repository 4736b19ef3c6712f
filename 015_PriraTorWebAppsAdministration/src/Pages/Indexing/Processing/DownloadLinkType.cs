/*
 * Subject shares value 0 with SearchSubjectFile, so both names parse to the same member, and
 * ToString may print either.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum DownloadLinkType : int
	{ 
		SearchSubjectFile = 0, 
		Placeholder = 1,
		// The download-link pre-processing stage's (056) name for searching the subject file.
		Subject = SearchSubjectFile
	}
}
