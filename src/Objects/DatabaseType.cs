/*
 * Names the supported database kinds, MySql and Sqlite, as strings.
 */
namespace Swan.IPCAS.Server.Core.Objects
{
    public static class DatabaseType
    {
        public static string MySql = "MySql";
        public static string Sqlite = "Sqlite";
    }
}
