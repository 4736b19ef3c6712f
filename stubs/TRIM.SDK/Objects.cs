// Stand-in for the records system's .NET SDK (TRIM.SDK): the stored objects. Each holds its property values by name and reads
// or saves them through its Database (see Database.cs); objects it refers to are kept by uri.
using System.Globalization;

namespace TRIM.SDK
{
    public struct TrimURI
    {
        public TrimURI(long value) => Value = value;

        public long Value { get; }

        public bool IsNull => Value == 0;

        public static implicit operator TrimURI(long value) => new(value);

        public static implicit operator long(TrimURI uri) => uri.Value;

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class TrimDateTime
    {
        public TrimDateTime()
        {
        }

        public TrimDateTime(DateTime value) => Value = value;

        public DateTime? Value { get; private set; }

        public bool IsClear => Value == null;

        public void Clear() => Value = null;

        public void ClearTime() => Value = Value?.Date;

        public DateTime ToDateTime() => Value ?? DateTime.MinValue;

        public static explicit operator DateTime(TrimDateTime value) => value?.Value ?? throw new InvalidCastException("The date is clear");

        public static implicit operator TrimDateTime(DateTime value) => new(value);

        public override string ToString() => Value?.ToString("s", CultureInfo.InvariantCulture) ?? string.Empty;

        internal static TrimDateTime Parse(string value) =>
            string.IsNullOrEmpty(value) ? new TrimDateTime() : new TrimDateTime(DateTime.Parse(value, CultureInfo.InvariantCulture));
    }

    public class TrimDecimal
    {
        public TrimDecimal(decimal value) => Value = value;

        public decimal Value { get; }

        public static explicit operator decimal(TrimDecimal value) => value.Value;

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class TrimCurrency : TrimDecimal
    {
        public TrimCurrency(decimal value) : base(value)
        {
        }
    }

    /// <summary>An object that holds additional (user) field values.</summary>
    public interface ITrimUserFields
    {
        UserFieldValue GetFieldValue(FieldDefinition field);

        void SetFieldValue(FieldDefinition field, UserFieldValue value);
    }

    /// <summary>An additional field's value.</summary>
    public class UserFieldValue
    {
        public UserFieldValue(string value) => Text = value;

        internal string Text { get; }

        public bool IsClear => string.IsNullOrEmpty(Text);

        public static UserFieldValue FromDotNetObject(object value) => new(value switch
        {
            null => null,
            DateTime date => date.ToString("s", CultureInfo.InvariantCulture),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        });

        /// <summary>
        /// This always returns the stored text, even for date, number or boolean fields, where the
        /// SDK's value gives back an object of the matching .NET type.
        /// </summary>
        public object ToDotNetObject() => Text;

        public override string ToString() => Text ?? string.Empty;
    }

    public class TrimError
    {
        public TrimError(int error_code, string message) => (ErrorCode, Message) = (error_code, message);

        public int ErrorCode { get; }

        public string Message { get; }

        public override string ToString() => Message;
    }

    public abstract class TrimObject
    {
        protected TrimObject(Database database) => Database = database;

        public Database Database { get; }

        public abstract BaseObjectTypes TrimType { get; }

        internal Dictionary<string, string> Values { get; private set; } = new(StringComparer.OrdinalIgnoreCase);

        internal void Load(StoredObject stored)
        {
            Values = new Dictionary<string, string>(stored.Values, StringComparer.OrdinalIgnoreCase);
        }

        internal string Get(string name) => Values.TryGetValue(name, out var value) ? value : null;

        internal void Set(string name, string value)
        {
            if (value == null)
            {
                Values.Remove(name);
            }
            else
            {
                Values[name] = value;
            }
        }

        internal bool GetBool(string name) => Get(name) == "true";

        internal void SetBool(string name, bool value) => Set(name, value ? "true" : "false");

        internal T GetObject<T>(string name, BaseObjectTypes type) where T : TrimMainObject =>
            long.TryParse(Get(name), out var uri) && uri != 0 ? (T)TrimMainObject.Create(Database, type, Database.Find(type, uri)) : null;

        internal void SetObject(string name, TrimMainObject value) => Set(name, value?.Uri.ToString());

