/*
 * Holds an INI document in memory as case-insensitive named sections. Each section is an ordered
 * list of lines, so comments, blank lines and layout survive a load and save. LoadInternal parses
 * text into IniSection objects. The typed getters and setters convert values to and from raw
 * strings through TryGetRawSetting and SaveRawSetting. SaveInternal writes the sections back in
 * the order they were created. Loading clears the sections first while errors build up in _errors,
 * and writing a file is left to a subclass's SaveToFile, which SaveAs calls under a lock shared by
 * all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Collections.Extensions;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Settings;

public abstract class FileBasedIniConfig : IConfigFile
{
	/// <summary>
	/// Kept as a char array because both Split(char[], int) in LoadInternal and
	/// StreamWriter.Write(char[]) in IniSection.Save take one.
	/// </summary>
	private static readonly char[] EQUALS_SYMBOL = { '=' };
	protected readonly ILogger _logger;
	/// <summary>
	/// Static, so file writes from every instance are serialised, not only writes from one object.
	/// </summary>
	private static readonly object _writeLock = new();

	public FileBasedIniConfig(ILogger logger)
	{
		_logger = logger;
	}

	/// <summary>
	/// Two quote characters: SaveSetting(string) writes this for null or empty text, and
	/// TryGetStringSetting strips the quotes back to an empty string, so the key still reads as
	/// present.
	/// </summary>
	private static readonly string EmptyStringSettingValue = "\"\"";

	/// <summary>
	///  The format provider to use for float and integer conversions. defaults to <see cref="CultureInfo.InvariantCulture"/>
	/// </summary>
	public CultureInfo CultureInfo => CultureInfo.InvariantCulture;

	public bool ReadOnly { get; set; }

	public string FilePath { get; set; } = string.Empty;

	public Encoding Encoding { get; set; } = Encoding.UTF8;

	/// <summary>
	/// Grows across every Load call and is not cleared here, so earlier failures stay listed.
	/// </summary>
	protected List<string> _errors = new List<string>();

	public IEnumerable<string> Errors => _errors;

	/// <summary>
	/// Case-insensitive, so "[General]" and "[general]" name one section, and a repeated header on
	/// load merges into the first.
	/// </summary>
	private readonly Dictionary<string, IniSection> _sections = new(StringComparer.InvariantCultureIgnoreCase);

	public bool GetSetting(string section, string key, bool default_value)
	{
		if (TryGetBooleanSetting(section, key,
					 out bool value))
			return value;

		return default_value;
	}

	public int GetSetting(string section, string key, int default_value)
	{
		if (TryGetIntegerSetting(section, key, out int value))
			return value;

		return default_value;
	}

	/// <summary>
	/// Reads the stored integer and maps it back with Enum.ToObject, without checking it against
	/// the enum's defined members.
	/// </summary>
	public T GetSetting<T>(string section, string key, T default_value)
		where T : struct, Enum
	{
		if (TryGetIntegerSetting(section, key, out int value))
			return (T)Enum.ToObject(typeof(T), value);

		return default_value;
	}

	public decimal GetSetting(string section, string key, decimal default_value)
	{
		if (TryGetDecimalSetting(section, key, out decimal value))
			return value;
		return default_value;
	}

	public double GetSetting(string section, string key, double default_value)
	{
		if (TryGetDoubleSetting(section, key, out double value))
			return value;
		return default_value;
	}

	/// <summary>
	/// The default is copied with ToList, so a caller changing the result does not alter its
	/// default list.
	/// </summary>
	public List<string> GetSetting(string section, string key, IList<string> default_value)
	{
		if (TryGetListSetting(section, key, out List<string>? value))
			return value;
		return default_value.ToList();
	}

	public Guid GetSetting(string section, string key, Guid default_value)
	{
		if (TryGetGuidSetting(section, key, out Guid value))
			return value;
		return default_value;
	}

	public string GetSetting(string section, string key, string default_value)
	{
		if (TryGetStringSetting(section, key, out string? value))
			return value;
		return default_value;
	}

	public string GetRawSetting(string section, string key, string default_value)
	{
		if (TryGetRawSetting(section, key,
			out string? value))
		{
			return value;
		}

		return default_value;
	}

	public bool TryGetBooleanSetting(string section, string key, out bool value)
	{
		if (TryGetRawSetting(section, key, out string? text_value) &&
			TryReadBooleanValue(text_value, out value))
		{
			return true;
		}

		value = false;
		return false;
	}

	public bool TryGetIntegerSetting(string section, string key, out int value)
	{
		if (TryGetRawSetting(section, key,
					 out string? text_value))
		{
			// NumberStyles.Integer allows surrounding whitespace and a leading sign only, so
			// "1,000" or "1.0" fail and the out value is 0.
			return int.TryParse(text_value,
				NumberStyles.Integer,
				CultureInfo,
				out value);
		}

		value = 0;
		return false;
	}

	public bool TryGetDecimalSetting(string section, string key, out decimal value)
	{
		if (TryGetRawSetting(section, key,
					 out string? text_value))
		{
			// NumberStyles.Number with the invariant culture accepts thousands separators, e.g.
			// "1,234.5" parses to 1234.5.
			return decimal.TryParse(text_value,
				NumberStyles.Number,
				CultureInfo,
				out value);
		}

		value = 0;
		return false;
	}

	public bool TryGetDoubleSetting(string section, string key, out double value)
	{
		if (TryGetRawSetting(section, key,
					 out string? text_value))
		{
			// Exponents and thousands separators are accepted but not a trailing sign, e.g.
			// "1.5e3" parses to 1500.
			return double.TryParse(text_value,
				NumberStyles.AllowDecimalPoint |
				NumberStyles.AllowExponent |
				NumberStyles.AllowLeadingSign |
				NumberStyles.AllowLeadingWhite |
				NumberStyles.AllowThousands |
				NumberStyles.AllowTrailingWhite,
				CultureInfo,
				out value);
		}

		value = (double)0;
		return false;
	}

	/// <summary>
	/// Quoted text is unwrapped and doubled quotes collapsed, e.g. the raw value "a""b" with outer
	/// quotes gives a"b. An unquoted value, or a single quote of length 1, is returned unchanged.
	/// </summary>
	public bool TryGetStringSetting(string section, string key, [NotNullWhen(true)] out string? value)
	{
		if (TryGetRawSetting(section, key, out value))
		{
			if (value.StartsWith(@"""") && value.Length > 1 && value.EndsWith(@""""))
				value = value.Substring(1, value.Length - 2).Replace(@"""""", @"""");

			return true;
		}

		value = string.Empty;
		return false;
	}

	/// <summary>
	/// Once the key exists there are three cases. A value wrapped in quotes is split at commas by
	/// SplitExtended with '"' as the quote character. Any other non-blank value becomes a one-item
	/// list. A blank value gives an empty list while still reporting success.
	/// </summary>
	public bool TryGetListSetting(string section, string key, out List<string> value)
	{
		if (TryGetRawSetting(section, key, out string? text_value))
		{
			if (text_value.StartsWith(@"""") && text_value.Length > 1 && text_value.EndsWith(@""""))
				value = text_value.SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"').ToList();
			else if (!string.IsNullOrWhiteSpace(text_value))
				value = new List<string> { text_value };
			else
				value = new List<string>(0);

			return true;
		}

		value = new List<string>(0);
		return false;
	}

	public bool TryGetGuidSetting(string section, string key, out Guid value)
	{
		if (TryGetRawSetting(section, key,
			out string? text_value))
		{
			return Guid.TryParse(text_value, out value);
		}

		value = Guid.Empty;
		return false;
	}

	/// <summary>
	/// Every typed getter goes through here, and both the section lookup and the key lookup are
	/// case-insensitive.
	/// </summary>
	public bool TryGetRawSetting(string section, string key,
		[NotNullWhen(true)] out string? value)
	{
		if (_sections.TryGetValue(section, out IniSection? s) &&
				s.TryGetValue(key, out value))
			return true;
		value = string.Empty;
		return false;
	}

	public void SaveSetting(string section, string key, bool value)
	{
		SaveRawSetting(section, key, WriteBooleanValue(value));
	}

	public void SaveSetting(string section, string key, int value)
	{
		SaveRawSetting(section, key, value.ToString(CultureInfo));
	}

	public void SaveSetting<T>(string section, string key, T value)
		where T : struct, Enum
	{
		// Enums are stored as their integer value, matching the Enum.ToObject read in
		// GetSetting<T>.
		SaveSetting(section, key, Convert.ToInt32((object)value));
	}

	public void SaveSetting(string section, string key, decimal value)
	{
		SaveRawSetting(section, key, value.ToString(CultureInfo));
	}

	public void SaveSetting(string section, string key, double value)
	{
		SaveRawSetting(section, key, value.ToString(CultureInfo));
	}

	/// <summary>
	/// A null or empty list writes an empty raw value, which TryGetListSetting reads back as an
	/// empty list. Otherwise null items become empty, the items pass through SurroundWithQuotes,
	/// and the results are joined with commas.
	/// </summary>
	public void SaveSetting(string section, string key, IList<string> value)
	{
		if (value != null && value.Count > 0)
			SaveRawSetting(section, key, string.Join(",", value.Select(s => s ?? string.Empty).SurroundWithQuotes()));
		else
			SaveRawSetting(section, key, string.Empty);
	}

	/// <summary>
	/// Format "D" writes 32 hex digits in hyphen-separated groups, which Guid.TryParse reads back.
	/// </summary>
	public void SaveSetting(string section, string key, Guid value)
	{
		SaveRawSetting(section,
			key, value.ToString("D"));
	}

	/// <summary>
	/// Non-empty text is wrapped in quotes with inner quotes doubled, e.g. a"b is stored as "a""b",
	/// the reverse of what TryGetStringSetting does.
	/// </summary>
	public void SaveSetting(string section, string key, string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			value = @"""" + value.Replace(@"""", @"""""") + @"""";

			SaveRawSetting(section,
				key, value);
		}
		else
		{
			SaveRawSetting(section,
				key, EmptyStringSettingValue);
		}
	}

	/// <summary>
	/// An existing key is updated in place, so its position in the file is kept; a new key is
	/// appended, and a missing section is created at the end.
	/// </summary>
	public void SaveRawSetting(string section, string key,
		string value)
	{
		GetOrAddSection(section).SetValue(key, value);
	}

	public bool SettingExists(string section, string key)
	{
		if (_sections.TryGetValue(section, out IniSection? s))
			return s.KeyExists(key);
		return false;
	}

	public void RemoveSetting(string section, string key)
	{
		if (_sections.TryGetValue(section, out IniSection? s))
			s.RemoveKey(key);
	}

	private IniSection GetOrAddSection(string section)
	{
		if (!_sections.TryGetValue(section, out IniSection? section_data))
			return AddSection(section);
		return section_data;
	}

	/// <summary>
	/// OrderId takes the section count at creation and SaveInternal sorts on it, so sections are
	/// written in the order they were added. Initialise places any buffered comment and blank lines
	/// above the header line.
	/// </summary>
	private IniSection AddSection(string section, IEnumerable<string>? leading_non_settings = null)
	{
		var new_section = new IniSection(section);
		new_section.OrderId = _sections.Count;
		new_section.Initialise(leading_non_settings);
		_sections.Add(new_section.Name, new_section);
		return new_section;
	}

	/// <summary>
	/// Replaces the target section's lines with copies of the source's, creating the target if it
	/// is missing. Returns false when the source lacks the section or the copy throws.
	/// </summary>
	private bool ImportSection(FileBasedIniConfig source_config, string section_name)
	{
		try
		{
			if (source_config._sections.
					TryGetValue(section_name, out IniSection? source_data))
			{
				if (!_sections.TryGetValue(section_name, out IniSection? target_data))
					target_data = AddSection(section_name);

				return target_data.Import(source_data);
			}
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, ex.Message);
		}

		return false;
	}

	public void DeleteSection(string section)
	{
		if (_sections.ContainsKey(section))
			_sections.Remove(section);
	}

	public bool SectionExists(string section)
	{
		return _sections.ContainsKey(section);
	}

	public void AddComment(string section, string comment)
	{
		GetOrAddSection(section).AddComment(comment);
	}

	public IEnumerable<string> SectionNames => _sections.Keys;

	/// <summary>
	/// An unknown section gives an empty sequence rather than an error.
	/// </summary>
	public IEnumerable<string> SectionKeyNames(string section)
	{
		if (!_sections.TryGetValue(section, out IniSection? section_data))
			return Enumerable.Empty<string>();

		return section_data.Keys;
	}

	/// <summary>
	/// Creates the section if it is missing and appends the comment at its end.
	/// </summary>
	public void AppendComment(string section, string comment)
	{
		if (!_sections.TryGetValue(section, out IniSection? section_data))
			section_data = AddSection(section);

		section_data.AddComment(comment);
	}

	/// <summary>
	/// Unlike AppendComment, a missing section throws instead of being created. An empty before_key
	/// places the comment above the section header.
	/// </summary>
	public void InsertComment(string section, string comment, string before_key)
	{
		if (!_sections.TryGetValue(section, out IniSection? section_data))
			throw new KeyNotFoundException(
				$"Unable to add comment to key '{before_key}' as section [{section}] does not exist");

		section_data.InsertComment(comment, before_key);
	}

	/// <summary>
	/// Only the first non-blank character counts, compared after lowering it. "Yes", "true" and "1"
	/// give true, while "no", "2" or "off" give false yet still report success; only null or blank
	/// text fails.
	/// </summary>
	private static bool TryReadBooleanValue(string? text_value, out bool value)
	{
		if (!string.IsNullOrWhiteSpace(text_value))
		{
			char first_char = text_value.TrimStart().Substring(0, 1).ToLowerInvariant()[0];
			value = first_char is 't' or 'y' or '1';
			return true;
		}

		value = false;
		return false;
	}

	/// <summary>
	/// Writes "True" or "False", whose first letters TryReadBooleanValue recognises
	/// case-insensitively.
	/// </summary>
	private static string WriteBooleanValue(bool value)
	{
		return value ? bool.TrueString : bool.FalseString;
	}

	public bool Load(string file_path)
	{
		return Load(file_path, Encoding);
	}

	/// <summary>
	/// FilePath and Encoding are stored before the file is opened, so a failed load still leaves
	/// them set for a later Save.
	/// </summary>
	public bool Load(string file_path, Encoding encoding)
	{
		FilePath = file_path;
		Encoding = encoding;

		_logger.LogInformation($"Loading '{FilePath}'");

		try
		{
			// The reader detects a byte order mark and otherwise falls back to the encoding passed
			// in, which is also stored for saving.
			using (var stream_reader = new StreamReader(FilePath, Encoding, true))
			{
				LoadInternal(stream_reader);
				return true;
			}
		}
		catch (FileNotFoundException)
		{
			string error = $"Could not find config file '{FilePath}'";
			_logger.LogWarning(error);
			_errors.Add(error);

			return false;
		}
		catch (Exception exception)
		{
			_logger.LogError(exception, exception.Message);

			string error = $"Error loading config file '{FilePath}': {exception.Message}";
			_logger.LogWarning(error);
			_errors.Add(error);

			return false;
		}
	}

	/// <summary>
	/// The reader is created with leaveOpen, so the caller's stream stays open. FilePath is not
	/// changed.
	/// </summary>
	public bool Load(Stream stream, Encoding encoding)
	{
		_logger.LogDebug("Loading settings from stream");

		try
		{
			using (var reader = new StreamReader(stream, encoding, true, 4096, true))
			{
				LoadInternal(reader);
				return true;
			}
		}
		catch (Exception exception)
		{
			_logger.LogError(exception, exception.Message);

			string error = $"Error loading settings from stream: {exception.Message}";
			_logger.LogWarning(error);
			_errors.Add(error);

			return false;
		}
	}

	/// <summary>
	/// Comment and blank lines are buffered in non_settings. They attach to the next section header
	/// as leading lines, or to the current section just before the next setting. Whatever is left
	/// at the end goes to the last section. Lines are trimmed, so indentation is not kept.
	/// </summary>
	protected void LoadInternal(StreamReader stream_reader)
	{
		_sections.Clear();
		IniSection? current_section = null;
		List<string> non_settings = new();
		int line_no = 0;
		while (!stream_reader.EndOfStream)
		{
			string? line = stream_reader.ReadLine()?.Trim();
			// Blank lines and lines starting with '#' or ';' are buffered as non-settings.
			if (string.IsNullOrWhiteSpace(line) || line.StartsWith("#") || line.StartsWith(";"))
			{
				non_settings.Add(line);
			}
			else if (line.StartsWith("[") & line.EndsWith("]"))
			{
				// The brackets are dropped, e.g. "[Main]" gives the section name "Main".
				string section = line.Substring(1, line.Length - 2);
				if (!_sections.TryGetValue(section, out current_section))
					current_section = AddSection(section, non_settings);
				else
				{
					_logger.LogWarning(
						$"Section '{current_section.Name}' already exists, merging duplicate section found at line {line_no + 1}");
					// A repeated header keeps the earlier section and adds the buffered lines
					// above that section's header.
					current_section.InsertLeadingNonSettings(non_settings);
				}

				non_settings.Clear();
			}
			else
			{
				// Splitting at the first '=' only keeps any later ones in the value, e.g.
				// "url=a=b" gives key "url" and value "a=b".
				string[] sections = line.Split(EQUALS_SYMBOL, 2);
				// A key=value line before any header, or a line with no '=', is kept as a
				// non-setting line and reported in _errors.
				if (current_section != null && sections.Length == 2)
				{
					if (non_settings.Count > 0)
					{
						current_section.AddNonSettings(non_settings);
						non_settings.Clear();
					}

					try
					{
						// AddValue throws ArgumentException from the dictionary before the line
						// list is touched, so a duplicate key adds no extra line. The handler
						// below then overwrites the value with the later one.
						current_section.AddValue(sections[0].Trim(), sections[1].Trim());
					}
					catch (ArgumentException) when (current_section.KeyExists(sections[0].Trim()))
					{
						_logger.LogWarning(
							$"'{current_section.Name}.{sections[0].Trim()}' already exists, using the last value found '{sections[1].Trim()}' from line {line_no + 1}");

						try
						{
							current_section.SetValue(sections[0].Trim(),
								sections[1].Trim());
						}
						catch (Exception ex)
						{
							_logger.LogError(ex, ex.Message);
						}
					}
					catch (Exception ex)
					{
						_logger.LogError(ex, ex.Message);
					}
				}
				else
				{
					non_settings.Add(line);
					_errors.Add($"Invalid line in file: line {line_no + 1} '{line}'");
				}
			}

			line_no += 1;
		}

		// Trailing lines are attached to the last section only when a section exists.
		if (current_section != null && non_settings.Count > 0)
			current_section.AddNonSettings(non_settings);
	}

	// Returns true if settings file saved successfully
	public bool Save()
	{
		// A read-only config reports success without writing anything.
		if (ReadOnly)
		{
			_logger.LogWarning($"Skipping save on read-only config '{FilePath}'");
			return true;
		}

		if (string.IsNullOrEmpty(FilePath))
			throw new InvalidOperationException("FilePath  is not set");

		return SaveAs(FilePath,
					 Encoding);
	}

	protected abstract bool SaveToFile(string file_path, Encoding encoding);
	
	// Returns true if settings file saved successfully
	public bool SaveAs(string file_path)
	{
		return SaveAs(file_path, Encoding);
	}

	/// <summary>
	/// An empty file_path falls back to FilePath, with the same read-only and missing-path checks
	/// as Save. FilePath is taken over only when it was empty, so saving a copy elsewhere does not
	/// change where later Save calls write.
	/// </summary>
	internal bool SaveAs(string file_path, Encoding encoding)
	{
		if (string.IsNullOrEmpty(file_path))
		{
			if (ReadOnly)
			{
				_logger.LogWarning($"Skipping save on read-only config '{FilePath}'");
				return true;
			}

			if (string.IsNullOrEmpty(FilePath))
				throw new InvalidOperationException("FilePath  is not set");
			
			file_path = FilePath;
		}

		_logger.LogDebug($"Saving settings file '{file_path}'");

		lock (_writeLock)
		{
			if (SaveToFile(file_path, encoding))
			{
				if (string.IsNullOrEmpty(FilePath))
					FilePath = file_path;
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The writer is opened with leaveOpen, so the stream stays open, and disposing the writer
	/// flushes the text into it.
	/// </summary>
	public bool Save(Stream stream, Encoding encoding)
	{
		_logger.LogDebug($"Saving settings file to stream: Encoding={encoding.EncodingName}");

		try
		{
			using (var writer = new StreamWriter(stream, encoding, 4096, true))
			{
				SaveInternal(writer);
				return true;
			}
		}
		catch (Exception exception)
		{
			_logger.LogError(exception, exception.Message);
			_logger.LogWarning("Error saving settings to stream");
			return false;
		}
	}

	/// <summary>
	/// Each section writes its own header, comments and settings in stored order.
	/// </summary>
	protected void SaveInternal(StreamWriter stream_writer)
	{
		foreach (IniSection section in _sections.Values.OrderBy(s => s.OrderId))
			section.Save(stream_writer);
	}

	/// <summary>
	/// An equal value removes the key instead of storing it, so defaults stay out of the file. The
	/// comparison is ordinal and case-sensitive.
	/// </summary>
	public void SaveChangedSetting(string section_name, string key_name, string default_value, string value)
	{
		if (string.Equals(value, default_value))
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value);
	}

	public void SaveChangedRawSetting(string section_name, string key_name, string default_value, string value)
	{
		if (string.Equals(value, default_value))
			RemoveSetting(section_name, key_name);
		else
			SaveRawSetting(section_name, key_name, value);
	}

	/// <summary>
	/// A null value becomes an empty list, which is saved as an empty raw value.
	/// </summary>
	public void SaveMultiLineSetting(string section_name, string key_name, string value)
	{
		SaveSetting(section_name, key_name, value?.SplitLines() ?? Array.Empty<string>());
	}

	public void SaveChangedMultiLineSetting(string section_name, string key_name, string default_value, string value)
	{
		if (string.Equals(value, default_value))
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value.SplitLines());
	}

	public void SaveChangedSetting(string section_name, string key_name, IList<string> default_values,
		IList<string> key_values)
	{
		if (key_values.IsExactlyEqualToTreatingNullAsEmpty(default_values))
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, key_values);
	}

	public void SaveChangedSetting(string section_name, string key_name, int default_value, int value)
	{
		if (value == default_value)
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value);
	}

	public void SaveChangedSetting<T>(string section, string key, T default_value, T value)
		where T : struct, Enum
	{
		// Both enums are compared and stored as integers, so the int overload decides.
		SaveChangedSetting(section, key, Convert.ToInt32((object)default_value), Convert.ToInt32((object)value));
	}

	public void SaveChangedSetting(string section_name, string key_name, decimal default_value, decimal value)
	{
		if (value == default_value)
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value);
	}

	public void SaveChangedSetting(string section_name, string key_name, double default_value, double value)
	{
		if (value == default_value)
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value);
	}

	public void SaveChangedSetting(string section_name, string key_name, bool default_value, bool value)
	{
		if (value == default_value)
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value);
	}

	public void SaveChangedSetting(string section_name, string key_name, Guid default_value, Guid value)
	{
		if (value == default_value)
			RemoveSetting(section_name, key_name);
		else
			SaveSetting(section_name, key_name, value);
	}

	/// <summary>
	/// Importing only works between FileBasedIniConfig instances, because it reads the source's
	/// private sections directly.
	/// </summary>
	bool IConfigFile.ImportSection(IConfigFile source_config, string section_name)
	{
		if (source_config is FileBasedIniConfig config_file)
			return ImportSection(config_file, section_name);
		else
			throw new ArgumentException("source_config is not of type FileBasedIniConfig");
	}

	/// <summary>
	/// List items are joined with "\r\n", pairing with SaveMultiLineSetting, which splits text into
	/// lines and stores them as a list.
	/// </summary>
	public string GetMultiLineSetting(string section_name, string key_name, string default_value)
	{
		if (TryGetListSetting(section_name, key_name, out List<string> value))
			return string.Join("\r\n", value);
		else
			return default_value;
	}

	/// <summary>
	/// This will remove all the empty sections
	/// </summary>
	/// <returns>Returns the number of empty sections removed</returns>
	public int RemoveEmptySections()
	{
		// Collected with ToList first, because the dictionary cannot be changed while it is being
		// enumerated.
		List<KeyValuePair<string, IniSection>> empty_sections =
			_sections.Where(section => section.Value.IsEmpty).ToList();

		foreach (KeyValuePair<string, IniSection> section in empty_sections)
			_sections.Remove(section.Key);

		return empty_sections.Count;
	}

	/// <summary>
	/// Keeps an ordered list of lines for output plus a key index that points at the same IniLine
	/// objects. Changing a value through Values therefore changes what Save writes.
	/// </summary>
	private class IniSection
	{
		/// <summary>
		/// Stays -1 until AddSection assigns it.
		/// </summary>
		public int OrderId { get; set; } = -1;

		private List<IniLine> Lines { get; } = new();

		private Dictionary<string, IniLine> Values { get; } = new(StringComparer.InvariantCultureIgnoreCase);

		public IniSection(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public bool TryGetValue(string key, out string value)
		{
			if (Values.TryGetValue(key, out IniLine? setting_line))
			{
				value = setting_line.Value;
				return true;
			}

			value = string.Empty;
			return false;
		}

		/// <summary>
		/// Both collections are rebuilt from copies, including the source's header line, so later
		/// changes to either section do not affect the other.
		/// </summary>
		internal bool Import(IniSection source_section)
		{
			Values.Clear();
			Lines.Clear();

			foreach (IniLine source_line in source_section.Lines)
			{
				var line = new IniLine { Type = source_line.Type, Key = source_line.Key, Value = source_line.Value };
				Lines.Add(line);
				if (line.Type == LineType.Setting)
				{
					Values.Add(line.Key, line);
				}
			}

			return true;
		}

		public void SetValue(string key, string value)
		{
			if (Values.TryGetValue(key, out IniLine? setting_line))
			{
				setting_line.Value = value;
			}
			else
			{
				AddValue(key, value);
			}
		}

		/// <summary>
		/// Values.Add runs first, so a duplicate key throws before the line list changes.
		/// </summary>
		public void AddValue(string key, string value)
		{
			var line = new IniLine { Type = LineType.Setting, Key = key, Value = value };
			Values.Add(key, line);
			Lines.Add(line);
		}

		/// <summary>
		/// Acts only on an empty section, so the header line is added once, with the given lines
		/// above it.
		/// </summary>
		public void Initialise(IEnumerable<string>? leading_non_settings = null)
		{
			if (Lines.Count == 0)
			{
				AddNonSettings(leading_non_settings);

				Lines.Add(new IniLine { Type = LineType.Section, Value = "[" + Name + "]", Key = string.Empty });
			}
		}

		public void AddNonSettings(IEnumerable<string>? non_settings)
		{
			if (non_settings is not null)
			{
				Lines.AddRange(non_settings.Select(c => new IniLine
				{
					Type = string.IsNullOrWhiteSpace(c) ? LineType.Blank : LineType.Comment, Value = c,
					Key = string.Empty
				}));
			}
		}

		/// <summary>
		/// Inserts before the header line, so comments found before a duplicate header appear above
		/// the section's first header.
		/// </summary>
		public void InsertLeadingNonSettings(IEnumerable<string> non_settings)
		{
			if (non_settings is not null && non_settings.Count() > 0)
			{
				int index = Lines.FindIndex(l => l.Type == LineType.Section);
				Lines.InsertRange(index,
					non_settings.Select(c => new IniLine
					{
						Type = string.IsNullOrWhiteSpace(c) ? LineType.Blank : LineType.Comment,
						Value = c, Key = string.Empty
					}));
			}
		}

		public bool KeyExists(string key)
		{
			return Values.ContainsKey(key);
		}

		public IEnumerable<string> Keys => Values.Keys;

		// does the section have any keys and/or comments?
		public bool IsEmpty => !Lines.Any(line => line.Type == LineType.Setting || line.Type == LineType.Comment);

		/// <summary>
		/// Removes the line from both collections, so it is neither found nor written.
		/// </summary>
		public void RemoveKey(string key)
		{
			if (Values.TryGetValue(key, out IniLine? line))
			{
				Lines.Remove(line);
				Values.Remove(key);
			}
		}

		/// <summary>
		/// Settings are written as key=value with no spaces, so "a = b" loaded earlier saves back
		/// as "a=b". Other lines, including the header stored as "[Name]", are written as stored.
		/// </summary>
		public void Save(StreamWriter stream_writer)
		{
			foreach (IniLine line in Lines)
			{
				if (line.Type == LineType.Setting)
				{
					stream_writer.Write(line.Key);
					stream_writer.Write(EQUALS_SYMBOL);
					stream_writer.WriteLine(line.Value);
				}
				else
				{
					stream_writer.WriteLine(line.Value);
				}
			}
		}

		public void AddComment(string comment)
		{
			Lines.Add(CreateComment(comment));
		}

		/// <summary>
		/// A given before_key puts the comment above that key's line, and a missing key throws
		/// KeyNotFoundException.
		/// </summary>
		public void InsertComment(string comment, string before_key)
		{
			IniLine comment_line = CreateComment(comment);

			IniLine? insert_before = null;

			if (!string.IsNullOrEmpty(before_key))
			{
				if (!Values.TryGetValue(before_key, out insert_before))
					insert_before = null; // key does not exist in section
			}
			else
				insert_before = Lines.FirstOrDefault(l => l.Type == LineType.Section);

			if (insert_before is not null)
				Lines.Insert(Lines.IndexOf(insert_before), comment_line);
			else
				throw new KeyNotFoundException($"Unable to add comment to missing key '{before_key}' in section [{Name}]");
		}

		/// <summary>
		/// Text not starting with '#' or '!' gets a '#' prefix, e.g. "note" is stored as "#note".
		/// </summary>
		private IniLine CreateComment(string comment)
		{
			if (!comment.StartsWith("#") && !comment.StartsWith("!"))
				comment = "#" + comment;

			return new IniLine { Type = LineType.Comment, Value = comment, Key = string.Empty };
		}

		/// <summary>
		/// Type and Key are fixed at creation; only Value changes, through SetValue.
		/// </summary>
		private class IniLine
		{
			public required LineType Type { get; init; }

			public required string Key { get; init; }

			public required string Value { get; set; }
		}
	}

	/// <summary>
	/// Blank and Comment lines come from non-setting text, and Section marks the header line that
	/// insertions are positioned against.
	/// </summary>
	private enum LineType
	{
		Blank,
		Comment,
		Section,
		Setting,
		Invalid
	}
}
