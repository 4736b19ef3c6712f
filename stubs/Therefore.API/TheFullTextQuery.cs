// Stand-in for the Therefore client's COM library (Therefore.API): the full-text query, answered from the archived
// documents' index values and stream text in the stand-in store.
using System.Collections;
using System.Text;
using Therefore.API.StandIn;

namespace Therefore.API
{
    public class TheFullTextQuery
    {
        private bool _searchIndex = true;
        private bool _searchContent;

        public TheFullTextContext ContextMode { get; set; }

        public int ContextMaxSizeKB { get; set; }

        public string Search { get; set; }

        public TheIntArray Categories { get; set; }

        public void SetSearchScope(bool bIndexData, bool bContent)
        {
            _searchIndex = bIndexData;
            _searchContent = bContent;
        }

        /// <summary>The documents of the full-text enabled categories asked for that hold every word of the search.</summary>
        public TheFullTextQueryResult Execute(TheServer pServer)
        {
            var store = pServer.Store;
            var terms = (Search ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(t => t.Trim('"')).ToList();
            var category_nos = (Categories?.Cast<int>() ?? Enumerable.Empty<int>()).ToHashSet();
            var (documents, categories) = store.Read(s => (s.Documents, s.Categories.Where(c => c.FullText && category_nos.Contains(c.No)).ToDictionary(c => c.No)));
            var rows = new List<TheFullTextQueryResultRow>();
            foreach (var document in documents.Where(d => categories.ContainsKey(d.CtgryNo)))
            {
                var text = new StringBuilder();
                if (_searchIndex)
                {
                    text.AppendJoin(' ', document.Values.Values.Select(DocumentInfo.Text));
                }
                if (_searchContent)
                {
                    foreach (var name in document.Streams)
                    {
                        text.Append(' ').Append(Encoding.UTF8.GetString(File.ReadAllBytes(store.StreamPath(document.DocNo, document.Version, name))));
                    }
                }
                var content = text.ToString();
                if (terms.Count > 0 && terms.All(t => content.Contains(t, StringComparison.CurrentCultureIgnoreCase)))
                {
                    // The title: the first text field of the category that holds a value.
                    var title = categories[document.CtgryNo].Fields.Where(f => f.Type == TheCategoryFieldType.StringField)
                        .Select(f => document.Value(f.FieldNo)).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? string.Empty;
                    rows.Add(new TheFullTextQueryResultRow(document.DocNo, title));
                }
            }
            return new TheFullTextQueryResult(rows);
        }
    }

    public class TheFullTextQueryResult : ITheEnumerable
    {
        private readonly List<TheFullTextQueryResultRow> _rows;

        internal TheFullTextQueryResult(List<TheFullTextQueryResultRow> rows) => _rows = rows;

        public int Count => _rows.Count;

        public IEnumerator GetEnumerator() => _rows.GetEnumerator();
    }

    public class TheFullTextQueryResultRow
    {
        internal TheFullTextQueryResultRow(int doc_no, string title)
        {
            DocNo = doc_no;
            Title = title;
        }

        public int DocNo { get; }

        public string Title { get; }
    }
}
