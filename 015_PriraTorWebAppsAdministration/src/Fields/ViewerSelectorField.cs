/*
 * Settings for a viewer selector field: the field type, the default and current values, and the
 * text-layer and whole-page flags.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public class ViewerSelectorField : Field
	{
		public FieldTypes FieldType { get; set; }

		public string DefaultValue { get; set; }
		
		public string FieldValue { get; set; }
		
		public bool PopulateValueWithTextLayer { get; set; }
		
		public bool SelectWholePage { get; set; }
	}
}
