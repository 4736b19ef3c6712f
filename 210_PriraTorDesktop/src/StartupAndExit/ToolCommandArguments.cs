/*
 * Declares the command-line switches for the desktop tool actions and turns their parsed values
 * into a ToolCommandContext. Each property initializer registers its switch with the shared
 * ArgumentParser as the object is constructed, so creating an instance is what adds these switches
 * to the parser. ApplyToContext then reads each registration's Provided flag and Values. It copies
 * the parent log path, then fills the context for the first action it finds in a fixed order:
 * merges, split, render, upload, the two OCR actions, and PDF word extraction. It returns false
 * only when the chosen action's sources cannot be expanded, its target is absent, or a number or
 * upload type cannot be parsed, and it logs a warning in each of those cases.
 */
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Core.SupportResult;
using PriraTor.Core.Tools;
using PriraTor.Documents.Abstractions;
using PriraTor.Environment.CommandLine;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.StartupAndExit;
/// <summary>
/// The parser is used only by the property initializers below. The logger is kept for
/// ApplyToContext's warnings and is also passed on to path expansion.
/// </summary>
internal class ToolCommandArguments(ArgumentParser parser, ILogger logger)
{
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Every switch in this class is registered under this category.
    /// </summary>
    internal const string TOOLS_CATEGORY = "Tools";

    /// <summary>
    /// Uses its own key "mergeoxis", separate from MergePdfs, so -MergeOxis and -MergePdfs register
    /// under different keys. Parsing matches the switches; the key only names the argument for
    /// lookups by id (ArgumentParser.Argument).
    /// </summary>
    public ArgumentDetails MergeOxis { get; private set; } = parser.AddComplex(
        key: "mergeoxis",
        switches: ArgumentSwitch.CreateList(null, "-MergeOxis,-MergeOxi"),
        description: "Merge the selected files",
        category: TOOLS_CATEGORY,
        min_values: 1,
        max_values: 0,
        hints: ["path"]);

    /// <summary>
    /// Its values are source paths, which ApplyToContext expands against the *.pdf pattern. At
    /// least one value is required.
    /// </summary>
    public ArgumentDetails MergePdfs { get; private set; } = parser.AddComplex(
        key: "mergepdfs",
        switches: ArgumentSwitch.CreateList(null, "-MergePdfs,-MergePdf"),
        description: "Merge the selected files",
        category: TOOLS_CATEGORY,
        min_values: 1,
        max_values: 0,
        hints: ["path"]);

    /// <summary>
    /// A plain flag that is read only in the PDF merge branch.
    /// </summary>
    public ArgumentDetails InsertSeparators { get; private set; } = parser.AddSwitch(
        "-InsertSeparators", "Insert Separators between each file", TOOLS_CATEGORY);

    /// <summary>
    /// It takes no values, so only its presence matters. The PDF and TIFF merges read it, but the
    /// MergeOxis branch ignores it.
    /// </summary>
    public ArgumentDetails DeleteMergeSourceFiles { get; private set; } = parser.AddComplex(
        key: "mergedelete",
        switches: ArgumentSwitch.CreateList(null, "-MergeDelete,-MergePurge"),
        description: "Delete the merge source files",
        category: TOOLS_CATEGORY,
        min_values: 0,
        max_values: 0);

    /// <summary>
    /// It takes exactly one value, which all three merges require. The PDF and TIFF merges use it
    /// as an output file, while MergeOxis uses it as an output folder.
    /// </summary>
    public ArgumentDetails MergeTarget { get; private set; } = parser.AddComplex(
        key: "mergetarget",
        switches: ArgumentSwitch.CreateList(null, "-MergeTarget,-MergeTo"),
        description: "The output file path",
        category: TOOLS_CATEGORY,
        min_values: 1,
        max_values: 1,
        hints: ["output file path"]);

