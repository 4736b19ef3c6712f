using PriraTor.Collections;

namespace PriraTor.Desktop.Logging.UI.Logger;

/// <summary>
/// Gets the log files that can be loaded from file.
/// </summary>
internal class LogFilesQuery
{
	private readonly string _logFileFolder;

	/// <summary>
	/// Initialise a new instance of <see cref="LogFilesQuery"/>.
	/// </summary>
	/// <param name="log_file_folder">The folder where log files can be read from.</param>
	public LogFilesQuery(string log_file_folder)
	{
		_logFileFolder = log_file_folder ?? throw new ArgumentNullException(nameof(log_file_folder));
	}

	/// <summary>
	/// Execute the query to get the list of files that can be loaded from <see cref="_logFileFolder"/>.
	/// </summary>
	public IReadOnlyList<LoggerFileViewModel> Execute()
	{
		// Client files sort first, then routing server, integration server and other; within a
		// group names sort naturally by their text without extension.
		return Directory.EnumerateFiles(_logFileFolder, "*.log")
			.Select(ViewModelFromPath)
			.OrderBy(f => f.GroupIndex)
			.ThenBy(f => Path.GetFileNameWithoutExtension(f.Name), new NaturalComparer())
			.ToArray();
	}

	private LoggerFileViewModel ViewModelFromPath(string path)
	{
		var file_name = Path.GetFileName(path);

		var (group, group_index)  = GroupFromFilename(file_name);

		return new LoggerFileViewModel
		{
			Name = file_name,
			Path = path,
			Group = group,
			GroupIndex = group_index,
			Updated = new FileInfo(path).LastWriteTime.ToString()
		};
	}

	/// <summary>
	/// Only the text before the first '(' decides the group, compared case-insensitively, so
	/// "PriraTor_Debug(2).log" still lands in Client.
	/// </summary>
	private (string Group, int GroupIndex) GroupFromFilename(string filename)
	{
		var without_extension = Path.GetFileNameWithoutExtension(filename);
		var parts = without_extension.Split(['('], 2);
		var first_part = parts[0].ToLower();

		return first_part switch
		{
			"prirator_debug" => ("Client", 0),
			"prirator server_debug" => ("Routing Server", 1),
			"prirator integration server_debug" => ("Integration Server", 2),
			_ => ("Other", 3),
		};
	}
}
