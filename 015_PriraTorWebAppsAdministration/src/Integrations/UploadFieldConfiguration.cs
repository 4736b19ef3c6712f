/*
 * A single upload metadata field, the leaf of the field-set tree, holding the offered types, the
 * chosen type, a mandatory flag and a maximum length.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Integrations
{
	public sealed class UploadFieldConfiguration : UploadMetadataConfiguration
	{
		public bool IsBrowsable { get; set; }
		
		public string Value { get; set; }
		
		public List<string> FieldTypes { get; set; }
		
		public string SelectedType { get; set; }

		public bool Mandatory { get; set; }
		
		public int MaxLength { get; set; }
	}
}
