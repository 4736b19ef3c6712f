// Stand-in for the records system's COM SDK (Interop.TRIMSDK): the objects that are listed and picked by name
// (classifications, actions, schedules, security levels and caveats, lookup sets, workflows), and the later
// library versions' interfaces that the connector reaches by casting the same objects.
namespace Interop.TRIMSDK
{
    public abstract class NamedObject
    {
        internal readonly NamedData Data;

        internal NamedObject(NamedData data) => Data = data;

        public object Uri => Data.Uri;
        public string Name { get => Data.Name; set => Data.Name = value; }
        /// <summary>
        /// Always 0 and empty in this stub, whereas the SDK reports the last error on the object.
        /// </summary>
        public int ErrorCode => 0;
        public string ErrorMessage => "";
    }

    public partial interface IClassification { object Uri { get; } string Name { get; } string Title { get; } string IdNumber { get; } }

    public partial class Classification : NamedObject, IClassification, Interop.TRIMSDK82.Classification, Interop.TRIMSDK92.Classification
    {
        internal Classification(Database db, NamedData data) : base(data) => Database = db;

        public Database Database { get; }
        public string Title => Data.Name;
        public string IdNumber => Data.Uri.ToString();
        /// <summary>
        /// No record type restriction here: null and an empty list, where the SDK gives the
        /// classification's allowed record types.
        /// </summary>
        public RecordType OnlyRecordType => null;
        public Interop.TRIMSDK92.PlnOnlyRecordTypes PlnOnlyRecordTypes => new PlnOnlyRecordTypes();
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class PlnOnlyRecordTypes : Interop.TRIMSDK92.PlnOnlyRecordTypes
    {
        public int Count => 0;
        public PlnOnlyRecordType Item(int index) => null;
    }

    public class PlnOnlyRecordType
    {
        public RecordType RecordType { get; internal set; }
    }

    public partial interface IClassifications
    {
        void SetPurposeFilter(cpClassificationPurpose purpose, RecordType record_type = null);
        void SelectAll();
        Classification ChooseOneUI(int parent_window);
    }

    public class Classifications : SdkList<Classification>, IClassifications, Interop.TRIMSDK82.Classifications
    {
        private readonly Database _db;

        internal Classifications(Database db) : base(null) => _db = db;

        public void SelectTopLevels() => Items = _db.Named("Classification", n => new Classification(_db, n)).Where(c => c.Data.ParentUri == 0).ToList();
        public void SelectByChildClassifications(Classification parent) => Items = _db.Named("Classification", n => new Classification(_db, n)).Where(c => c.Data.ParentUri == parent.Data.Uri).ToList();
        /// <summary>
        /// Ignored here; the SDK restricts later selections to classifications fit for the purpose.
        /// </summary>
        public void SetPurposeFilter(cpClassificationPurpose purpose, RecordType record_type = null) { }
        public new void SelectAll() => Items = _db.Named("Classification", n => new Classification(_db, n));

        // The later library's classification search: a word of the title ("*" for any).
        string Interop.TRIMSDK82.Classifications.SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                var word = value.Trim('*', ' ');
                Items = _db.Named("Classification", n => new Classification(_db, n)).Where(c => word.Length == 0 || c.Name.Contains(word, StringComparison.OrdinalIgnoreCase)).ToList();
                Start();
            }
        }

        private string _searchString;

