// Stand-in for the Laserfiche repository client (Laserfiche.RepositoryAccess): folder listings and searches of a
// repository of the stand-in server, answered from its entries.
using System.Text;
using System.Text.RegularExpressions;
using Laserfiche.RepositoryAccess.StandIn;

namespace Laserfiche.RepositoryAccess
{
    public enum SystemColumn
    {
        EntryId,
        Name,
        FullName,
        Path,
        EntryType,
        IsLocked,
        MimeType,
    }

    public enum EntryTypeFilter
    {
        Default,
    }

    public enum SortDirection
    {
        Ascending,
        Descending,
    }

    public class ColumnSpecifier
    {
        public ColumnSpecifier(SystemColumn column) => Column = column;

        public SystemColumn Column { get; }
    }

    public class EntryListingSettings
    {
        internal List<SystemColumn> Columns { get; } = new();

        public EntryTypeFilter EntryFilter { get; set; }

        public void AddColumn(SystemColumn column) => Columns.Add(column);
    }

    public class SearchListingSettings : EntryListingSettings
    {
        public ColumnSpecifier SortColumn { get; set; }

        public SortDirection SortDirection { get; set; }
    }

    /// <summary>Rows of entries; rows count from 1.</summary>
    public class EntryListing : IDisposable
    {
        private readonly List<Dictionary<SystemColumn, object>> _rows;

        /// <summary>
        /// Every column is filled, and the listing settings' columns and entry filter play no part
        /// in this stub, whereas the library honours the settings it is given.
        /// </summary>
        internal EntryListing(RepositoryState state, IEnumerable<EntryRecord> entries) =>
            _rows = entries.Select(e =>
            {
                var path = RepositoryStore.PathOf(state, e);
                return new Dictionary<SystemColumn, object>
                {
                    [SystemColumn.EntryId] = e.Id,
                    [SystemColumn.Name] = e.Name,
                    [SystemColumn.FullName] = e.Name,
                    // The folder the entry is in.
                    [SystemColumn.Path] = path.Substring(0, path.LastIndexOf('\\') + 1),
                    [SystemColumn.EntryType] = (int)e.Type,
                    [SystemColumn.IsLocked] = e.LockedBy == null ? 0 : 1,
                    [SystemColumn.MimeType] = e.MimeType ?? string.Empty,
                };
            }).ToList();

        public int RowsCount => _rows.Count;

        public object GetDatum(int row, SystemColumn column) => _rows[row - 1][column];

        public string GetDatumAsString(int row, SystemColumn column) => Convert.ToString(GetDatum(row, column));

        public void Dispose()
        {
        }
    }

    public class FolderListing : EntryListing
    {
        internal FolderListing(RepositoryState state, IEnumerable<EntryRecord> entries) : base(state, entries)
        {
        }
    }

    public class SearchResultListing : EntryListing
    {
        internal SearchResultListing(RepositoryState state, IEnumerable<EntryRecord> entries) : base(state, entries)
        {
        }
    }

    /// <summary>
    /// A search of the repository. The command is the stand-in server's search language:
    /// {folder="\A\B"} (entries anywhere under the folder), {name="inv*" types="Document,Folder"} (a name matching the
    /// pattern, * any text and ? one character, of one of the types), {text="*word*"} (a document whose text (its
    /// electronic file read as text, its field values) holds a match), and (X &amp; Y) or (X | Y) groups of them;
    /// a value's quote is doubled within it.
    /// </summary>
    public class Search : IDisposable
    {
        private readonly Session _session;
        private List<EntryRecord> _results;

        public Search(Session session) => _session = session;

        public string Command { get; set; }

        public int FullTextSearchResultLimit { get; set; }

        /// <summary>
        /// wait is ignored in this stub: the search always finishes before BeginRun returns, and
        /// FullTextSearchResultLimit limits nothing.
        /// </summary>
        public void BeginRun(bool wait)
        {
            var store = _session.Store;
            _results = store.Read(s =>
            {
                var parser = new SearchParser(Command ?? string.Empty);
                var condition = parser.Parse();
                return s.Entries.Where(e => e.Id != RepositoryStore.ROOT_FOLDER_ID && condition(store, s, e)).ToList();
            });
        }

        public SearchResultListing GetResultListing(SearchListingSettings settings) => _session.Store.Read(s =>
        {
            if (_results == null)
            {
                throw new LaserficheRepositoryException("The search has not been run.");
            }
            // Results are always sorted by name in this stub, whatever SortColumn holds; the
            // library sorts by the column it is given.
            IEnumerable<EntryRecord> rows = _results.OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase);
            if (settings.SortDirection == SortDirection.Descending)
            {
                rows = rows.Reverse();
            }
            return new SearchResultListing(s, rows);
        });

