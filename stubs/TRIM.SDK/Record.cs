// Stand-in for the records system's .NET SDK (TRIM.SDK): records, locations and the objects beside them. A record's number is
// given on its first save (year/uri); its electronic document is sent to the workgroup server with it.
using System.Globalization;

namespace TRIM.SDK
{
    /// <summary>An electronic document to be attached to a record.</summary>
    public class InputDocument
    {
        public InputDocument()
        {
        }

        public InputDocument(string path) => SetAsFile(path);

        public string FilePath { get; private set; }

        public string MessageId { get; set; }

        public void SetAsFile(string path) => FilePath = path;
    }

    public class Record : TrimMainObject
    {
        private InputDocument _pendingDocument;

        public Record(Database database) : base(database) { }
        public Record(Database database, TrimURI uri) : base(database, uri) { }
        public Record(Database database, string number) : base(database, number) { }

        /// <summary>A new record of the record type, numbered when it is first saved.</summary>
        public Record(Database database, RecordType record_type) : base(database) => RecordType = record_type;

        public Record(RecordType record_type) : this(record_type.Database, record_type) { }

        public override BaseObjectTypes TrimType => BaseObjectTypes.Record;
        protected override string NameProperty => "Number";
        public override string Name { get => Title; set => Title = value; }

        public string Title { get => Get("Title"); set => Set("Title", value); }
        public string TypedTitle { get => Get("TypedTitle") ?? Title; set => Set("TypedTitle", value); }
        public string GeneratedTitle { get => Title; set => Title = value; }
        public string Number { get => Get("Number"); set => Set("Number", value); }
        public string LongNumber { get => Number; set => Number = value; }
        public string FullFormattedName => Title;
        public string ExternalReference { get => Get("ExternalReference"); set => Set("ExternalReference", value); }
        public string Extension => Get("Extension") ?? string.Empty;
        public bool IsElectronic => !string.IsNullOrEmpty(Get("DocumentName"));
        public string CheckedOutPath => Get("CheckedOutPath") ?? string.Empty;
        public bool IsCheckedOut => !string.IsNullOrEmpty(Get("CheckedOutPath"));
        public bool IsContainer => RecordType?.UsualBehaviour == RecordBehaviour.Container;
        /// <summary>
        /// IsInPartSeries is fixed at false in this stub, and LastPartRecord on the next line
        /// always returns the record itself, whereas the SDK reports whether the record belongs to
        /// a part series and returns the last part of that series.
        /// </summary>
        public bool IsInPartSeries => false;
        public Record LastPartRecord => this;
        public bool FinalizeOnSave { get; set; }
        public RecLocSubTypes AssigneeStatus => Enum.TryParse<RecLocSubTypes>(Get("AssigneeStatus"), out var status) ? status : RecLocSubTypes.None;
        public SecurityProfile SecurityProfile { get => new(this); set => value?.CopyTo(this); }

        public RecordType RecordType { get => GetObject<RecordType>("RecordType", BaseObjectTypes.RecordType); set => SetObject("RecordType", value); }
        public Record Container { get => GetObject<Record>("Container", BaseObjectTypes.Record); set => SetObject("Container", value); }
        public Record AlternativeContainer { get => GetObject<Record>("AlternativeContainer", BaseObjectTypes.Record); set => SetObject("AlternativeContainer", value); }
        public Classification Classification { get => GetObject<Classification>("Classification", BaseObjectTypes.Classification); set => SetObject("Classification", value); }
        public Schedule RetentionSchedule { get => GetObject<Schedule>("RetentionSchedule", BaseObjectTypes.Schedule); set => SetObject("RetentionSchedule", value); }
        public Location Author { get => GetObject<Location>("Author", BaseObjectTypes.Location); set => SetObject("Author", value); }
        public Location Addressee { get => GetObject<Location>("Addressee", BaseObjectTypes.Location); set => SetObject("Addressee", value); }
        public Location Client { get => GetObject<Location>("Client", BaseObjectTypes.Location); set => SetObject("Client", value); }
        public Location OtherContact { get => GetObject<Location>("OtherContact", BaseObjectTypes.Location); set => SetObject("OtherContact", value); }

