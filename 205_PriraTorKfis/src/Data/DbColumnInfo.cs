/*
 * Holds one database column's search and display settings, created either with defaults or from a
 * saved search column configuration through CreateFromDbSearchColumn. The constructor takes the
 * operator from DbDataType's default for the column type, and IsModified compares the current
 * settings against those same defaults. SortInDisplayOrder orders columns by SearchPosition first
 * and DeclaredPosition second, treating -1 as unset so it sorts after any real position.
 */
namespace PriraTor.Kfis.Data;

using Configuration.Models;

public class DbColumnInfo
{
	/// <summary>
	/// Gives an empty name, the type's default value and a declared position of -1, which
	/// CompareDisplayPositions treats as unset.
	/// </summary>
	public DbColumnInfo () : this(string.Empty, default, -1) {}
	public DbColumnInfo(string name,
		DbDataTypes type,
		int declared_index)
	{
		Name = name;
		Type = type;
		DeclaredPosition = declared_index;
		// For string types this is "Begins With"; for every other type it is "=".
		Operator = DbDataType.DefaultOperatorForDbDataType(type);
		DisplayName = string.Empty;
		Value = string.Empty;
		SearchPosition = -1;
	}

	public string Name { get; set; }
	public string DisplayName { get; set; }
	public DbDataTypes Type { get; set; }
	public string Operator { get; set; }
	public string Value { get; set; }
	public DbColumnStates State { get; set; }
	public DbCaseTypes CaseType { get; set; }
	public bool AllowSearching { get; set; }
	public bool ShowInResults { get; set; }
	public bool IncludeInOutput { get; set; }
	public int DeclaredPosition { get; set; }
	public int SearchPosition { get; set; }
	public bool IsUsed =>
		AllowSearching ||
		ShowInResults ||
		IncludeInOutput;
	/// <summary>
	/// Unmodified only when the display name is empty or equals Name, CaseType is NOCHANGE, Value
	/// is empty and the operator is still the type default. For example, a String column whose
	/// operator was changed to "Like" counts as modified.
	/// </summary>
	public bool IsModified
	{
		get
		{
			if (string.IsNullOrEmpty(DisplayName) ||
				Name == DisplayName)
			{
				if (CaseType == DbCaseTypes.NOCHANGE &&
					string.IsNullOrEmpty(Value) &&
					Operator == DbDataType.DefaultOperatorForDbDataType(Type))
				{
					return false; // not modified
				}
			}
			return true; // modified
		}
	}
	/// <summary>
	/// Prefers a non-empty DisplayName and falls back to Name.
	/// </summary>
	public string FinalName
	{
		get
		{
			if (!string.IsNullOrEmpty(DisplayName))
				return DisplayName;
			return Name;
		}
	}

	/// <summary>
	/// MemberwiseClone copies every property value into a new instance.
	/// </summary>
	public DbColumnInfo Clone() =>
		(DbColumnInfo)MemberwiseClone();

	/// <summary>
	/// Ties on SearchPosition, such as both -1, fall through to the declared order.
	/// </summary>
	public static int SortInDisplayOrder(DbColumnInfo column_info1, DbColumnInfo column_info2)
	{
		var search_comparison = CompareDisplayPositions (column_info1.SearchPosition, column_info2.SearchPosition);
		if (search_comparison != 0)
			return search_comparison;
		return CompareDisplayPositions (column_info1.DeclaredPosition, column_info2.DeclaredPosition);
	}

	/// <summary>
	/// For example, (3, -1) returns -1 so 3 sorts first, (-1, 4) returns 1, (-1, -1) returns 0, and
	/// (2, 5) returns -1.
	/// </summary>
	static private int CompareDisplayPositions(int this_position, int other_position)
	{
		if (this_position == other_position)
			return 0;
		// prioritize meaningful numbers
		// higher = less priority
		if (other_position == -1) // other is -1, this is lower
			return -1;
		if (this_position == -1) // this is -1, other is higher
			return 1;
		return this_position.CompareTo (other_position);
	}

	/// <summary>
	/// Null strings in the configuration become empty strings. The saved PreviousOperator replaces
	/// the default set by the constructor, so a null one leaves Operator empty, which differs from
	/// any default and makes IsModified true.
	/// </summary>
	public static DbColumnInfo CreateFromDbSearchColumn(DbSearchColumnConfiguration search_column, int index) =>
		new (
			name: search_column.Name ?? string.Empty,
			type: search_column.ColumnType,
			declared_index: index)
		{
			DisplayName = search_column.DisplayName ?? string.Empty,
			Operator = search_column.PreviousOperator ?? string.Empty,
			Value = search_column.PreviousSearch ?? string.Empty,
			State = search_column.State,
			CaseType = search_column.ColumnCase,
			AllowSearching = search_column.AllowSearching,
			ShowInResults = search_column.ShowInResults,
			IncludeInOutput = search_column.IncludeInOutput,
			SearchPosition = search_column.SearchPosition,
		};
}
