using Dapper;
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using NodaTime;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    /// <summary>
    /// The form attachment info.
    /// </summary>
    internal class FormAttachmentInfo :
        IAttachmentInfo
    {
        private readonly SqliteConnection _connection;
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormAttachmentInfo"/> class.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        public FormAttachmentInfo(string source, SqliteConnection connection)
        {
            _connection = connection;
            Id = source;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        public string Name
        {
            // Reads straight from the row on every access; nothing is cached.
            get { return _connection.ExecuteScalar<string>("SELECT name FROM attachments WHERE id = @id", new { id = Id }); }
            set { _connection.Execute("UPDATE attachments SET name = @name WHERE id = @id", new { id = Id, name = value }); }
        }

        #endregion

        /// <summary>
        /// Gets the attachment id.
        /// </summary>
        public string Id { get; }
        /// <summary>
        /// Null blob gives NULL from length(), which becomes 0 here.
        /// </summary>
        public long Length
        {
            get { return _connection.ExecuteScalar<long>("SELECT length(data) FROM attachments WHERE id = @Id", new { Id }); }
        }

    }
}
