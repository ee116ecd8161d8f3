// Stand-in for the Furion framework's file logging, which no registry serves:
// the writing is handed on to NReco.Logging.File.
using NReco.Logging.File;

namespace Furion.Logging
{
    public class FileLoggingOptions
    {
        /// <summary>
        /// Only messages for which it answers true are written; null writes all.
        /// </summary>
        public Func<LogMessage, bool> WriteFilter { get; set; }

        public bool Append { get; set; }
    }

    public static class FileLoggingExtensions
    {
        public static IServiceCollection AddFileLogging(this IServiceCollection services, string fileName, Action<FileLoggingOptions> configure)
        {
            var options = new FileLoggingOptions();
            configure(options);
            return services.AddLogging(builder => builder.AddFile(fileName, file =>
            {
                file.Append = options.Append;
                file.FilterLogEntry = options.WriteFilter;
            }));
        }
    }
}
