// Stand-in for the records system's COM SDK (Interop.TRIMSDK): a plain in-memory records database, no COM server.
// Databases are registered by whoever hosts the stand-in (a test); objects saved through the SDK are kept with
// their fields and found again by the searches. Dialog calls show no window: a choice is the selection's single item.
using System.Collections.Concurrent;

namespace Interop.TRIMSDK
{
    /// <summary>The databases this stand-in serves and what was saved in each.</summary>
    public static class TrimStore
    {
        internal static readonly ConcurrentDictionary<string, DatabaseData> Databases = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers a database with the logins that may connect to it.</summary>
        public static void AddDatabase(string id, string name, params string[] logins)
        {
            var data = new DatabaseData(id, name);
            foreach (var login in logins)
                data.Locations.Add(new LocationData { Uri = data.NextUri(), Login = login, SortName = login, Type = lcLocationType.lcPerson });
            Databases[id] = data;
        }

        /// <summary>Adds a record type (document types by default) to a registered database.</summary>
        public static void AddRecordType(string database_id, string name, bool container = false)
        {
            var data = Databases[database_id];
            lock (data)
                data.RecordTypes.Add(new RecordTypeData { Uri = data.NextUri(), Name = name, IsContainer = container });
        }

        /// <summary>Adds a user field (of every record type) to a registered database.</summary>
        public static void AddUserField(string database_id, string name, ufUserFieldFormats format)
        {
            var data = Databases[database_id];
            lock (data)
                data.UserFieldFormats[name] = format;
        }

        public static void Clear() => Databases.Clear();

        /// <summary>The records saved in a database, as they were stored.</summary>
        public static IReadOnlyList<StoredRecord> RecordsOf(string database_id)
        {
            var data = Databases[database_id];
            lock (data)
                return data.Records.Select(r => new StoredRecord(r.Uri, r.Number, r.Title, r.Extension, r.Document,
                    new Dictionary<string, object>(r.UserFields, StringComparer.OrdinalIgnoreCase))).ToList();
        }
    }

    public sealed record StoredRecord(int Uri, string Number, string Title, string Extension, byte[] Document, IReadOnlyDictionary<string, object> UserFields);

    internal sealed class DatabaseData
    {
        private int _lastUri;

        public DatabaseData(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public List<RecordData> Records { get; } = new();
        public List<LocationData> Locations { get; } = new();
        public List<RecordTypeData> RecordTypes { get; } = new();
        public List<NamedData> Named { get; } = new();
        public Dictionary<string, ufUserFieldFormats> UserFieldFormats { get; } = new(StringComparer.OrdinalIgnoreCase);

        public int NextUri() => Interlocked.Increment(ref _lastUri);
    }

    internal sealed class RecordData
    {
        public int Uri;
        public string Number;
        public string Title;
        public int RecordTypeUri;
        public int ContainerUri;
        public string Extension = "";
        public byte[] Document;
        public string ExternalId;
        public string Notes = "";
        public DateTime DateCreated;
        public DateTime DateModified;
        public DateTime DateDue;
        public Dictionary<string, object> UserFields = new(StringComparer.OrdinalIgnoreCase);
        public Dictionary<int, object> Properties = new();
        public List<(int Uri, rrRecordRelationship Type)> Relationships = new();
    }

    internal sealed class LocationData
    {
        public int Uri;
        public string Login;
        public string SortName;
        public string Surname;
        public string GivenNames;
        public string IdNumber;
        public string EmailAddress;
        public lcLocationType Type;
        public Dictionary<string, object> UserFields = new(StringComparer.OrdinalIgnoreCase);
    }

    internal sealed class RecordTypeData
    {
        public int Uri;
        public string Name;
        public bool IsContainer;
    }

    /// <summary>The named objects that are only listed and picked (classifications, schedules, lookup sets, ...).</summary>
    internal sealed class NamedData
    {
        public string Kind;
        public int Uri;
        public string Name;
        public int ParentUri;
    }
}
