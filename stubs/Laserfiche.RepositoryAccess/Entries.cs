// Stand-in for the Laserfiche repository client (Laserfiche.RepositoryAccess): folders and documents of a repository of
// the stand-in server (Repository.cs), read and changed through the signed-in session.
using Laserfiche.RepositoryAccess.StandIn;

namespace Laserfiche.RepositoryAccess
{
    public enum EntryType
    {
        Folder = 0,
        Document = 1,
        Shortcut = 2,
        RecordSeries = 3,
    }

    public enum EntryNameOption
    {
        None,
        AutoRename,
    }

    public enum LockType
    {
        Shared,
        Exclusive,
    }

    /// <summary>The account holding a document checked out.</summary>
    public class TrusteeName
    {
        internal TrusteeName(string value) => Value = value;

        public string Value { get; }
    }

    public class EntryInfo : IDisposable
    {
        internal EntryInfo(Session session, EntryRecord record, string path)
        {
            Session = session;
            Record = record;
            Path = path;
        }

        internal Session Session { get; }
        internal EntryRecord Record { get; set; }

        public int Id => Record.Id;
        public string Name => Record.Name;
        public EntryType EntryType => Record.Type;
        public string Path { get; internal set; }
        public bool IsLocked => Record.LockedBy != null;

        internal static EntryInfo Of(Session session, RepositoryState state, EntryRecord record)
        {
            var path = RepositoryStore.PathOf(state, record);
            return record.Type switch
            {
                EntryType.Document => new DocumentInfo(session, record, path),
                EntryType.Folder or EntryType.RecordSeries => new FolderInfo(session, record, path),
                _ => new EntryInfo(session, record, path),
            };
        }

        public void Dispose()
        {
        }
    }

    public class FolderInfo : EntryInfo
    {
        internal FolderInfo(Session session, EntryRecord record, string path) : base(session, record, path)
        {
        }

        public string VolumeName => Record.Volume;

