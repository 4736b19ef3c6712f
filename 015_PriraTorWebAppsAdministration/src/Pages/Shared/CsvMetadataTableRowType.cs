namespace PriraTor.WebApps.Administration.Pages.Shared
{
	public enum CsvMetadataTableRowType : int
	{ 
		Header = 0,
		Data = 1,
		Grid = 2
	}
}
