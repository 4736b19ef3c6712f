/*
 * Holds the editable settings of a database search and converts them to and from a
 * DbSearchConfiguration. The settings cover the data source, the table or query text, the
 * delimiters, the result options and the per-column info. The static factories build it from a
 * stored search configuration, then set the table text and data source from a field, lookup
 * settings or a grid output column. ApplyToDbSearchColumns writes everything back.
 * ApplyRetainedValuesToDbSearchColumns later refreshes only the retained search values, matching
 * columns by the position that ColumnsToSave gives both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Kfis.Data;

public class DbSearchSettings
{
	//== Base DataSource Settings ==
	
	public DataSourceConnectionSettings DataSource { get; set; }
	public string TableName { get; set; }

	//== Search Controls Settings ==

	public string ColumnDelimiter { get; set; }
	public string RowDelimiter { get; set; }
	public string DateDelimiter { get; set; }

	public string SearchTitle { get; set; }

	public int MaxRows { get; set; }
	public bool ResultsInSearchOrder { get; set; }
	public bool AllowMultiSelect { get; set; }
	public bool AllowEditCellValues { get; set; }
	public bool HideSearchCriteriaAndRunSearch { get; set; }

	public List<DbColumnInfo> Columns { get; set; }
	public bool HideLockedSearchCriteria { get; set; }


	public DbSearchSettings()
	{
		TableName = string.Empty;

		ColumnDelimiter = string.Empty;
		RowDelimiter = string.Empty;
		// "#" is the date delimiter only for a new instance; CreateFromDbSearchColumns turns a
		// null stored delimiter into an empty string instead.
		DateDelimiter = "#";

		SearchTitle = "Search for ";

		MaxRows = 0;
		ResultsInSearchOrder = false;
		AllowMultiSelect = false;
		AllowEditCellValues = false;
		HideSearchCriteriaAndRunSearch = false;

		Columns = [];
	}

	public void ApplyToDbSearchColumns(DbSearchConfiguration db_search)
	{
		var columns_to_save = ColumnsToSave();
		// DisplayName and the operator are stored empty when they equal the column name or the
		// type's default operator, so only real overrides are saved.
		db_search.Columns = columns_to_save.Select(column => new DbSearchColumnConfiguration
		{
			Name = column.Name,
			DisplayName = column.DisplayName != column.Name ? column.DisplayName : string.Empty,

			PreviousOperator = column.Operator != DbDataType.DefaultOperatorForDbDataType(column.Type) ? column.Operator : string.Empty,
			PreviousSearch = column.Value,
			State = column.State,

			ColumnType = column.Type,
			ColumnCase = column.CaseType,
			AllowSearching = column.AllowSearching,
			ShowInResults = column.ShowInResults,
			IncludeInOutput = column.IncludeInOutput,
			SearchPosition = column.SearchPosition
		}).ToList();

		db_search.ResultsInSearchOrder = ResultsInSearchOrder;
		db_search.SearchTitle = SearchTitle;
		db_search.HideSearchCriteriaAndRunSearch = HideSearchCriteriaAndRunSearch;
		db_search.AllowMultiSelect = AllowMultiSelect;
		db_search.AllowEditCellValues = AllowEditCellValues;
		db_search.MaxRows = MaxRows;
		db_search.ColumnDelimiter = ColumnDelimiter;
		db_search.DateDelimiter = DateDelimiter;
		db_search.RowDelimiter = RowDelimiter;
		db_search.HideLockedSearchCriteria = HideLockedSearchCriteria;
	}

	public void ApplyRetainedValuesToDbSearchColumns(DbSearchConfiguration db_search)
	{
		var columns = ColumnsToSave();
		// Columns are matched by position, so when the counts differ the saved list no longer
		// lines up and nothing is changed.
		if (db_search.Columns.Count != columns.Count)
		{
			return;
		}

		for (int i = 0; i < columns.Count; i++)
		{
			var info = columns[i];
			// Only columns marked Retain get their operator and search value refreshed; all others
			// keep what was saved.
			if (info.State != DbColumnStates.Retain)
			{
				continue;
			}

			var column = db_search.Columns[i];
			if (info.Operator != DbDataType.DefaultOperatorForDbDataType(info.Type))
			{
				column.PreviousOperator = info.Operator;
			}
			else
			{
				column.PreviousOperator = string.Empty;
			}

			column.PreviousSearch = info.Value;
		}
	}

	/// <summary>
	/// Keeps the used columns plus any unused ones that were modified and drops the rest. It
	/// numbers SearchPosition in that order, used columns first, then re-sorts by DeclaredPosition.
	/// Example: A (used, 0), B (unused and unmodified, 1), C (unused but modified, 2) and D (used,
	/// 3) get positions A=0, D=1, C=2 and come back as A, C, D, with B left out.
	/// </summary>
	private List<DbColumnInfo> ColumnsToSave()
	{
		var columns = new List<DbColumnInfo>(Columns.Count);

		//used columns first
		columns.AddRange(Columns.Where(column_info => column_info.IsUsed));
		//unused and modified at the end
		columns.AddRange(Columns.Where(column_info => column_info.IsUsed == false && column_info.IsModified));

		for (int i = 0; i < columns.Count; i++)
		{
			// The list holds the same objects as Columns, so every call also renumbers
			// SearchPosition on the columns of this instance.
			columns[i].SearchPosition = i;
		}

		//order as configured
		columns = columns.OrderBy(c => c.DeclaredPosition).ToList();

		return columns;
	}

	/// <summary>
	/// Keeps the columns shown in results or included in output. With ResultsInSearchOrder they
	/// stay in the current Columns order; otherwise they are sorted by DeclaredPosition.
	/// </summary>
	public List<DbColumnInfo> ColumnsToSelect()
	{
		var columns = Columns.Where(c => c.ShowInResults || c.IncludeInOutput);
		if (!ResultsInSearchOrder)
		{
			columns = columns.OrderBy(c => c.DeclaredPosition);
		}
		return columns.ToList();
	}

	public List<DbColumnInfo> ColumnsToSearch() => Columns.Where(c => c.AllowSearching).ToList();

	public DbSearchSettings Clone()
	{
		// MemberwiseClone copies the scalar and string settings. DataSource and the column list
		// are then replaced through DeepClone and Clone rather than shared with this instance.
		var clone = (DbSearchSettings)MemberwiseClone();

		clone.DataSource = DataSource?.DeepClone();
		clone.Columns = Columns.Select(column => column.Clone()).ToList();

		return clone;
	}

	public static DbSearchSettings CreateFromDbSearchColumns(DbSearchConfiguration db_search)
	{
		// A null configuration gives null rather than default settings.
		if (db_search == null)
		{
			return null;
		}

		var settings = new DbSearchSettings();

		settings.ColumnDelimiter = db_search.ColumnDelimiter ?? string.Empty;
		settings.RowDelimiter = db_search.RowDelimiter ?? string.Empty;
		settings.DateDelimiter = db_search.DateDelimiter ?? string.Empty;

		settings.SearchTitle = db_search.SearchTitle ?? string.Empty;

		settings.MaxRows = db_search.MaxRows;
		settings.ResultsInSearchOrder = db_search.ResultsInSearchOrder;
		settings.AllowMultiSelect = db_search.AllowMultiSelect;
		settings.AllowEditCellValues = db_search.AllowEditCellValues;
		settings.HideSearchCriteriaAndRunSearch = db_search.HideSearchCriteriaAndRunSearch;
		settings.HideLockedSearchCriteria = db_search.HideLockedSearchCriteria;

		// A null Columns list counts as empty. Each column is built with its stored index and the
		// list is then sorted with DbColumnInfo.SortInDisplayOrder.
		int column_count = db_search.Columns?.Count ?? 0;
		var column_grid_info = new List<DbColumnInfo>(column_count);
		for (int i = 0; i < column_count; i++)
		{
			column_grid_info.Add(DbColumnInfo.CreateFromDbSearchColumn(db_search.Columns[i], i));
		}

		column_grid_info.Sort(DbColumnInfo.SortInDisplayOrder);
		settings.Columns = column_grid_info;

		return settings;
	}

	public static DbSearchSettings CreateFromOdbcLookupSettings(KfiFieldConfiguration kfi_field, OdbcLookupSettings lookup_settings)
	{
		var settings = CreateFromDbSearchColumns(kfi_field.DbSearch);

		// The fallback search replaces the SQL statement only when the lookup type is Fallback and
		// the fallback text is not blank; otherwise the SQL statement becomes the table text.
		if (lookup_settings.LookupType == OdbcLookupTypes.Fallback && !string.IsNullOrWhiteSpace(lookup_settings.FallbackSearch))
		{
			settings.TableName = lookup_settings.FallbackSearch ?? string.Empty;
		}
		else
		{
			settings.TableName = lookup_settings.SqlStatement;
		}

		settings.DataSource = lookup_settings.DataSource;

		return settings;
	}

	public static DbSearchSettings CreateFromKfiField(KfiFieldConfiguration kfi_field)
	{
		var settings = CreateFromDbSearchColumns(kfi_field.DbSearch);

		// The same rule as in CreateFromOdbcLookupSettings, read from the field itself, with a
		// null SQL statement stored as empty.
		if (kfi_field.RebuildOdbcLookupList == OdbcLookupTypes.Fallback && !string.IsNullOrWhiteSpace(kfi_field.OdbcFallbackSearch))
		{
			settings.TableName = kfi_field.OdbcFallbackSearch;
		}
		else
		{
			settings.TableName = kfi_field.OdbcSQLStatement ?? string.Empty;
		}

		settings.DataSource = kfi_field.LookupDataSource;

		return settings;
	}

	public static DbSearchSettings CreateFromGridOutputColumn(GridOutputColumnConfiguration output_column)
	{
		var settings = CreateFromDbSearchColumns(output_column.DbSearch);

		// For a grid output column the SQL query itself becomes the table text, with no fallback
		// choice.
		settings.TableName = output_column.SqlQuery ?? string.Empty;
		settings.DataSource = output_column.LookupDataSource;

		return settings;
	}
}
