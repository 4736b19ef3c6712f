/*
 * Picks a file path that doesn't clash with files already in the target's directory by putting a
 * numbered suffix such as "(3)" before the extension. The public overload globs the directory for
 * the base name with any extension. It reads the number from each match's suffix and returns one
 * more than the highest, which is never below the starting version plus one. Paths are built with
 * a local Combine that drops empty parts and trims blanks and separators at the joins.
 */
using System.Text.RegularExpressions;
using Microsoft.Extensions.FileSystemGlobbing;
using Microsoft.Extensions.FileSystemGlobbing.Abstractions;

namespace PriraTor.Connectors.FentaZoExtractor
{
	public record UniqueFilePath(string Path, int Version);

	public class UniqueFilePathGenerator
	{
		/// <summary>
		/// False where both separator characters are the same, so the trim set gets no duplicate
		/// and Combine skips counting separators.
		/// </summary>
		private static readonly bool _hasAltDirectorySeparatorChar
			= Path.AltDirectorySeparatorChar != Path.DirectorySeparatorChar;

		private static readonly char[] _pathStartTrimChars = [' ', '\t'];

		private static readonly char[] _pathTrimChars = _hasAltDirectorySeparatorChar
			? [' ', '\t', Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar]
			: [' ', '\t', Path.DirectorySeparatorChar];

		private const string SUBVERSION_PREFIX_REGEX = @"\(";
		private const string SUBVERSION_POSTFIX_REGEX = @"\)";

		public string GenerateUniqueWildcardFilePath(string target_file_path,
			int starting_version_number = 0)
			=> GenerateUniqueWildcardFilePath(
				target_file_path,
				"(",
				")",
				starting_version_number).Path;

		public UniqueFilePath GenerateUniqueWildcardFilePath(string target_file_path,
			string leading_text,
			string trailing_text,
			int starting_version_number = 0)
		{
			if (target_file_path == null)
			{
				throw new ArgumentNullException(nameof(target_file_path), "The file path is null");
			}

			var parent_directory = Path.GetDirectoryName(target_file_path);
			var file_name = Path.GetFileNameWithoutExtension(target_file_path);

			var file_matcher = new Matcher();
			// The second pattern also catches suffixed names, so for target "report.csv" both
			// "report.csv" and "report(2).txt" match.
			file_matcher.AddIncludePatterns(new[] { file_name + ".*", file_name + "(*).*" });

			var results = file_matcher.Execute(new DirectoryInfoWrapper(new DirectoryInfo(parent_directory!)));
			var prefix_regex = Regex.Escape(leading_text);
			var postfix_regex = Regex.Escape(trailing_text);

			if (results.HasMatches)
			{
				// Seeded with the starting version; files without a numbered suffix give -1 and so
				// never raise it. Example: target "dir/report.csv", start 0, with report.csv and
				// report(2).csv present gives max(0, -1, 2) = 2, then 3, so "dir/report(3).csv";
				// with only report.csv present the result is report(1).csv.
				var version_number = results.Files.Aggregate(starting_version_number, (current_max, match) =>
				{
					var sub_version_number = GetFileSubVersion(Combine(parent_directory!, match.Path), prefix_regex, postfix_regex);
					return Math.Max(current_max, sub_version_number);
				});

				version_number += 1;
				return new UniqueFilePath(
					AppendVersionSuffixToFilename(target_file_path, leading_text, trailing_text, version_number),
					version_number);
			}

			return new UniqueFilePath(target_file_path, starting_version_number);
		}

		private static string AppendVersionSuffixToFilename(string file_path,
			string leading_text,
			string trailing_text,
			int version_number)
				=> AppendTextToFilename(
					file_path,
					$"{leading_text}{version_number}{trailing_text}");

		/// <summary>
		/// Returns the number in a suffix that ends the name (extension removed), or -1 when there
		/// is none or the digits overflow an int; the delimiters arrive already regex-escaped.
		/// </summary>
		private static int GetFileSubVersion(string file_path,
			string prefix_regex = SUBVERSION_PREFIX_REGEX,
			string postfix_regex = SUBVERSION_POSTFIX_REGEX)
		{
			var pattern = prefix_regex + @"[0-9]+" + postfix_regex + "$";
			var match = Regex.Match(Path.GetFileNameWithoutExtension(file_path), pattern);
			if (match.Success)
			{
				// Keeps only the digits of the whole match, so "(12)" becomes 12.
				var version_digits = Regex.Replace(match.Value, "[^0-9]", string.Empty);
				if (int.TryParse(version_digits, out var version_number))
				{
					return version_number;
				}
			}

			return -1;
		}

		/// <summary>
		/// Inserts text between name and extension: "a/b.csv" with "(1)" gives "a/b(1).csv".
		/// </summary>
		private static string AppendTextToFilename(string file_path, string text_to_append)
			=> Combine(
				GetDirectoryNameAllowingInvalidCharacters(file_path),
				Path.GetFileNameWithoutExtension(file_path) + text_to_append + Path.GetExtension(file_path));

		/// <summary>
		/// Takes everything before the last separator of either kind; null, empty or separator-free
		/// input gives empty, which Combine drops so only the file name remains.
		/// </summary>
		private static string GetDirectoryNameAllowingInvalidCharacters(string? path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				var last_directory_separator_index = path.LastIndexOfAny([Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar]);
				if (last_directory_separator_index > -1)
				{
					return path[..last_directory_separator_index];
				}
			}

			return string.Empty;
		}

		private static string Combine(params string[] paths)
		{
			if ((paths is null) || (paths.Length == 0))
			{
				return string.Empty;
			}

			paths = paths.Where(p => !string.IsNullOrEmpty(p)).ToArray();

			if (paths.Length == 0)
			{
				return string.Empty;
			}

			var directory_separator = Path.DirectorySeparatorChar;
			if (_hasAltDirectorySeparatorChar)
			{
				var alt_directory_separator = Path.AltDirectorySeparatorChar;
				// The alternate separator wins only when it appears strictly more often across all
				// parts; a tie keeps the primary one.
				if (paths.Sum(path => path.Count(c => c == directory_separator)) < paths.Sum(path => path.Count(c => c == alt_directory_separator)))
				{
					directory_separator = alt_directory_separator;
				}
			}

			// The first part keeps any leading separator, so a rooted path stays rooted, while
			// later parts lose separators at both ends so each join gets exactly one: "dir/" and
			// "/file.csv" give "dir/file.csv".
			paths[0] = paths[0].TrimStart(_pathStartTrimChars);
			paths[0] = paths[0].TrimEnd(_pathTrimChars);

			// Merge the paths
			for (var i = 1; i < paths.Length; i++)
			{
				paths[i] = paths[i].Trim(_pathTrimChars);
			}

			return string.Join(directory_separator.ToString(), paths);
		}
	}
}
