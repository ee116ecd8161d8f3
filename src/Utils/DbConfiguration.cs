/*
 * Manages where the database connection settings, the Sqlite file and its backups live under the
 * application directory. Settings are serialized to JSON, encrypted with CustomEncrypter and
 * stored as a single JSON string in database/SqlConnection.conn; ReadConnectInfo undoes those
 * steps in reverse order. The backup helpers copy the Sqlite file into timestamped files under
 * database/backup and prune that folder to the newest 50. CreateConnectString turns a ConnectInfo
 * into a provider-specific connection string.
 */
using Swan.IPCAS.Server.Core.Objects;
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;


namespace Swan.IPCAS.Server.Core.Utils
{
    public class DbConfiguration
    {
        /// <summary>
        /// Relative path; JsonHandler prefixes it with the application base directory.
        /// </summary>
        public static string DBInfoFile => Path.Combine(DatabaseDir, DBConfigFileName);

        public const string DBConfigFileName = "SqlConnection.conn";
        public const string DatabaseDir = "database";
        public const string backupDir = "backup";

        public const string AppVersion = "V1.3.0";
        public const string SqliteDbName = "database.db";

        /// <summary>
        /// 写入 Sqlite 配置文件
        /// </summary>
        public static bool WriteSqliteConnectInfo()
        {
            // The folder must exist before JsonHandler opens the file for writing.
            if (!Directory.Exists(JsonHandler.basePath + DatabaseDir))
            {
                Directory.CreateDirectory(JsonHandler.basePath + DatabaseDir);
            }

            var sqlconn = new ConnectInfo
            {
                Database = DatabaseType.Sqlite,
                DatabaseName = SqliteDbName,
                AppVersion = AppVersion
            };

            var json = JsonHandler.ToJsonString(sqlconn);
            var encrypted = CustomEncrypter.Encrypt(json);

            return JsonHandler.ToJsonFile(encrypted, DBInfoFile);
        }

        /// <summary>
        /// 写入 Mysql 配置文件
        /// </summary>
        public static bool WriteMysqlConnectInfo(ConnectInfo connect)
        {
            // No folder is created here, so the database folder must already exist; otherwise
            // opening the file throws out of this method.
            var json = JsonHandler.ToJsonString(connect);
            var encrypted = CustomEncrypter.Encrypt(json);

            return JsonHandler.ToJsonFile(encrypted, DBInfoFile);
        }

        /// <summary>
        /// 读取数据库连接配置
        /// </summary>
        public static ConnectInfo ReadConnectInfo()
        {
            try
            {
                // A missing file throws inside JsonHandler and, like a null parse result, ends in
                // the catch, so callers get null for any unreadable configuration.
                var encrypted = JsonHandler.FromJsonFile<string>(DBInfoFile);
                var json = CustomEncrypter.Decrypt(encrypted);
                var ret = JsonHandler.FromJson<ConnectInfo>(json);

                if (ret == null) throw new Exception();
                return ret;

            }
            catch
            {
                return null;
            }
        }

        public static void BackupDb()
        {
            try
            {
                // File.Copy does not overwrite, so a second backup within the same second fails
                // and is skipped, as is a missing database file.
                File.Copy(GetSqliteFilePath(), GetBackupFilePath());
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取数据库文件绝对地址
        /// </summary>
        public static string GetSqliteFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DatabaseDir, SqliteDbName);
        }

        /// <summary>
        /// 获取备份文件绝对地址
        /// </summary>
        public static string GetBackupFilePath()
        {
            // The zero-padded, largest-unit-first timestamp makes name order match creation order,
            // which RemoveOldBackFile depends on.
            string backupFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DatabaseDir, backupDir, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".database.db");
            if (!Directory.Exists(Path.GetDirectoryName(backupFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(backupFile));
            }

            return backupFile;
        }

        /// <summary>
        /// 保存50个最新的备份文件，其余的备份文件将被清除
        /// </summary>
        public static void RemoveOldBackFile()
        {
            // Called only to get the folder; as a side effect the backup folder is created if
            // absent.
            var CurrentBackupFile = GetBackupFilePath();
            var backDir = Path.GetDirectoryName(CurrentBackupFile);
            if (!Directory.Exists(backDir)) return;

            var files = Directory.GetFiles(backDir).OrderBy(f => f);
            // Take with a count of zero or less yields nothing, so 50 or fewer files are kept;
            // with 53 files the three earliest names are deleted. Every file in the folder counts,
            // not only backups.
            var oldFiles = files.Take(files.Count() - 50);
            foreach (var file in oldFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch { }
            }
        }

        public static string CreateConnectString(ConnectInfo connectInfo)
        {
            var connstr = "";
            if (connectInfo == null) return null;

            if (connectInfo.Database == DatabaseType.Sqlite)
            {
                var sqlpath = GetSqliteFilePath();
                var fileInfo = new FileInfo(sqlpath);
                // The folder is created first so the ReadWriteCreate mode only has to create the
                // database file itself.
                if (fileInfo?.Directory?.Exists != true) fileInfo.Directory.Create();
                connstr = new SqliteConnectionStringBuilder("Data Source=" + sqlpath)
                {
                    Mode = SqliteOpenMode.ReadWriteCreate,
                   
                }.ToString();
               

            }
            else if (connectInfo.Database == DatabaseType.MySql)
            {
                // Fields are inserted verbatim; a DatabaseType other than Sqlite or MySql matches
                // neither branch and returns connstr as initialized.
                connstr = $"server={connectInfo.IP};port={connectInfo.Port};user={connectInfo.UserName};password={connectInfo.Password};database={connectInfo.DatabaseName};character set=utf8;sslmode=none";
            }

            return connstr;
        }

    }
}
