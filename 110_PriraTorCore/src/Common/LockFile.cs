/*
 * Claims a file as a lock across processes by holding it open for writing with delete-on-close. It
 * then reads the file back, so a caller that fails to get the lock can still see what the holder
 * wrote.
 */
using Microsoft.Extensions.Logging;
using System.Text;

namespace PriraTor.Core.Common;

public class LockFile
{
  private FileStream? _fileStream;

  public bool Locked => _fileStream != null;
  public string FileContents { get; private set; } = string.Empty;
  public string Path { get; private set; } = string.Empty;

  public bool Lock(string file_path, string file_contents, ILogger logger)
  {
    try
    {
      Path = file_path;
      // FileShare.Read lets others read but not write. DeleteOnClose removes the file when this
      // stream closes, including in ReleaseLock.
      _fileStream = new(file_path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read, 4096, FileOptions.DeleteOnClose);
      // leaveOpen is true, so disposing the writer flushes the contents without closing the lock
      // stream.
      using var writer = new StreamWriter(_fileStream, Encoding.UTF8, 4096, true);
      writer.Write(file_contents);
    }
    catch (IOException ex) when (ex.HResult == -2147024864) // The process cannot access the file 'FILENAME' because it is being used by another process. [yes we really need this to detect this condition]
    {
      _fileStream = null;
    }
    catch (Exception ex)
    {
      logger.LogError("{ex}", ex);
      _fileStream = null;
    }

    try
    {
      // The read-back runs whether or not the lock was taken.
      using var fileStream = new FileStream(file_path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete);
      using var streamReader = new StreamReader(fileStream, Encoding.UTF8);
      FileContents = streamReader.ReadToEnd();
    }
    catch (Exception ex)
    {
      logger.LogError("{ex}", ex);
      FileContents = string.Empty;
    }

    return Locked;
  }

  public void ReleaseLock()
  {
    if (Locked)
    {
      try { _fileStream!.Close(); } catch { /* Do nothing */ };
      _fileStream = null;
    }
  }
}
