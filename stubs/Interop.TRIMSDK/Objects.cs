// Stand-in for the records system's COM SDK (Interop.TRIMSDK): the objects and lists the connector reads and saves.
namespace Interop.TRIMSDK
{
    public partial interface IBaseObject
    {
        btyBaseObjectTypes Type { get; }
        object GetProperty(int property_id);
        object GetUserField(FieldDefinition field, sdStringDisplayType display_type);
    }

    public partial interface IRecord
    {
        object Uri { get; }
        string Number { get; }
        string Title { get; }
        string Extension { get; }
        string CheckedOutPath { get; }
        DateTime DateModified { get; }
        bool IsElectronic { get; }
        bool IsContainer { get; }
        int ErrorCode { get; }
        string ErrorMessage { get; }
        RecordType RecordType { get; }
        void SetAsFinal(bool remove_old_revisions);
    }

    public partial interface IRecordType { object Uri { get; } string Name { get; } bool AllowReplace { get; } bool AllowVersions { get; } int StoreType { get; } }

    public partial interface IRecordSearch { object Uri { get; } string Name { get; } }

    public enum bhRecordBehaviour { bhDocument, bhFolder }

    public enum etEAddressType { etMail }

    /// <summary>A selection of objects: the connector reads it by index, by Next() or through the (windowless) chooser.</summary>
    public class SdkList<T> where T : class
    {
        protected List<T> Items;
        private int _next;

        internal SdkList(List<T> items) => Items = items ?? new List<T>();

        public int Count => Items.Count;
        public T Item(int index) => index >= 0 && index < Items.Count ? Items[index] : null;
        public void Start() => _next = 0;
        public T Next() => _next < Items.Count ? Items[_next++] : null;
        /// <summary>
        /// Shows no dialog: gives the only item when there is exactly one and null otherwise,
        /// whereas the SDK asks the user to choose.
        /// </summary>
        public T ChooseOneUI(int parent_window) => Items.Count == 1 ? Items[0] : null;
        public void SelectAll() { }
    }

    internal static class Props
    {
        public static object Get(Dictionary<int, object> bag, int id) => bag.TryGetValue(id, out var v) ? v : null;
    }

    public partial class Record : IRecord
    {
        internal readonly Database Db;
        internal readonly RecordData Data;

        internal Record(Database db, RecordData data)
        {
            Db = db;
            Data = data;
        }

        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; } = "";
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object Uri => Data.Uri;
        public string Number => Data.Number;
        public string LongNumber { get => Data.Number; set => Data.Number = value; }
        public string Title { get => Data.Title; set => Data.Title = value; }
        public string TypedTitle { get => Data.Title; set => Data.Title = value; }
        public string GeneratedTitle { get => Data.Title; set => Data.Title = value; }
        public string ExternalId { get => Data.ExternalId; set => Data.ExternalId = value; }
        public string Extension => Data.Extension;
        public DateTime DateCreated { get => Data.DateCreated; set => Data.DateCreated = value; }
        public DateTime DateModified => Data.DateModified;
        public DateTime DateDue { get => Data.DateDue; set => Data.DateDue = value; }
        /// <summary>
        /// Never closed here: always DateTime.MinValue, whereas the SDK gives the record's close
        /// date.
        /// </summary>
        public DateTime DateClosed => DateTime.MinValue;
        public bool IsElectronic => Data.Document != null;
        public bool IsContainer => Db.RecordTypeOf(Data)?.IsContainer == true;
        /// <summary>
        /// Always false, even after GetDocument checks the record out, whereas the SDK reports the
        /// checkout.
        /// </summary>
        public bool IsCheckedOut => false;
        public bool IsPart => false;
        public Record LastPartRecord => null;
        public Record CurrentVersion => this;
        public string CheckedOutPath { get; private set; } = "";
        public bool FinalizeOnSave { get; set; }
        public lsRecLocSubTypes CurrentLocationStatus => lsRecLocSubTypes.lsUnknown;
        public RecordType RecordType { get { var t = Db.RecordTypeOf(Data); return t == null ? null : new RecordType(Db, t); } }

