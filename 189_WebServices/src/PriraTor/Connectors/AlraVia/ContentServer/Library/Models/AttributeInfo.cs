/*
 * Describes one attribute definition of a category: its type, value-count bounds, whether it is
 * required, current and allowed values, and display sizing.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

public class AttributeInfo {
	public string DisplayName { get; set; }
	public AttributeTypes Type { get; set; }
	public int MinValues { get; set; }
	public int MaxValues { get; set; }
	public bool Required { get; set; }
	public Array Values { get; set; }
	public Array ValidValues { get; set; }
	public bool ShowTime { get; set; }
	public int Rows { get; set; }
	public int Columns { get; set; }
	public int DisplayLength { get; set; }
	public int Length { get; set; }
	public bool AllowGroups { get; set; }
}
