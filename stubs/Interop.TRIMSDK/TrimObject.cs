// Stand-in for the records system's COM type library (not served): the objects behind its COM types. A TrimObject is one
// object of a type (a record, a location, ...) or a collection of them; its properties are the stored object's values,
// read and saved through stubs/TRIM.SDK's Database (JSON calls to the workgroup server, stubs/TrimWorkgroupService).
// Members no caller of this stand-in uses throw NotSupportedException.
using System.Collections;
using System.Globalization;
using System.Reflection;
using TRIM.SDK;

namespace Interop.TRIMSDK
{
    /// <summary>The databases the workgroup server named by TRIM_WORKGROUP_SERVER (host:port) serves, as this machine's client lists them.</summary>
    public class Databases : IEnumerable
    {
        public const string ServerVariable = "TRIM_WORKGROUP_SERVER";

        public IEnumerator GetEnumerator()
        {
            var server = Environment.GetEnvironmentVariable(ServerVariable);
            if (string.IsNullOrEmpty(server))
            {
                return Enumerable.Empty<Database>().GetEnumerator();
            }
            var address = new Uri(server.Contains("://") ? server : "http://" + server);
            return TrimApplication.GetDatabaseIds(address.Host, address.Port)
                .Select(id => TrimObject.ForDatabase(new TRIM.SDK.Database { Id = id, WorkgroupServerURL = server, AuthenticationMethod = ClientAuthenticationMechanism.Integrated }))
                .GetEnumerator();
        }
    }

    /// <summary>A document handed to a record: the file it is read from.</summary>
    public class InputDocument : IInputDocument, Interop.TRIMSDK82.InputDocument
    {
        public string FileName { get; private set; }
        public string MessageId { get; set; }

        public void SetAsFile(string FileName) => this.FileName = FileName;
    }

    /// <summary>The property definitions of an object type: the properties its interface declares, captioned by name.</summary>
    public class PropertyDefs
    {
        private readonly List<PropertyDef> _items = [];

        public int Count => _items.Count;

        public PropertyDef this[int index] => _items[index];

        public void SelectAll(btyBaseObjectTypes ObjectType)
        {
            _items.Clear();
            var type = typeof(PropertyDefs).Assembly.GetType("Interop.TRIMSDK.I" + ObjectType.ToString()[3..]);
            var id = 0;
            foreach (var property in type?.GetProperties() ?? [])
            {
                _items.Add(new PropertyDefObject(++id, ObjectType, property.Name));
            }
        }

        private sealed class PropertyDefObject(int id, btyBaseObjectTypes object_type, string caption) : PropertyDef
        {
            public int Id { get; set; } = id;
            public btyBaseObjectTypes ObjectType => object_type;
            public string GetCaption(Database ForDatabase, bool GetShortForm = false) => caption;
            public void _VtblGap1_1() { }
            public void _VtblGap2_7() { }
            public void _VtblGap3_4() { }
        }
    }

    public class TrimObject : DispatchProxy
    {
        private static readonly Dictionary<string, BaseObjectTypes> StoreTypes = Enum.GetNames<BaseObjectTypes>().ToDictionary(name => name, Enum.Parse<BaseObjectTypes>);

        internal TRIM.SDK.Database Session { get; private set; }
        internal string Kind { get; private set; }
        internal StoredObject Stored { get; private set; }
        internal List<object> Items { get; private set; }
        internal InputDocument PendingDocument { get; set; }

        private static object Create(Type type, TRIM.SDK.Database session, string kind, StoredObject stored, List<object> items)
        {
            var proxy = (TrimObject)DispatchProxy.Create(type, typeof(TrimObject));
            proxy.Session = session;
            proxy.Kind = kind;
            proxy.Stored = stored;
            proxy.Items = items;
            return proxy;
        }

        internal static Database ForDatabase(TRIM.SDK.Database session) => (Database)Create(typeof(DatabaseObject), session, nameof(Database), null, null);

        /// <summary>The object type's name in the store: the interface's name (RecordType, Location, ...).</summary>
        private static string KindOf(Type type) => type.Name.StartsWith('I') && char.IsUpper(type.Name[1]) ? type.Name[1..] : type.Name;

        private static bool IsObjectType(Type type) => type.IsInterface && type.Assembly == typeof(TrimObject).Assembly && StoreTypes.ContainsKey(KindOf(type));

        private static bool IsCollectionType(Type type) => type.IsInterface && type.Assembly == typeof(TrimObject).Assembly && typeof(IEnumerable).IsAssignableFrom(type);

        private object NewObject(Type type, StoredObject stored) => Create(type, Session, KindOf(type), stored, null);

