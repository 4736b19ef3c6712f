/*
 * Reads and writes values in one INI file through the Windows profile-string functions, logging
 * each write to the given logger or to a no-op logger. Static helpers re-encode a whole file
 * between UTF-8 and the system ANSI code page; they log any failure and then rethrow it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;



namespace PriraTor.Scanning;



internal class IniFile
{
	private readonly string _filePath;


	private readonly ILogger _logger;


	/// <summary>
	/// The W entry points with CharSet.Unicode pass strings as UTF-16.
	/// </summary>
	[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
	private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName,
		string lpDefault, StringBuilder lpReturnedString, int nSize,
		string lpFileName);


	[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileStringW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
	private static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName,
		string lpString, string lpFileName);


	[DllImport("kernel32.dll", ExactSpelling = true)]
	private static extern uint GetACP();


	public IniFile(string file_path)
		: this(file_path, NullLogger.Instance)
	{
	}


	public IniFile(string file_path, ILogger logger)
	{
		_filePath = file_path;
		_logger = logger;
	}


	public void SetProperty(string section, string key, string value)
	{
		_logger.LogInformation($"Updating inifile section {section} with {key}={value}");
		WritePrivateProfileString(section, key, value, _filePath);
	}


	public string GetProperty(string section, string key, string default_value, int max_length = 1000)
	{
		// Zero or negative lengths are rejected before any buffer is built.
		if (max_length <= 0)
		{
			throw new ArgumentOutOfRangeException(nameof(max_length), "Max length must be greater than 0");
		}

		// Pre-filling with max_length spaces makes the builder's Capacity at least max_length;
		// that Capacity is the buffer size passed to the API, so it can exceed max_length.
		StringBuilder temp = new(new string(' ', max_length));
		GetPrivateProfileString(section, key, default_value, temp, temp.Capacity, _filePath);
		return temp.ToString();
	}


	public static void ConvertFromUnicodeToAnsi(string source_file_path, string target_file_path, ILogger logger)
	{
		// The source is decoded as UTF-8 and written in the ANSI code page; characters that code
		// page lacks are replaced by the encoder's fallback.
		ConvertFileEncoding(source_file_path, Encoding.UTF8, target_file_path, AnsiEncoding(), logger);
	}


	public static void ConvertFromAnsiToUnicode(string source_file_path, string target_file_path, ILogger logger)
	{
		ConvertFileEncoding(source_file_path, AnsiEncoding(), target_file_path, Encoding.UTF8, logger);
	}


	// Encoding.Default on .NET Core is UTF-8, so the system ANSI code page is used instead.
	private static Encoding AnsiEncoding()
	{
		// Queries CodePagesEncodingProvider.Instance directly, so no registration is needed; a
		// null result for the code page falls back to Encoding.Default.
		return CodePagesEncodingProvider.Instance.GetEncoding((int)GetACP()) ?? Encoding.Default;
	}


	private static void ConvertFileEncoding(string source_file_path, Encoding source_encoding, string target_file_path, Encoding target_encoding, ILogger logger)
	{
		try
		{
			logger.LogInformation($"Reading file '{source_file_path}' using encoding '{source_encoding.EncodingName}'");
			string content = File.ReadAllText(source_file_path, source_encoding);

			logger.LogInformation($"Writing file '{target_file_path}' using encoding '{target_encoding.EncodingName}'");
			// Writing with Encoding.UTF8 puts a byte-order mark at the start of the target file.
			File.WriteAllText(target_file_path, content, target_encoding);
		}
		catch (Exception ex)
		{
			// Logs the exception and rethrows it unchanged, so the caller still sees the failure.
			logger.LogError("{ex}", ex);
			throw;
		}
	}
}
