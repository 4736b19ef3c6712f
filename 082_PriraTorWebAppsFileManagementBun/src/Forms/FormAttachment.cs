/*
 * Stores attachment content as a blob in the attachments table, reached through one shared SQLite
 * connection. CreateNew inserts a row whose name defaults to its id text. It then wraps that id in
 * an attachment whose info object reads the name and length straight from the table. Open hands
 * out a stream that loads the whole blob into memory, serves reads, writes and seeks from that
 * buffer, and writes the full buffer back on Flush or Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Threading.Tasks;
using Dapper;
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    /// <summary>
    /// The form attachment.
    /// </summary>
    internal class FormAttachment : IAttachment
    {
        /// <summary>
        /// Shared with Info and with each stream from Open; this class never disposes it.
        /// </summary>
        private readonly SqliteConnection _connection;
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="FormAttachment" /> class.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="connection"></param>
        public FormAttachment(string source, SqliteConnection connection)
        {
            Info = new FormAttachmentInfo(source, connection);
            _connection = connection;
        }

        /// <summary>
        /// Creates an attachment for an existing id.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="connection"></param>
        /// <returns>
        /// The <see cref="IAttachment"/>.
        /// </returns>
        public static FormAttachment FromExisting(Guid source, SqliteConnection connection)
        {
            // No row lookup happens here, so an id without a row still produces an attachment, and
            // Open then yields an empty stream.
            return new FormAttachment(source.ToString(), connection);
        }

        /// <summary>
        /// Creates a new attachment.
        /// </summary>
        /// <returns>
        /// The <see cref="IAttachment"/> .
        /// </returns>
        public static FormAttachment CreateNew(SqliteConnection connection, string name = null, Guid? id = null)
        {
            // A caller-supplied id is kept as given, so passing one that already exists fails on
            // the primary key of the attachments table.
            if (!id.HasValue) id = Guid.NewGuid();
            // The data column is left NULL, so a new attachment has no content until a stream from
            // Open is flushed.
            connection.Execute(@"INSERT INTO attachments (id, name) VALUES (@id, @name)", new
            {
                id = id.ToString(),
                name = name ?? id.ToString()
            });
            // id always holds a value by this point, so the returned attachment wraps the id that
            // was just inserted.
            return FromExisting(id.GetValueOrDefault(Guid.NewGuid()), connection);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the information about the attachment.
        /// </summary>
        public IAttachmentInfo Info { get; }

        /// <summary>
        /// The open.
        /// </summary>
        /// <returns>
        /// The System.IO.Stream.
        /// </returns>
        public Stream Open()
        {
            // Each call loads its own copy of the stored blob; when two streams are open at once,
            // whichever flushes last decides the stored content.
            return new AttachmentStream(Info.Id, _connection);
        }

        #endregion        

        #region Methods

        /// <summary>
        /// Overwrite from stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        public Task OverwriteFrom(Stream stream)
        {
            throw new NotSupportedException();
        }

        #endregion

        private class AttachmentStream : Stream
        {
            private readonly SqliteConnection _connection;
            private readonly string _id;
            private readonly MemoryStream _stream;

            public AttachmentStream(string id, SqliteConnection connection)
            {
                _connection = connection;
                _id = id;
                _stream = ReadExisting();
            }

            private MemoryStream ReadExisting()
            {
                var cmd = new SqliteCommand("SELECT data FROM attachments WHERE (id = @id)", _connection);
                cmd.Parameters.Add(new SqliteParameter("@id", SqliteType.Text) { Value = _id });
                try
                {
                    _connection.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        // id is the primary key, so at most one row matches and the loop returns
                        // on the first.
                        while (reader.Read())
                        {
                            var stream = new MemoryStream();
                            // A NULL data column, as in a freshly created attachment, gives an
                            // empty buffer.
                            if (!reader.IsDBNull(0)) stream.Write(reader.GetFieldValue<byte[]>(0));
                            // Rewinding makes reads start at the beginning; writes also start at
                            // offset 0 and overwrite bytes in place, leaving any longer tail
                            // unless SetLength shortens it.
                            stream.Position = 0;
                            return stream;
                        }
                    }

                    // When no row matches, the buffer is also empty, and a later Flush updates no
                    // row.
                    return new MemoryStream();
                }
                finally
                {
                    _connection.Close();
                }
            }

            public override void Flush()
            {
                var cmd = new SqliteCommand("UPDATE attachments SET data = @data WHERE id = @id", _connection);
                // ToArray copies the whole buffer whatever the Position, so each flush stores the
                // full content.
                cmd.Parameters.Add(new SqliteParameter("@data", SqliteType.Blob, (int)_stream.Length) { Value = _stream.ToArray() });
                cmd.Parameters.Add(new SqliteParameter("@id", SqliteType.Text) { Value = _id });
                try
                {
                    _connection.Open();
                    cmd.ExecuteNonQuery();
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
                get { return _stream.Position; }
                set { _stream.Position = value; }
            }

            public override void Close()
            {
                // A disposed MemoryStream reports CanRead as false, so a second Close returns here
                // without flushing again.
                if (!_stream.CanRead) return;
                // Stream.Dispose calls Close, so a using block around this stream writes its
                // content to the database here.
                Flush();
                _stream.Dispose();
                base.Close();
            }
        }
    }
}
