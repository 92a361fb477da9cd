using System;
using System.IO;
using SQLite;

namespace GaltaNia.Data.Sqlite
{
    /// <summary>
    /// Opens the local database file in the user's local application data folder, creating the
    /// folder on first use.
    /// </summary>
    public class SqliteConnectionProvider : ISqliteConnectionProvider
    {
        public SQLiteConnection GetConnection(string dbName)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Directory.CreateDirectory(folder);
            return new SQLiteConnection(Path.Combine(folder, dbName));
        }
    }
}
