/*
 * Lists the attribute definitions that make up one row.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class RowInfo {
	public AttributeInfo[] Attributes { get; set; }
}
