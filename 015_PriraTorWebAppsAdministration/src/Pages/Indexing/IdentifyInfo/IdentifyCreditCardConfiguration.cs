/*
 * Settings for finding card numbers, with a flag that keeps only valid ones.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo
{
	public class IdentifyCreditCardConfiguration : IdentifyInfoConfiguration
	{
		public string TargetMetadataId { get; set; }

		public bool OnlyIncludeValidCardNumbers { get; set; }
	}
}
