namespace Forms_Dispatcher.UI.Wpf.Main;

/// <summary>
/// One choice in a mapping row's source list; CsvColumnName is set only for file columns.
/// </summary>
internal record MappingSourceModel(MappingSourceTypes Type, string DisplayName, string? CsvColumnName)
{ }
