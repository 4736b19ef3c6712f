using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using PriraTor.WebApps.Bundle;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.FileManagement.Bundle.Forms
{
    /// <summary>
    /// The form attachment collection.
    /// </summary>
    public class FormAttachmentCollection : IAttachmentCollection
    {
        private readonly SqliteConnection _connection;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormAttachmentCollection"/> class.
        /// </summary>
        /// <param name="connection"></param>
        public FormAttachmentCollection(SqliteConnection connection)
        {
            _connection = connection;
            // The table is created on first use; data may stay NULL until a stream has been
            // flushed.
            _connection.Execute("CREATE TABLE IF NOT EXISTS attachments (id text PRIMARY KEY, name text NOT NULL, data blob);");
        }

        /// <summary>
        ///     Creates a new attachment.
        /// </summary>
        /// <param name="filename"> The filename of the attachment file. </param>
        /// <param name="id">Any given id.</param>
        /// <returns>
        ///     The <see cref="IAttachment" /> .
        /// </returns>
        public IAttachment Create(string filename, System.Guid? id = default(System.Guid?))
        {
            // Inserts the row at once; a duplicate id breaks the primary key and the insert
            // throws.
            var attachment = FormAttachment.CreateNew(_connection, filename, id);
            return attachment;
        }

        /// <summary>
        ///     Removes an attachment from the collection.
        /// </summary>
        /// <param name="attachment">
        ///     The attachment.
        /// </param>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public bool Remove(IAttachment attachment)
        {
            // True only when a row was deleted; the attachment object stays usable but reads as
            // empty afterwards.
            return _connection.Execute("DELETE FROM attachments WHERE id = @id", new { id = attachment.Info.Id }) > 0;
        }

        /// <summary>
        /// The get enumerator.
        /// </summary>
        /// <returns>
        /// The System.Collections.Generic.IEnumerator`1[T -&gt; T2 1].
        /// </returns>
        public IEnumerator<IAttachment> GetEnumerator() => _connection.Query<string>("SELECT id FROM attachments")
            .Select(id => (IAttachment)FormAttachment.FromExisting(new System.Guid(id), _connection)).GetEnumerator();

        /// <summary>
        /// The get enumerator.
        /// </summary>
        /// <returns>
        /// The System.Collections.IEnumerator.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region Public Properties

        /// <summary>
        ///     Gets the count of the collection.
        /// </summary>
        public int Count => _connection.ExecuteScalar<int>("SELECT COUNT(*) FROM attachments");

        /// <summary>
        ///     Gets the attachment from the collection.
        /// </summary>
        /// <param name="id">
        ///     The id.
        /// </param>
        /// <returns>
        ///     The <see cref="IAttachment" /> .
        /// </returns>
        public IAttachment this[string id]
        {
            // QuerySingle throws when the id is not present, rather than returning null.
            get { return new FormAttachment(_connection.QuerySingle<string>("SELECT id FROM attachments WHERE (id = @id)", new { id = id }), _connection); }
        }

        #endregion
    }
}
