// Stand-in for the Laserfiche repository client (Laserfiche.RepositoryAccess): the templates, tags, volumes and link
// types a repository of the stand-in server defines, and the field values given to a document.
using System.Collections;
using System.Globalization;
using Laserfiche.RepositoryAccess.StandIn;

namespace Laserfiche.RepositoryAccess
{
    public enum FieldType
    {
        String,
        Long,
        Short,
        Number,
        Date,
        DateTime,
        Time,
        List,
        Blob,
    }

    public enum VolumeReaderOptions
    {
        None,
        IncucdeWriteableVolumesOnly,
    }

    /// <summary>A list of repository definitions, released as the client's are.</summary>
    public class DefinitionList<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> _items;

        internal DefinitionList(IEnumerable<T> items) => _items = items.ToList();

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class FieldInfo
    {
        internal FieldInfo(FieldRecord record) => Record = record;

        internal FieldRecord Record { get; }

        public string Name => Record.Name;
        public FieldType FieldType => Record.Type;
        public int Length => Record.Length;
        public bool IsRequired => Record.Required;
        public string Constraint => Record.Constraint ?? string.Empty;
        public string ConstraintError => Record.ConstraintError ?? string.Empty;
        public object DefaultValue => Record.DefaultValue;
        public bool IsMultiValue => Record.MultiValue;

        public IEnumerable<string> GetItemList() => Record.Items.ToList();
    }

    public class TemplateInfo
    {
        internal TemplateInfo(TemplateRecord record) => Record = record;

        internal TemplateRecord Record { get; }

        public string Name => Record.Name;

        public IEnumerable Fields => Record.Fields.Select(f => new FieldInfo(f)).ToList();

        public FieldInfo this[string field_name] =>
            new(Record.Fields.FirstOrDefault(f => string.Equals(f.Name, field_name, StringComparison.OrdinalIgnoreCase))
                ?? throw new LaserficheRepositoryException($"The field '{field_name}' is not in the template '{Name}'."));
    }

    public static class Template
    {
        public static TemplateInfo GetInfo(string name, Session session) =>
            new(session.Store.Read(s => s.Templates.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)))
                ?? throw new LaserficheRepositoryException($"The template '{name}' does not exist."));

        public static DefinitionList<TemplateInfo> EnumAll(Session session) =>
            new(session.Store.Read(s => s.Templates.Select(t => new TemplateInfo(t)).ToList()));
    }

    public class TagInfo
    {
        internal TagInfo(TagRecord record) => Record = record;

        internal TagRecord Record { get; }

        public string Name => Record.Name;
        public string Description => Record.Description;
        public bool IsSecure => Record.Secure;
    }

    public static class Tag
    {
        public static TagInfo GetInfo(string name, Session session) =>
            new(session.Store.Read(s => s.Tags.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)))
                ?? throw new LaserficheRepositoryException($"The tag '{name}' does not exist."));

        public static DefinitionList<TagInfo> EnumAll(Session session) => new(session.Store.Read(s => s.Tags.Select(t => new TagInfo(t)).ToList()));
    }

    public class VolumeInfo
    {
        internal VolumeInfo(VolumeRecord record) => Record = record;

        internal VolumeRecord Record { get; }

        public string Name => Record.Name;
    }

    public static class Volume
    {
        public static VolumeInfo GetInfo(string name, Session session) =>
            new(session.Store.Read(s => s.Volumes.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)))
                ?? throw new LaserficheRepositoryException($"The volume '{name}' does not exist."));

        public static DefinitionList<VolumeInfo> EnumAll(VolumeReaderOptions options, Session session) =>
            new(session.Store.Read(s => s.Volumes.Where(v => v.Writable || options != VolumeReaderOptions.IncucdeWriteableVolumesOnly).Select(v => new VolumeInfo(v)).ToList()));
    }

    public class EntryLinkTypeInfo
    {
        internal EntryLinkTypeInfo(LinkTypeRecord record) => Record = record;

        internal LinkTypeRecord Record { get; }

        public int Id => Record.Id;
        public string SourceLabel => Record.SourceLabel;
    }

    public static class EntryLinkType
    {
        public static DefinitionList<EntryLinkTypeInfo> EnumAll(Session session) =>
            new(session.Store.Read(s => s.LinkTypes.Select(t => new EntryLinkTypeInfo(t)).ToList()));
    }

    /// <summary>Field values by field name; a field may hold several (a multi-value field).</summary>
    public class FieldValueCollection
    {
        private readonly Dictionary<string, List<object>> _values = new(StringComparer.OrdinalIgnoreCase);

        internal IEnumerable<string> Names => _values.Keys;

        public void Add(string field_name, object value) => _values[field_name] = value == null ? new List<object>() : new List<object> { value };

        public void AppendValues(string field_name, object[] values)
        {
            if (!_values.TryGetValue(field_name, out var list))
            {
                _values[field_name] = list = new List<object>();
            }
            list.AddRange(values);
        }

        internal Dictionary<string, List<string>> ToStored() =>
            _values.ToDictionary(v => v.Key, v => v.Value.Select(x => x switch
            {
                DateTime date => date.ToString("s", CultureInfo.InvariantCulture),
                IFormattable number => number.ToString(null, CultureInfo.InvariantCulture),
                _ => Convert.ToString(x, CultureInfo.InvariantCulture),
            }).ToList(), StringComparer.OrdinalIgnoreCase);
    }
}
