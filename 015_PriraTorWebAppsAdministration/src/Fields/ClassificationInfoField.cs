/*
 * A Field subtype whose only setting of its own is its FieldTypes value.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public class ClassificationInfoField : Field
	{
		public FieldTypes FieldType { get; set; }
	}
}