        /// <summary>The element type of a collection interface (Records holds Record, ...).</summary>
        private static Type ElementType(Type collection)
        {
            var item = collection.GetMethod("Item") ?? collection.GetInterfaces().Select(i => i.GetMethod("Item")).FirstOrDefault(m => m != null);
            if (item != null)
            {
                return item.ReturnType;
            }
            var name = collection.Name.EndsWith("es") && collection.Assembly.GetType(collection.Namespace + "." + collection.Name[..^2]) != null
                ? collection.Name[..^2] : collection.Name.TrimEnd('s');
            return collection.Assembly.GetType(collection.Namespace + "." + name) ?? typeof(object);
        }

        private object NewCollection(Type type, IEnumerable<object> items) => Create(type, Session, KindOf(type), null, items.ToList());

        private List<StoredObject> Load(string kind) => Session.Load(StoreTypes[kind]);

        private object Get(Type type, object look_for)
        {
            var kind = KindOf(type);
            if (look_for == null || look_for is string { Length: 0 })
            {
                return null;
            }
            var text = Convert.ToString(look_for, CultureInfo.InvariantCulture);
            var stored = Load(kind).FirstOrDefault(candidate => long.TryParse(text, out var uri) && candidate.Uri == uri
                || NameValues.Any(name => candidate.Values.TryGetValue(name, out var value) && string.Equals(value, text, StringComparison.OrdinalIgnoreCase)));
            return stored == null ? null : NewObject(type, stored);
        }

        /// <summary>The values an object is looked for by when the caller names it rather than giving its uri.</summary>
        private static readonly string[] NameValues = ["Name", "Number", "LogsInAs", "SortName", "FullName", "IdNumber", "Title"];

        protected override object Invoke(MethodInfo method, object[] args)
        {
            var name = method.Name;
            if (name.StartsWith("_VtblGap", StringComparison.Ordinal))
            {
                return null;
            }
            if (Kind == nameof(Database))
            {
                return InvokeDatabase(method, args);
            }
            if (Items != null)
            {
                return InvokeCollection(method, args);
            }
            if (name.StartsWith("get_", StringComparison.Ordinal) && args.Length == 0)
            {
                return GetValue(name[4..], method.ReturnType);
            }
            if (name.StartsWith("set_", StringComparison.Ordinal) && args.Length == 1)
            {
                SetValue(name[4..], args[0]);
                return null;
            }
            switch (name)
            {
                case "Save":
                    Save();
                    return null;
                case "Delete":
                    Session.Delete(StoreTypes[Kind], Stored.Uri);
                    return null;
                case "SetDocument":
                    PendingDocument = (InputDocument)args[0];
                    if (PendingDocument?.FileName == null || !File.Exists(PendingDocument.FileName))
                    {
                        throw new InvalidOperationException($"The file {PendingDocument?.FileName} does not exist");
                    }
                    return null;
                case "GetProperty":
                    return GetValue("Property" + Convert.ToString(args[0], CultureInfo.InvariantCulture), method.ReturnType);
                case "SetProperty":
                    SetValue("Property" + Convert.ToString(args[0], CultureInfo.InvariantCulture), args[1]);
                    return null;
                case "GetUserField":
                    return GetValue("Field." + Convert.ToString(((TrimObject)args[0]).GetValue("Name", typeof(string)), CultureInfo.InvariantCulture), method.ReturnType);
                case "SetUserField":
                    SetValue("Field." + Convert.ToString(((TrimObject)args[0]).GetValue("Name", typeof(string)), CultureInfo.InvariantCulture), args[1]);
                    return null;
                case "HasPermission":
                case "HasAccess":
                    return true;
            }
            throw new NotSupportedException($"{Kind}.{name} is not supported by the stand-in");
        }

        private object InvokeDatabase(MethodInfo method, object[] args)
        {
            var name = method.Name;
            switch (name)
            {
                case "get_ErrorMessage": return Session.ErrorMessage;
                case "get_Id": return Session.Id;
                case "set_Id": Session.Id = (string)args[0]; return null;
                case "get_Name": return Session.Name ?? Session.Id;
                case "get_IsConnected": return Session.IsConnected;
                case "get_IsValid": return true;
                case "get_SdkVersion": return 92;
                case "get_CurrentUser":
                    return Session.CurrentUser == null ? null : Get(typeof(Location), Session.CurrentUser.Uri.Value);
                case "Connect":
                    try
                    {
                        Session.Connect();
                    }
                    catch (TrimException)
                    {
                        // The COM database reports a failed connect through IsConnected and ErrorMessage.
                    }
                    return null;
                case "Disconnect": Session.Disconnect(); return null;
                case "SpawnImpersonatedDatabase": return ForDatabase(Session.SpawnImpersonatedDatabase((string)args[0]));
            }
            if (name.StartsWith("Get", StringComparison.Ordinal) && args.Length == 1 && IsObjectType(method.ReturnType))
            {
                return Get(method.ReturnType, args[0]);
            }
            if (name.StartsWith("New", StringComparison.Ordinal) && IsObjectType(method.ReturnType))
            {
                var created = (TrimObject)NewObject(method.ReturnType, new StoredObject());
                if (args.Length == 1 && args[0] is TrimObject type)
                {
                    created.SetValue(type.Kind, type);
                }
                return created;
            }
            if (name.StartsWith("Make", StringComparison.Ordinal) && IsCollectionType(method.ReturnType))
            {
                return NewCollection(method.ReturnType, []);
            }
            throw new NotSupportedException($"Database.{name} is not supported by the stand-in");
        }

