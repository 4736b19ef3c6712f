// Event delegates of the grid table that the shipped files raise and subscribe to but do not hold;
// their signatures are the ones the raisers (GridProcessingTable) and handlers (the desktop grid form) use.

namespace PriraTor.Core.LineItems;

public delegate void CellChangedHandler(object? sender, CellChangedEventArgs e);

public delegate void GridColumnInsertedHandler(object sender, ColumnCountChangedEventArgs e);

public delegate void GridColumnDeletedHandler(object sender, ColumnCountChangedEventArgs e);

public delegate void GridRowInsertedHandler(object sender, RowCountChangedEventArgs e);

public delegate void GridRowDeletedHandler(object sender, RowCountChangedEventArgs e);