    /// <summary>
    /// The switches are spelled -MergeTifs and -MergeTif, while the key is "mergetiffs". Its source
    /// values are expanded against *.tif.
    /// </summary>
    public ArgumentDetails MergeTiffs { get; private set; } = parser.AddComplex(
        key: "mergetiffs",
        switches: ArgumentSwitch.CreateList(null, "-MergeTifs,-MergeTif"),
        description: "Merge the selected files",
        category: TOOLS_CATEGORY,
        min_values: 1,
        max_values: 0,
        hints: ["path"]);

    /// <summary>
    /// Selects the split action. The SplitPdfTxt, SplitPdfCsv and other Split* switches below are
    /// only read when this switch is present.
    /// </summary>
    public ArgumentDetails SplitPdf { get; private set; } = parser.AddSwitch(
        "-SplitPdf", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitPdfTxt { get; private set; } = parser.AddSwitch(
        "-SplitPdfTxt", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitPdfCsv { get; private set; } = parser.AddSwitch(
        "-SplitPdfCsv", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitInputFilePath { get; private set; } = parser.AddParameterSwitch(
        "-SplitInputFilePath", "path", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitOutputDirectory { get; private set; } = parser.AddParameterSwitch(
        "-SplitOutputDirectory", "path", string.Empty, TOOLS_CATEGORY);

    /// <summary>
    /// The value must parse as an int. For example, "5000000" is accepted, but "3000000000" is
    /// beyond int range and makes ApplyToContext return false.
    /// </summary>
    public ArgumentDetails SplitSizeInBytes { get; private set; } = parser.AddParameterSwitch(
        "-SplitSizeInBytes", "size", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitPdfType { get; private set; } = parser.AddParameterSwitch(
        "-SplitPdfType", "type", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitDeletePdf { get; private set; } = parser.AddSwitch(
        "-SplitDeletePdf", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitDeleteTxt { get; private set; } = parser.AddSwitch(
        "-SplitDeleteTxt", string.Empty, TOOLS_CATEGORY);

    public ArgumentDetails SplitDeleteCsv { get; private set; } = parser.AddSwitch(
        "-SplitDeleteCsv", string.Empty, TOOLS_CATEGORY);

    /// <summary>
    /// It accepts zero or one value. A value given here becomes the render source only when
    /// -RenderSourceFile is absent.
    /// </summary>
    public ArgumentDetails RenderFile { get; private set; } = parser.AddComplex(
        key: "renderfile",
        switches: ArgumentSwitch.CreateList(null, "-RenderFile"),
        description: string.Empty,
        category: TOOLS_CATEGORY,
        min_values: 0,
        max_values: 1,
        hints: ["path"],
        0,
        false);

    public ArgumentDetails RenderSourceFile { get; private set; } = parser.AddParameterSwitch(
        "-RenderSourceFile", "path", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails RenderTargetFile { get; private set; } = parser.AddParameterSwitch(
        "-RenderTargetFile", "path", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails RenderType { get; private set; } = parser.AddParameterSwitch(
        "-RenderType", "type", string.Empty, TOOLS_CATEGORY, false);

    /// <summary>
    /// This value and the other resolution and bit-depth values are dropped without any warning
    /// when they do not parse as an int.
    /// </summary>
    public ArgumentDetails RenderMinResolution { get; private set; } = parser.AddParameterSwitch(
        "-RenderMinResolution", "dpi", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails RenderMaxResolution { get; private set; } = parser.AddParameterSwitch(
        "-RenderMaxResolution", "dpi", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails RenderMinBitDepth { get; private set; } = parser.AddParameterSwitch(
        "-RenderMinBitDepth", "bits", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails RenderMaxBitDepth { get; private set; } = parser.AddParameterSwitch(
        "-RenderMaxBitDepth", "bits", string.Empty, TOOLS_CATEGORY, false);

    /// <summary>
    /// The value picks one of four upload commands, compared case-insensitively in ApplyToContext.
    /// </summary>
    public ArgumentDetails UploadTask { get; }
        = parser.AddParameterSwitch("-UploadTask", "type", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails UploadIntegration { get; }
        = parser.AddParameterSwitch("-UploadIntegration", "integration id", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails UploadInputFile { get; }
        = parser.AddParameterSwitch("-UploadInputFile", "path", string.Empty, TOOLS_CATEGORY, false);

    public ArgumentDetails UploadOutputFile { get; }
        = parser.AddParameterSwitch("-UploadOutputFile", "path", string.Empty, TOOLS_CATEGORY, false);

    /// <summary>
    /// Both OCR switches write their value to context.LargeOcr.ConfigPath and differ only in the
    /// Action they set. LargeRotateOcr is read only when -LargeOcr is absent.
    /// </summary>
    public ArgumentDetails LargeOcr { get; private set; } = parser.AddParameterSwitch(
        "-LargeOcr", "config", "(internal use only)", TOOLS_CATEGORY, false);

    public ArgumentDetails LargeRotateOcr { get; private set; } = parser.AddParameterSwitch(
        "-LargeRotateOcr", "config", "(internal use only)", TOOLS_CATEGORY, false);

    /// <summary>
    /// It is applied before any action is chosen. The path is therefore kept even when no action
    /// switch is given or the chosen action fails.
    /// </summary>
    public ArgumentDetails ParentLog { get; private set; } = parser.AddParameterSwitch(
        "-ParentLog", "path", "Log file of parent process", TOOLS_CATEGORY, true);

    public ArgumentDetails ExtractPdfWords { get; private set; } = parser.AddParameterSwitch(
        "-ExtractPdfWords", "path", "Extract text from a PDF file", TOOLS_CATEGORY, false);

    /// <summary>
    /// When this switch is absent, page 1 is used.
    /// </summary>
    public ArgumentDetails ExtractPdfWordsPage { get; private set; } = parser.AddParameterSwitch(
        "-ExtractPdfWordsPage", "page", "Extract text from this page (default 1)", TOOLS_CATEGORY, false);

    public ArgumentDetails ExtractPdfWordsOutputFile { get; private set; } = parser.AddParameterSwitch(
        "-ExtractPdfWordsOutputFile", "path", "Extract text to this JSON file", TOOLS_CATEGORY, false);

    public ArgumentDetails ExtractPdfWordsDpi { get; private set; } = parser.AddParameterSwitch(
        "-ExtractPdfWordsDpi", "dpi", "Extract text using this DPI", TOOLS_CATEGORY, false);

    /// <summary>
    /// Only the first provided action switch in the order below is applied, and the others are
    /// ignored. For example, with both -MergePdfs and -SplitPdf present, only the merge is set up.
    /// When no action switch is given, the method returns true and leaves Action unchanged.
    /// </summary>
    public bool ApplyToContext(ToolCommandContext context)
    {
        // This uses First, so a provided parameter switch is assumed to carry at least one value.
        // The same assumption holds for every Values.First() below.
        if (ParentLog.Provided)
            context.ParentLogPath = ParentLog.Values.First();

        if (MergePdfs.Provided)
        {
            // When expansion fails, the method returns false before any merge field or Action is
            // written.
            if (FileSystemUtil.TryExpandPathsToFiles(MergePdfs.Values, "*.pdf", false, out var paths, _logger))
            {
                // Action and the file list are written before the target check. When -MergeTo is
                // missing, the context therefore already holds them while the method returns
                // false.
                context.Action = ToolActions.MergePdfs;
                context.MergePdfs.FilePaths = paths;
                context.MergePdfs.InsertSeparators = InsertSeparators.Provided;
                context.MergePdfs.DeleteSourcePdfs = DeleteMergeSourceFiles.Provided;

                if (MergeTarget.Provided)
                {
                    context.MergePdfs.OutputFilePath = MergeTarget.Values.First();
                    return true;
                }

                _logger.LogWarning("Merge failed as no merge target (-MergeTo) provided");
                return false;
            }

            _logger.LogWarning("Merge failed unable to process source paths");
            return false;
        }

        if (MergeTiffs.Provided)
        {
            if (FileSystemUtil.TryExpandPathsToFiles(MergeTiffs.Values, "*.tif", false, out var paths, _logger))
            {
                context.Action = ToolActions.MergeTiffs;
                context.MergeTiffs.FilePaths = paths;
                context.MergeTiffs.DeleteSourceTiffs = DeleteMergeSourceFiles.Provided;

                if (MergeTarget.Provided)
                {
                    context.MergeTiffs.OutputFilePath = MergeTarget.Values.First();
                    return true;
                }

                _logger.LogWarning("Merge failed as no merge target (-MergeTo) provided");
                return false;
            }

            _logger.LogWarning("Merge failed unable to process source paths");
            return false;
        }

        // Unlike the other two merges, this branch ignores InsertSeparators and
        // DeleteMergeSourceFiles, and it stores the target as a folder path.
        if (MergeOxis.Provided)
        {
            if (FileSystemUtil.TryExpandPathsToFiles(MergeOxis.Values, "*.oxi", true, out var paths, _logger))
            {
                context.Action = ToolActions.MergeOxis;
                context.MergeOxis.FilePaths = paths;

                if (MergeTarget.Provided)
                {
                    context.MergeOxis.OutputFolderPath = MergeTarget.Values.First();
                    return true;
                }

                _logger.LogWarning("Merge failed as no merge target (-MergeTo) provided");
                return false;
            }

            _logger.LogWarning("Merge failed unable to process source paths");
            return false;
        }

        if (SplitPdf.Provided)
        {
            // Every optional split value that is not given keeps whatever default the context
            // already holds.
            context.Action = ToolActions.SplitPdfs;
            context.SplitPdfs.SplitTxt = SplitPdfTxt.Provided;
            context.SplitPdfs.SplitCsv = SplitPdfCsv.Provided;

            if (SplitInputFilePath.Provided)
                context.SplitPdfs.InputFilePath = SplitInputFilePath.Values.First();

            if (SplitOutputDirectory.Provided)
                context.SplitPdfs.OutputFolder = SplitOutputDirectory.Values.First();

            if (SplitSizeInBytes.Provided)
            {
                // A non-numeric value such as "10MB" fails the parse. Action is already SplitPdfs
                // at that point, yet the method still returns false.
                if (int.TryParse(SplitSizeInBytes.Values.First(), out var size))
                {
                    context.SplitPdfs.FileSize = size;
                }
                else
                {
                    _logger.LogWarning($"Split failed invalid split size of '{SplitSizeInBytes.Values.First()}' provided");
                    return false;
                }
            }

            if (SplitPdfType.Provided)
                context.SplitPdfs.Type = SplitPdfType.Values.First();

            context.SplitPdfs.DeleteSourcePdf = SplitDeletePdf.Provided;
            context.SplitPdfs.DeleteSourceTxt = SplitDeleteTxt.Provided;
            context.SplitPdfs.DeleteSourceCsv = SplitDeleteCsv.Provided;

            return true;
        }

        if (RenderFile.Provided)
        {
            context.Action = ToolActions.RenderFile;

            // An explicit -RenderSourceFile takes precedence. For example, "-RenderFile a.pdf
            // -RenderSourceFile b.pdf" yields b.pdf. With a bare -RenderFile and no source switch,
            // SourceFile is left unset.
            if (RenderSourceFile.Provided)
                context.RenderFile.SourceFile = RenderSourceFile.Values.First();
            else if (RenderFile.Values.Count > 0)
                context.RenderFile.SourceFile = RenderFile.Values.First();

            if (RenderTargetFile.Provided)
                context.RenderFile.TargetFile = RenderTargetFile.Values.First();

            if (RenderType.Provided)
                context.RenderFile.RenderType = RenderType.Values.First();

            // An unparseable number simply skips the assignment and the method still returns true,
            // unlike the split size check.
            if (RenderMinResolution.Provided && int.TryParse(RenderMinResolution.Values.First(), out var minResolution))
                context.RenderFile.MinResolution = minResolution;

            if (RenderMaxResolution.Provided && int.TryParse(RenderMaxResolution.Values.First(), out var maxResolution))
                context.RenderFile.MaxResolution = maxResolution;

            if (RenderMinBitDepth.Provided && int.TryParse(RenderMinBitDepth.Values.First(), out var minBitDepth))
                context.RenderFile.MinBitDepth = minBitDepth;

            if (RenderMaxBitDepth.Provided && int.TryParse(RenderMaxBitDepth.Values.First(), out var maxBitDepth))
                context.RenderFile.MaxBitDepth = maxBitDepth;

            return true;
        }

        if (UploadTask.Provided)
        {
            context.Action = ToolActions.Upload;

            // Lower-casing makes the match case-insensitive, so "UploadDocument" matches
            // "uploaddocument".
            switch (UploadTask.Values.First().ToLowerInvariant())
            {
                case "getconnectionsettings":
                    context.UploadTask.Command = UploadCommands.GetConnectionSettings;
                    break;
                case "getdefaultproperties":
                    context.UploadTask.Command = UploadCommands.GetDefaultUploadProperties;
                    break;
                case "updateproperties":
                    context.UploadTask.Command = UploadCommands.UpdateUploadProperties;
                    break;
                case "uploaddocument":
                    context.UploadTask.Command = UploadCommands.UploadDocument;
                    break;
                // Action is already Upload when an unknown type makes the method return false.
                default:
                    _logger.LogWarning($"Upload task failed, invalid type '{UploadTask.Values.First()}' provided");
                    return false;
            }

            // The integration id and the input and output files are optional and are stored as
            // given.
            if (UploadIntegration.Provided)
                context.UploadTask.IntegrationId = UploadIntegration.Values.First();

            if (UploadInputFile.Provided)
                context.UploadTask.InputFile = UploadInputFile.Values.First();

            if (UploadOutputFile.Provided)
                context.UploadTask.OutputFile = UploadOutputFile.Values.First();

            return true;
        }

        if (LargeOcr.Provided)
        {
            context.Action = ToolActions.LargeOcr;
            context.LargeOcr.ConfigPath = LargeOcr.Values.First();
            return true;
        }

        if (LargeRotateOcr.Provided)
        {
            context.Action = ToolActions.LargeRotateOcr;
            context.LargeOcr.ConfigPath = LargeRotateOcr.Values.First();
            return true;
        }

        // The page and the path are combined into one FilePageReference whose path is the
        // -ExtractPdfWords value.
        if (ExtractPdfWords.Provided)
        {
            context.Action = ToolActions.ExtractPdfWords;

            if (ExtractPdfWordsPage.Provided)
            {
                if (int.TryParse(ExtractPdfWordsPage.Values.First(), out var sourcePage))
                {
                    context.ExtractPdfWords.SourcePage = new FilePageReference()
                    {
                        Path = ExtractPdfWords.Values.First(),
                        PageNumber = sourcePage
                    };
                }
                else
                {
                    _logger.LogWarning($"Extract PDF words failed, invalid SourcePage '{ExtractPdfWordsPage.Values.First()}' provided");
                    return false;
                }
            }
            else
            {
                context.ExtractPdfWords.SourcePage = new FilePageReference()
                {
                    Path = ExtractPdfWords.Values.First(),
                    PageNumber = 1
                };
            }

            if (ExtractPdfWordsDpi.Provided)
            {
                // An invalid DPI returns false even though SourcePage has already been set.
                if (int.TryParse(ExtractPdfWordsDpi.Values.First(), out var dpi))
                {
                    context.ExtractPdfWords.Dpi = dpi;
                }
                else
                {
                    _logger.LogWarning($"Extract PDF words failed, invalid DPI '{ExtractPdfWordsDpi.Values.First()}' provided");
                    return false;
                }
            }
            // Without this switch, TargetPath keeps the context's existing value.
            if (ExtractPdfWordsOutputFile.Provided)
            {
                context.ExtractPdfWords.TargetPath = ExtractPdfWordsOutputFile.Values.First();
            }
        }

        // Reached after a successful word extraction, or when no action switch was provided.
        return true;
    }
}
