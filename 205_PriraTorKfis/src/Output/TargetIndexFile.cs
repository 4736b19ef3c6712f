/*
 * Handles one index file entry of a configuration for one target document: whether it is written,
 * where it goes and how it is built. CanBeOutput checks the enabled flag and the condition, and
 * FinaliseTargetPath or UpdateTargetPath sets TargetPath. Output then writes the file and fails
 * while TargetPath is still blank. Each step registers its own placeholder handlers on a clone of
 * the replacer passed in. The file content comes from a CSV or XML builder chosen by file type.
 */
using PriraTor.Configuration.Models;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Xml;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis.Output;

public class TargetIndexFile
{
    private readonly KfiConfiguration _kfiConfiguration;
    private readonly KfiIndexFileConfiguration _configuration;
    /// <summary>
    /// Zero-based position of this entry; the condition query and the name suffix both use it plus
    /// one.
    /// </summary>
    private readonly int _configurationIndex;
    private readonly KfiOutput _kfiOutput;
    private readonly string _rootTargetFolder;
    private readonly IOutputDocumentPlaceholderHandlerFactory _outputDocumentPlaceholderHandlerFactory;
    private readonly SafeFileDeleter _fileDeleter;
    private readonly ILogger _logger;

    /// <summary>
    /// Stays empty until FinaliseTargetPath or UpdateTargetPath sets it.
    /// </summary>
    public string TargetPath { get; private set; } = string.Empty;

    public TargetIndexFile(
        KfiConfiguration kfi_configuration,
        KfiIndexFileConfiguration configuration,
        int configuration_index,
        KfiOutput kfi_output,
        string root_target_folder,
        IOutputDocumentPlaceholderHandlerFactory output_document_placeholder_handler_factory,
        SafeFileDeleter file_deleter,
        ILogger logger)
    {
        _kfiConfiguration = kfi_configuration;
        _configuration = configuration;
        _configurationIndex = configuration_index;
        _kfiOutput = kfi_output;
        _rootTargetFolder = root_target_folder;
        _outputDocumentPlaceholderHandlerFactory = output_document_placeholder_handler_factory;
        _fileDeleter = file_deleter;
        _logger = logger;
    }

    public int FileIndex => _configurationIndex;

    public bool CombinedOutput => _configuration.CombinedOutput;

    /// <summary>
    /// A disabled entry short-circuits, so its condition is never evaluated.
    /// </summary>
    public bool CanBeOutput(PlaceholderReplacer placeholder_replacer, string target_document_path)
    {
        return _configuration.Enabled && new CanOutputIndexFileQuery(
                _logger,
                _configuration.Condition,
                _configurationIndex + 1,
                CreateOutputPlaceholderReplacer(placeholder_replacer, target_document_path))
            .Query();
    }

    private PlaceholderReplacer CreateOutputPlaceholderReplacer(PlaceholderReplacer placeholder_replacer, string target_document_path)
    {
        // Requires target_document_path to have a directory part.
        var target_document_folder = Path.GetDirectoryName(target_document_path)!;

        var local = placeholder_replacer.Clone();

        local.RegisterHandler(new KfiFieldOutputPlaceholderHandler(_kfiConfiguration, _kfiOutput.Groups, _kfiOutput.Fields, false, target_document_folder, _logger));
        RegisterOutputDocumentPlaceholderHandler(local, target_document_path, target_document_folder);
        return local;
    }

    private void RegisterOutputDocumentPlaceholderHandler(
        PlaceholderReplacer placeholder_replacer,
        string target_document_path,
        string target_document_folder)
    {
        // With IgnoreSubFolders, the output-document handler is based on the root target folder
        // rather than on the document's own folder.
        if (_configuration.IgnoreSubFolders)
        {
            placeholder_replacer.RegisterHandler(_outputDocumentPlaceholderHandlerFactory.Create(target_document_path, _rootTargetFolder));
        }
        else
        {
            placeholder_replacer.RegisterHandler(_outputDocumentPlaceholderHandlerFactory.Create(target_document_path, target_document_folder));
        }
    }

