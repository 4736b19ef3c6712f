// Stand-in for the Therefore server behind the client's COM library (Therefore.API): the server's state lives in a
// folder named by the THEREFORE_SERVER environment variable (the stand-in's client configuration, in place of the
// server name the real client is set up with): server.json holds users, categories, case definitions, keywords and
// the archived documents' index data; each document version's streams are files under docs/<doc no>/<version>/.
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Therefore.API.StandIn
{
    public sealed class FieldInfo
    {
        public int FieldNo { get; set; }
        public string ColName { get; set; }
        public string Caption { get; set; }
        public TheCategoryFieldType Type { get; set; } = TheCategoryFieldType.StringField;
        public int Length { get; set; }
        public bool Mandatory { get; set; }
        public int TypeNo { get; set; }
        public int BelongsToTable { get; set; }
        /// <summary>"single" or "multiple" for a keyword field (of type CustomField); else null.</summary>
        public string Keyword { get; set; }
    }

    public sealed class CategoryInfo
    {
        public int No { get; set; }
        public string Name { get; set; }
        public bool FullText { get; set; } = true;
        public TheAutoAppendMode AutoAppendMode { get; set; } = TheAutoAppendMode.Disabled;
        public List<FieldInfo> Fields { get; set; } = new();
    }

    public sealed class KeywordInfo
    {
        public int TypeNo { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public bool Deactivated { get; set; }
    }

    public sealed class UserInfo
    {
        public string Name { get; set; }
        public string Password { get; set; }
    }

    public sealed class DocumentInfo
    {
        public int DocNo { get; set; }
        public int CtgryNo { get; set; }
        public int Version { get; set; }
        public Dictionary<int, JsonElement> Values { get; set; } = new();
        public Dictionary<int, List<Dictionary<int, JsonElement>>> Tables { get; set; } = new();
        public List<string> Streams { get; set; } = new();
        public string CheckedOutBy { get; set; }
        public string Comment { get; set; }
        public string ArchivedBy { get; set; }

        /// <summary>An index value as text (null when the field has none).</summary>
        public string Value(int field_no) => Values.TryGetValue(field_no, out var value) ? Text(value) : null;

        internal static string Text(JsonElement value) => value.ValueKind switch
        {
            JsonValueKind.Null or JsonValueKind.Undefined => null,
            JsonValueKind.String => value.GetString(),
            JsonValueKind.Array => string.Join(";", value.EnumerateArray().Select(Text)),
            _ => value.GetRawText(),
        };
    }

    public sealed class ServerState
    {
        public List<UserInfo> Users { get; set; } = new();
        public List<CategoryInfo> Categories { get; set; } = new();
        public List<CategoryInfo> CaseDefinitions { get; set; } = new();
        public List<KeywordInfo> Keywords { get; set; } = new();
        public List<DocumentInfo> Documents { get; set; } = new();
    }

    /// <summary>The server's store: read and written whole under one lock per call.</summary>
    public sealed class ThereforeStore
    {
        public const string SERVER_VARIABLE = "THEREFORE_SERVER";
        private static readonly object Sync = new();
        private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

        public string Folder { get; }

        public ThereforeStore(string folder) => Folder = folder;

        /// <summary>The store the client is configured for; a missing one is a server that cannot be reached.</summary>
        internal static ThereforeStore Configured()
        {
            var folder = Environment.GetEnvironmentVariable(SERVER_VARIABLE);
            if (string.IsNullOrEmpty(folder) || !File.Exists(Path.Combine(folder, "server.json")))
            {
                throw new COMException($"The Therefore server '{folder}' could not be reached.", unchecked((int)0x800706BA));
            }
            return new ThereforeStore(folder);
        }

        /// <summary>Makes an empty server in the folder (for a test's set-up).</summary>
        public static ThereforeStore Create(string folder)
        {
            Directory.CreateDirectory(folder);
            var store = new ThereforeStore(folder);
            store.Update(_ => { });
            return store;
        }

        public T Read<T>(Func<ServerState, T> read)
        {
            lock (Sync)
            {
                return read(Load());
            }
        }

        public void Update(Action<ServerState> change)
        {
            lock (Sync)
            {
                var state = Load();
                change(state);
                File.WriteAllText(StatePath, JsonSerializer.Serialize(state, Json));
            }
        }

        public void AddUser(string name, string password) => Update(s => s.Users.Add(new UserInfo { Name = name, Password = password }));

        public void AddCategory(CategoryInfo category) => Update(s => s.Categories.Add(category));

        public void AddCaseDefinition(CategoryInfo case_definition) => Update(s => s.CaseDefinitions.Add(case_definition));

        public IReadOnlyList<DocumentInfo> Documents => Read(s => s.Documents);

        /// <summary>The stored bytes of a document version's stream.</summary>
        public byte[] StreamContent(int doc_no, int version, int stream_no)
        {
            var document = Read(s => s.Documents.Single(d => d.DocNo == doc_no));
            return File.ReadAllBytes(StreamPath(doc_no, version, document.Streams[stream_no]));
        }

        internal string StreamPath(int doc_no, int version, string stream_name) =>
            Path.Combine(Folder, "docs", doc_no.ToString(), version.ToString(), stream_name);

        private string StatePath => Path.Combine(Folder, "server.json");

        private ServerState Load() =>
            File.Exists(StatePath) ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(StatePath)) : new ServerState();

        internal static JsonElement ToJson(object value) => JsonSerializer.SerializeToElement(value);
    }
}
