/*
 * One search: its text, which may be a regex, the target metadata, and whether to capture every
 * match.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo
{
	public class IdentifyTextSearch
	{
		public string SearchText { get; set; }
		
		public string TargetMetadataId { get; set; }
		
		public bool IsRegex { get; set; }
		
		public bool CaptureMultipleValues { get; set; }
	}
}
