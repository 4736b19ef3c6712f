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
    /// Names a category attribute as one text, the name of its upload field (the form the upload's field reader
    /// recognises, "{category id}::{version}::..."): "{category id}::{category version}::{attribute name}", or for an
    /// attribute of a set "{category id}::{category version}::{set name}::{row index}::{attribute name}".
    /// </summary>
    public class CategoryAttributeHandle
    {
        private const string SEPARATOR = "::";

        public long CategoryId { get; set; }

        public int CategoryVersion { get; set; }

        public string? SetName { get; set; }

        public int RowIndex { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Serialise() => string.IsNullOrEmpty(SetName)
            ? string.Join(SEPARATOR, CategoryId, CategoryVersion, Name)
            : string.Join(SEPARATOR, CategoryId, CategoryVersion, SetName, RowIndex, Name);

        /// <summary>The handle a Serialise text names; a text of another form throws FormatException.</summary>
        public static CategoryAttributeHandle Deserialise(string input_value)
        {
            var parts = (input_value ?? string.Empty).Split(SEPARATOR);
            if (parts.Length < 3 || !long.TryParse(parts[0], out var category_id) || !int.TryParse(parts[1], out var category_version))
            {
                throw new FormatException($"'{input_value}' does not name a category attribute.");
            }
            var handle = new CategoryAttributeHandle { CategoryId = category_id, CategoryVersion = category_version };
            if (parts.Length >= 5 && int.TryParse(parts[3], out var row_index))
            {
                handle.SetName = parts[2];
                handle.RowIndex = row_index;
                handle.Name = string.Join(SEPARATOR, parts[4..]);
            }
            else
            {
                handle.Name = string.Join(SEPARATOR, parts[2..]);
            }
            return handle;
        }
    }
}

// A namespace the upload action imports and uses no type of; a namespace with no type is not written to the
// assembly, so it holds an internal marker.
namespace PriraTor.Connectors.Sdk.Client.Actions.Hyperlink { internal static class NamespaceMarker { } }
