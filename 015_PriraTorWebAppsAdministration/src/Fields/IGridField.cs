/*
 * The common shape of fields shown as a grid: the column fields, the display mode, the position,
 * the field name and the display name.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields.LookupGrid;

namespace PriraTor.WebApps.Administration.Fields
{
	public interface IGridField
	{ 
		List<Field> Columns { get; set; }
		
		GridDisplay GridDisplay { get; set; }
		
		GridPosition GridPosition { get; set; }

		string FieldName { get; set; }

		string DisplayName { get; set; }
	}
}
