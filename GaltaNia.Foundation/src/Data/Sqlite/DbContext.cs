/*
 * Base class for SQLite data access: the first instance opens the connection through the
 * registered provider and lets OnModelCreating create the tables, and every later instance reuses
 * that static connection. The CRUD methods wrap the connection, stamp DomainObject rows with the
 * logged-in user's client and name before writing, and Query filters reads to those same values.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using GaltaNia.Identity;
using GaltaNia.Logging;
using SQLite;

namespace GaltaNia.Data.Sqlite
{
    public abstract class DbContext
    {
        /// <summary>
        /// Set before connecting, so setup is attempted once per process even if it throws, and a
        /// dbName passed to later instances is not used.
        /// </summary>
        private static bool IsSchemaReady = false;
        private static SQLiteConnection DbConnection { get; set; }

        public DbContext(string dbName)
        {
            CreateModelAndConnection(dbName);
        }

        private void CreateModelAndConnection(string dbName)
        {
            if (!IsSchemaReady)
            {
                IsSchemaReady = true;
                var provider = Registry.Get<ISqliteConnectionProvider>();
                DbConnection = provider.GetConnection(dbName);
                
                var modelBuilder = new DbModelBuilder(DbConnection);
                OnModelCreating(modelBuilder);
            }
        }

        /// <summary>
        /// Derived contexts override this to register their tables; the User and Log tables are
        /// created only if the override calls base.
        /// </summary>
        protected virtual void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Identity
            modelBuilder.RegisterTable<User>();

            // Logging
            modelBuilder.RegisterTable<Log>();
        }

        #region CRUD
        public TableQuery<T> Select<T>(Expression<Func<T, bool>> expression) where T : class, new()
        {
            return DbConnection.Table<T>().Where(expression);
        }

        public T Find<T>(long Id) where T : class, new()
        {
            return DbConnection.Find<T>(Id);
        }

        /// <summary>
        /// Insert, Update and Delete lock the shared connection and return 0 when any exception is
        /// thrown, so 0 means either nothing written or a failure.
        /// </summary>
        public int Insert<T>(T obj) where T : class, new()
        {
            try
            {
                lock (DbConnection)
                {
                    UpdateDomainObject(obj);
                    return DbConnection.Insert(obj);
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        private static void UpdateDomainObject<T>(T obj) where T : class
        {
            if (obj is DomainObject)
            {
                var domainObject = obj as DomainObject;
                domainObject.ClientId = LoggedInUser.ClientId;
                domainObject.ForUserName = LoggedInUser.UserName ?? "Undef_mobile";
            }
        }

        /// <summary>
        /// Stamps every item first, then inserts them all in one transaction.
        /// </summary>
        public int InsertAll<T>(System.Collections.Generic.ICollection<T> obj) where T : class, new()
        {
            foreach (var item in obj)
            {
                UpdateDomainObject(item);
            }
            return DbConnection.InsertAll(obj, runInTransaction: true);
        }

        /// <summary>
        /// Each item gets its own InsertOrReplace call outside a transaction, and the per-row
        /// counts are summed.
        /// </summary>
        public int InsertOrReplaceAll<T>(System.Collections.Generic.ICollection<T> obj) where T : class, new()
        {
            foreach (var item in obj)
            {
                UpdateDomainObject(item);
            }
            return obj.Sum(item => DbConnection.InsertOrReplace(item));
        }

        public int Update<T>(T obj) where T : class, new()
        {
            try
            {
                lock (DbConnection)
                {
                    UpdateDomainObject(obj);
                    return DbConnection.Update(obj);
                }
            }
            catch
            {
                return 0;
            }
        }

        public int InsertOrReplace<T>(T obj) where T : class, new()
        {
            UpdateDomainObject(obj);
            return DbConnection.InsertOrReplace(obj);
        }

        /// <summary>
        /// The object is not stamped here; SQLite-net matches the row by its primary key.
        /// </summary>
        public int Delete<T>(T obj) where T : class, new()
        {
            try
            {
                lock (DbConnection)
                {
                    return DbConnection.Delete(obj);
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Limits rows to the current ClientId and UserName before applying the caller's filter;
        /// the stamp uses a fallback name when UserName is null, while this filter compares against
        /// UserName as it is.
        /// </summary>
        public TableQuery<T> Query<T>(Expression<Func<T, bool>> expression) where T : DomainObject, new()
        {
            return DbConnection.Table<T>()
                          .Where(c => (c.ClientId == LoggedInUser.ClientId)
                             && (c.ForUserName == LoggedInUser.UserName))
                          .Where(expression);
        }
        #endregion
    }

}
