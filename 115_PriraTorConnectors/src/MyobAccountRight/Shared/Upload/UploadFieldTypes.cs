/*
 * Names the value types an upload field can have as string constants, with a one-element array for
 * each type and a combined list. Every property builds a new array on each read, so callers may
 * change the result freely.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.MyobAccountRight.Shared.Upload
{
	public static partial class UploadFieldTypes
	{
		public const string Boolean = "Boolean";
		public const string Currency = "Currency";
		public const string Date = "Date";
		public const string Decimal = "Decimal";
		public const string Integer = "Integer";
		public const string String = "String";
		
		public static string[] BooleanTypes
		{
			get
			{
				return new string[] { Boolean };
			}
		}
		
		public static string[] StringTypes
		{
			get
			{
				return new string[] { String };
			}
		}
		
		public static string[] CurrencyTypes
		{
			get
			{
				return new string[] { Currency };
			}
		}
		
		public static string[] DateTypes
		{
			get
			{
				return new string[] { Date };
			}
		}
		
		public static string[] DecimalTypes
		{
			get
			{
				return new string[] { Decimal };
			}
		}
		
		public static string[] IntegerTypes
		{
			get
			{
				return new string[] { Integer };
			}
		}
		
		/// <summary>
		/// Concatenates the single-type lists in the order String, Boolean, Currency, Date,
		/// Decimal, Integer, giving six entries. This differs from the order the constants are
		/// declared in, so code that relies on position must follow this property's order.
		/// </summary>
		public static string[] CommonTypes
		{
			get
			{
				List<string> types = new List<string>();
				types.AddRange(UploadFieldTypes.StringTypes);
				types.AddRange(UploadFieldTypes.BooleanTypes);
				types.AddRange(UploadFieldTypes.CurrencyTypes);
				types.AddRange(UploadFieldTypes.DateTypes);
				types.AddRange(UploadFieldTypes.DecimalTypes);
				types.AddRange(UploadFieldTypes.IntegerTypes);
				return types.ToArray();
			}
		}
	}
}
