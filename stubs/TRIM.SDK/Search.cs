// Stand-in for the records system's .NET SDK (TRIM.SDK): searches. A TrimMainObjectSearch reads the objects of its type from the
// workgroup server and keeps those its clauses match: search clauses are combined in reverse Polish order (And / Or combine the
// last two; what is left is and-ed), filter clauses must all hold. Text criteria take * and ? wildcards and compare without case.
using System.Collections;
using System.Text.RegularExpressions;

namespace TRIM.SDK
{
    public class TrimSearchClause
    {
        private readonly Database _database;
        private Func<TrimMainObject, bool> _criteria = _ => true;

        public TrimSearchClause(Database database, BaseObjectTypes type, SearchClauseIds id) => (_database, ObjectType, ClauseId) = (database, type, id);

        /// <summary>A clause on an additional field.</summary>
        public TrimSearchClause(Database database, BaseObjectTypes type, FieldDefinition field) : this(database, type, SearchClauseIds.Unknown) => Field = field;

        public BaseObjectTypes ObjectType { get; }

        public SearchClauseIds ClauseId { get; }

        public FieldDefinition Field { get; }

        public bool IsNegated { get; set; }

        internal bool Matches(TrimMainObject candidate) => _criteria(candidate) != IsNegated;

        /// <summary>The values the clause compares for an object.</summary>
        private IEnumerable<string> Values(TrimMainObject candidate)
        {
            if (Field != null)
            {
                return [candidate.Get("field:" + Field.Name)];
            }
            return ClauseId switch
            {
                SearchClauseIds.Title or SearchClauseIds.RecordTitle => [candidate.Get("Title") ?? candidate.Name],
                SearchClauseIds.RecordNumber => [candidate.Get("Number")],
                SearchClauseIds.RecordUri or SearchClauseIds.LocationUri => [candidate.Uri.ToString()],
                SearchClauseIds.RecordType => [candidate.Get("RecordType")],
                SearchClauseIds.RecordExternalDocumentNumber => [candidate.Get("ExternalReference")],
                SearchClauseIds.RecContainerRecUri or SearchClauseIds.Container => [candidate.Get("Container")],
                SearchClauseIds.RecContainerExRecUri => Containers(candidate),
                SearchClauseIds.Classification => [candidate.Get("Classification")],
                SearchClauseIds.ParentClassification => [candidate.Get("Parent")],
                SearchClauseIds.DocumentFileType => [candidate.Get("Extension")],
                SearchClauseIds.RecordDateCreated => [candidate.Get("DateCreated")],
                SearchClauseIds.RecordDateClosed => [candidate.Get("DateClosed")],
                SearchClauseIds.WorkflowRecord or SearchClauseIds.DocumentRecord => [candidate.Get("WorkflowRecord")],
                SearchClauseIds.CompanyName or SearchClauseIds.Surname => [candidate.Get("Surname")],
                SearchClauseIds.GivenNames => [candidate.Get("GivenNames")],
                SearchClauseIds.IdNumber or SearchClauseIds.LocationIDNumber => [candidate.Get("IdNumber")],
                SearchClauseIds.LocationEMailAddress => [candidate.Get("EmailAddress")],
                SearchClauseIds.LocationLoginName => [candidate.Get("LogsInAs")],
                SearchClauseIds.LocationForm => [candidate.Get("TypeOfLocation")],
                SearchClauseIds.LocationIsExternal => [candidate.Get("IsWithin") == "true" ? "false" : "true"],
                SearchClauseIds.Disabled => [candidate.Get("Disabled") ?? "false"],
                SearchClauseIds.RecordIsContainerOrFolder or SearchClauseIds.RecordIsContainerOrDocumentOrFolder =>
                    [((Record)candidate).IsContainer ? "true" : "false"],
                _ => [candidate.Get(ClauseId.ToString())]
            };
        }

        private IEnumerable<string> Containers(TrimMainObject candidate)
        {
            var container = candidate.Get("Container");
            for (var depth = 0; !string.IsNullOrEmpty(container) && depth < 32; depth++)
            {
                yield return container;
                container = _database.Find(BaseObjectTypes.Record, long.Parse(container))?.Values.GetValueOrDefault("Container");
            }
        }

