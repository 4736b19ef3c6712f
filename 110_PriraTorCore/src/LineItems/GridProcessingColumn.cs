/*
 * Describes one column of a line-item grid: it links an input column index with an output position
 * and holds the configuration objects that decide how its cells are typed, cleaned and validated.
 * Input-side settings (format, validation text, validation flag) are read from InputColumn when
 * one is attached and from private backing fields otherwise, and each setter writes to both.
 * ColumnFormat prefers the output format unless it is Any, and otherwise falls back to the input
 * format. The constructor calls Clear, which creates the column-index dependency lists, and Copy
 * rebuilds those lists so that editing a copy's lists leaves the original's unchanged.
 */
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.LineItems;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PriraTor.Core.LineItems
{
	public class GridProcessingColumn
	{
		public GridProcessingColumn(int input_column_index, KfiFieldConfiguration kfi_field, GridSourceTypes grid_source)
		{
			SourceInputColumn = input_column_index;
			_kfiField = kfi_field;
			_gridSource = grid_source;

			// The column starts with no output, so IsOutput stays false until OutputPosition is
			// set to 0 or more.
			OutputPosition = -1;

			// Clear must run here because it creates the lists that RequiredForOutput and Copy
			// dereference, and it also sets AllowMapping to true and SearchType to None.
			Clear();
		}
		//
		//Input and Output
		//
		/// <summary>
		/// the column index in the OCR result set. -1 if the column dose not have OCR input 
		/// </summary>
		internal int SourceInputColumn { get; set; }
		/// <summary>
		/// the column index in the final result set. -1 if the column dose not have output 
		/// </summary>
		public int OutputPosition { get; set; }
		public bool IsInput => SourceInputColumn > -1;
		public bool IsOutput => OutputPosition > -1;
		/// <summary>
		/// True only when both indices are negative, for example SourceInputColumn = -1 and
		/// OutputPosition = -1.
		/// </summary>
		internal bool IsUnmapped => (!IsInput && !IsOutput);
		/// <summary>
		/// is the column computed. if not then it has be valid for the input data 
		/// </summary>
		public bool IsComputedOutput => IsOutput && !IsInput;


		//
		//Referenced
		//
		internal List<int> ReferencedColumns { get; set; }
		internal List<int> ReferencedBy { get; set; }
		internal List<int> InputValidationColumns { get; set; }
		internal List<int> OutputValidationColumns { get; set; }
		internal List<int> ReferencedByInputValidation { get; set; }
		internal List<int> ReferencedByOutputValidation { get; set; }
		internal List<int> ProcessingTree { get; set; }



		/// <summary>
		/// allow mapp source columns to this columns
		/// </summary>
		public bool AllowMapping { get; set; }
		/// <summary>
		/// A column that is not output itself is still required when ReferencedBy holds at least
		/// one column index.
		/// </summary>
		public bool RequiredForOutput => IsOutput || (ReferencedBy.Count > 0);
		internal GridInputColumnConfiguration InputColumn { get; set; }
		public GridOutputColumnConfiguration OutputColumn { get; set; }
		/// <summary>
		/// With no output configuration, the value is taken from the cell value itself.
		/// </summary>
		internal CellValueSources AlternateSource => OutputColumn?.AlternateSource ?? CellValueSources.CellValue;
		public bool ReadOnly => OutputColumn?.ReadOnly == true;

		public int DisplayWidth { get; set; }

		/// <summary>
		/// display the input format as an option.
		/// </summary>
		public bool CanSetInputFormatType
		{
			get
			{
				if (IsInput)
				{
					if (_gridSource == GridSourceTypes.CloudUpload ||
						_gridSource == GridSourceTypes.Upload)
					{
						// A null InputColumn or FormatType makes the left side null, which is not
						// equal to String, so the result is true.
						return InputColumn?.FormatType?.DataType != CellFormatTypes.String;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// the input type of the column set by the users
		/// </summary>
		public ICellFormat InputFormat
		{
			get
			{
				if (!IsInput)
					return AnyCellFormat.SharedInstance;

				// A configured format wins; otherwise the value stored by the setter is used,
				// which is AnyCellFormat until something is set.
				return this?.InputColumn?.FormatType ?? _inputFormat;
			}
			set
			{
				// The same test as CanSetInputFormatType, so columns from non-upload sources and
				// columns without input throw here.
				if (!CanSetInputFormatType)
				{
					throw new InvalidOperationException("Input Format Type can not be set for this column");
				}

				_inputFormat = value;

				// The value is stored in both places so the getter gives the same result whether
				// or not InputColumn is attached.
				if (InputColumn != null)
					InputColumn.FormatType = value;
			}
		}
		public ICellFormat ColumnFormat
		{
			get
			{
				var format = OutputColumn?.FormatType;
				// An output format of Any defers to the input format; for example, output Any and
				// input Decimal gives Decimal.
				if (format != null && format.DataType != CellFormatTypes.Any)
				{
					return format;
				}

				return InputFormat;
			}
		}
		public bool IsNumericType => ColumnFormat.IsNumeric;
        public static bool IsNumericFormat(CellFormatTypes format)
		{
			return ((format == CellFormatTypes.Currency) ||
				(format == CellFormatTypes.Decimal) ||
				(format == CellFormatTypes.Integer));
		}

		internal IEnumerable<string> InputReplaceRegexes
		{
			get
			{
				if (IsInput && InputColumn is not null)
				{
					if (InputColumn.UseReplaceRegexes)
					{
						// A missing list is treated as empty before it is passed through
						// ReplaceNullsWithEmpty.
						return (InputColumn.ReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty();
					}
				}
				return Enumerable.Empty<string>();
			}
		}

		internal IEnumerable<string> OutputReplaceRegexes
		{
			get
			{
				if (IsOutput && OutputColumn != null)
				{
					if (OutputColumn.UseReplaceRegexes)
					{
						return (OutputColumn.ReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty();
					}
				}
				return Enumerable.Empty<string>();
			}
		}

		public string InputValueValidation
		{
			get
			{
				if (!IsInput)
					return string.Empty;

				if (InputColumn is null)
					return _inputValueValidation;

				return InputColumn.ValueValidationText ?? string.Empty;
			}
			set
			{
				// Validation text can be set only on input columns whose grid source is not OCR.
				if (!IsInput || _gridSource == GridSourceTypes.OCR)
				{
					throw new InvalidOperationException("Input Validation Text can not be set for this column");
				}

				_inputValueValidation = value;

				if (InputColumn != null)
					InputColumn.ValueValidationText = value;
			}
		}

		public bool InputValueValidationEnabled
		{
			get
			{
				if (!IsInput)
					return false;

				if (InputColumn is null)
					return _inputValueValidationEnabled;

				// Only the RegEx validation type counts as enabled; every other type reads as
				// disabled.
				return InputColumn.ValueValidationType == ColumnValidationTypes.RegEx;
			}
			set
			{
				if (!IsInput || _gridSource == GridSourceTypes.OCR)
				{
					throw new InvalidOperationException("Input Validation can not be enabled for this column");
				}

				_inputValueValidationEnabled = value;

				if (InputColumn != null)
				{
					// Disabling stores None, which replaces whatever validation type was set
					// before.
					var validation = ColumnValidationTypes.None;
					if (value)
						validation = ColumnValidationTypes.RegEx;
					InputColumn.ValueValidationType = validation;
				}
			}
		}
		internal IEnumerable<string> OcrReplaceRegex
		{
			get
			{
				// When an output format exists, its data type takes precedence over the input
				// format's type.
				var base_set = GetReplaceRegexForCellType(OutputColumn?.FormatType?.DataType ?? InputFormat.DataType, _kfiField);
				if (base_set.Count() > 1)
				{
					return base_set;
				}

				return Enumerable.Empty<string>();
			}
		}


		/// <summary>
		/// Returns the kfi field's cleanup patterns for Integer, Decimal, Currency or Date only
		/// when that type's cleanup flag is on; Any, String and all other types get an empty set.
		/// </summary>
		private IEnumerable<string> GetReplaceRegexForCellType(CellFormatTypes format, KfiFieldConfiguration kfi_field)
		{
			//invalid type 
			if (format == CellFormatTypes.Any)
				return Array.Empty<string>();
			if (format == CellFormatTypes.String)
				return Array.Empty<string>();

			if (format == CellFormatTypes.Integer)
			{
				if (kfi_field.UseGridIntegerCleanUp)
				{
					return (kfi_field.GridIntegerReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty();
				}
			}
			else if (format == CellFormatTypes.Decimal)
			{
				if (kfi_field.UseGridDecimalCleanUp)
				{
					return (kfi_field.GridDecimalReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty();
				}
			}
			else if (format == CellFormatTypes.Currency)
			{
				if (kfi_field.UseGridCurrencyCleanUp)
				{
					return (kfi_field.GridCurrencyReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty();
				}
			}
			else if (format == CellFormatTypes.Date)
			{
				if (kfi_field.UseGridDateCleanUp)
				{
					return (kfi_field.GridDateReplaceRegexes ?? new List<string>()).ReplaceNullsWithEmpty();
				}
			}

			return Enumerable.Empty<string>();
		}

		public bool Hide => OutputColumn?.Hide == true;


		public CellSearchType SearchType { get; set; }


		[MemberNotNull(nameof(ReferencedColumns))]
		[MemberNotNull(nameof(ReferencedBy))]
		[MemberNotNull(nameof(InputValidationColumns))]
		[MemberNotNull(nameof(OutputValidationColumns))]
		[MemberNotNull(nameof(ReferencedByInputValidation))]
		[MemberNotNull(nameof(ReferencedByOutputValidation))]
		[MemberNotNull(nameof(ProcessingTree))]
		internal void Clear()
		{
			ReferencedColumns = new List<int>();
			ReferencedBy = new List<int>();
			InputValidationColumns = new List<int>();
			OutputValidationColumns = new List<int>();
			ReferencedByInputValidation = new List<int>();
			ReferencedByOutputValidation = new List<int>();
			ProcessingTree = new List<int>();

			AllowMapping = true;
			InputColumn = null;
			OutputColumn = null;
			SearchType = CellSearchType.None;
		}

		internal GridProcessingColumn Copy()
		{
			// MemberwiseClone copies scalar values and the configuration references as they are;
			// the lists are rebuilt below so that dependency edits on the copy stay separate from
			// the original.
			var new_class = (GridProcessingColumn)MemberwiseClone();

			new_class.ReferencedColumns = ReferencedColumns.ToList();
			new_class.ReferencedBy = ReferencedBy.ToList();
			new_class.InputValidationColumns = InputValidationColumns.ToList();
			new_class.OutputValidationColumns = OutputValidationColumns.ToList();
			new_class.ReferencedByInputValidation = ReferencedByInputValidation.ToList();
			new_class.ReferencedByOutputValidation = ReferencedByOutputValidation.ToList();
			new_class.ProcessingTree = ProcessingTree.ToList();

			return new_class;
		}


		private readonly KfiFieldConfiguration _kfiField;
		private readonly GridSourceTypes _gridSource;
		private ICellFormat _inputFormat = AnyCellFormat.SharedInstance;
		private string _inputValueValidation = string.Empty;
		private bool _inputValueValidationEnabled;
	}
}
