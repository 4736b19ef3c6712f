/*
 * Writes log files into a temporary folder, then checks how the file query lists and groups them.
 * It then reads one client log's messages and its header information back through the viewer's
 * queries.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Logging.UI.Logger;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The log viewer's file list and the messages it reads from a log file written in the file logger's
/// format (severity,#date time#,"text").
/// </summary>
public sealed class LogViewerTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, and Dispose deletes it recursively.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("logs-").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void Log_files_are_grouped_by_program_and_their_messages_read()
    {
        foreach (var name in new[] { "other.log", "PriraTor Server_Debug.log", "PriraTor_Debug(10).log", "PriraTor_Debug(2).log", "PriraTor_Debug.log", "notes.txt" })
            File.WriteAllText(Path.Combine(_folder, name), "");
        // This overwrites the empty client log from the loop. Doubled quotes inside a quoted text
        // are read back as single quotes.
        File.WriteAllLines(Path.Combine(_folder, "PriraTor_Debug.log"),
        [
            "INFO,#2026/12/13 09:00:01#,\"PriraTor Build 5.1\"",
            "INFO,#2026/12/13 09:00:02#,\"User: ann\"",
            "WARN,#2026/12/13 09:00:03#,\"Scanner \"\"A4\"\", offline\"",
            "CRITICAL,#2026/12/13 09:00:04#,\"Stopped\"",
            "NOTICE,undated,\"Odd line\"",
        ]);

        var files = new LogFilesQuery(_folder).Execute();
        // The numbered copies are expected in numeric order, so (2) comes before (10). The
        // notes.txt file is left out.
        Assert.Equal(new[] { ("PriraTor_Debug.log", "Client"), ("PriraTor_Debug(2).log", "Client"), ("PriraTor_Debug(10).log", "Client"),
            ("PriraTor Server_Debug.log", "Routing Server"), ("other.log", "Other") }, files.Select(f => (f.Name, f.Group)));

        var messages = new FileLogMessageViewModelQuery(files[0].Path).Execute().ToList();
        Assert.Equal(new[] { LogLevel.Information, LogLevel.Information, LogLevel.Warning, LogLevel.Critical, LogLevel.Debug }, messages.Select(m => m.Severity));
        Assert.Equal(("09:00:03", "Scanner \"A4\", offline"), (messages[2].EventTime, messages[2].Description));
        // An unknown severity reads as Debug, and a time without a space as a parse error.
        Assert.Equal("parse error", messages[4].EventTime);
        var info = new FileLogApplicationInfoQuery(files[0].Path, null!);
        // The expected log time runs from the first line's date and time to the last line's
        // unparsed field.
        Assert.Equal(("PriraTor Build 5.1", "ann", "2026/12/13 09:00:01 - undated"), (info.ApplicationName, info.UserName, info.LogTime));
    }
}
