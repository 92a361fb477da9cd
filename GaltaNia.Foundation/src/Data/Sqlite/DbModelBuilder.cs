/*
 * Handed to OnModelCreating so a context can create one table per registered type on the
 * connection it wraps; SQLite-net's CreateTable also adds missing columns to an existing table.
 */
using SQLite;

namespace GaltaNia.Data.Sqlite
{
    public class DbModelBuilder
    {
        private readonly SQLiteConnection DbConnection;

        public DbModelBuilder(SQLiteConnection dbConnection)
        {
            DbConnection = dbConnection;
        }

        public void RegisterTable<T>() where T : class
        {
            DbConnection.CreateTable<T>();
        }
    }
}
