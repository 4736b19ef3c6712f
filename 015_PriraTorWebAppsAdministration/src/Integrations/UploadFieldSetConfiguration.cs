/*
 * A named group of upload metadata entries that can nest. Its Items hold fields and further field
 * sets, so together they form a tree.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Integrations
{
	public sealed class UploadFieldSetConfiguration : UploadMetadataConfiguration
	{
		public List<string> FieldTypes { get; set; }

		/// <summary>
		/// In XML the list is written as one Fields element. Each child is named Field or FieldSet
		/// according to the item's runtime type.
		/// </summary>
		[XmlArray("Fields")]
		[XmlArrayItem(ElementName = "Field", Type = typeof(UploadFieldConfiguration))]
		[XmlArrayItem(ElementName ="FieldSet", Type = typeof(UploadFieldSetConfiguration))]
		public List<UploadMetadataConfiguration> Items { get; set; }
		
		public string Value { get; set; }
	}
}
