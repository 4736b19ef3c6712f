using Microsoft.Extensions.Logging;
using PriraTor.Core.Logging;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// The console logger writes each event as one line: severity, time and the quoted text.
/// </summary>
public class ConsoleLoggerTests
{
    [Fact]
    public void A_critical_event_is_written_to_the_console()
    {
        var console = System.Console.Out;
        using var written = new StringWriter();
        System.Console.SetOut(written);
        try
        {
            Assert.True(new ConsoleLogger("console").LogEvent(new LogEventDetails("disk full", LogLevel.Critical)));
        }
        finally
        {
            System.Console.SetOut(console);
        }

        Assert.Contains("CRITICAL,#", written.ToString());
        Assert.Contains(",\"disk full\"", written.ToString());
    }
}
