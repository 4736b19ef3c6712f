/*
 * Wraps a Mivoza fixed PDF document behind the toolkit's own API for opening, creating, merging
 * pages, editing metadata and bookmarks, and saving. Both factory methods funnel into one private
 * constructor, which builds the font resolver before the page collection and hands it this
 * instance as its font resolver store. Saving dispatches on Format. Normal output is written
 * directly, with optional AES encryption. PDF/A output is first given XMP metadata and an output
 * intent, then saved to a temporary file and passed through a separate document wrapper that
 * performs the conformance conversion.
 */
using Microsoft.Extensions.Logging;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Graphics;

namespace PriraTor.Pdf.Toolkits.Mivoza;

public class PdfDocument : IFontResolverStore
{
    private readonly ILogger _logger;
    private readonly global::Mivoza.Pdf.PdfFixedDocument _document;
    private readonly ITempFilePathGenerator _tempFilePathGenerator;
    /// <summary>
    /// Rebuilt whenever EmbedFonts actually changes, so it always matches the current embedding
    /// setting.
    /// </summary>
    private IFontResolver _fontResolver;
    private bool _embedFonts;

    private PdfDocument(ILogger logger, global::Mivoza.Pdf.PdfFixedDocument document, ITempFilePathGenerator temp_file_path_generator)
    {
        _logger = logger;
        _document = document;
        _tempFilePathGenerator = temp_file_path_generator;

        // Runs before Pages is created, so the resolver already exists when this instance is
        // passed to the page collection as its font resolver store.
        CreateFontResolverChain();
        Pages = new PageCollection(logger, _document, this);
    }

    public static PdfDocument FromStream(ILogger logger, Stream stream, ITempFilePathGenerator temp_file_path_generator)
    {
        try
        {
            var document = new global::Mivoza.Pdf.PdfFixedDocument(stream);
            return new PdfDocument(logger, document, temp_file_path_generator);
        }
        catch (PdfInvalidPasswordException ex)
        {
            // The engine's password exception is rethrown as the toolkit's own type so callers do
            // not depend on Mivoza types.
            throw new PriraTor.Pdf.InvalidPasswordException(ex.Message, ex);
        }
    }

    public static PdfDocument Create(ILogger logger, PdfVersions spec_version, ITempFilePathGenerator temp_file_path_generator)
    {
        var document = new global::Mivoza.Pdf.PdfFixedDocument();
        document.PdfVersion = new PdfVersionConverter().Convert(spec_version);

        return new PdfDocument(logger, document, temp_file_path_generator);
    }

    public bool EmbedFonts
    {
        get => _embedFonts;
        set
        {
            // Setting the same value again skips rebuilding the resolver chain.
            if (value != _embedFonts)
            {
                _embedFonts = value;
                CreateFontResolverChain();
            }
        }
    }

    public PdfFormats Format { get; set; }

    [MemberNotNull(nameof(_fontResolver))]
    private void CreateFontResolverChain()
    {
        _fontResolver = new FontResolverFactory(_logger).Create(_embedFonts);
    }

    IFontResolver IFontResolverStore.FontResolver => _fontResolver;

    public PageCollection Pages { get; }

    public void AppendFile(Stream stream)
    {
        _document.AppendFile(stream);
    }

    public PdfPage AppendPage(Stream source_stream, int source_page_index)
    {
        // Each call parses the source stream anew; the returned wrapper is taken as the last entry
        // of Pages once the engine page is added.
        var page = new PdfFileEx(source_stream).ExtractPage(source_page_index);
        _document.Pages.Add(page);

        return Pages.Last();
    }

    public IReadOnlyList<PdfPage> AppendPages(Stream source_stream, int source_page_index, int page_count)
    {
        var source_file = new PdfFileEx(source_stream);

        var appended = new List<PdfPage>();
        // Copies the half-open range starting at source_page_index, so an index of 2 with a count
        // of 3 appends source pages 2, 3 and 4. A count of zero or less appends nothing and
        // returns an empty list.
        for (int page_index = source_page_index; page_index < source_page_index + page_count; ++page_index)
        {
            var page = source_file.ExtractPage(page_index);
            _document.Pages.Add(page);
            appended.Add(Pages.Last());
        }

        return appended;
    }

    public PdfVersions Version
    {
        get => new PdfVersionConverter().Convert(_document.PdfVersion);
        set => _document.PdfVersion = new PdfVersionConverter().Convert(value);
    }