        private object InvokeCollection(MethodInfo method, object[] args)
        {
            var element = ElementType(method.DeclaringType.GetInterfaces().Concat([method.DeclaringType]).First(t => t.Assembly == typeof(TrimObject).Assembly && KindOf(t) == Kind || t.Name == Kind || t.Name == "I" + Kind));
            switch (method.Name)
            {
                case "GetEnumerator": return Items.ToList().GetEnumerator();
                case "get_Count": return Items.Count;
                // The callers index the collections from 0 to Count - 1.
                case "Item": return Items[Convert.ToInt32(args[0], CultureInfo.InvariantCulture)];
                case "Next":
                    if (Items.Count == 0)
                    {
                        return null;
                    }
                    var next = Items[0];
                    Items.RemoveAt(0);
                    return next;
                case "SelectAll":
                case "SelectTopLevels":
                    Select(element, _ => true);
                    return null;
                case "SelectByUris":
                    var uris = ((IEnumerable)args[0]).Cast<object>().Select(uri => Convert.ToInt64(uri, CultureInfo.InvariantCulture)).ToHashSet();
                    Select(element, stored => uris.Contains(stored.Uri));
                    return null;
                case "SelectNamesMatching":
                case "SelectAndLogin":
                case "SelectAndIdNumber":
                case "SelectAndEmailAddress":
                    var text = (string)args[0];
                    Select(element, stored => stored.Values.Values.Any(value => value != null && value.Contains(text.TrimEnd('*'), StringComparison.OrdinalIgnoreCase)));
                    return null;
                case "Start":
                case "SetPurposeFilter":
                case "SetStatusFilter":
                case "set_SearchString":
                    return null;
            }
            throw new NotSupportedException($"{Kind}.{method.Name} is not supported by the stand-in");
        }

        private void Select(Type element, Func<StoredObject, bool> predicate)
        {
            Items.Clear();
            Items.AddRange(Load(KindOf(element)).Where(predicate).Select(stored => NewObject(element, stored)));
        }

        internal object GetValue(string property, Type type)
        {
            switch (property)
            {
                case "Uri":
                    return type == typeof(object) ? (object)(int)Stored.Uri : Convert.ChangeType(Stored.Uri, type, CultureInfo.InvariantCulture);
                case "Database":
                    return ForDatabase(Session);
                case "ErrorMessage":
                    return string.Empty;
                case "Type":
                    return Enum.Parse(type, "bty" + Kind);
                case "IsValid":
                    return true;
            }
            Stored.Values.TryGetValue(property, out var value);
            if (IsObjectType(type))
            {
                return long.TryParse(value, out var uri) ? Get(type, uri) : null;
            }
            if (IsCollectionType(type))
            {
                return NewCollection(type, []);
            }
            if (value == null)
            {
                return type == typeof(string) ? string.Empty : type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(object))
            {
                return value;
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal void SetValue(string property, object value)
        {
            Stored.Values[property] = value switch
            {
                null => null,
                TrimObject other => other.Stored.Uri.ToString(CultureInfo.InvariantCulture),
                DateTime date => date.ToString("s", CultureInfo.InvariantCulture),
                IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString()
            };
        }

        private void Save()
        {
            var type = StoreTypes[Kind];
            if (Kind == nameof(Record))
            {
                if (!Stored.Values.ContainsKey("RecordType"))
                {
                    throw new InvalidOperationException("A record type is required");
                }
                if (string.IsNullOrWhiteSpace(Stored.Values.GetValueOrDefault("Title")))
                {
                    throw new InvalidOperationException("The record's title is required");
                }
                Stored.Values.TryAdd("DateRegistered", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
                if (PendingDocument != null)
                {
                    Stored.Values["DocumentName"] = Path.GetFileName(PendingDocument.FileName);
                    Stored.Values["Extension"] = Path.GetExtension(PendingDocument.FileName).TrimStart('.').ToUpperInvariant();
                }
            }
            Stored.Uri = Session.Save(type, Stored);
            if (Kind == nameof(Record) && string.IsNullOrEmpty(Stored.Values.GetValueOrDefault("Number")))
            {
                Stored.Values["Number"] = $"{DateTime.Now:yy}/{Stored.Uri}";
                Session.Save(type, Stored);
            }
            if (PendingDocument != null)
            {
                Session.PutDocument(Stored.Uri, Path.GetFileName(PendingDocument.FileName), File.ReadAllBytes(PendingDocument.FileName));
                PendingDocument = null;
            }
        }
    }
}
