/*
 * Checks that ConfigLogging sends information and error entries to separate dated files under
 * logs, appending across service providers. It also checks that LogByteMessage writes bytes as
 * truncated hex at debug level, using a logger that records every entry.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Swan.IPCAS.Server.Core.Extensions;
using Xunit;

namespace Swan.IPCAS.Server.Core.Tests;

public class LogToFileConfigTests
{
    [Fact]
    public void InformationAndErrorGoToTheirOwnFilesAndAreAppended()
    {
        var id = Guid.NewGuid().ToString();
        // Two runs with separate providers log to the same files, and finding both runs' lines
        // shows that the files are appended, not overwritten.
        for (var run = 0; run < 2; run++)
        {
            var services = new ServiceCollection();
            services.ConfigLogging();
            using var provider = services.BuildServiceProvider();
            var logger = provider.GetRequiredService<ILogger<LogToFileConfigTests>>();
            logger.LogInformation("info " + id + run);
            logger.LogError("error " + id + run);
        }

        // File names carry the local date as yyyy-MM-dd and are resolved relative to the working
        // directory.
        var date = DateTime.Now.ToString("yyyy-MM-dd");
        var info = File.ReadAllText("logs/info." + date + ".log");
        var error = File.ReadAllText("logs/error." + date + ".log");
        Assert.Contains("info " + id + 0, info);
        Assert.Contains("info " + id + 1, info);
        Assert.DoesNotContain("error " + id, info);
        Assert.Contains("error " + id + 0, error);
        Assert.Contains("error " + id + 1, error);
        Assert.DoesNotContain("info " + id, error);
    }

    [Fact]
    public void LogByteMessageLogsAtMostFiftyHexPairsAtDebug()
    {
        var logger = new CapturingLogger();

        // Bytes are written as uppercase hex pairs separated by spaces and followed by "......".
        // Of 60 bytes only the first 50 appear.
        logger.LogByteMessage("recv: ", new byte[] { 0x0A, 0xFF });
        logger.LogByteMessage("long: ", Enumerable.Repeat((byte)1, 60).ToArray());

        Assert.Equal((LogLevel.Debug, "recv: 0A FF......"), logger.Entries[0]);
        Assert.Equal((LogLevel.Debug, "long: " + string.Join(" ", Enumerable.Repeat("01", 50)) + "......"), logger.Entries[1]);
    }

    /// <summary>
    /// Records the level and formatted text of every entry, and IsEnabled answers true so nothing
    /// is filtered out.
    /// </summary>
    private class CapturingLogger : ILogger
    {
        public List<(LogLevel, string)> Entries { get; } = new();

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => Entries.Add((logLevel, formatter(state, exception)));
    }
}