        object Interop.TRIMSDK82.Classifications.Next() => Next();
    }

    public partial interface IActionDef { string ActionName { get; } Location RespLocation { get; } }

    public partial class ActionDef : NamedObject, IActionDef
    {
        internal ActionDef(NamedData data) : base(data) { }

        public string ActionName => Data.Name;
        public Location RespLocation { get; set; }
        public int Days { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class ActionDefs : SdkList<ActionDef> { internal ActionDefs(List<ActionDef> items) : base(items) { } }

    public partial interface ISchedule { object Uri { get; } string Name { get; } }

    public partial class Schedule : NamedObject, ISchedule
    {
        internal Schedule(NamedData data) : base(data) { }

        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class Schedules : SdkList<Schedule> { internal Schedules(List<Schedule> items) : base(items) { } }

    public partial interface ISecurityLevel { object Uri { get; } string Name { get; } }

    public partial class SecurityLevel : NamedObject, ISecurityLevel
    {
        internal SecurityLevel(NamedData data) : base(data) { }

        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class SecurityLevels : SdkList<SecurityLevel> { internal SecurityLevels(List<SecurityLevel> items) : base(items) { } }

    public partial interface ISecurityCaveat { object Uri { get; } string Name { get; } }

    public partial class SecurityCaveat : NamedObject, ISecurityCaveat
    {
        internal SecurityCaveat(NamedData data) : base(data) { }

        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class SecurityCaveats : SdkList<SecurityCaveat>
    {
        internal SecurityCaveats(List<SecurityCaveat> items) : base(items) { }

        /// <summary>
        /// Shows no dialog and returns the whole list, where the SDK lets the user pick.
        /// </summary>
        public SecurityCaveats ChooseManyUI(int parent_window) => this;
    }

    public partial interface ILookupSet { object Uri { get; } string Name { get; } }

    public partial class LookupSet : NamedObject, ILookupSet, Interop.TRIMSDK82.LookupSet
    {
        private readonly Database _db;

        internal LookupSet(Database db, NamedData data) : base(data) => _db = db;

        public CdsLookupItems CdsLookupItems => new CdsLookupItems(_db.Named("LookupItem", n => new LookupItem(n)).Where(i => i.Data.ParentUri == Data.Uri).ToList());
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyRecord;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class LookupSets : SdkList<LookupSet> { internal LookupSets(List<LookupSet> items) : base(items) { } }

    public class LookupItem : NamedObject
    {
        internal LookupItem(NamedData data) : base(data) { }
    }

    public class CdsLookupItems : SdkList<LookupItem>, Interop.TRIMSDK82.LookupItems
    {
        private readonly Database _db;
        private string _searchString;

        internal CdsLookupItems(List<LookupItem> items, Database db = null) : base(items) => _db = db;

        /// <summary>"set:Name" keeps the items of the lookup set of that name.</summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                var set_name = value.StartsWith("set:", StringComparison.OrdinalIgnoreCase) ? value.Substring(4) : value;
                var set = _db?.GetLookupSet(set_name);
                Items = set == null ? new List<LookupItem>() : _db.Named("LookupItem", n => new LookupItem(n)).Where(i => i.Data.ParentUri == set.Data.Uri).ToList();
            }
        }
    }

    public partial interface IWorkflowTemplate { object Uri { get; } string Name { get; } }

    public partial class WorkflowTemplate : NamedObject, IWorkflowTemplate
    {
        private readonly Database _db;

        internal WorkflowTemplate(Database db, NamedData data) : base(data) => _db = db;

        /// <summary>
        /// Ignores the template and the reference document and gives a bare, unsaved workflow with
        /// no activities, unlike the SDK, which builds the workflow from the template.
        /// </summary>
        public Workflow NewWorkflow(Record reference_document) => new Workflow(_db, new NamedData { Kind = "Workflow" });
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyWorkflow;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;
    }

    public class WorkflowTemplates : SdkList<WorkflowTemplate> { internal WorkflowTemplates(List<WorkflowTemplate> items) : base(items) { } }

    public partial class Workflow : NamedObject, IBaseObject
    {
        private readonly Database _db;

        internal Workflow(Database db, NamedData data) : base(data) => _db = db;

        public string JobNumber => Data.Uri.ToString();
        /// <summary>
        /// No activities in this stub, so GetActivity always gives null, while an SDK workflow has
        /// its template's activities.
        /// </summary>
        public int ActivityCount => 0;
        public Activity GetActivity(int index) => null;
        public WkfDocuments WkfDocuments { get; } = new WkfDocuments();
        public btyBaseObjectTypes Type => btyBaseObjectTypes.btyWorkflow;
        public object GetProperty(int property_id) => null;
        public object GetUserField(FieldDefinition field, sdStringDisplayType display_type) => null;

        public void Save()
        {
            lock (_db.Data)
            {
                if (Data.Uri == 0)
                {
                    Data.Uri = _db.Data.NextUri();
                    _db.Data.Named.Add(Data);
                }
            }
        }
    }

    public class Workflows : SdkList<Workflow>
    {
        internal Workflows(List<Workflow> items) : base(items) { }

        /// <summary>Workflows are not linked to records here, so a record has none.</summary>
        public void SelectByWorkflowRecords(Record record) => Items = new List<Workflow>();
    }

    public class Activity
    {
        public string Name { get; internal set; }
        public wasActivityStates State { get; internal set; }
        public Location AssignedTo { get; set; }
        /// <summary>
        /// Does nothing here; the SDK saves the activity's changes, such as its assignee.
        /// </summary>
        public void Save() { }
    }

    public class WkfDocuments
    {
        /// <summary>
        /// Links nothing in this stub, unlike the SDK, which attaches the record to the workflow.
        /// </summary>
        public void NewReference(Record record) { }
    }
}

namespace Interop.TRIMSDK82
{
    public interface Database
    {
        Classifications MakeClassifications();
        Interop.TRIMSDK.LookupSet GetLookupSet(object name);
        LookupItems MakeLookupItems();
    }
    public interface InputDocument { string MessageId { get; set; } }
    public interface LookupSet { }
    public interface LookupItems { string SearchString { get; set; } Interop.TRIMSDK.LookupItem ChooseOneUI(int parent_window); }
    public interface Classifications { string SearchString { get; set; } object Next(); }
    public interface Classification { }
}

namespace Interop.TRIMSDK92
{
    public interface Classification { PlnOnlyRecordTypes PlnOnlyRecordTypes { get; } }
    public interface PlnOnlyRecordTypes { int Count { get; } Interop.TRIMSDK.PlnOnlyRecordType Item(int index); }
}
