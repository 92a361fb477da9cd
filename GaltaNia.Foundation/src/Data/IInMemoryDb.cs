/*
 * In-memory counterpart of the database contract: queries return plain enumerables, Insert reports
 * its outcome as a bool, and Delete returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GaltaNia.Data
{
    public interface IInMemoryDb
    {
        IEnumerable<T> Select<T>(Expression<Func<T, bool>> expression) where T : class;

        IEnumerable<T> Query<T>(Expression<Func<T, bool>> expression) where T : DomainObject;

        bool Insert<T>(T obj) where T : class;

        void Delete<T>(T obj) where T : class;
    }
}
