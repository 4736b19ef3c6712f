/*
 * Searchable model of a job row in table JCHEADA. Mapping attributes give each property's column
 * and flags. The ISearchableModel members pass either this instance or the Job type to
 * BcPluginFunctions.
 */
using System.Collections.Generic;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Library.Models
{
	public class Job : ISearchableModel
	{
		#region Mapped Properties
		/// <summary>
		/// The job number and the three address lines are Searchable; all eight columns are marked
		/// case-sensitive.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "JC_JOBNUM", ColumnDescription = "Number", CaseSensitive = true, Searchable = true)]
		public string JobNumber { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_ADDR1", ColumnDescription = "Address 1", CaseSensitive = true, Searchable = true)]
		public string Address1 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_ADDR2", ColumnDescription = "Address 2", CaseSensitive = true, Searchable = true)]
		public string Address2 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_ADDR3", ColumnDescription = "Address 3", CaseSensitive = true, Searchable = true)]
		public string Address3 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_DESC1", ColumnDescription = "Description 1", CaseSensitive = true)]
		public string Description1 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_DESC2", ColumnDescription = "Description 2", CaseSensitive = true)]
		public string Description2 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_CUSNAM", ColumnDescription = "Customer Name", CaseSensitive = true)]
		public string CustomerName { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "JC_JOBMGR", ColumnDescription = "Job Manager", CaseSensitive = true)]
		public string JobManager { get; set; }
		#endregion

		public List<SearchProperty> GetSearchProperties()
		{
			return BcPluginFunctions.GetSearchProperties(this);
		}

		public List<string> GetColumnNames()
		{
			return BcPluginFunctions.GetColumnNames<Job>();
		}
		/// <summary>
		/// Fixed table name paired with the JC_ columns mapped here.
		/// </summary>
		public string GetTableName()
		{
			return "JCHEADA";
		}

		/// <summary>
		/// Jobs have no fixed filter, so each call returns a new empty list.
		/// </summary>
		public List<SearchProperty> GetFilterProperties()
		{
			return new List<SearchProperty>();
		}
	}
}
