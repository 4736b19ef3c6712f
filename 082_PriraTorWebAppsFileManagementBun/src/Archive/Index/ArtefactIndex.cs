/*
 * Keeps artefact info entries in an in-memory list in insertion order, and lets callers enumerate,
 * count, add and remove them.
 */
using System.Collections;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Bundle.Index;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index;

public class ArtefactIndex : IArtefactIndex
{
    private readonly List<IArtefactInfo> _info = new();

    internal ArtefactIndex(IEnumerable<IArtefactInfo>? items = null)
    {
        // Copies the given sequence into a new list; with no items the index starts empty.
        if (items != null) _info = items.ToList();
    }

    public IEnumerator<IArtefactInfo> GetEnumerator() => _info.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count => _info.Count;

    public void Add(IArtefactInfo item) => _info.Add(item);

    /// <summary>
    /// Add allows duplicates, so this removes only the first equal entry.
    /// </summary>
    public bool Remove(IArtefactInfo item) => _info.Remove(item);
}