        public Record Container
        {
            get { lock (Db.Data) { var c = Db.Data.Records.FirstOrDefault(r => r.Uri == Data.ContainerUri); return c == null ? null : new Record(Db, c); } }
            set => Data.ContainerUri = value?.Data.Uri ?? 0;
        }

        public Record AltContainer { get; set; }
        public Location AuthorLoc { get; set; }
        public Location AddresseeLoc { get; set; }
        public Location ClientLoc { get; set; }
        public Location OtherLoc { get; set; }
        public Classification Classification { get; set; }
        public Schedule RetSchedule { get; set; }
        public SecurityLevel SecLevel { get; set; }
        public RecLocations RecLocations { get; } = new RecLocations(new List<RecLocation>());

        public RecRelationships RecRelationships
        {
            get
            {
                lock (Db.Data)
                    return new RecRelationships(Data.Relationships.Select(r => new RecRelationship(Db.GetRecord(r.Uri), r.Type)).ToList());
            }
        }

        public RecRenditions RecRenditions { get; } = new RecRenditions();

        public void SetContainer(Record container, bool enclosed) => Container = container;
        /// <summary>
        /// update_type is ignored and no user stamp is added, unlike the SDK's user-stamp option;
        /// the text goes on a new line after any existing notes.
        /// </summary>
        public void SetNotes(string text, nuNotesUpdateType update_type) => Data.Notes = Data.Notes.Length == 0 ? text : Data.Notes + Environment.NewLine + text;
        public void SetUserField(FieldDefinition field, object value) => Data.UserFields[field.Name] = value;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => Data.UserFields.TryGetValue(field.Name, out var v) ? v : null;
        /// <summary>The record properties this stand-in knows, by caption; a property's id is its place here, from 1.</summary>
        internal static readonly string[] PropertyCaptions = { "Title", "Record Number", "External ID", "Date Created", "Notes" };

        public void SetProperty(int property_id, object value)
        {
            switch (property_id)
            {
                case 1: Data.Title = Convert.ToString(value); break;
                case 3: Data.ExternalId = Convert.ToString(value); break;
                case 5: Data.Notes = Convert.ToString(value); break;
                default: Data.Properties[property_id] = value; break;
            }
        }

        public object GetProperty(int property_id) => property_id switch
        {
            1 => Data.Title,
            2 => Data.Number,
            3 => Data.ExternalId,
            4 => Data.DateCreated,
            5 => Data.Notes,
            _ => Props.Get(Data.Properties, property_id)
        };

        /// <summary>
        /// Replaces the document outright: new_revision, keep_checked_out and comments are ignored,
        /// so no revision is kept as the SDK would keep one.
        /// </summary>
        public bool SetDocument(InputDocument document, bool new_revision, bool keep_checked_out, string comments = "")
        {
            if (document?.Path == null || !File.Exists(document.Path))
            {
                ErrorCode = 1;
                ErrorMessage = "The document to attach was not found.";
                return false;
            }

            Data.Document = File.ReadAllBytes(document.Path);
            Data.Extension = System.IO.Path.GetExtension(document.Path).TrimStart('.');
            return true;
        }

        public string GetDocument(string folder, bool check_out, string comments, string file_name = "")
        {
            if (Data.Document == null)
                return "";

            var dir = Environment.ExpandEnvironmentVariables(folder);
            if (dir.Contains('%'))
                dir = System.IO.Path.GetTempPath();
            var path = System.IO.Path.Combine(dir, (string.IsNullOrEmpty(file_name) ? Data.Number : file_name) + "." + Data.Extension);
            File.WriteAllBytes(path, Data.Document);
            if (check_out)
                CheckedOutPath = path;
            return path;
        }

