/*
 * Sets up two appended log files for the current date, one for Information entries and one for
 * Error entries. It also adds a helper that writes a buffer's first bytes as hex at debug level.
 */
using Furion.Logging;

namespace Swan.IPCAS.Server.Core.Extensions
{
    public static class LogToFileConfig
    {
        public static void ConfigLogging(this IServiceCollection services)
        {
            // The date is taken once when this runs, so the file names keep the startup day.
            var time = DateTime.Now.ToString("yyyy-MM-dd");
            services.AddFileLogging("logs/info." + time + ".log", options =>
            {
                options.WriteFilter = msg => msg.LogLevel == LogLevel.Information;
                options.Append = true;
            });
            services.AddFileLogging("logs/error." + time + ".log", options =>
            { options.WriteFilter = logmsg => logmsg.LogLevel == LogLevel.Error; options.Append = true; });
        }

        public static void LogByteMessage(this ILogger logger, string message, byte[] byteMessage)
        {
            // Caps the dump at 50 bytes; a 3-byte buffer gives three entries.
            var array = new string[byteMessage.Length > 50 ? 50 : byteMessage.Length];
            for (int i = 0; i < array.Length; i++)
            {
                // Each byte becomes two uppercase hex digits, e.g. 10 gives 0A.
                array[i] = Convert.ToString(byteMessage[i], 16).PadLeft(2, '0').ToUpper();
            }
            logger.LogDebug(message + string.Join(" ", array) + "......");
        }
    }
}
