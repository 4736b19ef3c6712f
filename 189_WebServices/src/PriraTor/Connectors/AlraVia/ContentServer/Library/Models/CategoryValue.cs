/*
 * Carries the attribute values set for one category, identified by name, version and id.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class CategoryValue {
	public string Name { get; set; }
	public int Version { get; set; }
	public long Id { get; set; }
	public AttributeValue[] Attributes { get; set; }
}