        public void Dispose()
        {
        }
    }

    internal sealed class SearchParser
    {
        private readonly string _text;
        private int _at;

        public SearchParser(string text) => _text = text;

        public Func<RepositoryStore, RepositoryState, EntryRecord, bool> Parse()
        {
            var condition = Expression();
            Skip();
            if (_at != _text.Length)
            {
                throw Error();
            }
            return condition;
        }

        private Func<RepositoryStore, RepositoryState, EntryRecord, bool> Expression()
        {
            Skip();
            if (Peek('('))
            {
                _at++;
                var items = new List<Func<RepositoryStore, RepositoryState, EntryRecord, bool>>();
                var any = false;
                Skip();
                while (!Peek(')'))
                {
                    items.Add(Expression());
                    Skip();
                    if (Peek('&') || Peek('|'))
                    {
                        any = _text[_at++] == '|';
                    }
                    else if (!Peek(')'))
                    {
                        throw Error();
                    }
                    Skip();
                }
                _at++;
                if (items.Count == 0)
                {
                    return (_, _, _) => true;
                }
                return any ? (st, s, e) => items.Any(i => i(st, s, e)) : (st, s, e) => items.All(i => i(st, s, e));
            }
            if (!Peek('{'))
            {
                throw Error();
            }
            _at++;
            var terms = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Skip();
            while (!Peek('}'))
            {
                var equals = _text.IndexOf('=', _at);
                if (equals < 0)
                {
                    throw Error();
                }
                var key = _text.Substring(_at, equals - _at).Trim();
                _at = equals + 1;
                terms[key] = Quoted();
                Skip();
            }
            _at++;
            return Term(terms);
        }

        private static Func<RepositoryStore, RepositoryState, EntryRecord, bool> Term(Dictionary<string, string> terms)
        {
            if (terms.TryGetValue("folder", out var folder))
            {
                var prefix = "\\" + folder.Trim('\\');
                return (_, s, e) =>
                {
                    var path = RepositoryStore.PathOf(s, e);
                    return prefix == "\\" || path.StartsWith(prefix + "\\", StringComparison.OrdinalIgnoreCase);
                };
            }
            if (terms.TryGetValue("name", out var name))
            {
                var pattern = Wildcard(name);
                var types = terms.TryGetValue("types", out var list) && !string.IsNullOrEmpty(list)
                    ? list.Split(',').Select(t => Enum.Parse<EntryType>(t.Trim(), true)).ToHashSet()
                    : null;
                return (_, _, e) => pattern.IsMatch(e.Name) && (types == null || types.Contains(e.Type));
            }
            if (terms.TryGetValue("text", out var text))
            {
                var pattern = Wildcard(text.Trim('*'), whole: false);
                return (store, _, e) => e.Type == EntryType.Document && pattern.IsMatch(TextOf(store, e));
            }
            throw new LaserficheRepositoryException("The search term " + string.Join(",", terms.Keys) + " is not valid.");
        }

        private static string TextOf(RepositoryStore store, EntryRecord entry)
        {
            var text = new StringBuilder();
            foreach (var values in entry.Fields.Values)
            {
                text.AppendJoin(' ', values).Append(' ');
            }
            if (entry.Edoc != null)
            {
                text.Append(Encoding.UTF8.GetString(File.ReadAllBytes(store.EdocPath(entry.Id, entry.Edoc))));
            }
            return text.ToString();
        }

        private static Regex Wildcard(string pattern, bool whole = true)
        {
            var expression = Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".");
            return new Regex(whole ? "^" + expression + "$" : expression, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private string Quoted()
        {
            Skip();
            if (!Peek('"'))
            {
                throw Error();
            }
            var value = new StringBuilder();
            for (_at++; ; _at++)
            {
                if (_at >= _text.Length)
                {
                    throw Error();
                }
                if (_text[_at] == '"')
                {
                    if (_at + 1 < _text.Length && _text[_at + 1] == '"')
                    {
                        value.Append('"');
                        _at++;
                        continue;
                    }
                    _at++;
                    return value.ToString();
                }
                value.Append(_text[_at]);
            }
        }

        private bool Peek(char c) => _at < _text.Length && _text[_at] == c;

        private void Skip()
        {
            while (_at < _text.Length && char.IsWhiteSpace(_text[_at]))
            {
                _at++;
            }
        }

        private LaserficheRepositoryException Error() => new($"The search syntax is not valid at position {_at + 1}: {_text}");
    }
}