    public DocumentInformation DocumentInformation
    {
        get
        {
            if (_document.DocumentInformation is not null) {
                return new DocumentInformation
                {
                    Author = _document.DocumentInformation.Author,
                    Keywords = _document.DocumentInformation.Keywords?.Split(' ') ?? [],
                    Subject = _document.DocumentInformation.Subject,
                    Title = _document.DocumentInformation.Title,
                    Producer = _document.DocumentInformation.Producer
                };
            }
            // Returns null, not an empty object, when the document has no information dictionary.
            return null;
        }
        set
        {
            ArgumentNullException.ThrowIfNull(value, nameof(DocumentInformation));

            // Creates the information dictionary on first write, so assigning works on a freshly
            // created document.
            _document.DocumentInformation ??= new PdfDocumentInformation();
            _document.DocumentInformation.Author = value.Author;
            // Null keywords are treated as none.
            _document.DocumentInformation.Keywords = string.Join(" ", value.Keywords ?? []);
            _document.DocumentInformation.Subject = value.Subject;
            _document.DocumentInformation.Title = value.Title;
            _document.DocumentInformation.Producer = value.Producer;
        }
    }

    public Dictionary<string, string> GetMetadata(StringComparer comparer)
    {
        // The initial capacity of 20 is only a sizing hint; the caller's comparer decides key
        // equality.
        Dictionary<string, string> metadata = new Dictionary<string, string>(20, comparer);
        if (_document.DocumentInformation is not null) {
            foreach(var key in _document.DocumentInformation.CosDictionary.Keys) {
                // Returned names drop the leading slash, but the lookup below still uses the
                // untrimmed key. Dictionary.Add throws on duplicates, so under a case-insensitive
                // comparer, keys such as Title and title would collide and throw.
                string name = key.TrimStart('/');
                metadata.Add(name, _document.DocumentInformation.CosDictionary.GetKeyValueAsString(new global::Mivoza.Pdf.Core.Cos.PdfCosName(key), string.Empty));
            }
        }
        return metadata;
    }

    public void AddBookmark(PdfBookmark options)
    {
        _logger.LogDebug("Adding bookmark {Options}", options);
        // The option's page number is one-based and the engine destination is zero-based, so
        // PageNumber 3 targets engine page 2.
        var destination = new PdfPageNumberDestination() { PageNumber = options.PageNumber - 1 };
        var action = new PdfGoToAction() { Destination = destination };

        _document.Outline.Add(new PdfOutlineItem()
        {
            Action = action,
            Color = PdfRgbColor.Black,
            Title = options.Title,
            VisualStyle = PdfOutlineItemVisualStyle.Normal,
        });
    }

    public void MergeDuplicateEmbeddedFonts()
    {
        _logger.LogDebug("Merging duplicate embedded fonts");
        var resource_optimizer = new PdfResourceOptimizer(_document);
        resource_optimizer.MergeFonts();
    }

    private void EnsurePdfAOptions()
    {
        // Only the three PDF/A formats get the extra metadata; a Normal document is left
        // untouched.
        if (Format is PdfFormats.PdfA1a or PdfFormats.PdfA1b or PdfFormats.PdfA2b)
        {
            _document.XmpMetadata ??= new PdfXmpMetadata();
            _document.OutputIntents ??= new PdfOutputIntentCollection();

            // Checking for an existing PDF/A output intent keeps repeated saves from adding a
            // second one.
            if (!_document.OutputIntents.Any(i => i.Type == PdfOutputIntentType.GtsPdfA))
            {
                // The ICC profile is an embedded assembly resource; if it cannot be found, the
                // call throws rather than continuing without a profile.
                var icc_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PriraTor.Pdf.Toolkits.Mivoza.Resources.rgb.icc") ?? throw new UnreachableException("Failed to load RGB ICC stream");

                BinaryReader reader = new BinaryReader(icc_stream);
                var color_space = new PdfIccColorSpace();
                color_space.IccProfile = reader.ReadBytes((int)icc_stream.Length);

                _document.OutputIntents.Add(new PdfOutputIntent()
                {
                    Type = PdfOutputIntentType.GtsPdfA,
                    Info = "sRGB IEC61966-2.1",
                    OutputConditionIdentifier = "sRGB IEC61966-2.1",
                    DestinationOutputProfile = color_space,
                });
            }
        }
    }

    public void Save(string file_path, PriraTor.Pdf.PdfSecurityOptions? security_options = null)
    {
        _logger.LogInformation("Creating file '{Path:l}'", file_path);
        // File.Create overwrites any existing file, and the using block closes it even if saving
        // throws.
        using (var stream = File.Create(file_path))
        {
            SaveCore(stream, security_options);
        }
    }

