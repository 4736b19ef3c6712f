/*
 * Lists the attribute values filled in for one row.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class RowValue {
	public AttributeValue[] Attributes { get; set; }
}
