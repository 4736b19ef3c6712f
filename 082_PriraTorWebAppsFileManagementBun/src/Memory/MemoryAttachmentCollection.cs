/*
 * Keeps attachments in an in-memory list in insertion order, creating, finding, removing and
 * disposing them there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.FileManagement.Bundle.Memory
{
    public class MemoryAttachmentCollection : IAttachmentCollection
    {
        private readonly List<MemoryAttachment> _attachments = new List<MemoryAttachment>();

        public IEnumerator<IAttachment> GetEnumerator()
        {
            return (IEnumerator<IAttachment>)_attachments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _attachments.Count;

        public IAttachment Create(string filename, Guid? id = null)
        {
            var a = new MemoryAttachment(4, id);
            a.Info.Name = filename;
            _attachments.Add(a);
            return a;
        }

        /// <summary>
        /// An attachment that is not a MemoryAttachment becomes null, matches no stored item and
        /// yields false.
        /// </summary>
        public bool Remove(IAttachment attachment) => _attachments.Remove((attachment as MemoryAttachment)!);

        /// <summary>
        /// Returns the first attachment whose Id equals id, or null if none match.
        /// </summary>
        public IAttachment? this[string id] { get => _attachments.Find(attachment => attachment.Info.Id == id); }

        public void Dispose()
        {
            // Disposes every attachment but leaves them in the list.
            foreach (var attachment in _attachments)
                attachment.Dispose();
        }
    }
}
