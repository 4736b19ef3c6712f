/*
 * An import source that fills a lookup grid through a connector action, and reports "connector" as
 * its TypeId.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Fields.LookupGrid
{
	public class LookupGridConnectorImportSource : LookupGridImportSource
	{
		public override string TypeId => "connector";
		
		public Guid? InstanceId { get; set; }
		
		public string ActionId { get; set; }
		
		public SavedSetting[] Settings { get; set; }
		
		/// <summary>
		/// This property has no initializer, so it stays null until it is assigned or deserialized,
		/// and callers must check it before they iterate.
		/// </summary>
		public List<MappingValue> ColumnMappings { get; set; }
		
	}
}
