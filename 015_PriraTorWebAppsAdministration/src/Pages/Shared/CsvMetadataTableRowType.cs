/*
 * The kind of a CSV metadata table row: header, data or grid. Row and FixedField share value 1
 * with Data, and Collection shares 2 with Grid. Those names read back as the same values, but
 * ToString returns one name per value, and which one it picks is not defined.
 */
namespace PriraTor.WebApps.Administration.Pages.Shared
{
	// Another first-commit type of the same name is also in the settings graph; XmlSerializer needs
	// distinct type names (element names are unchanged).
	[System.Xml.Serialization.XmlType("SharedCsvMetadataTableRowType")]
	public enum CsvMetadataTableRowType : int
	{ 
		Header = 0,
		Data = 1,
		Grid = 2,
		// The forms CSV metadata output's (051) names for a data row and a grid (collection) row.
		Row = Data,
		Collection = Grid,
		// The indexing CSV metadata output's (056) name for a data row of fixed fields.
		FixedField = Data
	}
}
