// Interface the code implements and calls; written from its implementors (GridInputDocuments.cs, GridInputDocumentsProxy.cs).
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems.Remoting.Caching;
using PriraTor.Core.Settings.Models.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.LineItems;

/// <summary>
/// Documents can be found by name or by uid. ItemByName expects the name to exist, while
/// ItemOrNullByName returns null for a missing one. Add, Delete and Update are separate from
/// SaveChanges, and Update returns the configuration as stored.
/// </summary>
public interface IGridInputDocuments : IEnumerable<GridInputDocumentConfiguration>
{
    int Count { get; }
    bool ContainsName(string name);
    bool ContainsUid(string uid);
    GridInputDocumentConfiguration ItemByName(string name);
    GridInputDocumentConfiguration? ItemOrNullByName(string name);
    GridInputDocumentConfiguration ItemByUid(string uid);
    void Clear();
    void Add(GridInputDocumentConfiguration document);
    void Delete(GridInputDocumentConfiguration document);
    GridInputDocumentConfiguration Update(GridInputDocumentConfiguration document);
    void SaveChanges();
}
