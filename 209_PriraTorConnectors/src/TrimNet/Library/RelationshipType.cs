/*
 * Two relationships a record can have to another: redaction of, or related to.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public enum RelationshipType
	{
		RedactionOf,
		RelatedTo
	}
}
