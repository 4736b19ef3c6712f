/*
 * Searchable model of a user row in table COTABLG. Mapping attributes give each property's column
 * and flags. The ISearchableModel members pass either this instance or the User type to
 * BcPluginFunctions.
 */
using System.Collections.Generic;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Library.Models
{
	public class User : ISearchableModel
    {
		#region Mapped Properties
		/// <summary>
		/// All six columns are both Searchable and case-sensitive.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "COTG_CODE", ColumnDescription = "User Code", CaseSensitive = true, Searchable = true)]
		public string UserCode { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "COTG_NAME", ColumnDescription = "User Name", CaseSensitive = true, Searchable = true)]
		public string UserName { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "COTG_CATCODE", ColumnDescription = "Catalouge Code", CaseSensitive = true, Searchable = true)]
		public string UserCatCode { get; set; }

		/// <summary>
		/// The active flag is a string column, not a bool.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "COTG_ACTIVE", ColumnDescription = "Active", CaseSensitive = true, Searchable = true)]
		public string UserActive { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "COTG_MANAGER", ColumnDescription = "Manager", CaseSensitive = true, Searchable = true)]
		public string UserManager { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "COTG_EMAIL", ColumnDescription = "Email", CaseSensitive = true, Searchable = true)]
		public string UserEmail { get; set; }
		#endregion

		public List<SearchProperty> GetSearchProperties()
		{
			return BcPluginFunctions.GetSearchProperties(this);
		}

		public List<string> GetColumnNames()
		{
			return BcPluginFunctions.GetColumnNames<User>();
		}
		/// <summary>
		/// Fixed table name paired with the COTG_ columns mapped here.
		/// </summary>
		public string GetTableName()
		{
			return "COTABLG";
		}

		/// <summary>
		/// Users have no fixed filter, so each call returns a new empty list.
		/// </summary>
		public List<SearchProperty> GetFilterProperties()
		{
			return new List<SearchProperty>();
		}
	}
}
