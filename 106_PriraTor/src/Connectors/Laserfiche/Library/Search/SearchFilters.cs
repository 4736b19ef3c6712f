using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Laserfiche.Library.Search
{
    // The search filters the search action builds; each writes itself in the repository server's search language.

    /// <summary>Filters joined by And or Or; an empty group matches everything.</summary>
    internal class GroupSearchFilter : ILFSearchFilter
    {
        public GroupSearchLogicalOperators Operator { get; set; } = GroupSearchLogicalOperators.And;

        public List<ILFSearchFilter> Items { get; } = new List<ILFSearchFilter>();

        public string ToSearchString() =>
            "(" + string.Join(Operator == GroupSearchLogicalOperators.And ? " & " : " | ", Items.Select(item => item.ToSearchString())) + ")";

        /// <summary>A value quoted, its quotes doubled.</summary>
        internal static string Quote(string value) => "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"";
    }

    /// <summary>Entries anywhere under a folder (by its path).</summary>
    internal class WithinFolderSearchFilter : ILFSearchFilter
    {
        public WithinFolderSearchFilter(string folder_path)
        {
            FolderPath = folder_path;
        }

        public string FolderPath { get; }

        public string ToSearchString() => "{folder=" + GroupSearchFilter.Quote(FolderPath) + "}";
    }

    /// <summary>Entries whose name matches a pattern (* any text, ? one character), of the given types (any when none).</summary>
    internal class EntryNameSearchFilter : ILFSearchFilter
    {
        public EntryNameSearchFilter(string name_pattern, IEnumerable<EntryNameSearchTypes> entry_types)
        {
            NamePattern = name_pattern;
            EntryTypes = entry_types?.ToList() ?? new List<EntryNameSearchTypes>();
        }

        public string NamePattern { get; }

        public List<EntryNameSearchTypes> EntryTypes { get; }

        public string ToSearchString() =>
            "{name=" + GroupSearchFilter.Quote(NamePattern) + " types=" + GroupSearchFilter.Quote(string.Join(",", EntryTypes)) + "}";
    }

    /// <summary>Documents whose text holds a match of the pattern.</summary>
    internal class TextSearchFilter : ILFSearchFilter
    {
        public TextSearchFilter(string text_pattern)
        {
            TextPattern = text_pattern;
        }

        public string TextPattern { get; }

        public string ToSearchString() => "{text=" + GroupSearchFilter.Quote(TextPattern) + "}";
    }
}
