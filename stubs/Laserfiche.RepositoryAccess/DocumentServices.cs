// Stand-in for the Laserfiche document services library (Laserfiche.DocumentServices): importing a file into a
// document of the stand-in server (as its electronic file, or as pages) and exporting it again. The stand-in has no
// OCR engine.
using Laserfiche.RepositoryAccess;
using Laserfiche.RepositoryAccess.StandIn;

namespace Laserfiche.RepositoryAccess
{
    internal static partial class Documents
    {
        /// <summary>Writes a document's pages, numbered from 1.</summary>
        public static void WritePages(RepositoryStore store, EntryRecord record, IReadOnlyList<byte[]> pages)
        {
            for (var page = 1; page <= Math.Max(record.PageCount, pages.Count); page++)
            {
                var path = store.PagePath(record.Id, page);
                if (page <= pages.Count)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    File.WriteAllBytes(path, pages[page - 1]);
                }
                else
                {
                    File.Delete(path);
                }
            }
            record.PageCount = pages.Count;
        }
    }
}

namespace Laserfiche.DocumentServices
{
    public class DocumentImporter
    {
        public DocumentInfo Document { get; set; }

        /// <summary>Where imported pages go: from this page (1 the first), or -1 after the last.</summary>
        public int PagePosition { get; set; } = 1;

        /// <summary>Whether imported pages replace the pages from PagePosition on.</summary>
        public bool OverwritePages { get; set; }

        /// <summary>Stores the file as the document's electronic file (a new version of one under version control).</summary>
        public void ImportEdoc(string mime_type, string file_path)
        {
            var document = Document ?? throw new InvalidOperationException("No document to import into.");
            var store = document.Session.Store;
            var content = File.ReadAllBytes(file_path);
            var extension = Path.GetExtension(file_path);
            document.Change(r =>
            {
                if (r.Edoc != null)
                {
                    File.Delete(store.EdocPath(r.Id, r.Edoc));
                }
                var path = store.EdocPath(r.Id, extension);
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllBytes(path, content);
                r.Edoc = extension;
                r.MimeType = mime_type;
                if (r.VersionControlled)
                {
                    r.Version++;
                }
            });
        }

        /// <summary>Imports an image file as one page.</summary>
        public void ImportImages(string file_path)
        {
            var document = Document ?? throw new InvalidOperationException("No document to import into.");
            var store = document.Session.Store;
            var image = File.ReadAllBytes(file_path);
            document.Change(r =>
            {
                var pages = Enumerable.Range(1, r.PageCount).Select(p => File.ReadAllBytes(store.PagePath(r.Id, p))).ToList();
                var at = PagePosition < 1 ? pages.Count : Math.Min(PagePosition - 1, pages.Count);
                if (OverwritePages)
                {
                    pages.RemoveRange(at, pages.Count - at);
                }
                pages.Insert(at, image);
                Documents.WritePages(store, r, pages);
                if (r.VersionControlled)
                {
                    r.Version++;
                }
            });
        }
    }

    public class DocumentExporter
    {
        public void ExportElecDoc(DocumentInfo document, string file_path)
        {
            if (!document.IsElectronicDocument)
            {
                throw new LaserficheRepositoryException($"'{document.Name}' has no electronic file.");
            }
            File.WriteAllBytes(file_path, document.Session.Store.EdocContent(document.Id));
        }

        /// <summary>Writes the pages asked for; the stand-in keeps each page as its imported image file, so it exports one page.</summary>
        public void ExportPages(DocumentInfo document, PageSet pages, string file_path)
        {
            var numbers = pages.Pages.Where(p => p >= 1 && p <= document.PageCount).ToList();
            if (numbers.Count != 1)
            {
                throw new NotSupportedException("The stand-in exports a single page only.");
            }
            File.WriteAllBytes(file_path, File.ReadAllBytes(document.Session.Store.PagePath(document.Id, numbers[0])));
        }
    }

    public enum OcrOptimizationMode
    {
        Accuracy,
        Balanced,
        Speed,
    }

    public class OcrEngine : IDisposable
    {
        /// <summary>No OCR engine is installed with the stand-in.</summary>
        public static bool IsOcrEngineAvailable() => false;

        public bool Decolumnize { get; set; }

        public OcrOptimizationMode OptimizationMode { get; set; }

        public void Run(DocumentInfo document, PageSet pages) => throw new NotSupportedException("OCR engine is unavailable.");

        public void Dispose()
        {
        }
    }
}
