/*
 * A lookup grid field that implements IGridField and adds an import source. The grid is placed on
 * the Right unless set otherwise.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields.LookupGrid;

namespace PriraTor.WebApps.Administration.Fields
{
	public class LookupGridField : Field, IGridField
	{
		public GridPosition GridPosition { get; set; } = GridPosition.Right;
		
		public List<Field> Columns { get; set; }
		
		public LookupGridImportSource ImportSource { get; set; }
		
		public GridDisplay GridDisplay { get; set; }
	}
}
