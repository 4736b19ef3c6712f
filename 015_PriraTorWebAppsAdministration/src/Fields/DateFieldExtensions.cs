/*
 * Maps a date field's Format pattern to the style number that SQL Server's CONVERT function takes.
 */
namespace PriraTor.WebApps.Administration.Fields
{
	public static class DateFieldExtensions
	{
		/// <summary>
		/// Returns a format number using http://www.sqlservertutorial.net/sql-server-basics/sql-server-convert/
		/// </summary>
		/// <param name="field"></param>
		/// <returns></returns>
		public static int? GetSqlConvertFormat(this DateField field)
		{
			// Matching is exact and case-sensitive. "dd/mm/yyyy" gives 103, but "DD/MM/YYYY", a
			// padded pattern or a null Format falls to default and gives null. A null field
			// throws.
			switch (field.Format)
			{
				case "dd/mm/yyyy":
					return 103;
				case "dd.mm.yyyy":
					return 104;
				case "dd-mm-yyyy":
					return 105;
				case "mm/dd/yy":
					return 1;
				case "mm/dd/yyyy":
					return 101;
				case "mm-dd-yy":
					return 10;
				case "mm-dd-yyyy":
					return 110;
				case "yy/mm/dd":
					return 11;
				case "yyyy.mm.dd":
					return 102;
				case "yyyy-mm-dd":
					return 23;
				case "yyyy/mm/dd":
					return 111;
				case "yyyymmdd":
					return 112;
				// A null result means no style number matches, so callers must handle a missing
				// value.
				default:
					return null;
			}
		}
	}
}
