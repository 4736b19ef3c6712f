/*
 * Writes the in-memory INI text to a file on disk through a StreamWriter, overwriting any existing
 * content.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Settings;

public class IniConfig : FileBasedIniConfig
{
	public IniConfig(ILogger logger) : base(logger)
	{
	}

	public IniConfig(ILoggerFactory logger_factory) : this(logger_factory.CreateLogger<IniConfig>())
	{
	}

	protected override bool SaveToFile(string file_path, Encoding encoding)
	{
		try
		{
			// Passing false replaces the file rather than appending. Failures are logged and
			// returned as false instead of thrown.
			using (var stream_writer = new StreamWriter(file_path, false, encoding))
			{
				SaveInternal(stream_writer);
			}
			return true;
		}
		catch (Exception exception)
		{
			_logger.LogError(exception, exception.Message);
			_logger.LogWarning($"Error saving settings file '{file_path}'");
			return false;
		}
	}
}