    public void Save(Stream stream, PriraTor.Pdf.PdfSecurityOptions? security_options = null)
    {
        // The caller's stream is written to but not disposed here; the caller keeps ownership.
        SaveCore(stream, security_options);
    }

    private void SaveCore(Stream stream, PriraTor.Pdf.PdfSecurityOptions? security_options = null)
    {
        // Each PDF/A level is paired with the only specification version it accepts: 1.4 for A1a
        // and A1b, 1.7 for A2b. Any other Format value throws NotSupportedException.
        switch (Format)
        {
            case PdfFormats.Normal:
                SaveNormal(stream, security_options);
                break;

            case PdfFormats.PdfA1a:
                SavePdfA(PdfATypes.PdfA1a, PdfVersions.Version14, stream, security_options);
                break;

            case PdfFormats.PdfA1b:
                SavePdfA(PdfATypes.PdfA1b, PdfVersions.Version14, stream, security_options);
                break;

            case PdfFormats.PdfA2b:
                SavePdfA(PdfATypes.PdfA2b, PdfVersions.Version17, stream, security_options);
                break;

            default:
                throw new NotSupportedException($"Save format '{Format}' is not supported");
        }
    }

    private void SaveNormal(Stream stream, PriraTor.Pdf.PdfSecurityOptions? security_options = null)
    {
        if (security_options is null)
        {
            _logger.LogInformation("Saving PDF to stream");
            _document.Save(stream);
        }
        else
        {
            _logger.LogInformation("Saving PDF to stream with AES encryption");
            var security_handler = CreateAesSecurityHandlerFromOptions(security_options);
            _document.Save(stream, security_handler);
        }
    }

    private void SavePdfA(PdfATypes conformance, PdfVersions supported_version, Stream stream, PriraTor.Pdf.PdfSecurityOptions? security_options = null)
    {
        // This runs before the version check, so the document gains XMP metadata and an output
        // intent even when the save then throws.
        EnsurePdfAOptions();

        if (Version != supported_version)
        {
            _logger.LogWarning("PDF format {Conformance} and specification version are not compatible. Version={Version}, SupportedVersion={SupportedVersion}", conformance, Version, supported_version);
            throw new NotSupportedException($"PDF format {conformance} is not compatible with specification version {Version}. Version {supported_version} is required");
        }

        // PDF/A output is always written unencrypted; the supplied passwords are ignored and only
        // a warning is logged.
        if (security_options is not null)
        {
            _logger.LogWarning("Unable to save using AES encryption when format is PDF/A");
        }

        // DeleteOnClose removes the intermediate file when the using block ends, including when
        // conversion throws.
        using (var temp_stream = new FileStream(_tempFilePathGenerator.Generate("pdf"),
                                                FileMode.Create,
                                                FileAccess.ReadWrite,
                                                FileShare.None,
                                                bufferSize: 4096,
                                                FileOptions.DeleteOnClose))
        {
            _logger.LogInformation("Saving PDF to temp file stream for conversion as {Conformance}", conformance);
            _document.Save(temp_stream);
            // Flushing and rewinding are required because the converter reads the temporary file
            // from its start.
            temp_stream.Flush();
            temp_stream.Position = 0;

            ConvertToPdfA(temp_stream, stream, conformance);
        }
    }

    private void ConvertToPdfA(Stream source_stream, Stream target_stream, PdfATypes conformance)
    {
        _logger.LogInformation("Converting document to {Conformance} using Aspose.Pdf", conformance);
        // Loads the intermediate file, converts it in place to the requested conformance level,
        // and writes the result to the caller's stream. Disposing releases the loaded document.
        using(var pdf = Aspose.PdfDocument.FromStream(_logger, source_stream))
        {
            pdf.ConvertToPdfA(conformance);
            pdf.Save(target_stream);
        }
    }

    private static PdfAesSecurityHandler CreateAesSecurityHandlerFromOptions(PriraTor.Pdf.PdfSecurityOptions options)
    {
        var security_handler = new PdfAesSecurityHandler();
        security_handler.OwnerPassword = options.OwnerPassword;
        security_handler.UserPassword = options.UserPassword;

        // Every permission is switched off, so the passwords set above are the only settings taken
        // from the options.
        security_handler.EnableAnnotationsAndFieldsEdit = false;
        security_handler.EnableContentExtraction = false;
        security_handler.EnableContentExtractionForAccessibility = false;
        security_handler.EnableDocumentAssembly = false;
        security_handler.EnableDocumentChange = false;
        security_handler.EnableFormsFill = false;
        security_handler.EnablePrint = false;

        return security_handler;
    }
}
