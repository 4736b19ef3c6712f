/*
 * Checks the line-item placeholder handlers and Grid. A row handler answers GL, GIn and GOn from a
 * row index and two cell arrays. A column-total handler answers GTn for one column. The Grid tests
 * cover ragged rows and inserted rows.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.LineItems;
using PriraTor.LineItems.Placeholders;
using PriraTor.Placeholders;

namespace Routing.Tests.LineItems;

public class LineItemsPlaceholderTests
{
    [Fact]
    public void A_row_template_is_filled_from_the_row_and_the_column_totals()
    {
        var replacer = new PlaceholderReplacer(NullLogger.Instance)
            .RegisterHandler(new LineItemsRowPlaceholderHandler(4, ["Widget", "2"], ["W-1", "19.90"]))
            .RegisterHandler(new LineItemsColumnTotalPlaceholderHandler(1, "99.50"));

        // Row index 4 gives line number 5, and GIn and GOn count their arrays from 1. The total
        // handler built for column 1 answers GT2.
        Assert.Equal("5;Widget;W-1;19.90;99.50", replacer.Replace("<<GL>>;<<GI1>>;<<GO1>>;<<GO2>>;<<GT2>>"));
    }

    [Theory]
    [InlineData("GI0")]
    [InlineData("GI3")]
    [InlineData("GIX")]
    [InlineData("GT1")]
    public void Columns_outside_the_row_are_not_answered(string placeholder)
    {
        var handler = new LineItemsRowPlaceholderHandler(0, ["a", "b"], ["c"]);

        Assert.Null(handler.GetValue(placeholder, placeholder));
    }

    [Fact]
    public void A_null_cell_is_replaced_by_empty_text_and_an_empty_total_by_zero()
    {
        var row = new LineItemsRowPlaceholderHandler(0, [null], []);
        var total = new LineItemsColumnTotalPlaceholderHandler(0, null);

        // A null cell becomes empty text and a null total becomes "0". A handler for column 0
        // answers only GT1.
        Assert.Equal(string.Empty, row.GetValue("GI1", "GI1").Value);
        Assert.Equal("0", total.GetValue("GT1", "GT1").Value);
        Assert.Null(total.GetValue("GT2", "GT2"));
    }
}

public class GridTests
{
    [Fact]
    public void Ragged_rows_are_padded_to_the_widest_row()
    {
        var grid = new Grid<string>(new[] { new[] { "a", "b", "c" }, new[] { "d" } });

        Assert.Equal(3, grid.ColumnCount);
        Assert.Equal(new[] { "c", null }, grid.Column(2));
    }

    [Fact]
    public void Inserted_rows_take_the_grid_width()
    {
        var grid = new Grid<string>(2, 1);

        // Grid(2, 1) starts as one row of two columns, as the three rows of two after inserting
        // two rows show.
        grid.InsertRows(0, 2);

        Assert.Equal(3, grid.RowCount);
        Assert.All(grid.Rows, row => Assert.Equal(2, row.Count()));
    }
}
