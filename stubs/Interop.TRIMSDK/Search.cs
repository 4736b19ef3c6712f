// Stand-in for the records system's COM SDK (Interop.TRIMSDK): record searches. Clauses are stacked and joined by
// And()/Or() (the last two clauses become one), the result is what matches every clause left on the stack.
namespace Interop.TRIMSDK
{
    public partial class RecordSearch : IRecordSearch
    {
        private readonly Database _db;
        private readonly NamedData _saved;
        private readonly List<Func<RecordData, bool>> _clauses = new();
        private Func<RecordData, bool> _typeFilter;
        private List<Record> _results;
        private int _next;

        internal RecordSearch(Database db, NamedData saved)
        {
            _db = db;
            _saved = saved;
        }

        public object Uri => _saved?.Uri ?? 0;
        public string Name => _saved?.Name ?? "";
        public int ErrorCode => 0;
        public string ErrorMessage => "";

        private void Add(Func<RecordData, bool> clause) => _clauses.Add(clause);

        public void AddTitleWordClause(string words)
        {
            var list = words.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => w.Trim('*').ToLowerInvariant()).ToList();
            Add(r => r.Title != null && list.All(w => r.Title.ToLowerInvariant().Contains(w)));
        }

        public void AddRecordNumberClause(string number) => Add(r => Like(r.Number, number));
        public void AddBarcodeClause(string barcode, bool is_record = true) => Add(r => Like(r.Number, barcode));
        public void AddUrisClause(string uris) => Add(r => uris.Split(',').Any(u => u.Trim() == r.Uri.ToString()));
        public void AddExternalIDClause(string from, string to) => Add(r => Like(r.ExternalId, from));
        public void AddContainedWithinClause(Record container) => Add(r => r.ContainerUri == container.Data.Uri);
        public void AddContainedWithinAltClause(Record container, bool include_alternatives) => AddContainedWithinClause(container);
        public void AddClassificationClause(Classification classification) => Add(r => false);
        public void AddDateCreatedClause(DateTime from, DateTime to) => Add(r => r.DateCreated.Date >= from.Date && r.DateCreated.Date <= to.Date);
        /// <summary>
        /// Every record matches this clause here, whatever the range; the SDK's date-closed clause
        /// keeps only the records closed within it.
        /// </summary>
        public void AddDateClosedClause(DateTime from, DateTime to) => Add(r => true);
        /// <summary>
        /// No record ever matches this clause here, whatever tray is asked for, so a search that
        /// joins it with And() finds nothing.
        /// </summary>
        public void AddTrayClause(ttTrayType tray) => Add(r => false);

        public void AddUserFieldClause(FieldDefinition field, object value, object value_to = null)
            => Add(r => r.UserFields.TryGetValue(field.Name, out var v) && string.Equals(Convert.ToString(v), Convert.ToString(value), StringComparison.OrdinalIgnoreCase));

        public void And() => Join((a, b) => r => a(r) && b(r));
        public void Or() => Join((a, b) => r => a(r) || b(r));

        private void Join(Func<Func<RecordData, bool>, Func<RecordData, bool>, Func<RecordData, bool>> join)
        {
            if (_clauses.Count < 2)
                return;
            var b = _clauses[^1];
            var a = _clauses[^2];
            _clauses.RemoveRange(_clauses.Count - 2, 2);
            _clauses.Add(join(a, b));
        }

        public void FilterRecordType(RecordType record_type, bool include)
        {
            var uri = record_type?.Data.Uri ?? -1;
            _typeFilter = r => (r.RecordTypeUri == uri) == include;
        }

        public void FilterFileTypes(string extensions)
        {
            var list = extensions.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim('*', '.')).ToList();
            Add(r => list.Any(e => string.Equals(e, r.Extension, StringComparison.OrdinalIgnoreCase)));
        }

        public void FilterClear(sfSearchFilterTypes filter) => _typeFilter = null;

        /// <summary>
        /// No query dialog is shown here and the answer is always true, as though the user had
        /// accepted the query unchanged.
        /// </summary>
        public bool EditQueryUI(int parent_window) => true;

        public void Start()
        {
            lock (_db.Data)
                _results = _db.Data.Records.Where(r => _clauses.All(c => c(r)) && (_typeFilter == null || _typeFilter(r))).Select(r => new Record(_db, r)).ToList();
            _next = 0;
        }

        public Record GetNext()
        {
            if (_results == null)
                Start();
            return _next < _results.Count ? _results[_next++] : null;
        }

        public Records GetRecords()
        {
            Start();
            return new Records(_db, _results);
        }

        private static bool Like(string value, string pattern)
        {
            if (value == null || pattern == null)
                return false;
            var p = pattern.Trim();
            return p.EndsWith("*") ? value.StartsWith(p.TrimEnd('*'), StringComparison.OrdinalIgnoreCase) : string.Equals(value, p, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class RecordSearches : SdkList<RecordSearch>
    {
        internal RecordSearches(List<RecordSearch> items) : base(items) { }
    }
}
