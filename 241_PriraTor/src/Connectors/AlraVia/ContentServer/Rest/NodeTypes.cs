namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    /// <summary>
    /// The Content Server node types the connector creates, shows and selects: the subtype numbers of the node
    /// properties' Type (NodesV2Properties.Type, UploadRequest.Type).
    /// </summary>
    public enum NodeTypes
    {
        Folder = 0,
        Shortcut = 1,
        WorkflowMap = 128,
        Category = 131,
        CategoryFolder = 132,
        CompoundDocument = 136,
        Document = 144,
        Project = 202,
        TransactionBinder = 751,
    }

    /// <summary>How the connector signs in: the Content Server's own credentials, or the directory service (OTDS).</summary>
    public enum AuthenticationMethods
    {
        Credentials,
        AlraViaDirectoryServices,
    }

    /// <summary>The column a user and group search matches the typed text against.</summary>
    public enum MemberSearchColumns
    {
        Name,
        FirstName,
        LastName,
        MailAddress,
    }

    /// <summary>
    /// Names a category attribute (or a row of an attribute set) as one text, the name of its upload field:
    /// "{category id}||{category version}||{set name}||{row index}||{attribute name}".
    /// </summary>
    public class CategoryAttributeHandle
    {
        private const string SEPARATOR = "||";

        public long CategoryId { get; set; }

        public int CategoryVersion { get; set; }

        public string? SetName { get; set; }

        public int RowIndex { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Serialise() => string.Join(SEPARATOR, CategoryId, CategoryVersion, SetName ?? string.Empty, RowIndex, Name);

        /// <summary>The handle a Serialise text names; a text of another form throws FormatException.</summary>
        public static CategoryAttributeHandle Deserialise(string input_value)
        {
            var parts = (input_value ?? string.Empty).Split(SEPARATOR, 5);
            if (parts.Length != 5 || !long.TryParse(parts[0], out var category_id) || !int.TryParse(parts[1], out var category_version)
                || !int.TryParse(parts[3], out var row_index))
            {
                throw new FormatException($"'{input_value}' does not name a category attribute.");
            }
            return new CategoryAttributeHandle
            {
                CategoryId = category_id,
                CategoryVersion = category_version,
                SetName = parts[2].Length == 0 ? null : parts[2],
                RowIndex = row_index,
                Name = parts[4],
            };
        }
    }
}

// A namespace the upload action imports and uses no type of; a namespace with no type is not written to the
// assembly, so it holds an internal marker.
namespace PriraTor.Connectors.Sdk.Client.Actions.Hyperlink { internal static class NamespaceMarker { } }
