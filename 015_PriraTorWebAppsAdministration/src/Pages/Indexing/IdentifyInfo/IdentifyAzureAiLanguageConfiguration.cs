/*
 * Detection settings for Azure AI Language through an external connection. The results target
 * TargetMetadataId, and Entities is one string, not a list.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo
{
	public class IdentifyAzureAiLanguageConfiguration : IdentifyInfoConfiguration
	{
		public string TargetMetadataId { get; set; }
		
		public Guid? ExternalConnectionId { get; set; }
		
		public string Entities { get; set; }
	}
}
