/*
 * Searchable model of a contract row in table CONHDRA. Each property's Mapping attribute gives its
 * column, description and search flags. The ISearchableModel members pass either this instance or
 * the Contract type to BcPluginFunctions to get search properties and column names.
 */
using System.Collections.Generic;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Library.Models
{
	public class Contract : ISearchableModel
    {
		#region Mapped Properties      

		/// <summary>
		/// The first six properties are both Searchable and CaseSensitive; the last three are
		/// case-sensitive but not Searchable.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "CO_CONTRACT", ColumnDescription = "Contract Number", CaseSensitive = true, Searchable = true)]
		public string COContract { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_KEY", ColumnDescription = "Contract Key", CaseSensitive = true, Searchable = true)]
		public string COKey { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_STATUS", ColumnDescription = "Contract Status", CaseSensitive = true, Searchable = true)]
		public string COStatus { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_CUSNUM", ColumnDescription = "Customer Code", CaseSensitive = true, Searchable = true)]
		public string COCustomerCode { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_BLDGSUPV", ColumnDescription = "Building Supervisor", CaseSensitive = true, Searchable = true)]
		public string COBldgSupv { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_JOBNUM", ColumnDescription = "Job Number", CaseSensitive = true, Searchable = true)]
		public string COJobNum { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_DESCR", ColumnDescription = "Contract Description", CaseSensitive = true)]
		public string CODescr { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_NAME", ColumnDescription = "Contract Name", CaseSensitive = true)]
		public string COName { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "CO_DATE", ColumnDescription = "Contract Date", CaseSensitive = true)]
		public string CODate { get; set; }
		#endregion

		/// <summary>
		/// Passes this instance, unlike GetColumnNames, which passes only the type.
		/// </summary>
		public List<SearchProperty> GetSearchProperties()
		{
			return BcPluginFunctions.GetSearchProperties(this);
		}

		public List<string> GetColumnNames()
		{
			return BcPluginFunctions.GetColumnNames<Contract>();
		}
		/// <summary>
		/// Fixed table name paired with the CO_ columns mapped above.
		/// </summary>
		public string GetTableName()
		{
			return "CONHDRA";
		}

		/// <summary>
		/// Contracts have no fixed filter, so each call returns a new empty list.
		/// </summary>
		public List<SearchProperty> GetFilterProperties()
		{
			return new List<SearchProperty>();
		}
	}
}