    public string FinaliseTargetPath(
        string target_document_path,
        string prompted_index_base_name,
        string source_document_base_name,
        IReadOnlyList<string> used_paths,
        PlaceholderReplacer placeholder_replacer)
    {
        var local = placeholder_replacer.Clone();

        string folder;

        // OutputFolder is replaced before the output-document handler is registered below.
        // Output-document placeholders in it resolve only if the incoming replacer already handles
        // them.
        if (_configuration.IgnoreSubFolders)
        {
            folder = _rootTargetFolder;
        }
        else if (!string.IsNullOrEmpty(_configuration.OutputFolder))
        {
            folder = local.Replace(_configuration.OutputFolder);
        }
        else
        {
            folder = Path.GetDirectoryName(target_document_path) ?? string.Empty;
        }

        RegisterOutputDocumentPlaceholderHandler(local, target_document_path, Path.GetDirectoryName(target_document_path)!);

        string name = null!;

        // Name precedence is custom name, then prompted name, then source name. A blank result
        // falls back to the configuration name for combined output, or else to the target
        // document's file name. Placeholders are replaced last.
        if (_configuration.UseCustomName)
        {
            name = _configuration.CustomName ?? string.Empty;
        }
        else if (_kfiConfiguration.PromptForKfiOutputFileName)
        {
            name = prompted_index_base_name;
        }
        else if (_kfiConfiguration.UseImportFileNameAsKfiOutputFileName)
        {
            name = source_document_base_name;
        }

        if (string.IsNullOrEmpty(name))
        {
            if (_configuration.CombinedOutput)
            {
                name = _kfiConfiguration.Name ?? string.Empty;
            }
            else
            {
                name = Path.GetFileNameWithoutExtension(target_document_path);
            }
        }

        name = local.Replace(name);

        var extension = _configuration.FileExtension ?? string.Empty;

        // A dot is added only when none is present, so "csv" becomes ".csv" and an empty extension
        // becomes ".".
        if (!extension.Contains("."))
        {
            extension = $".{extension}";
        }

        var full_path = PathUtil.Combine(folder, name + extension);

        // Only separate outputs are de-duplicated. For name "doc", index 0 and ".csv", a taken
        // "doc.csv" becomes "doc_1.csv", then "doc_1(2).csv", "doc_1(3).csv" and so on. The
        // comparison ignores case under the current culture.
        if (!_configuration.CombinedOutput && used_paths.Any(p => p.Equals(full_path, StringComparison.CurrentCultureIgnoreCase)))
        {
            full_path = PathUtil.Combine(folder, $"{name}_{_configurationIndex + 1}{extension}");

            var version = 2;

            while (used_paths.Any(p => p.Equals(full_path, StringComparison.CurrentCultureIgnoreCase)))
            {
                full_path = PathUtil.Combine(folder, $"{name}_{_configurationIndex + 1}({version}){extension}");
                version++;
            }
        }

        TargetPath = full_path;
        return TargetPath;
    }

    public Result Output(string target_document_path, PlaceholderReplacer placeholder_replacer, Lazy<SimpleXmlDocument> lazy_imported_xml_document)
    {
        var local = CreateOutputPlaceholderReplacer(placeholder_replacer, target_document_path);

        if (string.IsNullOrWhiteSpace(TargetPath))
        {
            var msg = $"No target path provided for index file {_configurationIndex}";
            _logger.LogError(msg);
            return Result.Fail(msg);
        }

        // For combined output, an existing file survives unless it is zero-length. Otherwise any
        // previous file is removed before rebuilding.
        if (_configuration.CombinedOutput)
        {
            DeleteFileIfEmpty(TargetPath);
        }
        else
        {
            _fileDeleter.Delete(TargetPath);
        }

        string? directory = Path.GetDirectoryName(TargetPath);

        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory!);
        }

        IIndexFileBuilder builder;

        switch (_configuration.FileType)
        {
            case IndexFileTypes.Csv:
                // The CSV builder gets the caller's replacer plus a separate field handler, while
                // the XML builder gets the clone carrying both handlers.
                builder = new CsvIndexFileBuilder(_kfiConfiguration, _configuration, TargetPath, placeholder_replacer, new KfiFieldOutputPlaceholderHandler(
                    _kfiConfiguration,
                    _kfiOutput.Groups,
                    _kfiOutput.Fields,
                    false,
                    Path.GetDirectoryName(target_document_path),
                    _logger), _kfiOutput.Fields, _logger);
                break;

            case IndexFileTypes.Xml:
                builder = new XmlIndexFileBuilder(
                    _kfiConfiguration,
                    _configuration,
                    TargetPath,
                    local,
                    _kfiOutput.Fields,
                    lazy_imported_xml_document,
                    _logger);
                break;

            default:
                // An unrecognised file type throws instead of returning a failed result.
                throw new ArgumentOutOfRangeException("FileType");
        }

        var build_result = builder.Output();

        // On a failed build, the builder's result is returned and no backup is made.
        if (build_result.IsFailed)
        {
            return build_result;
        }

        if (_configuration.SaveBackup)
        {
            // The backup name comes from PathUtil with "_bak" added, and any earlier backup is
            // overwritten.
            File.Copy(TargetPath, PathUtil.AppendTextToFilename(TargetPath, "_bak"), overwrite: true);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Only a zero-length file is removed; a file with content is left as it is.
    /// </summary>
    private void DeleteFileIfEmpty(string file_path)
    {
        if (File.Exists(file_path) && new FileInfo(file_path).Length == 0L)
        {
            _logger.LogInformation("Deleting empty file '{file_path:l}'", file_path);

            File.Delete(file_path);
        }
    }

    /// <summary>
    /// Sets the path directly, skipping the folder, name and collision logic of FinaliseTargetPath.
    /// </summary>
    public void UpdateTargetPath(string versioned_path)
    {
        TargetPath = versioned_path;
    }
}
