/*
 * Throttles by key: IsOver returns true the first time a key is seen, then again only once more
 * than timeSpan has passed, and each true result resets that key's timestamp.
 */
namespace Swan.IPCAS.Server.Core.Extensions
{
    public static class TimeOverChecker
    {
        public static Dictionary<string, DateTime> Times { get; set; } = new();
        public static bool IsOver(TimeSpan timeSpan, string key)
        {
            if (!Times.ContainsKey(key))
            {
                Times.Add(key, DateTime.Now);
                return true;
            }

            var time = Times[key];

            if (DateTime.Now - time > timeSpan)
            {
                Times[key] = DateTime.Now;
                return true;
            }

            return false;


        }
    }
}
