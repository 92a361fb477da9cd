/*
 * Hands out a SQLite connection for a given database name.
 */
using SQLite;

namespace GaltaNia.Data
{
    public interface ISqliteConnectionProvider
    {
        SQLiteConnection GetConnection(string dbName);
    }
}