        /// <summary>A property's value by id: the value stored under the property's name.</summary>
        public object GetProperty(PropertyIds id) => Get(id.ToString());

        public void SetProperty(PropertyIds id, object value) => Set(id.ToString(), UserFieldValue.FromDotNetObject(value).Text);
    }

    public abstract class TrimMainObject : TrimObject, ITrimUserFields
    {
        protected TrimMainObject(Database database) : base(database)
        {
        }

        /// <summary>Loads the stored object of this type with the uri; an unknown uri throws, as the SDK does.</summary>
        protected TrimMainObject(Database database, TrimURI uri) : base(database)
        {
            var stored = database.Find(TrimType, uri.Value) ?? throw new TrimException($"{TrimType} with URI {uri.Value} does not exist");
            Uri = new TrimURI(stored.Uri);
            Load(stored);
        }

        /// <summary>Loads the stored object of this type whose name (or uri, or number) is the given text.</summary>
        protected TrimMainObject(Database database, string name) : base(database)
        {
            var stored = database.Load(TrimType).FirstOrDefault(candidate => candidate.Values.TryGetValue(NameProperty, out var value) &&
                    string.Equals(value, name, StringComparison.OrdinalIgnoreCase))
                ?? (long.TryParse(name, out var uri) ? database.Find(TrimType, uri) : null)
                ?? throw new TrimException($"{TrimType} '{name}' does not exist");
            Uri = new TrimURI(stored.Uri);
            Load(stored);
        }

        protected virtual string NameProperty => "Name";

        public TrimURI Uri { get; private set; }

        public virtual string Name
        {
            get => Get("Name");
            set => Set("Name", value);
        }

        /// <summary>The outcome of the last save or request: ErrorCode 0 when it succeeded.</summary>
        public TrimError Error { get; private set; } = new(0, string.Empty);

        public string ErrorMessage => Error.Message;

        /// <summary>Saves the object; the outcome is reported through Error and ErrorMessage.</summary>
        public void Save()
        {
            try
            {
                Validate();
                var uri = Database.Save(TrimType, new StoredObject { Uri = Uri.Value, Values = Values });
                Uri = new TrimURI(uri);
                Saved();
                Error = new TrimError(0, string.Empty);
            }
            catch (Exception ex)
            {
                Error = new TrimError(1, ex.Message);
            }
        }

        protected virtual void Validate()
        {
        }

        protected virtual void Saved()
        {
        }

        protected void Fail(string message) => Error = new TrimError(1, message);

        public void Delete() => Database.Delete(TrimType, Uri.Value);

        /// <summary>A property's or additional field's value as text, by its name.</summary>
        public string GetField(string name) => Get(name) ?? Get("field:" + name) ?? string.Empty;

        public UserFieldValue GetFieldValue(FieldDefinition field) => new(Get("field:" + field.Name));

        public void SetFieldValue(FieldDefinition field, UserFieldValue value) => Set("field:" + field.Name, value?.Text);

        public override string ToString() => Name;

        internal static TrimMainObject Create(Database database, BaseObjectTypes type, StoredObject stored)
        {
            if (stored == null)
            {
                return null;
            }
            TrimMainObject created = type switch
            {
                BaseObjectTypes.Record => new Record(database),
                BaseObjectTypes.Location => new Location(database),
                BaseObjectTypes.RecordType => new RecordType(database),
                BaseObjectTypes.Classification => new Classification(database),
                BaseObjectTypes.ActionDef => new ActionDef(database),
                BaseObjectTypes.LookupSet => new LookupSet(database),
                BaseObjectTypes.SavedSearch => new SavedSearch(database),
                BaseObjectTypes.Schedule => new Schedule(database),
                BaseObjectTypes.SecurityCaveat => new SecurityCaveat(database),
                BaseObjectTypes.SecurityLevel => new SecurityLevel(database),
                BaseObjectTypes.Workflow => new Workflow(database),
                BaseObjectTypes.WorkflowTemplate => new WorkflowTemplate(database),
                BaseObjectTypes.FieldDefinition => new FieldDefinition(database),
                _ => throw new TrimException($"Objects of type {type} are not stored")
            };
            created.Uri = new TrimURI(stored.Uri);
            created.Load(stored);
            return created;
        }
    }

