// Interface the code implements and calls; written from its implementors (GridOutputDocuments.cs, GridOutputDocumentsProxy.cs).
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems.Remoting.Caching;
using PriraTor.Core.Settings.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.LineItems;

/// <summary>
/// The same contract as the input documents, but without a Count. Use ItemOrNullByName when a name
/// may be missing, and call SaveChanges after Add, Delete or Update.
/// </summary>
public interface IGridOutputDocuments : IEnumerable<GridOutputDocumentConfiguration>
{
    bool ContainsName(string name);
    bool ContainsUid(string uid);
    GridOutputDocumentConfiguration ItemByName(string name);
    GridOutputDocumentConfiguration? ItemOrNullByName(string name);
    GridOutputDocumentConfiguration ItemByUid(string uid);
    void Clear();
    void Add(GridOutputDocumentConfiguration document);
    void Delete(GridOutputDocumentConfiguration document);
    GridOutputDocumentConfiguration Update(GridOutputDocumentConfiguration document);
    void SaveChanges();
}
