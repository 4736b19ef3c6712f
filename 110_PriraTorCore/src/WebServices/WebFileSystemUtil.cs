/*
 * Implements the web services file system helper by delegating to the core path, naming and stream
 * utilities. Methods that need logging create a fresh helper and a named logger from the shared
 * logger factory on every call, so nothing is kept between calls.
 */
using System.IO;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.WebServices.Core;

namespace PriraTor.Core.WebServices;

internal class WebFileSystemUtil : IFileSystemUtil
{
	public string GenerateUniqueFilePath(string target_file_path, string leading_text, string trailing_text, int starting_version_number = 0)
	{
		return new UniqueFilePathGenerator(Logging.LoggerFactory.Instance.CreateLogger("WebServices")).GenerateUniqueFilePath(target_file_path, leading_text, trailing_text, starting_version_number).Path;
	}

	public string RemoveInvalidNameCharacters(string original_name)
	{
		return Settings.SettingsItemNameUtil.RemoveInvalidNameCharacters(original_name);
	}

	public string ReplaceFileExtension(string file_path, string new_extension)
	{
		return Path.ChangeExtension(file_path, new_extension);
	}

	public bool SetStreamToBeDeletedOnClose(FileStream file_stream)
	{
		return new StreamHelper(Logging.LoggerFactory.Instance.CreateLogger("WebFileSystemUtil")).SetStreamToBeDeletedOnClose(file_stream);
	}
}