        public string MakeReference(string path)
        {
            File.WriteAllText(path, $"{Db.Id}\n{Data.Uri}\n");
            return path;
        }

        public void Save()
        {
            ErrorCode = 0;
            ErrorMessage = "";
            if (string.IsNullOrWhiteSpace(Data.Title))
            {
                ErrorCode = 1;
                ErrorMessage = "A record needs a title.";
                return;
            }

            lock (Db.Data)
            {
                if (Data.Uri == 0)
                {
                    Data.Uri = Db.Data.NextUri();
                    // The number is the two-digit year, a slash and the uri (yy/7 for uri 7), not
                    // the record type's numbering pattern as in the SDK.
                    Data.Number = $"{DateTime.Now:yy}/{Data.Uri}";
                    Data.DateCreated = DateTime.Now;
                    Db.Data.Records.Add(Data);
                }
                Data.DateModified = DateTime.Now;
            }
        }

        public void Delete()
        {
            lock (Db.Data)
                Db.Data.Records.Remove(Data);
        }

        /// <summary>
        /// Returns the same record: no new version is made, unlike the SDK.
        /// </summary>
        public Record CreateNewVersion(string comments, string reason) => this;
        public void SetAsFinal(bool remove_old_revisions) { }
        /// <summary>
        /// Shows no dialog and reports true, as if the user confirmed; the SDK shows the record's
        /// property dialog.
        /// </summary>
        public bool PropertiesUI(int parent_window) => true;
        public void AttachRelationship(Record related, rrRecordRelationship type) => Data.Relationships.Add((related.Data.Uri, type));
        /// <summary>
        /// These attach and access-control calls store nothing in this stub, so the record keeps no
        /// contacts, actions, caveats, locations or access settings set through them, unlike the
        /// SDK.
        /// </summary>
        public void AttachContact(Location location, ctContactType type, bool primary, DateTime from) { }
        public void AttachAction(ActionDef action, Location responsible) { }
        public void AddCaveat(SecurityCaveat caveat) { }
        public void SetCurrentLocation(Location location, DateTime from) { }
        public void SetHomeLocation(Location location) { }
        public void SetOwnerLocation(Location location) { }
        public void SetAccessControlDetails(dxRecordAccess access, asAccessControlSettings settings, object locations) { }
        public void SetAccessControlDetailsEx(dxRecordAccess access, asAccessControlSettings settings, string location_uris) { }
    }

    public class Records : SdkList<Record>
    {
        private readonly Database _db;

        internal Records(Database db, List<Record> items = null) : base(items) => _db = db;

        public void SelectContentsOf(Record parent)
        {
            lock (_db.Data)
                Items = _db.Data.Records.Where(r => r.ContainerUri == parent.Data.Uri).Select(r => new Record(_db, r)).ToList();
        }

        public void SelectFavorites() => Items = new List<Record>();
    }

    public partial class RecordType : IRecordType
    {
        internal readonly Database Db;
        internal readonly RecordTypeData Data;

        internal RecordType(Database db, RecordTypeData data)
        {
            Db = db;
            Data = data;
        }

        public object Uri => Data.Uri;
        public string Name => Data.Name;
        /// <summary>
        /// Always true here, whatever the record type; the SDK reads these from the record type's
        /// settings.
        /// </summary>
        public bool AllowReplace => true;
        public bool AllowVersions => true;
        public int StoreType => Data.IsContainer ? 0 : 1;
        public bhRecordBehaviour UsualBehaviour => Data.IsContainer ? bhRecordBehaviour.bhFolder : bhRecordBehaviour.bhDocument;
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;

        public FieldDefinitions UserFields()
        {
            lock (Db.Data)
                return new FieldDefinitions(Db.Data.UserFieldFormats.Select(f => new FieldDefinition(f.Key, f.Value)).ToList());
        }
    }

    public class RecordTypes : SdkList<RecordType>
    {
        private readonly Database _db;

        private rfRecordTypeFilter _filter = rfRecordTypeFilter.rfAll;

        /// <summary>Keeps containers for the folder filters, documents for the electronic ones, all otherwise, from the next SelectAll.</summary>
        public void SetFilter(rfRecordTypeFilter filter) => _filter = filter;

        internal RecordTypes(Database db) : base(null)
        {
            _db = db;
            SelectAll();
        }

        public new void SelectAll()
        {
            lock (_db.Data)
                Items = _db.Data.RecordTypes.Where(t => _filter switch
                {
                    rfRecordTypeFilter.rfFolderToCreate or rfRecordTypeFilter.rfFolderToCreateElectronic => t.IsContainer,
                    rfRecordTypeFilter.rfElectronicForCreate => !t.IsContainer,
                    _ => true
                }).Select(t => new RecordType(_db, t)).ToList();
        }
    }

    public class FieldDefinition
    {
        internal FieldDefinition(string name, ufUserFieldFormats format)
        {
            Name = name;
            Format = format;
        }

        public string Name { get; }
        public ufUserFieldFormats Format { get; }
        public int Length => 255;
        public bool Enabled => true;
        public LookupSet LookupSet => null;
        /// <summary>Object fields hold locations; the others a plain value.</summary>
        public btyBaseObjectTypes ObjectType => Format == ufUserFieldFormats.ufObject ? btyBaseObjectTypes.btyLocation : btyBaseObjectTypes.btyUnknown;
    }

    public class FieldDefinitions : SdkList<FieldDefinition>
    {
        internal FieldDefinitions(List<FieldDefinition> items) : base(items) { }
    }

    public class Field
    {
    }

    public class PropertyDef
    {
        private readonly string _caption;

        internal PropertyDef(int id, string caption, btyBaseObjectTypes object_type)
        {
            Id = id;
            _caption = caption;
            ObjectType = object_type;
        }

        public int Id { get; }

        /// <summary>The type of object the property's value is (btyUnknown: a plain value).</summary>
        public btyBaseObjectTypes ObjectType { get; }

        public string GetCaption(Database database = null, bool short_form = false) => _caption;
    }

    /// <summary>The properties an object type has, read and set by id through GetProperty/SetProperty.</summary>
    public class PropertyDefs
    {
        private List<PropertyDef> _items = new();

        public int Count => _items.Count;
        public PropertyDef this[int index] => _items[index];

        public void SelectAll(btyBaseObjectTypes object_type)
            => _items = object_type == btyBaseObjectTypes.btyRecord
                ? Record.PropertyCaptions.Select((caption, i) => new PropertyDef(i + 1, caption, btyBaseObjectTypes.btyUnknown)).ToList()
                : new List<PropertyDef>();
    }

    public class InputDocument : Interop.TRIMSDK82.InputDocument
    {
        internal string Path { get; private set; }
        public string MessageId { get; set; }
        public void SetAsFile(string path) => Path = path;
    }

    public class RecLocation
    {
        public Location Location { get; internal set; }
        public rlRecordLocationType RecLocType { get; internal set; }
        public ctContactType SubType { get; internal set; }
    }

    public class RecLocations : SdkList<RecLocation>
    {
        internal RecLocations(List<RecLocation> items) : base(items) { }
    }

    public class RecRelationship
    {
        internal RecRelationship(Record related, rrRecordRelationship type)
        {
            RelatedRecord = related;
            RelationType = type;
        }

        public Record RelatedRecord { get; }
        public rrRecordRelationship RelationType { get; }
    }

    public class RecRelationships : SdkList<RecRelationship>
    {
        internal RecRelationships(List<RecRelationship> items) : base(items) { }
    }

    public class RecRendition
    {
    }

    public class RecRenditions
    {
        /// <summary>
        /// Returns an empty rendition that is not stored on the record; the SDK adds a rendition
        /// from the named document.
        /// </summary>
        public RecRendition NewRendition(string input_document_name, rtRenditionType rendition_type, string description = "") => new RecRendition();
    }
}
