/*
 * Searchable model of a GL account row in table GLCHRTA, with a fixed filter that keeps only rows
 * whose CA_APVALID column equals Y.
 */
using System.Collections.Generic;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Library.Models
{
	public class GlAccount : ISearchableModel
    {
		#region Mapped Properties
		/// <summary>
		/// Number and Description are the Searchable columns, and both are case-insensitive; Group
		/// and Type are only mapped.
		/// </summary>
		[Mapping(ColumnName = "CA_ACCOUNT", ColumnDescription = "GL Account", Searchable = true, CaseSensitive = false)]
        public string Number { get; set; }

		[Mapping(ColumnName = "CA_DESCR", ColumnDescription = "Description", Searchable = true)]
		public string Description { get; set; }

		[Mapping(ColumnName = "CA_ACGROUP", ColumnDescription = "Account Group")]
		public string Group { get; set; }

		[Mapping(ColumnName = "CA_DESCR", ColumnDescription = "Account Type")]
		public string Type { get; set; }
		#endregion

		public List<SearchProperty> GetSearchProperties()
		{
			return BcPluginFunctions.GetSearchProperties(this);
		}

		public List<string> GetColumnNames()
		{
			return BcPluginFunctions.GetColumnNames<GlAccount>();
		}
		public string GetTableName()
		{
			return "GLCHRTA";
		}

		public List<SearchProperty> GetFilterProperties()
		{
			// Each call builds a new list; its single filter compares CA_APVALID to Y
			// case-sensitively.
			return new List<SearchProperty>()
			{
				new SearchProperty()
				{
					ColumnName = "CA_APVALID",
					Type = typeof(string),
					Value = "Y",
					CaseSensitive = true
				}
			};
		}
	}
}
