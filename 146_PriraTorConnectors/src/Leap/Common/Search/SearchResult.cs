using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.Common.Search;

/// <summary>
///     Represents a Search Result.
/// </summary>
/// <typeparam name="T">Value type</typeparam>
public class SearchResult<T>
{
    /// <summary>
    ///     Gets or sets the current page.
    /// </summary>
    public int Page { get; set; }

    /// <summary>
    ///     Gets or sets the page size.
    /// </summary>
    public int PageSize { get; set; }

    /// <summary>
    ///     Gets the total number of pages.
    /// </summary>
    public int TotalPages => (int)Math.Ceiling(TotalElements / (double)PageSize);

    /// <summary>
    ///     Gets or sets the total number of elements.
    /// </summary>
    public int TotalElements { get; set; }

    /// <summary>
    ///     Gets or sets the Items
    /// </summary>
    public IEnumerable<T> Items { get; set; }
}
