/*
 * Keeps attachment entries in an in-memory list, in insertion order, that callers can add to,
 * remove from and enumerate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Bundle.Index;

namespace PriraTor.WebApps.FileManagement.Bundle.Archive.Index;

internal class AttachmentIndex : IAttachmentIndex
{
    private readonly List<IAttachmentInfo> _attachments;
    
    internal AttachmentIndex(IEnumerable<IAttachmentInfo>? attachments = null)
    {
        // Null gives an empty index; otherwise the sequence is copied, so later changes to it are
        // not seen here.
        _attachments = attachments?.ToList() ?? new List<IAttachmentInfo>();
    }
    
    public void Add(IAttachmentInfo info)
    {
        _attachments.Add(info);
    }

    public void Delete(IAttachmentInfo info)
    {
        // Removes only the first equal entry, and does nothing when none matches.
        _attachments.Remove(info);
    }

    public IEnumerator<IAttachmentInfo> GetEnumerator()
    {
        return _attachments.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)_attachments).GetEnumerator();
    }

    public int Count => _attachments.Count;
}
