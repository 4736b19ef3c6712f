// Stand-in for the records system's COM SDK (Interop.TRIMSDK): the database object and the list of databases.
using System.Collections;

namespace Interop.TRIMSDK
{
    public class Databases : IEnumerable
    {
        public IEnumerator GetEnumerator() => TrimStore.Databases.Values.Select(d => new Database(d, null)).ToList().GetEnumerator();
    }

    public class Database : Interop.TRIMSDK82.Database
    {
        internal readonly DatabaseData Data;
        private readonly string _login;
        private bool _connected;

        internal Database(DatabaseData data, string login)
        {
            Data = data;
            _login = login;
        }

        public string Id => Data.Id;
        public string Name => Data.Name;
        public bool IsValid => true;
        public bool IsConnected => _connected;
        public int SdkVersion => 92;
        public string ErrorMessage { get; internal set; } = "";

        public Database SpawnImpersonatedDatabase(string login) => new Database(Data, login);

        public void Connect()
        {
            // A login that the database doesn't know is refused, as the server refuses it.
            _connected = _login == null || Data.Locations.Any(l => string.Equals(l.Login, _login, StringComparison.OrdinalIgnoreCase));
            ErrorMessage = _connected ? "" : $"The login '{_login}' is not known to database {Data.Id}.";
        }

        public void Disconnect() => _connected = false;

        public Location CurrentUser
        {
            get
            {
                lock (Data)
                {
                    var user = Data.Locations.FirstOrDefault(l => l.Login != null && (_login == null || string.Equals(l.Login, _login, StringComparison.OrdinalIgnoreCase)));
                    return user == null ? null : new Location(this, user);
                }
            }
        }

        // Records: a number or a uri.
        public Record GetRecord(object number_or_uri)
        {
            var key = Convert.ToString(number_or_uri);
            lock (Data)
            {
                var data = Data.Records.FirstOrDefault(r => string.Equals(r.Number, key, StringComparison.OrdinalIgnoreCase))
                    ?? (int.TryParse(key, out var uri) ? Data.Records.FirstOrDefault(r => r.Uri == uri) : null);
                ErrorMessage = data == null ? $"Record '{key}' not found." : "";
                return data == null ? null : new Record(this, data);
            }
        }

        public Record NewRecord(RecordType record_type) => new Record(this, new RecordData { RecordTypeUri = record_type?.Data.Uri ?? 0 });

        /// <summary>
        /// This stub opens no dialog and ignores parent_window, title and record_type: it returns
        /// the database's only container record, or null when there are none or several, unlike the
        /// SDK, which asks the user to pick a container record.
        /// </summary>
        public Record GetContainerRecordUI(int parent_window, string title, object record_type)
        {
            lock (Data)
            {
                var containers = Data.Records.Where(r => RecordTypeOf(r)?.IsContainer == true).ToList();
                return containers.Count == 1 ? new Record(this, containers[0]) : null;
            }
        }

        public RecordType GetRecordType(object name_or_uri)
        {
            var key = Convert.ToString(name_or_uri);
            lock (Data)
            {
                var data = Data.RecordTypes.FirstOrDefault(t => string.Equals(t.Name, key, StringComparison.OrdinalIgnoreCase) || t.Uri.ToString() == key);
                return data == null ? null : new RecordType(this, data);
            }
        }

        internal RecordTypeData RecordTypeOf(RecordData record) => Data.RecordTypes.FirstOrDefault(t => t.Uri == record.RecordTypeUri);

        public Location GetLocation(object name_or_uri)
        {
            var key = Convert.ToString(name_or_uri);
            lock (Data)
            {
                var data = Data.Locations.FirstOrDefault(l => l.Uri.ToString() == key || string.Equals(l.SortName, key, StringComparison.OrdinalIgnoreCase) || string.Equals(l.Login, key, StringComparison.OrdinalIgnoreCase));
                return data == null ? null : new Location(this, data);
            }
        }

        public Location NewLocation() => new Location(this, new LocationData());

        public FieldDefinition GetFieldDefinition(string name)
        {
            lock (Data)
                return Data.UserFieldFormats.TryGetValue(name, out var format) ? new FieldDefinition(name, format) : null;
        }

        public Records MakeRecords() => new Records(this);
        public RecordTypes MakeRecordTypes() => new RecordTypes(this);
        public Locations MakeLocations() => new Locations(this);
        public RecordSearch NewRecordSearch() => new RecordSearch(this, null);
        public RecordSearches MakeRecordSearches() => new RecordSearches(Named<RecordSearch>("RecordSearch", (n) => new RecordSearch(this, n)));
        public RecordSearch GetRecordSearch(object name) => Find("RecordSearch", name, n => new RecordSearch(this, n));

        public Classifications MakeClassifications() => new Classifications(this);
        public Classification GetClassification(object name) => Find("Classification", name, n => new Classification(this, n));
        public ActionDefs MakeActionDefs() => new ActionDefs(Named("ActionDef", n => new ActionDef(n)));
        public ActionDef GetActionDef(object name) => Find("ActionDef", name, n => new ActionDef(n));
        public Schedules MakeSchedules() => new Schedules(Named("Schedule", n => new Schedule(n)));
        public Schedule GetSchedule(object name) => Find("Schedule", name, n => new Schedule(n));
        public SecurityLevels MakeSecurityLevels() => new SecurityLevels(Named("SecurityLevel", n => new SecurityLevel(n)));
        public SecurityLevel GetSecurityLevel(object name) => Find("SecurityLevel", name, n => new SecurityLevel(n));
        public SecurityCaveats MakeSecurityCaveats() => new SecurityCaveats(Named("SecurityCaveat", n => new SecurityCaveat(n)));
        public SecurityCaveat GetSecurityCaveat(object name) => Find("SecurityCaveat", name, n => new SecurityCaveat(n));
        public WorkflowTemplates MakeWorkflowTemplates() => new WorkflowTemplates(Named("WorkflowTemplate", n => new WorkflowTemplate(this, n)));
        public WorkflowTemplate GetWorkflowTemplate(object name) => Find("WorkflowTemplate", name, n => new WorkflowTemplate(this, n));
        public Workflows MakeWorkflows() => new Workflows(Named("Workflow", n => new Workflow(this, n)));
        public Workflow GetWorkflow(object name) => Find("Workflow", name, n => new Workflow(this, n));
        public LookupSets MakeLookupSets() => new LookupSets(Named("LookupSet", n => new LookupSet(this, n)));
        public LookupSet GetLookupSet(object name) => Find("LookupSet", name, n => new LookupSet(this, n));
        Interop.TRIMSDK82.LookupItems Interop.TRIMSDK82.Database.MakeLookupItems() => new CdsLookupItems(Named("LookupItem", n => new LookupItem(n)), this);
        Interop.TRIMSDK82.Classifications Interop.TRIMSDK82.Database.MakeClassifications() => MakeClassifications();

        internal List<T> Named<T>(string kind, Func<NamedData, T> make)
        {
            lock (Data)
                return Data.Named.Where(n => n.Kind == kind).Select(make).ToList();
        }

        private T Find<T>(string kind, object name_or_uri, Func<NamedData, T> make) where T : class
        {
            var key = Convert.ToString(name_or_uri);
            lock (Data)
            {
                var data = Data.Named.FirstOrDefault(n => n.Kind == kind && (string.Equals(n.Name, key, StringComparison.OrdinalIgnoreCase) || n.Uri.ToString() == key));
                return data == null ? null : make(data);
            }
        }
    }
}
