/*
 * Holds a companion-file search outcome: success flag, error text, optional index and
 * zone-exceptions files, and a file list.
 */
namespace PriraTor.Core.Documents;

public class FindCompanionFilesResult
{
  public bool Succeeded { get; set; }

  public string ErrorMessage { get; set; } = string.Empty;

  public SourceFile? IndexFile { get; set; }

  public SourceFile? ZoneExceptionsFile { get; set; }

  public List<SourceFile> Files { get; set; } = new List<SourceFile>();
}
