using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;


namespace PriraTor.Connectors.Leap.ApiClients.Models
{
	/// <summary>
	/// This describes one printed column of an invoice layout. The wire names are camelCase.
	/// </summary>
	[DataContract]
	public class InvoiceLayoutPrintColumn
	{
		/// <summary>
		/// This is the column key, which is separate from the header text in ColumnTitle.
		/// </summary>
		[DataMember(Name="name", EmitDefaultValue=false)]
		public string Name {get; set;}
		/// <summary>
		/// Title displayed on column header
		/// </summary>
		[DataMember(Name="columnTitle", EmitDefaultValue=false)]
		public string ColumnTitle {get; set;}
		/// <summary>
		/// Indicate column should be displayed or not
		/// </summary>
		[DataMember(Name="display", EmitDefaultValue=false)]
		public bool? Display {get; set;}
		/// <summary>
		/// Display column order compared to all other columns
		/// </summary>
		[DataMember(Name="columnOrder", EmitDefaultValue=false)]
		public int? ColumnOrder {get; set;}
		/// <summary>
		/// This is a title kept separately from columnTitle. Both are sent independently.
		/// </summary>
		[DataMember(Name="listTitle", EmitDefaultValue=false)]
		public string ListTitle {get; set;}
		/// <summary>
		/// This is kept as free text. Nothing here checks it against DataType.
		/// </summary>
		[DataMember(Name="format", EmitDefaultValue=false)]
		public string Format {get; set;}
		/// <summary>
		/// String, number, currency, integer, date, time, datetime
		/// </summary>
		[DataMember(Name="dataType", EmitDefaultValue=false)]
		public string DataType {get; set;}
		/// <summary>
		/// Value should be tallied at the end of total column in pdf.
		/// </summary>
		[DataMember(Name="total", EmitDefaultValue=false)]
		public bool? Total {get; set;}
		/// <summary>
		/// Value should be averaged at the end of  column in pdf.
		/// </summary>
		[DataMember(Name="average", EmitDefaultValue=false)]
		public bool? Average {get; set;}
	}
}
