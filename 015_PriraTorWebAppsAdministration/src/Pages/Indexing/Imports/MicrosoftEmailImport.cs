/*
 * Settings for a timed import from a Microsoft mailbox folder through an external connection. They
 * cover what to import, which extensions to take, where the items go and what cleanup runs
 * afterwards.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Imports
{
	public class MicrosoftEmailImport : IImportConfiguration
	{
		public Guid? ExternalConnectionId { get; set; }
		
		public string MailBox { get; set; }
		
		public string SourceFolder { get; set; }
		
		public bool SaveEmailMetadata { get; set; }
		
		/// <summary>
		/// An unset mode is EmlFile, the enum's zero value.
		/// </summary>
		public EmailImportModes EmailImportMode { get; set; }
		
		public Guid Id { get; set; }
		
		public string Name { get; set; }
		
		public bool Enabled { get; set; }
		
		public TargetConfiguration TargetConfiguration { get; set; }
		
		public List<string> FileExtensions { get; set; }
		
		public Cleanups.IImportCleanup Cleanup { get; set; }
		
		/// <summary>
		/// A plain int with no lower bound here, so it is 0 unless set.
		/// </summary>
		public int FrequencyMinutes { get; set; }

		public string MetadataXPath { get; set; }

		public bool RequireImportMetadata { get; set; }
	}
}
