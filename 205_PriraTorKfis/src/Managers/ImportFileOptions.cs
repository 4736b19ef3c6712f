/*
 * Settings for importing an index file: the source type, path, file type and text delimiter. It
 * also holds whether to import zone exceptions and the path to read them from. Both paths and the
 * delimiter may be null.
 */
namespace PriraTor.Kfis.Managers;

using Configuration.Models;
using Data;

public class ImportFileOptions
{
	public SourceType SourceType { get; set; }
	public string? IndexFilePath { get; set; }
	public IndexFileType IndexFileType { get; set; }
	public string? TextFileDelimiter { get; set; }
	public bool ImportZoneExceptions { get; set; }
	public string? ZoneExceptionsFilePath { get; set; }
}
