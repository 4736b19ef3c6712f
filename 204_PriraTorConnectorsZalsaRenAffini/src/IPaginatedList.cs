/*
 * Declares a paged result holding an item list with record and page counts.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public interface IPaginatedList<TObject>
    where TObject : new()
{
    int RecordCount { get; set; }

    int PageCount { get; set; }

    List<TObject> Items { get; set; }
}