        private static Regex Pattern(string value) =>
            new("^" + Regex.Escape(value).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Text criteria; * and ? are wildcards. A title is searched by its words: each word of the criteria must match a word of
        /// the title. Other values match when the whole value matches one of the comma-separated criteria.
        /// </summary>
        public void SetCriteriaFromString(string criteria)
        {
            if (Field == null && ClauseId is SearchClauseIds.Title or SearchClauseIds.RecordTitle)
            {
                var words = (criteria ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Pattern).ToList();
                _criteria = candidate => Values(candidate).Any(value => value != null &&
                    words.All(word => value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Any(title_word => word.IsMatch(title_word))));
                return;
            }
            var patterns = (criteria ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(Pattern).ToList();
            // A criterion naming a record or location (a number or name) also matches by its uri.
            var uris = ClauseId is SearchClauseIds.RecContainerRecUri or SearchClauseIds.RecContainerExRecUri or SearchClauseIds.Container
                ? _database.Load(BaseObjectTypes.Record).Where(stored => patterns.Any(pattern => pattern.IsMatch(stored.Values.GetValueOrDefault("Number") ?? string.Empty)))
                    .Select(stored => stored.Uri.ToString()).ToHashSet()
                : [];
            _criteria = candidate => Values(candidate).Any(value => value != null && (uris.Contains(value) || patterns.Any(pattern => pattern.IsMatch(value))));
        }

        public void SetCriteriaFromSingleUri(TrimURI uri)
        {
            var text = uri.ToString();
            _criteria = candidate => Values(candidate).Contains(text);
        }

        public void SetCriteriaFromObject(TrimMainObject value) => SetCriteriaFromSingleUri(value?.Uri ?? default);

        /// <summary>A date range (inclusive, by day); a clear date matches objects without that date.</summary>
        public void SetCriteriaFromDateRange(TrimDateTime from, TrimDateTime to)
        {
            _criteria = candidate => Values(candidate).Any(value => from.IsClear
                ? string.IsNullOrEmpty(value)
                : DateTime.TryParse(value, out var date) && date.Date >= from.Value.Value.Date && date.Date <= (to.Value ?? DateTime.MaxValue).Date);
        }
    }

    public class TrimMainObjectSearch : IEnumerable<TrimMainObject>
    {
        private readonly Database _database;
        private readonly List<Func<TrimMainObject, bool>> _stack = [];
        private readonly List<Func<TrimMainObject, bool>> _filters = [];

        public TrimMainObjectSearch(Database database, BaseObjectTypes type) => (_database, TrimObjectType) = (database, type);

        /// <summary>The records of a saved search: its stored "Query" (field=value; ...) as search clauses.</summary>
        public TrimMainObjectSearch(SavedSearch saved_search) : this(saved_search.Database, BaseObjectTypes.Record)
        {
            foreach (var term in (saved_search.Get("Query") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var parts = term.Split('=', 2);
                var clause = new TrimSearchClause(_database, BaseObjectTypes.Record, Enum.Parse<SearchClauseIds>(parts[0], true));
                clause.SetCriteriaFromString(parts[1]);
                AddSearchClause(clause);
            }
        }

        /// <summary>The items of a lookup set: the lookup sets whose "Parent" is it.</summary>
        public TrimMainObjectSearch(LookupSet lookup_set) : this(lookup_set.Database, BaseObjectTypes.LookupSet)
        {
            var parent = lookup_set.Uri.ToString();
            _stack.Add(candidate => candidate.Get("Parent") == parent);
        }

        public BaseObjectTypes TrimObjectType { get; }

        public int Purpose { get; private set; }

        public string SearchString
        {
            get => string.Empty;
            set
            {
                var clause = new TrimSearchClause(_database, TrimObjectType, SearchClauseIds.Title);
                clause.SetCriteriaFromString(value);
                AddSearchClause(clause);
            }
        }

        public void AddSearchClause(TrimSearchClause clause) => _stack.Add(clause.Matches);

        public void AddFilterClause(TrimSearchClause clause) => _filters.Add(clause.Matches);

        public void ClearFilters() => _filters.Clear();

        public void And() => Combine((left, right) => candidate => left(candidate) && right(candidate));

        public void Or() => Combine((left, right) => candidate => left(candidate) || right(candidate));

        private void Combine(Func<Func<TrimMainObject, bool>, Func<TrimMainObject, bool>, Func<TrimMainObject, bool>> combine)
        {
            if (_stack.Count < 2)
            {
                return;
            }
            var right = _stack[^1];
            var left = _stack[^2];
            _stack.RemoveRange(_stack.Count - 2, 2);
            _stack.Add(combine(left, right));
        }

        public void SelectAll() => _stack.Add(_ => true);

        public void SelectFavorites() => _stack.Add(candidate => candidate.Get("Favorite") == "true");

        public void SelectTopLevels() => _stack.Add(candidate => string.IsNullOrEmpty(candidate.Get("Parent")));

        public void SetPurpose(int purpose) => Purpose = purpose;

        public void SetPurpose(int purpose, TrimMainObject purpose_object) => Purpose = purpose;

        public long Count => this.LongCount();

        public IEnumerator<TrimMainObject> GetEnumerator() => _database.Search<TrimMainObject>(TrimObjectType,
                stored => true)
            .Where(candidate => _stack.All(criteria => criteria(candidate)) && _filters.All(filter => filter(candidate)))
            .OrderBy(candidate => candidate.Uri.Value)
            .GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A window handle.</summary>
    public readonly struct Hwnd
    {
        public Hwnd(nint handle) => Handle = handle;

        public nint Handle { get; }

        public static implicit operator Hwnd(nint handle) => new(handle);
    }

    /// <summary>
    /// The SDK's selection dialogs. No window is shown by the stand-in: a selection is the search's single result (none when it
    /// finds none or several), and a query edit keeps the query as it is.
    /// </summary>
    public static class ObjectSelector
    {
        public static TrimMainObject SelectOne(Hwnd parent, TrimMainObjectSearch search)
        {
            var found = search.Take(2).ToList();
            return found.Count == 1 ? found[0] : null;
        }

        /// <summary>Every object the search finds, as picked.</summary>
        public static TrimMainObject[] SelectMany(Hwnd parent, TrimMainObjectSearch search) => search.ToArray();

        public static bool EditQuery(Hwnd parent, TrimMainObjectSearch search) => true;

        public static Record SelectContainerRecord(Hwnd parent, Database database, RecordType record_type, Record record)
        {
            var search = new TrimMainObjectSearch(database, BaseObjectTypes.Record);
            var clause = new TrimSearchClause(database, BaseObjectTypes.Record, SearchClauseIds.RecordIsContainerOrFolder);
            clause.SetCriteriaFromString("true");
            search.AddSearchClause(clause);
            return (Record)SelectOne(parent, search);
        }
    }

    /// <summary>The SDK's property editor: without a window, the object is left as it is and the edit counts as accepted.</summary>
    public static class PropertyEditor
    {
        public static bool EditModal(Hwnd parent, TrimMainObject value) => true;
    }
}