        public TrimDateTime DateCreated { get => TrimDateTime.Parse(Get("DateCreated")); set => Set("DateCreated", value?.IsClear == false ? value.ToString() : null); }
        public TrimDateTime DateModified => TrimDateTime.Parse(Get("DateModified"));
        public TrimDateTime DateDue { get => TrimDateTime.Parse(Get("DateDue")); set => Set("DateDue", value?.IsClear == false ? value.ToString() : null); }
        public TrimDateTime DateClosed { get => TrimDateTime.Parse(Get("DateClosed")); set => Set("DateClosed", value?.IsClear == false ? value.ToString() : null); }

        /// <summary>The record's versions: the latest is the record itself unless a newer one was made.</summary>
        public Record CurrentVersion => GetObject<Record>("LatestVersion", BaseObjectTypes.Record) ?? this;

        public RecordLocations ChildLocations => new(this);
        public RecordRelationships ChildRelationships => new(this);
        public RecordRenditions ChildRenditions => new(this);
        public RecordAccessControlList AccessControlList => new(this);

        protected override void Validate()
        {
            if (RecordType == null)
            {
                throw new TrimException("A record type is required");
            }
            if (string.IsNullOrWhiteSpace(Title))
            {
                throw new TrimException("The record's title is required");
            }
            if (RecordType.StoreType == RecordStoreType.NEVER && _pendingDocument != null)
            {
                throw new TrimException($"Records of type {RecordType.Name} cannot hold an electronic document");
            }
            if (Get("DateCreated") == null)
            {
                Set("DateCreated", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
            }
            if (_pendingDocument != null)
            {
                Set("DocumentName", Path.GetFileName(_pendingDocument.FilePath));
                Set("Extension", Path.GetExtension(_pendingDocument.FilePath).TrimStart('.').ToUpperInvariant());
            }
            Set("DateModified", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
        }

        protected override void Saved()
        {
            if (string.IsNullOrEmpty(Number))
            {
                Number = $"{DateTime.Now:yy}/{Uri.Value}";
                Database.Save(TrimType, new StoredObject { Uri = Uri.Value, Values = Values });
            }
            if (_pendingDocument != null)
            {
                Database.PutDocument(Uri.Value, Path.GetFileName(_pendingDocument.FilePath), File.ReadAllBytes(_pendingDocument.FilePath));
                _pendingDocument = null;
            }
        }

        /// <summary>Attaches the document; it is sent with the next save.</summary>
        public void SetDocument(InputDocument document, bool new_revision, bool keep_checked_out, string comments)
        {
            // Only the file's existence is checked here; new_revision, keep_checked_out and
            // comments are ignored in this stub, whereas the SDK uses them to decide on a new
            // revision, on keeping the record checked out and on the comments stored with the
            // document.
            if (document?.FilePath == null || !File.Exists(document.FilePath))
            {
                throw new TrimException($"The file {document?.FilePath} does not exist");
            }
            _pendingDocument = document;
        }

        /// <summary>Writes the record's document to the folder (%TEMP% is the temporary folder) and returns its path.</summary>
        public string GetDocument(string output_folder, bool check_out, string comments, string file_name)
        {
            var content = Database.GetDocument(Uri.Value);
            if (content == null)
            {
                Fail($"Record {Number} has no electronic document");
                return string.Empty;
            }
            var folder = Environment.ExpandEnvironmentVariables(output_folder.Replace("%TEMP%", Path.GetTempPath(), StringComparison.OrdinalIgnoreCase));
            var path = Path.Combine(folder, string.IsNullOrEmpty(file_name) ? Get("DocumentName") ?? $"{Uri.Value}.{Extension}" : file_name);
            File.WriteAllBytes(path, content);
            if (check_out)
            {
                Set("CheckedOutPath", path);
                Save();
            }
            return path;
        }

        /// <summary>Writes a reference file to the record and returns its path.</summary>
        public string MakeReference(string path)
        {
            File.WriteAllText(path, $"[TRIM]\r\nDatabase={Database.Id}\r\nURI={Uri.Value}\r\nNumber={Number}\r\n");
            return path;
        }

        /// <summary>A new record version holding this record's values; the original points at it as its latest version.</summary>
        public Record CreateNewVersion(string title, string comments)
        {
            // The comments argument is ignored in this stub; the version is only a copy of this
            // record's values, less its number, document and check-out path.
            var version = new Record(Database);
            version.Load(new StoredObject { Values = new Dictionary<string, string>(Values) });
            version.Set("Number", null);
            version.Set("DocumentName", null);
            version.Set("CheckedOutPath", null);
            version.Set("PreviousVersion", Uri.ToString());
            if (!string.IsNullOrEmpty(title))
            {
                version.Title = title;
            }
            version.Save();
            if (version.Error.ErrorCode == 0)
            {
                Set("LatestVersion", version.Uri.ToString());
                Save();
            }
            return version;
        }

        /// <summary>
        /// The enclosed argument is ignored in this stub, whereas the SDK uses it to mark whether
        /// the record is physically enclosed in the container.
        /// </summary>
        public void SetContainer(Record container, bool enclosed) => Container = container;

        public void SetNotes(string notes, NotesUpdateType update_type)
        {
            var existing = Get("Notes");
            var stamp = update_type == NotesUpdateType.AppendWithUserStamp ? $"{Database.CurrentUser?.SortName} {DateTime.Now:g}: " : string.Empty;
            Set("Notes", string.IsNullOrEmpty(existing) ? stamp + notes : existing + Environment.NewLine + stamp + notes);
        }

        public void SetAssignee(Location location) => SetObject("Assignee", location);
        public void SetHomeLocation(Location location) => SetObject("HomeLocation", location);
        public void SetOwnerLocation(Location location) => SetObject("OwnerLocation", location);
        /// <summary>
        /// The remove_old_revisions argument is ignored in this stub, whereas the SDK removes the
        /// earlier revisions when it is true.
        /// </summary>
        public void SetAsFinal(bool remove_old_revisions) => SetBool("Final", true);

        public void AttachRelationship(Record related, RecordRelationshipType type) =>
            Set("Relationships", string.Join(';', new[] { Get("Relationships"), $"{type}:{related.Uri}" }.Where(value => !string.IsNullOrEmpty(value))));

        /// <summary>
        /// The primary argument is ignored in this stub, so no contact is ever marked as the
        /// primary one.
        /// </summary>
        public void AttachContact(Location location, ContactType type, bool primary) =>
            Set("Contacts", string.Join(';', new[] { Get("Contacts"), $"{type}:{location.Uri}" }.Where(value => !string.IsNullOrEmpty(value))));

        public void AttachAction(ActionDef action, Location assignee) =>
            Set("Actions", string.Join(';', new[] { Get("Actions"), $"{action.Uri}:{assignee?.Uri}" }.Where(value => !string.IsNullOrEmpty(value))));
    }

    /// <summary>A record's contacts.</summary>
    public class RecordLocations : IEnumerable<RecordLocation>
    {
        private readonly List<RecordLocation> _items;

        internal RecordLocations(Record record) => _items = (record.Get("Contacts") ?? string.Empty)
            .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(item => item.Split(':'))
            .Select(pair => new RecordLocation(record.Database, Enum.Parse<ContactType>(pair[0]), long.Parse(pair[1]))).ToList();

        public int Count => _items.Count;

        public RecordLocation getItem(uint index) => _items[(int)index];

        public IEnumerator<RecordLocation> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RecordLocation
    {
        private readonly Database _database;
        private readonly long _uri;

        internal RecordLocation(Database database, ContactType type, long uri) => (_database, TypeOfContact, _uri) = (database, type, uri);

        public ContactType TypeOfContact { get; }

        /// <summary>
        /// Fixed at Contact in this stub, because only contacts are read from the record's values.
        /// </summary>
        public RecordLocationType TypeOfRecordLocation => RecordLocationType.Contact;

        public Location Location => new(_database, new TrimURI(_uri));
    }

    public class RecordRelationships : IEnumerable<RecordRelationship>
    {
        private readonly List<RecordRelationship> _items;

        internal RecordRelationships(Record record) => _items = (record.Get("Relationships") ?? string.Empty)
            .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(item => item.Split(':'))
            .Select(pair => new RecordRelationship(record, Enum.Parse<RecordRelationshipType>(pair[0]), long.Parse(pair[1]))).ToList();

        public int Count => _items.Count;

        public IEnumerator<RecordRelationship> GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RecordRelationship
    {
        private readonly Record _record;
        private readonly long _uri;

        internal RecordRelationship(Record record, RecordRelationshipType type, long uri) => (_record, RelationType, _uri) = (record, type, uri);

        public RecordRelationshipType RelationType { get; }

        public Record RelatedRecord => new(_record.Database, new TrimURI(_uri));
    }

    public class RecordRenditions
    {
        private readonly Record _record;

        internal RecordRenditions(Record record) => _record = record;

        /// <summary>Adds a rendition of the record: its file is stored as a record of its own, related to the record.</summary>
        public Record NewRendition(string path, RenditionType type, string description)
        {
            var rendition = new Record(_record.Database, _record.RecordType) { Title = $"{_record.Title} ({type}) {description}".Trim() };
            rendition.SetDocument(new InputDocument(path), false, false, string.Empty);
            rendition.Set("RenditionOf", _record.Uri.ToString());
            rendition.Save();
            return rendition;
        }
    }

    /// <summary>A record's security: its level and caveats, kept on the record by uri.</summary>
    public class SecurityProfile
    {
        private readonly Record _record;
        private string _level;
        private List<string> _caveats;

        internal SecurityProfile(Record record)
        {
            _record = record;
            _level = record.Get("SecurityLevel");
            _caveats = (record.Get("SecurityCaveats") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public SecurityLevel SecurityLevel
        {
            get => long.TryParse(_level, out var uri) ? new SecurityLevel(_record.Database, new TrimURI(uri)) : null;
            set => _level = value?.Uri.ToString();
        }

        public void AddCaveat(SecurityCaveat caveat) => _caveats.Add(caveat.Uri.ToString());

        internal void CopyTo(Record record)
        {
            record.Set("SecurityLevel", _level);
            record.Set("SecurityCaveats", _caveats.Count == 0 ? null : string.Join(',', _caveats));
        }
    }

    public class LocationList : List<Location>
    {
    }

    public class RecordAccessControlList
    {
        private readonly Record _record;

        internal RecordAccessControlList(Record record) => _record = record;

        public void SetCurrentAccessControlSettings(int access_type, AccessControlSettings setting) =>
            _record.Set($"Access:{(RecordAccess)access_type}", setting.ToString());

        public void SetAccessLocations(int access_type, LocationList locations) =>
            _record.Set($"AccessLocations:{(RecordAccess)access_type}", string.Join(',', locations.Select(location => location.Uri.ToString())));
    }

    public class Location : TrimMainObject
    {
        public Location(Database database) : base(database) { }
        public Location(Database database, TrimURI uri) : base(database, uri) { }
        public Location(Database database, string name) : base(database, name) { }

        protected override string NameProperty => "SortName";

        public override BaseObjectTypes TrimType => BaseObjectTypes.Location;
        public override string Name { get => SortName; set => Set("Surname", value); }

        public LocationType TypeOfLocation { get => Enum.TryParse<LocationType>(Get("TypeOfLocation"), out var type) ? type : LocationType.Unknown; set => Set("TypeOfLocation", value.ToString()); }
        public string Surname { get => Get("Surname"); set => Set("Surname", value); }
        public string GivenNames { get => Get("GivenNames"); set => Set("GivenNames", value); }
        public string Initials { get => Get("Initials"); set => Set("Initials", value); }
        public string Honorific { get => Get("Honorific"); set => Set("Honorific", value); }
        public string IdNumber { get => Get("IdNumber"); set => Set("IdNumber", value); }
        public string JobDescription { get => Get("JobDescription"); set => Set("JobDescription", value); }
        public string PhoneNumber { get => Get("PhoneNumber"); set => Set("PhoneNumber", value); }
        public string AfterHoursPhoneNumber { get => Get("AfterHoursPhoneNumber"); set => Set("AfterHoursPhoneNumber", value); }
        public string MobileNumber { get => Get("MobileNumber"); set => Set("MobileNumber", value); }
        public string FaxNumber { get => Get("FaxNumber"); set => Set("FaxNumber", value); }
        public string EmailAddress { get => Get("EmailAddress"); set => Set("EmailAddress", value); }
        /// <summary>A user's permission: those named in the location's comma-separated "Permissions".</summary>
        public bool HasPermission(UserPermissions permission) => (Get("Permissions") ?? string.Empty).Split(',', StringSplitOptions.TrimEntries).Contains(permission.ToString());
        public string LogsInAs { get => Get("LogsInAs"); set => Set("LogsInAs", value); }
        public Gender GenderValue { get => Enum.TryParse<Gender>(Get("Gender"), out var gender) ? gender : Gender.Unknown; set => Set("Gender", value.ToString()); }
        public TrimDateTime DateOfBirth { get => TrimDateTime.Parse(Get("DateOfBirth")); set => Set("DateOfBirth", value?.IsClear == false ? value.ToString() : null); }
        public bool IsWithin { get => GetBool("IsWithin"); set => SetBool("IsWithin", value); }
        public bool IsActive { get => Get("IsActive") != "false"; set => SetBool("IsActive", value); }

        /// <summary>Surname, then given names, as the records system sorts people.</summary>
        public string SortName => string.IsNullOrEmpty(GivenNames) ? Surname ?? string.Empty : $"{Surname}, {GivenNames}";
        public string FormattedName => string.Join(' ', new[] { GivenNames, Surname }.Where(part => !string.IsNullOrEmpty(part)));
        public string FullFormattedName => string.Join(' ', new[] { Honorific, GivenNames, Surname }.Where(part => !string.IsNullOrEmpty(part)));

        public LocationAddresses ChildAddresses => new(this);
        public LocationEAddresses ChildEAddresses => new(this);

        protected override void Validate()
        {
            if (string.IsNullOrWhiteSpace(Surname))
            {
                throw new TrimException("The location's name is required");
            }
            Set("SortName", SortName);
        }
    }

    public class LocationAddresses
    {
        private readonly Location _location;

        internal LocationAddresses(Location location) => _location = location;

        public LocationAddress New() => new(_location, (_location.Values.Keys.Count(key => key.StartsWith("Address")) / 6) + 1);
    }

    /// <summary>A postal or delivery address of a location, kept with its values.</summary>
    public class LocationAddress
    {
        private readonly Location _location;
        private readonly string _prefix;

        internal LocationAddress(Location location, int index) => (_location, _prefix) = (location, $"Address{index}.");

        public AddressTypes AddressType { get => Enum.TryParse<AddressTypes>(_location.Get(_prefix + "Type"), out var type) ? type : AddressTypes.Postal; set => _location.Set(_prefix + "Type", value.ToString()); }
        public string AddressLines { get => _location.Get(_prefix + "Lines"); set => _location.Set(_prefix + "Lines", value); }
        public string City { get => _location.Get(_prefix + "City"); set => _location.Set(_prefix + "City", value); }
        public string State { get => _location.Get(_prefix + "State"); set => _location.Set(_prefix + "State", value); }
        public string Postcode { get => _location.Get(_prefix + "Postcode"); set => _location.Set(_prefix + "Postcode", value); }
        public string Country { get => _location.Get(_prefix + "Country"); set => _location.Set(_prefix + "Country", value); }
    }

    public class LocationEAddresses
    {
        private readonly Location _location;

        internal LocationEAddresses(Location location) => _location = location;

        public LocationEAddress New() => new(_location);
    }

    public class LocationEAddress
    {
        private readonly Location _location;

        internal LocationEAddress(Location location) => _location = location;

        public EAddressType ElectronicAddressType { get; set; }
        /// <summary>
        /// This stub always reads and writes the location's EmailAddress, whatever
        /// ElectronicAddressType holds, whereas the SDK keeps each electronic address as its own
        /// entry with its own type.
        /// </summary>
        public string ElectronicAddressData { get => _location.EmailAddress; set => _location.EmailAddress = value; }
    }

    public class ActionDef : NamedObject
    {
        internal ActionDef(Database database) : base(database) { }
        public ActionDef(Database database, TrimURI uri) : base(database, uri) { }
        public ActionDef(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.ActionDef;
        public string ActionName => Name;
        public Location Assignee { get => GetObject<Location>("Assignee", BaseObjectTypes.Location); set => SetObject("Assignee", value); }
        public int Days { get => int.TryParse(Get("Days"), out var days) ? days : 0; set => Set("Days", value.ToString(CultureInfo.InvariantCulture)); }
        public int Hours { get => int.TryParse(Get("Hours"), out var hours) ? hours : 0; set => Set("Hours", value.ToString(CultureInfo.InvariantCulture)); }
        public int Minutes { get => int.TryParse(Get("Minutes"), out var minutes) ? minutes : 0; set => Set("Minutes", value.ToString(CultureInfo.InvariantCulture)); }
    }

    public class WorkflowTemplate : NamedObject
    {
        internal WorkflowTemplate(Database database) : base(database) { }
        public WorkflowTemplate(Database database, TrimURI uri) : base(database, uri) { }
        public WorkflowTemplate(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.WorkflowTemplate;

        /// <summary>A new workflow from this template; its activities are the template's comma-separated "Activities".</summary>
        public Workflow NewWorkflow(Record reference_document)
        {
            var workflow = new Workflow(Database) { Name = Name };
            workflow.Set("Template", Uri.ToString());
            workflow.Set("Activities", Get("Activities"));
            if (reference_document != null)
            {
                workflow.ChildDocuments.NewReference(reference_document);
            }
            return workflow;
        }
    }

    public class Workflow : NamedObject
    {
        internal Workflow(Database database) : base(database) { }
        public Workflow(Database database, TrimURI uri) : base(database, uri) { }
        public Workflow(Database database, string name) : base(database, name) { }
        public override BaseObjectTypes TrimType => BaseObjectTypes.Workflow;
        public string JobNumber => Uri.IsNull ? string.Empty : $"WF/{Uri.Value}";
        public WorkflowDocuments ChildDocuments => new(this);

        private string[] Activities => (Get("Activities") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        public int ActivityCount => Activities.Length;

        public Activity GetActivity(int index) => new(this, index, Activities[index]);
    }

    public class WorkflowDocuments
    {
        private readonly Workflow _workflow;

        internal WorkflowDocuments(Workflow workflow) => _workflow = workflow;

        public void NewReference(Record record) => _workflow.Set("WorkflowRecord", record.Uri.ToString());
    }

    public class Activity
    {
        private readonly Workflow _workflow;
        private readonly int _index;

        internal Activity(Workflow workflow, int index, string name) => (_workflow, _index, Name) = (workflow, index, name);

        public string Name { get; }

        /// <summary>
        /// In this stub the state comes only from the position: the first activity always reports
        /// running and every other one reports not started, whereas the SDK reports each activity's
        /// actual progress.
        /// </summary>
        public ActivityStates State => _index == 0 ? ActivityStates.RunningActivity : ActivityStates.NotStarted;

        public Location AssignedTo { get => _workflow.GetObject<Location>($"Activity{_index}.Assignee", BaseObjectTypes.Location); set => _workflow.SetObject($"Activity{_index}.Assignee", value); }

        public void Save() => _workflow.Save();
    }

    /// <summary>A property's definition.</summary>
    public class PropertyDef
    {
        public PropertyDef(PropertyIds id) => Id = id;

        public PropertyIds Id { get; }

        /// <summary>
        /// In this stub the caption is just the enum name of the id, whereas the SDK gives the
        /// property's display caption.
        /// </summary>
        public string Caption => Id.ToString();

        public SearchClauseIds SearchClauseId => Enum.TryParse<SearchClauseIds>(Id.ToString(), out var clause) ? clause : SearchClauseIds.Unknown;

        /// <summary>
        /// In this stub records get only these two definitions and every other type gets an empty
        /// array, whereas the SDK lists all the properties defined for the object type.
        /// </summary>
        public static PropertyDef[] GetAllProperties(BaseObjectTypes type, Database database) =>
            type == BaseObjectTypes.Record ? [new PropertyDef(PropertyIds.ExternalDocumentNumber2), new PropertyDef(PropertyIds.InternalBarcode)] : [];
    }
}
