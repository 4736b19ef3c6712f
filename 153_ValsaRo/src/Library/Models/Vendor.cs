/*
 * Searchable model of a vendor row in table VENMASA, with a fixed filter on VM_VTYPE equal to P.
 * Mapping attributes give each property's column and flags. The ISearchableModel members pass
 * either this instance or the Vendor type to BcPluginFunctions.
 */
using System;
using System.Collections.Generic;
using ValsaRo.Library.Interfaces;

namespace ValsaRo.Library.Models
{
	public class Vendor : ISearchableModel
	{
		#region Mapped Properties
		/// <summary>
		/// Code, name and ABN are the Searchable columns; the code and name are case-sensitive, the
		/// ABN is not.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "VM_VENNO", ColumnDescription = "Code", Searchable = true, CaseSensitive = true)]
		public string VendorCode { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_NAME", ColumnDescription = "Name", Searchable = true, CaseSensitive = true)]
		public string VendorName { get; set; }

		[Mapping(ColumnType = typeof(long), ColumnName = "VM_ABN", ColumnDescription = "ABN", Searchable = true)]
		public string VendorAbn { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_ADD1", ColumnDescription = "Address 1")]
		public string VendorAdd1 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_ADD2", ColumnDescription = "Address 2")]
		public string VendorAdd2 { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_CITY", ColumnDescription = "City")]
		public string VendorCity { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_STATE", ColumnDescription = "State")]
		public string VendorState { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_ZIP", ColumnDescription = "Postcode")]
		public string VendorZip { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_CATG", ColumnDescription = "Category")]
		public string VendorCategory { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_VTYPE", ColumnDescription = "Type")]
		public string VendorType { get; set; }

		/// <summary>
		/// Read by ScriptObject.VendorSortCode after a session lookup.
		/// </summary>
		[Mapping(ColumnType = typeof(string), ColumnName = "VM_SORTCODE", ColumnDescription = "Sort Code")]
		public string VendorSortCode { get; set; }

		[Mapping(ColumnType = typeof(string), ColumnName = "VM_DEFEXPAC", ColumnDescription = "Default Expense Account")]
		public string VendorDefExpAc { get; set; }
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
			return BcPluginFunctions.GetColumnNames<Vendor>();
		}
		/// <summary>
		/// Fixed table name paired with the VM_ columns mapped here.
		/// </summary>
		public string GetTableName()
		{
			return "VENMASA";
		}

		public List<SearchProperty> GetFilterProperties()
		{
			// Each call builds a new list with one filter, whose CaseSensitive is left at its
			// default of false.
			return new List<SearchProperty>()
			{
				new SearchProperty()
				{
					ColumnName = "VM_VTYPE",
					Type = typeof(string),
					Value = "P"
				}
			};
		}
	}
}
