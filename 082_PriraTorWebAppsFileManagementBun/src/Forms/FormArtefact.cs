/*
 * Gives read and write access to one form artefact whose bytes sit in the data column of the
 * artefacts table in SQLite. FormArtefact pairs the connection with a FormArtefactInfo that it
 * loads or creates. Each call to Open builds an ArtefactStream, which reads the blob into memory
 * once when it is constructed. All reads, writes, seeks and length changes then work only on that
 * in-memory buffer. Nothing reaches the database until Flush or Close writes the whole buffer back
 * in one UPDATE.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    public class FormArtefact : IArtefact
    {
        private readonly SqliteConnection _connection;
        private readonly FormArtefactInfo _info;

        /// <summary>
        /// Loads the existing info for the id, then wraps it together with the same connection,
        /// which every stream opened later will use.
        /// </summary>
        public static async Task<FormArtefact> Open(string id, SqliteConnection connection)
        {
            var info = await FormArtefactInfo.Open(id, connection).ConfigureAwait(false);
            return new FormArtefact(connection, info);
        }

        /// <summary>
        /// FormArtefactInfo.Create makes the new info for the given type; the artefact only wraps
        /// what it returns.
        /// </summary>
        public static async Task<FormArtefact> Create(SqliteConnection connection, string type)
        {
            var info = await FormArtefactInfo.Create(type, connection).ConfigureAwait(false);
            return new FormArtefact(connection, info);
        }

        /// <summary>
        /// Only the connection is checked for null; the info is stored as given.
        /// </summary>
        private FormArtefact(SqliteConnection connection,FormArtefactInfo indexedArtefactInfo)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _info = indexedArtefactInfo;
        }

        public IArtefactInfo Info => _info;

        /// <summary>
        /// Each call reads the stored bytes again into a separate buffer, so two open streams do
        /// not see each other's writes until one of them is flushed and the other is reopened.
        /// </summary>
        public Stream Open()
        {
            return new ArtefactStream(Info.Id, _connection);
        }

        /// <summary>
        /// Content can only be changed through the stream from Open, which writes back on Flush or
        /// Close.
        /// </summary>
        public Task OverwriteFrom(Stream stream)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The new artefact gets its own id from FormArtefactInfo.Create. Only the type, tool,
        /// description and name are taken over from the given info.
        /// </summary>
        public static async Task<FormArtefact> Create(SqliteConnection connection , IArtefactInfo info)
        {
            var artefact = await Create(connection, info.Type);
            artefact.Info.Tool = info.Tool;
            artefact.Info.Description = info.Description;
            artefact.Info.Name = info.Name;

            return artefact;
        }

        /// <summary>
        /// A Stream over a private MemoryStream that mirrors one artefact row. Every Stream member
        /// delegates to that buffer; only Flush touches the database.
        /// </summary>
        class ArtefactStream : Stream
        {
            private readonly string _id;
            private readonly SqliteConnection _connection;
            private readonly MemoryStream _stream;


            public ArtefactStream(string id, SqliteConnection connection)
            {
                _id = id ?? throw new ArgumentNullException(nameof(id));
                _connection = connection ?? throw new ArgumentNullException(nameof(connection));
                // The database is read here, once, so later reads never see changes made elsewhere
                // to the row.
                _stream = ReadExisting();
            }

            private MemoryStream ReadExisting()
            {

                // The id is passed as a parameter rather than joined into the SQL text.
                var readCommand = new SqliteCommand("SELECT data FROM artefacts WHERE (id = @id)", _connection);
                readCommand.Parameters.Add(new SqliteParameter("@id", SqliteType.Text) { Value = _id });
                try
                {
                    // The connection is opened for this single read and closed in finally,
                    // whatever state it was in before.
                    _connection.Open();
                    using (var reader = readCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL data column gives an empty stream; the first row found is
                            // used. The stored bytes are copied into a stream that can grow.
                            var stream = new MemoryStream();
                            if (!reader.IsDBNull(0)) stream.Write(reader.GetFieldValue<byte[]>(0));
                            stream.Position = 0;
                            return stream;
                        }
                    }

                    // Reached only when no row has this id.
                    return null;
                }
                finally
                {
                    _connection.Close();
                }
            }

            public static Byte[] GetBytesStreaming(System.Data.IDataRecord reader)
            {
                const int bufferLength = 1024;
                var buffer = new Byte[bufferLength];

                long retval, startIndex = 0;
                using (var stream = new MemoryStream())
                {
                    while ((retval = reader.GetBytes(0, startIndex, buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, (int)retval);
                        startIndex += retval;
                    }

                    return stream.ToArray();
                }
            }

            public override void Flush()
            {
                // The whole buffer is written regardless of position, and the position is
                // restored, so reading or writing goes on where it left off.
                var position = _stream.Position;
                _stream.Position = 0;
                // If no row has the id, the UPDATE changes nothing and raises no error.
                var command = new SqliteCommand("UPDATE artefacts SET data = @data WHERE id = @id", _connection);
                command.Parameters.Add(new SqliteParameter("@data", SqliteType.Blob, (int)_stream.Length) { Value = _stream.ToArray() });
                command.Parameters.Add(new SqliteParameter("@id", SqliteType.Text) { Value = _id });
                _stream.Position = position;

                try
                {
                    // As in ReadExisting, the connection is closed afterwards even if the caller
                    // had it open.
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
                // Truncating or extending the buffer reaches the row only at the next Flush or
                // Close.
                _stream.SetLength(value);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                // Writes stay in memory; a stream that is dropped without Flush, Close or Dispose
                // loses them.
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

            /// <summary>
            /// Close flushes before disposing the buffer, so disposing the stream saves its
            /// contents; a second Close does nothing.
            /// </summary>
            public override void Close()
            {
                // A disposed MemoryStream reports CanRead as false, which is what makes a repeated
                // Close return early.
                if (!_stream.CanRead) return;
                Flush();
                _stream.Dispose();
                base.Close();
            }
        }
    }
}