        /// <summary>The folder's children, by name, at most row_limit of them.</summary>
        public FolderListing OpenFolderListing(EntryListingSettings settings, int row_limit) => Session.Store.Read(s =>
            new FolderListing(s, s.Entries.Where(e => e.ParentId == Id && e.Id != RepositoryStore.ROOT_FOLDER_ID)
                .OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase).Take(row_limit)));
    }

    public static class Entry
    {
        public static EntryInfo GetEntryInfo(string path, Session session) =>
            session.Store.Read(s => EntryInfo.Of(session, s, RepositoryStore.ByPath(s, path)));

        public static EntryInfo GetEntryInfo(int id, Session session) =>
            session.Store.Read(s => EntryInfo.Of(session, s, s.Entries.FirstOrDefault(e => e.Id == id)
                ?? throw new LaserficheRepositoryException($"Entry not found: {id}.")));

        public static EntryInfo GetEntryInfo(FolderInfo parent, string name, Session session) =>
            TryGetEntryInfo(parent, name, session) ?? throw new LaserficheRepositoryException($"Entry not found: '{name}' in '{parent.Path}'.");

        public static EntryInfo TryGetEntryInfo(FolderInfo parent, string name, Session session) =>
            session.Store.Read(s => RepositoryStore.Child(s, parent.Id, name) is { } child ? EntryInfo.Of(session, s, child) : null);
    }

    public static class Folder
    {
        public static FolderInfo GetRootFolder(Session session) => GetFolderInfo(RepositoryStore.ROOT_FOLDER_ID, session);

        public static FolderInfo GetFolderInfo(int id, Session session) =>
            Entry.GetEntryInfo(id, session) as FolderInfo ?? throw new LaserficheRepositoryException($"Entry {id} is not a folder.");

        public static FolderInfo GetFolderInfo(string path, Session session) =>
            Entry.GetEntryInfo(path, session) as FolderInfo ?? throw new LaserficheRepositoryException($"'{path}' is not a folder.");

        public static FolderInfo GetFolderInfo(FolderInfo parent, string name, Session session) =>
            Entry.GetEntryInfo(parent, name, session) as FolderInfo ?? throw new LaserficheRepositoryException($"'{name}' is not a folder.");

        /// <summary>Creates a folder; returns its id.</summary>
        public static int Create(FolderInfo parent, string name, EntryNameOption option, Session session) => session.Store.Update(s =>
        {
            var record = new EntryRecord { ParentId = parent.Id, Name = Documents.FreeName(s, parent.Id, name, option), Type = EntryType.Folder, Volume = parent.VolumeName };
            record.Id = s.Entries.Max(e => e.Id) + 1;
            s.Entries.Add(record);
            return record.Id;
        });
    }

    public static class Document
    {
        public static DocumentInfo GetDocumentInfo(string path, Session session) =>
            Entry.GetEntryInfo(path, session) as DocumentInfo ?? throw new LaserficheRepositoryException($"'{path}' is not a document.");

        public static DocumentInfo GetDocumentInfo(int id, Session session) =>
            Entry.GetEntryInfo(id, session) as DocumentInfo ?? throw new LaserficheRepositoryException($"Entry {id} is not a document.");
    }

    internal static partial class Documents
    {
        /// <summary>The name itself when free; else, with AutoRename, the name numbered as the repository numbers copies.</summary>
        public static string FreeName(RepositoryState state, int parent_id, string name, EntryNameOption option)
        {
            if (RepositoryStore.Child(state, parent_id, name) == null)
            {
                return name;
            }
            if (option != EntryNameOption.AutoRename)
            {
                throw new LaserficheRepositoryException($"An entry named '{name}' already exists.");
            }
            for (var i = 2; ; i++)
            {
                var candidate = $"{name} ({i})";
                if (RepositoryStore.Child(state, parent_id, candidate) == null)
                {
                    return candidate;
                }
            }
        }
    }

    public class PageInfo
    {
        internal PageInfo(int page_number, bool has_text)
        {
            PageNumber = page_number;
            HasText = has_text;
        }

        public int PageNumber { get; }
        public bool HasText { get; }
    }

    public class PageRange
    {
        public PageRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; }
        public int End { get; }
    }

    public class PageSet
    {
        private readonly SortedSet<int> _pages = new();

        public PageSet()
        {
        }

        public PageSet(PageRange range)
        {
            for (var page = range.Start; page <= range.End; page++)
            {
                _pages.Add(page);
            }
        }

        public void AddPage(int page) => _pages.Add(page);

        public int GetTotalPageCount() => _pages.Count;

        internal IEnumerable<int> Pages => _pages;
    }

    public class DocumentInfo : EntryInfo
    {
        private string _template;
        private FieldValueCollection _fields;

        internal DocumentInfo(Session session, EntryRecord record, string path) : base(session, record, path)
        {
        }

        public DocumentInfo(Session session) : base(session, null, null)
        {
        }

        public string MimeType => Record.MimeType;
        public int PageCount => Record.PageCount;
        public bool IsElectronicDocument => Record.Edoc != null;
        public bool IsCheckedOut => Record.CheckedOutBy != null;
        public TrusteeName CheckedOutBy => Record.CheckedOutBy == null ? null : new TrusteeName(Record.CheckedOutBy);
        public bool IsUnderVersionControl => Record.VersionControlled;

        public bool IsCheckedOutByMe(Session session) => string.Equals(Record.CheckedOutBy, session.UserName, StringComparison.OrdinalIgnoreCase);

        /// <summary>The file name the electronic file is exported under.</summary>
        public string GetLocalName() => Name + (Record.Edoc ?? string.Empty);

        public void Create(FolderInfo parent, string name, string volume_name, EntryNameOption option)
        {
            Record = Session.Store.Update(s =>
            {
                if (!s.Volumes.Any(v => v.Writable && string.Equals(v.Name, volume_name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new LaserficheRepositoryException($"The volume '{volume_name}' does not exist or is not writable.");
                }
                var record = new EntryRecord { ParentId = parent.Id, Name = Documents.FreeName(s, parent.Id, name, option), Type = EntryType.Document, Volume = volume_name };
                record.Id = s.Entries.Max(e => e.Id) + 1;
                s.Entries.Add(record);
                return record;
            });
            Path = parent.Path.TrimEnd('\\') + "\\" + Record.Name;
        }

        /// <summary>Gives the document a template and its field values; stored by Save.</summary>
        public void SetTemplate(string template_name, FieldValueCollection values)
        {
            var template = Session.Store.Read(s => s.Templates.FirstOrDefault(t => string.Equals(t.Name, template_name, StringComparison.OrdinalIgnoreCase)))
                ?? throw new LaserficheRepositoryException($"The template '{template_name}' does not exist.");
            foreach (var name in values.Names.Where(n => !template.Fields.Any(f => string.Equals(f.Name, n, StringComparison.OrdinalIgnoreCase))))
            {
                throw new LaserficheRepositoryException($"The field '{name}' is not in the template '{template.Name}'.");
            }
            _template = template.Name;
            _fields = values;
        }

        public void Save()
        {
            if (_template == null)
            {
                return;
            }
            var template = _template;
            var fields = _fields.ToStored();
            // The repository refuses a template whose required fields have no value.
            var definition = Session.Store.Read(s => s.Templates.Single(t => t.Name == template));
            foreach (var field in definition.Fields.Where(f => f.Required))
            {
                if (!fields.TryGetValue(field.Name, out var values) || !values.Any(v => !string.IsNullOrEmpty(v)))
                {
                    throw new LaserficheRepositoryException($"The required field '{field.Name}' has no value.");
                }
            }
            Record = Session.Store.Update(s =>
            {
                var record = s.Entries.Single(e => e.Id == Id);
                record.Template = template;
                record.Fields = fields;
                return record;
            });
            _template = null;
        }

        /// <summary>
        /// The comment is ignored in this stub, unlike the library, which keeps the comment with
        /// the tag on the document.
        /// </summary>
        public void AssignTag(TagInfo tag, string comment) => Change(r =>
        {
            if (!r.Tags.Contains(tag.Name, StringComparer.OrdinalIgnoreCase))
            {
                r.Tags.Add(tag.Name);
            }
        });

        /// <summary>
        /// The comment is ignored in this stub; the library stores it with the link.
        /// </summary>
        public void CreateLinkTo(DocumentInfo target, int link_type_id, string comment) =>
            Change(r => r.Links.Add(new LinkRecord { LinkTypeId = link_type_id, To = target.Id }));

        public void PutUnderVersionControl() => Change(r =>
        {
            r.VersionControlled = true;
            r.Version = Math.Max(r.Version, 1);
        });

        /// <summary>
        /// lock_type is ignored in this stub, so every lock belongs to a single user as an
        /// exclusive lock would, whereas the library lets several sessions hold a shared lock at
        /// once.
        /// </summary>
        public void Lock(LockType lock_type)
        {
            var user = Session.UserName;
            Change(r =>
            {
                if (r.LockedBy != null && !string.Equals(r.LockedBy, user, StringComparison.OrdinalIgnoreCase))
                {
                    throw new LaserficheRepositoryException($"The document is locked by '{r.LockedBy}'.");
                }
                r.LockedBy = user;
            });
        }

        public void Unlock() => Change(r => r.LockedBy = null);

        public void DeletePages(PageRange range)
        {
            var store = Session.Store;
            Change(r =>
            {
                var kept = Enumerable.Range(1, r.PageCount).Where(p => p < range.Start || p > range.End).Select(p => File.ReadAllBytes(store.PagePath(r.Id, p))).ToList();
                Documents.WritePages(store, r, kept);
            });
        }

        public void DeleteEdoc()
        {
            var store = Session.Store;
            Change(r =>
            {
                File.Delete(store.EdocPath(r.Id, r.Edoc));
                r.Edoc = null;
                r.MimeType = string.Empty;
            });
        }

        /// <summary>The stand-in keeps no page text: OCR does not run here.</summary>
        public IEnumerable<PageInfo> GetPageInfos() => Enumerable.Range(1, PageCount).Select(p => new PageInfo(p, false)).ToList();

        internal void Change(Action<EntryRecord> change) => Record = Session.Store.Update(s =>
        {
            var record = s.Entries.Single(e => e.Id == Id);
            change(record);
            return record;
        });
    }
}
