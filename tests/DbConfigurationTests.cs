/*
 * Checks that database settings are written to and read from the folder under
 * JsonHandler.basePath. It covers SQLite and MySQL settings and the connection strings built from
 * them, plus database backups and the pruning of old ones. Each test deletes or creates the
 * folders it needs, so none depends on another having run first.
 */
using Microsoft.Data.Sqlite;
using Swan.IPCAS.Server.Core.Objects;
using Swan.IPCAS.Server.Core.Utils;
using Xunit;

namespace Swan.IPCAS.Server.Core.Tests;

public class DbConfigurationTests
{
    private static readonly string DatabaseFolder = Path.Combine(JsonHandler.basePath, DbConfiguration.DatabaseDir);

    [Fact]
    public void SqliteSettingsAreWrittenEncryptedUnderTheApplicationFolderFromAnyWorkingDirectory()
    {
        // Clearing the database folder first lets the test expect no stored settings, and a null
        // settings object yields a null connection string.
        if (Directory.Exists(DatabaseFolder)) Directory.Delete(DatabaseFolder, true);
        Assert.Null(DbConfiguration.ReadConnectInfo());
        Assert.Null(DbConfiguration.CreateConnectString(null));

        var workingDirectory = Directory.GetCurrentDirectory();
        // Moves the working directory to the temp folder to show that the settings file is placed
        // from basePath rather than from the current directory. The finally block restores the
        // directory so later tests are unaffected.
        Directory.SetCurrentDirectory(Path.GetTempPath());
        try
        {
            Assert.True(DbConfiguration.WriteSqliteConnectInfo());
        }
        finally
        {
            Directory.SetCurrentDirectory(workingDirectory);
        }

        // The settings file must not contain the text Sqlite in plain form, so the stored settings
        // are encrypted.
        Assert.DoesNotContain("Sqlite", File.ReadAllText(JsonHandler.basePath + DbConfiguration.DBInfoFile));
        var info = DbConfiguration.ReadConnectInfo();
        Assert.Equal((DatabaseType.Sqlite, DbConfiguration.SqliteDbName, DbConfiguration.AppVersion), (info.Database, info.DatabaseName, info.AppVersion));
        // Opening the SQLite connection creates database.db inside the database folder, which the
        // next assertion checks.
        using (var connection = new SqliteConnection(DbConfiguration.CreateConnectString(info)))
        {
            connection.Open();
        }
        Assert.True(File.Exists(Path.Combine(DatabaseFolder, "database.db")));
    }

    [Fact]
    public void MysqlSettingsRoundTripIntoAConnectionString()
    {
        Directory.CreateDirectory(DatabaseFolder);
        Assert.True(DbConfiguration.WriteMysqlConnectInfo(new ConnectInfo { Database = DatabaseType.MySql, IP = "db.local", Port = 3306, UserName = "user", Password = "pw", DatabaseName = "ipcas" }));

        var info = DbConfiguration.ReadConnectInfo();

        // MySQL settings map to server, port, user, password and database, followed by a fixed
        // utf8 character set and sslmode=none.
        Assert.Equal("server=db.local;port=3306;user=user;password=pw;database=ipcas;character set=utf8;sslmode=none", DbConfiguration.CreateConnectString(info));
    }

    [Fact]
    public void BackupCopiesTheDatabaseAndOnlyTheFiftyNewestBackupsStay()
    {
        var backupFolder = Path.Combine(DatabaseFolder, DbConfiguration.backupDir);
        if (Directory.Exists(backupFolder)) Directory.Delete(backupFolder, true);
        Directory.CreateDirectory(DatabaseFolder);
        // Writes a known body into the database file so the backup copy can be compared with it.
        File.WriteAllText(DbConfiguration.GetSqliteFilePath(), "db");

        DbConfiguration.BackupDb();
        var backup = Assert.Single(Directory.GetFiles(backupFolder));
        Assert.Equal("db", File.ReadAllText(backup));
        // Adds 55 files named with timestamps from 00-00-00 to 00-00-54 in the year 2000, giving
        // 56 files in all. Pruning down to 50 removes 6 of them, 00 to 05. The real backup is
        // written first yet stays, so age is judged by the timestamp in the name and not by write
        // time.
        for (var i = 0; i < 55; i++)
        {
            File.WriteAllText(Path.Combine(backupFolder, $"2000-01-01_00-00-{i:00}.database.db"), "old");
        }
        DbConfiguration.RemoveOldBackFile();

        var kept = Directory.GetFiles(backupFolder);
        Assert.Equal(50, kept.Length);
        Assert.Contains(backup, kept);
        Assert.DoesNotContain(Path.Combine(backupFolder, "2000-01-01_00-00-05.database.db"), kept);
        Assert.Contains(Path.Combine(backupFolder, "2000-01-01_00-00-06.database.db"), kept);
    }
}
