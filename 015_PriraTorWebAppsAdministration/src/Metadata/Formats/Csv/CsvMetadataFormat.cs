/*
 * CSV metadata output settings. The row list starts empty, so a new instance can add rows without
 * a null check.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Metadata.Formats.Csv
{
	public class CsvMetadataFormat : IMetadataFormat
	{
		public List<CsvMetadataTableRow> CsvMetadataTableRows { get; set; } = new();
	}
}
