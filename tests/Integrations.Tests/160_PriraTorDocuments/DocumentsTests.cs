/*
 * Checks how page indexes are ordered for each order type and how renditions are keyed by file
 * page. The ordering test passes an order type and a page count and compares the zero-based
 * indexes that come back. The rendition test shows that keys built different ways, and differing
 * only in case, find the same entry.
 */
using PriraTor.Configuration.Models;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;

namespace Integrations.Tests._160_PriraTorDocuments;

public class DocumentsTests
{
    [Theory]
    [InlineData(PageOrderTypes.InOrder, 3, new[] { 0, 1, 2 })]
    [InlineData(PageOrderTypes.Reverse, 3, new[] { 2, 1, 0 })]
    [InlineData(PageOrderTypes.Amalgamate, 3, new[] { 1, 2, 0 })]
    [InlineData(PageOrderTypes.Amalgamate, 0, new int[0])]
    [InlineData(PageOrderTypes.Booklet, 8, new[] { 1, 2, 5, 6, 7, 4, 3, 0 })]
    [InlineData(PageOrderTypes.OutOfOrder, 3, new[] { 0, 1, 2 })]
    public void Pages_are_ordered_by_the_order_type(PageOrderTypes order, int page_count, int[] expected)
    {
        Assert.Equal(expected, new PageOrderQuery(order, page_count).Query());
    }

    [Theory]
    [InlineData(6)]
    [InlineData(2)]
    public void Booklet_needs_a_multiple_of_four_pages(int page_count)
    {
        // ToList enumerates the result, so the exception is seen whether Query checks the count
        // when called or only while it is enumerated.
        Assert.Throws<ArgumentException>(() => new PageOrderQuery(PageOrderTypes.Booklet, page_count).Query().ToList());
    }

    [Fact]
    public void Renditions_are_keyed_by_path_and_page_ignoring_case()
    {
        var renders = new FilePageReferenceDictionary<string>();
        renders.Add(new FilePageReference(3, "/scan/IMG.tif"), "page 3");

        Assert.True(renders.ContainsKey(new FilePageReference { Path = "/scan/img.TIF", PageNumber = 3 }));
        // The string key "/scan/img.tif_p3", which is the path, "_p" and the page number, reaches
        // the same entry as the FilePageReference key.
        Assert.Equal("page 3", renders["/scan/img.tif_p3"]);
        Assert.Null(renders.ValueOrDefault(new FilePageReference(4, "/scan/IMG.tif")));
        // The clone still holds the entry under its original key.
        Assert.Equal("page 3", renders.Clone()[new FilePageReference(3, "/scan/IMG.tif")]);
    }
}
