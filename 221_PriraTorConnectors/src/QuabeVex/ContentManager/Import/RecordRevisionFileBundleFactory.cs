/*
 * Creates and reopens the pair of files in a target folder that stores one record revision: a
 * document '{uri}_v{revision}.{extension}' and its metadata '{uri}_v{revision}.xml'. CreateNew
 * picks free names, creates both files exclusively and hands their open streams to a
 * RecordRevisionFileBundle. If the metadata file can't be created, it deletes the document file
 * again. TryCreateExisting and FindAllRevisions look for such pairs already on disk.
 */
using System.Security.AccessControl;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

internal sealed class RecordRevisionFileBundleFactory
{
	private readonly string _targetFolder;
	private readonly UniqueFilePathGenerator _uniquePathGenerator;
	private readonly ILogger _logger;

	public RecordRevisionFileBundleFactory(string target_folder, ILogger logger)
	{
		_targetFolder = target_folder;
		_uniquePathGenerator = new UniqueFilePathGenerator(logger);
		_logger = logger;
	}

	public RecordRevisionFileBundle CreateNew(long record_uri, int revision_number, string document_extension)
	{
		// Example: record 1234, revision 2 and extension 'pdf' give 1234_v2.pdf and 1234_v2.xml
		// before the unique-path step; the extension is expected without a leading dot.
		var (document_file_path, metadata_file_path) = GenerateUniquePaths(record_uri, revision_number, document_extension);
		var document_file = CreateFileStreamWithDeleteRights(document_file_path);

		try
		{
			var metadata_file = CreateFileStreamWithDeleteRights(metadata_file_path);

			return new RecordRevisionFileBundle(record_uri, revision_number, document_file, metadata_file, _logger);
		}
		catch
		{
			_logger.LogWarning("Something went wrong creating metadata file {MetadataPath}. Deleting orphaned document file {DocumentPath}", metadata_file_path, document_file_path);

			DeleteAndCloseFileStreamNoThrow(document_file);

			// After cleanup the original exception is rethrown, so callers still see why creation
			// failed.
			throw;
		}
	}

	/// <summary>
	/// Opens the files an earlier run left for the revision ("{uri}_v{revision}.xml" and the document beside it); false
	/// when either is missing.
	/// </summary>
	public bool TryCreateExisting(long record_uri, int revision_number, out RecordRevisionFileBundle? bundle)
	{
		bundle = null;
		var base_name = $"{record_uri}_v{revision_number}";
		var metadata_file_path = Path.Join(_targetFolder, base_name + ".xml");
		// Any file sharing the base name other than the metadata path counts as the document; the
		// comparison ignores case, and if there are several candidates the first one enumerated
		// wins.
		var document_file_path = Directory.Exists(_targetFolder)
			? Directory.EnumerateFiles(_targetFolder, base_name + ".*").FirstOrDefault(path => !string.Equals(path, metadata_file_path, StringComparison.OrdinalIgnoreCase))
			: null;
		if (document_file_path == null || !File.Exists(metadata_file_path))
			return false;

		var document_file = new FileStream(document_file_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
		try
		{
			var metadata_file = new FileStream(metadata_file_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			bundle = new RecordRevisionFileBundle(record_uri, revision_number, document_file, metadata_file, _logger);
			return true;
		}
		catch
		{
			// The document stream is only closed here, not deleted, because these files existed
			// before the call.
			document_file.Dispose();
			throw;
		}
	}

	/// <summary>
	/// The revision numbers of the record that have files in the target folder.
	/// </summary>
	public IEnumerable<int> FindAllRevisions(long record_uri)
	{
		if (!Directory.Exists(_targetFolder))
			return [];
		var prefix = $"{record_uri}_v";
		return Directory.EnumerateFiles(_targetFolder, prefix + "*.xml")
			.Select(path => Path.GetFileNameWithoutExtension(path).Substring(prefix.Length))
			.Select(number => int.TryParse(number, out var revision) ? revision : (int?)null)
			.Where(revision => revision.HasValue)
			.Select(revision => revision!.Value)
			.Distinct()
			.ToList();
	}

	private (string document_path, string metadata_path) GenerateUniquePaths(long record_uri, int revision_number, string document_extension)
	{
		var document_file_path = Path.Join(_targetFolder, $"{record_uri}_v{revision_number}.{document_extension}");
		var metadata_file_path = Path.Join(_targetFolder, $"{record_uri}_v{revision_number}.xml");
		// Both paths go to the generator together and are read back by position, so its result
		// must keep input order: document first, metadata second.
		var unique_paths = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePaths([document_file_path, metadata_file_path]);

		return (unique_paths.ElementAt(0), unique_paths.ElementAt(1));
	}

	private FileStream CreateFileStreamWithDeleteRights(string file_path)
	{
		_logger.LogInformation("Creating file stream {Path}", file_path);

		// With CreateNew, creation fails if the file already exists, and FileShare.None keeps
		// other handles out while the bundle is open; the requested rights include Delete so the
		// file can later be removed through this handle.
		return new FileInfo(file_path)
			.Create(
				FileMode.CreateNew,
				FileSystemRights.ListDirectory |
				FileSystemRights.CreateFiles |
				FileSystemRights.AppendData |
				FileSystemRights.ReadExtendedAttributes |
				FileSystemRights.WriteExtendedAttributes |
				FileSystemRights.ReadAttributes |
				FileSystemRights.WriteAttributes |
				FileSystemRights.Delete |
				FileSystemRights.ReadPermissions,
				FileShare.None,
				4096,
				FileOptions.None,
				null
			);
	}

	private void DeleteAndCloseFileStreamNoThrow(FileStream file_stream)
	{
		try
		{
			var streamHelper = new StreamHelper(_logger);

			streamHelper.SetStreamToBeDeletedOnClose(file_stream);

			file_stream.Dispose();
		}
		catch (Exception exception)
		{
			_logger.LogError("Delete file stream {Path} failed. Ex={ex}", file_stream.Name, exception);
		}
	}
}
