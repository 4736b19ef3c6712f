/*
 * Holds the named, typed values set for one attribute.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class AttributeValue {
	public string Name { get; set; }
	public AttributeTypes Type { get; set; }
	public object[] Values { get; set; }
}
