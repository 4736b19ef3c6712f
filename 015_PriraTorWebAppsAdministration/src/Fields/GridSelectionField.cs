/*
 * Settings for a selectable grid field: a field type, a bool default, a string value, and an
 * optional select-all header.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public class GridSelectionField : Field
	{
		public FieldTypes FieldType { get; set; }

		public bool ShowSelectAllHeader { get; set; }

		public bool DefaultValue { get; set; }
		public string FieldValue { get; set; }
	}
}