    /// <summary>Objects known by their name alone.</summary>
    public abstract class NamedObject : TrimMainObject
    {
        protected NamedObject(Database database) : base(database)
        {
        }

        protected NamedObject(Database database, TrimURI uri) : base(database, uri)
        {
        }

        protected NamedObject(Database database, string name) : base(database, name)
        {
        }
    }

    public class Schedule : NamedObject
    {
        internal Schedule(Database database) : base(database) { }
        public Schedule(Database database, TrimURI uri) : base(database, uri) { }
        public Schedule(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.Schedule;
    }

    public class SavedSearch : NamedObject
    {
        internal SavedSearch(Database database) : base(database) { }
        public SavedSearch(Database database, TrimURI uri) : base(database, uri) { }
        public SavedSearch(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.SavedSearch;
    }

    public class SecurityCaveat : NamedObject
    {
        internal SecurityCaveat(Database database) : base(database) { }
        public SecurityCaveat(Database database, TrimURI uri) : base(database, uri) { }
        public SecurityCaveat(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.SecurityCaveat;
    }

    public class SecurityLevel : NamedObject
    {
        internal SecurityLevel(Database database) : base(database) { }
        public SecurityLevel(Database database, TrimURI uri) : base(database, uri) { }
        public SecurityLevel(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.SecurityLevel;
    }

    public class LookupSet : NamedObject
    {
        internal LookupSet(Database database) : base(database) { }
        public LookupSet(Database database, TrimURI uri) : base(database, uri) { }
        public LookupSet(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.LookupSet;
    }

    public class Classification : NamedObject
    {
        internal Classification(Database database) : base(database) { }
        public Classification(Database database, TrimURI uri) : base(database, uri) { }
        public Classification(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.Classification;
        public string Title { get => Get("Title") ?? Name; set => Set("Title", value); }
        public string IdNumber { get => Get("IdNumber"); set => Set("IdNumber", value); }
    }

    /// <summary>An additional field's definition.</summary>
    public class FieldDefinition : NamedObject
    {
        internal FieldDefinition(Database database) : base(database) { }
        public FieldDefinition(Database database, TrimURI uri) : base(database, uri) { }
        public FieldDefinition(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.FieldDefinition;
        public UserFieldFormats Format { get => Enum.TryParse<UserFieldFormats>(Get("Format"), out var format) ? format : UserFieldFormats.String; set => Set("Format", value.ToString()); }
        public int Length { get => int.TryParse(Get("Length"), out var length) ? length : 0; set => Set("Length", value.ToString(CultureInfo.InvariantCulture)); }
        public LookupSet LookupSet { get => GetObject<LookupSet>("LookupSet", BaseObjectTypes.LookupSet); set => SetObject("LookupSet", value); }
        public BaseObjectTypes ObjectType { get => Enum.TryParse<BaseObjectTypes>(Get("ObjectType"), out var type) ? type : BaseObjectTypes.Unknown; set => Set("ObjectType", value.ToString()); }
    }

    public class RecordType : NamedObject
    {
        internal RecordType(Database database) : base(database) { }
        public RecordType(Database database, TrimURI uri) : base(database, uri) { }
        public RecordType(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.RecordType;
        public RecordBehaviour UsualBehaviour { get => Get("UsualBehaviour") == nameof(RecordBehaviour.Container) ? RecordBehaviour.Container : RecordBehaviour.Document; set => Set("UsualBehaviour", value.ToString()); }
        public bool AllowReplace { get => GetBool("AllowReplace"); set => SetBool("AllowReplace", value); }
        public bool AllowVersions { get => GetBool("AllowVersions"); set => SetBool("AllowVersions", value); }
        public RecordStoreType StoreType { get => Get("StoreType") == nameof(RecordStoreType.NEVER) ? RecordStoreType.NEVER : RecordStoreType.Any; set => Set("StoreType", value.ToString()); }

        /// <summary>The additional fields of this record type: the field definitions named in its comma-separated "UserFields".</summary>
        public List<FieldDefinition> UserFields => (Get("UserFields") ?? string.Empty)
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(name => new FieldDefinition(Database, name)).ToList();
    }
}
