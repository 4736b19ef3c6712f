// Stand-in for the Laserfiche repository server behind the client libraries (Laserfiche.RepositoryAccess,
// Laserfiche.DocumentServices, Laserfiche.SecurityTokenService). A server is a folder named after the server (the
// connector's Server setting) under the folder that LASERFICHE_SERVER_ROOT names; each repository is a folder in it:
// repository.json holds its users, volumes, templates, tags, link types and entries (folders and documents with their
// template field values); a document's electronic file and pages are files under files/<entry id>/.
using System.Text.Json;

namespace Laserfiche.RepositoryAccess.StandIn
{
    public sealed class UserRecord
    {
        public string Name { get; set; }
        public string Password { get; set; }
        /// <summary>The account the server trusts for Windows sign-in and for token-service tickets.</summary>
        public bool Windows { get; set; }
    }

    public sealed class FieldRecord
    {
        public string Name { get; set; }
        public FieldType Type { get; set; } = FieldType.String;
        public int Length { get; set; }
        public bool Required { get; set; }
        public string Constraint { get; set; }
        public string ConstraintError { get; set; }
        public string DefaultValue { get; set; }
        public bool MultiValue { get; set; }
        public List<string> Items { get; set; } = new();
    }

    public sealed class TemplateRecord
    {
        public string Name { get; set; }
        public List<FieldRecord> Fields { get; set; } = new();
    }

    public sealed class TagRecord
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Secure { get; set; }
    }

    public sealed class LinkTypeRecord
    {
        public int Id { get; set; }
        public string SourceLabel { get; set; }
    }

    public sealed class VolumeRecord
    {
        public string Name { get; set; }
        public bool Writable { get; set; } = true;
    }

    public sealed class LinkRecord
    {
        public int LinkTypeId { get; set; }
        public int To { get; set; }
    }

    public sealed class EntryRecord
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public EntryType Type { get; set; }
        public string Volume { get; set; }
        public string Template { get; set; }
        public Dictionary<string, List<string>> Fields { get; set; } = new();
        public List<string> Tags { get; set; } = new();
        public List<LinkRecord> Links { get; set; } = new();
        public string MimeType { get; set; } = string.Empty;
        /// <summary>The electronic file's extension (with its dot); null when the document has none.</summary>
        public string Edoc { get; set; }
        public int PageCount { get; set; }
        public bool VersionControlled { get; set; }
        public int Version { get; set; }
        public string CheckedOutBy { get; set; }
        public string LockedBy { get; set; }
    }

    public sealed class RepositoryState
    {
        public List<UserRecord> Users { get; set; } = new();
        public List<VolumeRecord> Volumes { get; set; } = new();
        public List<TemplateRecord> Templates { get; set; } = new();
        public List<TagRecord> Tags { get; set; } = new();
        public List<LinkTypeRecord> LinkTypes { get; set; } = new();
        public List<EntryRecord> Entries { get; set; } = new();
    }

    /// <summary>A repository's store: read and written whole under one lock per call.</summary>
    public sealed class RepositoryStore
    {
        public const string ROOT_VARIABLE = "LASERFICHE_SERVER_ROOT";
        public const int ROOT_FOLDER_ID = 1;
        private static readonly object Sync = new();
        private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

        public string Folder { get; }

        public RepositoryStore(string folder) => Folder = folder;

        /// <summary>Makes an empty repository (its root folder and a writable volume) of a server (for a test's set-up).</summary>
        public static RepositoryStore Create(string root, string server, string repository)
        {
            var store = new RepositoryStore(Path.Combine(root, server, repository));
            Directory.CreateDirectory(store.Folder);
            store.Update(s =>
            {
                s.Volumes.Add(new VolumeRecord { Name = "DEFAULT" });
                s.Entries.Add(new EntryRecord { Id = ROOT_FOLDER_ID, Name = string.Empty, Type = EntryType.Folder, Volume = "DEFAULT" });
            });
            return store;
        }

        /// <summary>The repository of a server under the configured root; a missing one is a server or repository that cannot be reached.</summary>
        internal static RepositoryStore Open(string server, string repository)
        {
            var root = Environment.GetEnvironmentVariable(ROOT_VARIABLE) ?? string.Empty;
            if (string.IsNullOrEmpty(server) || !Directory.Exists(Path.Combine(root, server)))
            {
                throw new LaserficheRepositoryException($"The server '{server}' could not be reached.");
            }
            var store = new RepositoryStore(Path.Combine(root, server, repository ?? string.Empty));
            if (string.IsNullOrEmpty(repository) || !File.Exists(store.StatePath))
            {
                throw new LaserficheRepositoryException($"The repository '{repository}' does not exist on the server '{server}'.");
            }
            return store;
        }

        public T Read<T>(Func<RepositoryState, T> read)
        {
            lock (Sync)
            {
                return read(Load());
            }
        }

        public void Update(Action<RepositoryState> change)
        {
            lock (Sync)
            {
                var state = Load();
                change(state);
                File.WriteAllText(StatePath, JsonSerializer.Serialize(state, Json));
            }
        }

        public T Update<T>(Func<RepositoryState, T> change)
        {
            var result = default(T);
            Update(s => { result = change(s); });
            return result;
        }

        public IReadOnlyList<EntryRecord> Entries => Read(s => s.Entries);

        /// <summary>A document's electronic file.</summary>
        public byte[] EdocContent(int id)
        {
            var entry = Read(s => s.Entries.Single(e => e.Id == id));
            return File.ReadAllBytes(EdocPath(id, entry.Edoc));
        }

        internal string EdocPath(int id, string extension) => Path.Combine(Folder, "files", id.ToString(), "edoc" + extension);

        internal string PagePath(int id, int page) => Path.Combine(Folder, "files", id.ToString(), $"page{page}");

        private string StatePath => Path.Combine(Folder, "repository.json");

        private RepositoryState Load() =>
            File.Exists(StatePath) ? JsonSerializer.Deserialize<RepositoryState>(File.ReadAllText(StatePath)) : new RepositoryState();

        /// <summary>An entry's full path: \ for the root, \A\B for B in A.</summary>
        internal static string PathOf(RepositoryState state, EntryRecord entry)
        {
            var names = new List<string>();
            for (var e = entry; e != null && e.Id != ROOT_FOLDER_ID; e = state.Entries.FirstOrDefault(p => p.Id == e.ParentId))
            {
                names.Insert(0, e.Name);
            }
            return "\\" + string.Join("\\", names);
        }

        internal static EntryRecord ByPath(RepositoryState state, string path)
        {
            var entry = state.Entries.Single(e => e.Id == ROOT_FOLDER_ID);
            foreach (var name in (path ?? string.Empty).Split('\\', StringSplitOptions.RemoveEmptyEntries))
            {
                entry = Child(state, entry.Id, name) ?? throw new LaserficheRepositoryException($"Entry not found: '{path}'.");
            }
            return entry;
        }

        internal static EntryRecord Child(RepositoryState state, int parent_id, string name) =>
            state.Entries.FirstOrDefault(e => e.ParentId == parent_id && e.Id != ROOT_FOLDER_ID && string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}

namespace Laserfiche.RepositoryAccess
{
    /// <summary>An error the repository reports.</summary>
    public class LaserficheRepositoryException : Exception
    {
        public LaserficheRepositoryException(string message) : base(message)
        {
        }
    }
}
