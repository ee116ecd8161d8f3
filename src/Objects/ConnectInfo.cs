/*
 * Holds the settings for one database connection: database kind, host and port, credentials,
 * database name and version strings.
 */
namespace Swan.IPCAS.Server.Core.Objects
{
    public class ConnectInfo
    {
        public string Database { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string DatabaseName { get; set; }
        public string Version { get; set; }
        public string AppVersion { get; set; }
    }
}
