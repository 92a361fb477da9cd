/*
 * SQLite data-access contract: Select filters any class with a parameterless constructor, while
 * Query accepts only DomainObject types. Single and bulk writes each return an int from the SQLite
 * layer, and Find looks up a row by a long key.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace GaltaNia.Data
{
    public interface IDbContext
    {
        TableQuery<T> Select<T>(Expression<Func<T, bool>> expression) where T : class, new();

        TableQuery<T> Query<T>(Expression<Func<T, bool>> expression) where T : DomainObject, new();

        int Insert<T>(T obj) where T : class, new();

        int Update<T>(T obj) where T : class, new();

        int InsertOrReplace<T>(T obj) where T : class, new();

        int Delete<T>(T obj) where T : class, new();

        int InsertAll<T>(ICollection<T> obj) where T : class, new();

        int InsertOrReplaceAll<T>(ICollection<T> obj) where T : class, new();

        T Find<T>(long Id) where T : class, new();
    }
}
