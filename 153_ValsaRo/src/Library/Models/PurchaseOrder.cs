/*
 * Searchable model of a purchase order header in table POHEADA. Each property's Mapping attribute
 * gives its column, description, type and search flags. The ISearchableModel members pass either
 * this instance or the PurchaseOrder type to BcPluginFunctions.
 */
using System;
using System.Collections.Generic;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Library.Models
{
	public class PurchaseOrder : ISearchableModel
	{
		#region Mapped Properties
		/// <summary>
		/// PO number, vendor code and job number are the only Searchable columns, and of these only
		/// the vendor code is case-sensitive.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "PO_PONUM", ColumnDescription = "Number", Searchable = true)]
		public string PoNumber { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "PO_DATE", ColumnDescription = "Date")]
		public DateTime PoDate { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "PO_VENNO", ColumnDescription = "Vendor Code", CaseSensitive = true, Searchable = true)]
		public string PoVenNo { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "PO_JOBNUM", ColumnDescription = "Job No", Searchable = true)]
		public string PoJobNo { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "PO_CSTCTR", ColumnDescription = "Cost Centre")]
		public string PoCostCtr { get; set; }

		/// <summary>
		/// From here on the cost and value columns are mapped with ColumnType decimal; the status
		/// and issued-against columns are the exceptions and stay strings.
		/// </summary>
		[Mapping(ColumnType = typeof(decimal), ColumnName = "PO_TOT_COST", ColumnDescription = "Total Cost")]
		public decimal PoTotalCost { get; set; }

		[Mapping(ColumnType = typeof(decimal), ColumnName = "PO_MATCHED", ColumnDescription = "Matched?")]
		public decimal PoMatched { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "PO_COMPLETE", ColumnDescription = "Status")]
		public string PoComplete { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "PO_ISSUED_AGNST", ColumnDescription = "Issued Against?")]
		public string PoIssuedAgainst { get; set; }

		[Mapping(ColumnType = typeof(decimal), ColumnName = "PO_ISSU_VAL", ColumnDescription = "Issued Value")]
		public decimal PoIssuedValue { get; set; }

		[Mapping(ColumnType = typeof(decimal), ColumnName = "PO_CANC_VAL", ColumnDescription = "Cancelled Value")]
		public decimal PoCancValue { get; set; }

		[Mapping(ColumnType = typeof(decimal), ColumnName = "PO_WRITE_OFF", ColumnDescription = "Written Off")]
		public decimal PoWriteOff { get; set; }

		[Mapping(ColumnType = typeof(decimal), ColumnName = "PO_TOT_GSTCST", ColumnDescription = "Total GST Inc Cost")]
		public decimal PoTotalGstCost { get; set; }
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
			return BcPluginFunctions.GetColumnNames<PurchaseOrder>();
		}
		/// <summary>
		/// Fixed table name paired with the PO_ columns mapped here.
		/// </summary>
		public string GetTableName()
		{
			return "POHEADA";
		}

		/// <summary>
		/// Purchase orders have no fixed filter, so each call returns a new empty list.
		/// </summary>
		public List<SearchProperty> GetFilterProperties()
		{
			return new List<SearchProperty>();
		}
	}
}
