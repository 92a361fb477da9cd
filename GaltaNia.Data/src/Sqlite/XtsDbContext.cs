/*
 * Binds a SQLite-backed context to the database named in AppSettings and registers nine entity
 * types as tables. Its explicit IDbContext members each forward to the same-named base method and
 * return its result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GaltaNia;

namespace GaltaNia.Data.Sqlite
{
    public class XtsDbContext : DbContext, IDbContext
    {

        public XtsDbContext() : base(AppSettings.DbName) { }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            modelBuilder.RegisterTable<Identity.Address>();
            modelBuilder.RegisterTable<Identity.Phone>();
            modelBuilder.RegisterTable<ProgramCategory>();
            modelBuilder.RegisterTable<FeaturedProgram>();
            modelBuilder.RegisterTable<SubProgram>();
            modelBuilder.RegisterTable<Program>();
            modelBuilder.RegisterTable<State>();
            modelBuilder.RegisterTable<City>();
            modelBuilder.RegisterTable<Area>();


            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// These explicit implementations are visible only through an IDbContext reference; code
        /// holding an XtsDbContext reference does not see these members.
        /// </summary>
        SQLite.TableQuery<T> IDbContext.Select<T>(Expression<Func<T, bool>> expression)
        {
            return base.Select<T>(expression);
        }

        SQLite.TableQuery<T> IDbContext.Query<T>(Expression<Func<T, bool>> expression)
        {
            return base.Query<T>(expression);
        }

        /// <summary>
        /// The int result is whatever the base Insert returns, passed straight through.
        /// </summary>
        int IDbContext.Insert<T>(T obj)
        {
            return base.Insert<T>(obj);
        }

        int IDbContext.Update<T>(T obj)
        {
            return base.Update<T>(obj);
        }

        int IDbContext.InsertOrReplace<T>(T obj)
        {
            return base.InsertOrReplace<T>(obj);
        }

        int IDbContext.Delete<T>(T obj)
        {
            return base.Delete<T>(obj);
        }

        int IDbContext.InsertAll<T>(ICollection<T> obj)
        {
            return base.InsertAll<T>(obj);
        }

        int IDbContext.InsertOrReplaceAll<T>(ICollection<T> obj)
        {
            return base.InsertOrReplaceAll<T>(obj);
        }

        /// <summary>
        /// Looks up by a long key and returns the base Find result as is.
        /// </summary>
        T IDbContext.Find<T>(long Id)
        {
            return base.Find<T>(Id);
        }
    }
}
