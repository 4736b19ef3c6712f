/*
 * The abstract base shared by upload fields and field sets. XmlInclude registers both subclasses,
 * so XmlSerializer can handle them through base-typed lists.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Integrations
{
	[XmlInclude(typeof(UploadFieldConfiguration))]
	[XmlInclude(typeof(UploadFieldSetConfiguration))]
	public abstract class UploadMetadataConfiguration
	{
		public string Name { get; set; }
		
		public bool IsIgnored { get; set; }
		
		public bool IsUserCustom { get; set; }
		
		public string TemplateName { get; set; }
	}
}
