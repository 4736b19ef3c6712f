/*
 * Keeps a set of document ids mirrored into a setting as one comma-separated string. The set is
 * loaded at construction, grows with each new id, and is looked up case-insensitively.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    public class ProblemDocumentIdsSettingStore : IProblemDocumentIds
    {
        private readonly ISetting _setting;
        private readonly HashSet<string> _cache;

        public ProblemDocumentIdsSettingStore(ISetting setting)
        {
            _setting = setting;
            _cache = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // Empty pieces are dropped, so "a,,b," loads two ids.
            foreach (string document_id in setting.Value?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>())
            {
                _cache.Add(document_id);
            }
        }

        public int Count => _cache.Count;

        public void Add(string document_id)
        {
            // Add returns false for an id already present in any case, so duplicates leave the
            // setting alone. The first id replaces the value instead of being appended.
            if (_cache.Add(document_id))
            {
                // Global setting store is treated as a concatenated string
                if (_cache.Count == 1) _setting.Value = document_id;
                else _setting.Value += "," + document_id;
            }
        }

        public bool Contains(string document_id)
        {
            return _cache.Contains(document_id);
        }
    }
}
