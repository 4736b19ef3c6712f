/*
 * Stores attachment bytes as a blob in the attachments table and exposes them as an in-memory
 * stream. CreateNew inserts the row, FromExisting and the constructor only wrap an id, and Open
 * hands out an AttachmentStream that loads the whole blob when it is built. Reads, writes and
 * seeks touch only that memory copy. The row changes only when Flush or Close runs, so a caller
 * must flush or dispose the stream for its writes to persist. Info and the stream share the same
 * SQLite connection.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed
{
    internal class IndexedAttachment : IAttachment
    {
        private readonly SqliteConnection _connection;

        /// <summary>
        /// No query runs here, so an id with no matching row still gives an object; the table is
        /// first read on Info or stream access.
        /// </summary>
        public IndexedAttachment(string source, SqliteConnection connection)
        {
            Info = new IndexedAttachmentInfo(source, connection);
            _connection = connection;
        }

        public static IndexedAttachment FromExisting(Guid source, SqliteConnection connection)
        {
            return new IndexedAttachment(source.ToString(), connection);
        }

        /// <summary>
        /// Inserts a row with NULL data, so a new attachment opens as an empty stream; with no name
        /// given, the name is the id's string form.
        /// </summary>
        public static IndexedAttachment CreateNew(SqliteConnection connection, string? name = null, Guid? id = null)
        {
            id = id ?? Guid.NewGuid();
            connection.Execute("INSERT INTO attachments (id, name) VALUES (@id, @name)", new
            {
                id = id.ToString(),
                name = name ?? id.ToString(),
            });

            return FromExisting(id.GetValueOrDefault(Guid.NewGuid()), connection);
        }

        public IAttachmentInfo Info { get; }

        public Stream Open()
        {
            return new AttachmentStream(Info.Id, _connection);
        }

        #region AttachmentStream

        /// <summary>
        /// Wraps a MemoryStream copy of the blob; every member except Flush and Close just forwards
        /// to it.
        /// </summary>
        private class AttachmentStream : Stream
        {
            private readonly SqliteConnection _connection;
            private readonly string _id;

            private readonly MemoryStream _stream;
            /// <summary>
            /// Guards Close so that repeated Close or Dispose calls flush and dispose only once.
            /// </summary>
            private bool _closed;

            public AttachmentStream(string id, SqliteConnection connection)
            {
                _connection = connection;
                _id = id;

                _stream = readExisting();
            }

            /// <summary>
            /// Returns the first row's data positioned at 0, or an empty stream when no row matches
            /// or the data is NULL; the connection is opened and closed around the reader.
            /// </summary>
            private MemoryStream readExisting()
            {
                var command = new SqliteCommand(@"SELECT data FROM attachments WHERE (id = @id)", _connection);
                command.Parameters.Add(new SqliteParameter("@id", SqliteType.Text) { Value = _id });

                try
                {
                    _connection.Open();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var stream = new MemoryStream();
                            if (!reader.IsDBNull(0)) stream.Write(reader.GetFieldValue<byte[]>(0));
                            stream.Position = 0;
                            return stream;
                        }
                    }

                    return new MemoryStream();
                }
                finally
                {
                    _connection.Close();
                }
            }

            /// <summary>
            /// Writes the whole buffer and then restores Position, so reading or writing can
            /// continue where it left off after a flush.
            /// </summary>
            public override void Flush()
            {
                var position = _stream.Position;
                _stream.Position = 0;
                var command = new SqliteCommand("UPDATE attachments SET data = @data WHERE id = @id", _connection);
                // ToArray copies all bytes whatever the Position is, so the whole buffer is
                // written and the declared size is its current length.
                command.Parameters.Add(new SqliteParameter("@data", SqliteType.Blob, (int)_stream.Length) { Value = _stream.ToArray() });
                command.Parameters.Add(new SqliteParameter("@id", SqliteType.Text) { Value = _id });
                _stream.Position = position;

                // The finally block closes the connection even if the update throws, which leaves
                // the shared connection closed after each flush.
                try
                {
                    _connection.Open();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    _connection.Close();
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return _stream.Read(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return _stream.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                _stream.SetLength(value);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _stream.Write(buffer, offset, count);
            }

            public override bool CanRead => _stream.CanRead;
            public override bool CanSeek => _stream.CanSeek;
            public override bool CanWrite => _stream.CanWrite;
            public override long Length => _stream.Length;

            public override long Position
            {
                get => _stream.Position;
                set => _stream.Position = value;
            }

            /// <summary>
            /// Flush runs before the buffer is disposed so the final contents reach the row;
            /// Stream.Dispose calls Close, so a using block on this stream also saves changes.
            /// </summary>
            public override void Close()
            {
                if (_closed)
                {
                    return;
                }

                _closed = true;
                Flush();
                _stream.Dispose();
                base.Close();
            }
        }

        #endregion

        /// <summary>
        /// Replacing content this way is not supported; callers write through Open instead.
        /// </summary>
        public Task OverwriteFrom(Stream stream)
        {
            throw new NotSupportedException();
        }
    }
}
