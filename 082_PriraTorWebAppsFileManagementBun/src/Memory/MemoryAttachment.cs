// Written for the build: the attachment that MemoryAttachmentCollection creates and keeps; its bytes stay
// in memory. Members: the ones the collection and IAttachment use.
using System;
using System.IO;
using System.Threading.Tasks;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.FileManagement.Bundle.Memory
{
    public class MemoryAttachment : IAttachment, IDisposable
    {
        private MemoryStream _data;

        public MemoryAttachment(int capacity, Guid? id = null)
        {
            _data = new MemoryStream(capacity);
            Info = new MemoryAttachmentInfo((id ?? Guid.NewGuid()).ToString(), () => _data.Length);
        }

        public MemoryAttachmentInfo Info { get; }

        IAttachmentInfo IAttachment.Info => Info;

        /// <summary>
        /// A read-only view of the bytes written so far.
        /// </summary>
        public Stream Open() => new MemoryStream(_data.GetBuffer(), 0, (int)_data.Length, false);

        public async Task OverwriteFrom(Stream stream)
        {
            var data = new MemoryStream();
            await stream.CopyToAsync(data);
            _data.Dispose();
            _data = data;
        }

        public void Dispose() => _data.Dispose();
    }

    public class MemoryAttachmentInfo : IAttachmentInfo
    {
        private readonly Func<long> _length;

        public MemoryAttachmentInfo(string id, Func<long> length)
        {
            Id = id;
            _length = length;
        }

        public string Name { get; set; }

        public string Id { get; }

        public long Length => _length();
    }
}
