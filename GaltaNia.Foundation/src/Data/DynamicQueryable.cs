/*
 * Adds Sum and Count over a non-generic IQueryable where the column is named by a string. Each
 * builds a lambda s => s.member, finds the matching generic Queryable method by reflection and
 * runs it through the source's own provider, so the query stays translatable, then converts the
 * result to T.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace GaltaNia.Data
{
    public static class DynamicQueryable
    {
        public static T Sum<T>(this IQueryable source, string member)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (member == null) throw new ArgumentNullException("member");
            PropertyInfo pi = source.ElementType.GetRuntimeProperty(member);
            var prm = Expression.Parameter(source.ElementType, "s");
            var lambda = Expression.Lambda(Expression.MakeMemberAccess(prm, pi), prm);
            // Picks the generic overload whose return type equals the property type, e.g. an int
            // property selects Sum<TSource>(source, Func<TSource,int>); the non-generic
            // IQueryable<int> overloads are skipped.
            MethodInfo mi = typeof(Queryable).GetRuntimeMethods().First(m => m.Name == "Sum" && m.ReturnType == pi.PropertyType && m.IsGenericMethod);
            return (T)Convert.ChangeType(source.Provider.Execute(Expression.Call(null, mi.MakeGenericMethod(source.ElementType), new[] { source.Expression, Expression.Quote(lambda) })), typeof(T));
        }

        public static T Count<T>(this IQueryable source, string member)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (member == null) throw new ArgumentNullException("member");
            PropertyInfo pi = source.ElementType.GetRuntimeProperty(member);
            var prm = Expression.Parameter(source.ElementType, "s");
            // Counts rows whose member is not null. A non-nullable value type can never be null,
            // so its predicate is constant true; for int? values 1, null, 3 the result is 2.
            Expression body = pi.PropertyType.GetTypeInfo().IsValueType && Nullable.GetUnderlyingType(pi.PropertyType) == null
                ? (Expression)Expression.Constant(true)
                : Expression.NotEqual(Expression.MakeMemberAccess(prm, pi), Expression.Constant(null, pi.PropertyType));
            var lambda = Expression.Lambda(body, prm);
            // The two-parameter overload is Count(source, predicate).
            MethodInfo mi = typeof(Queryable).GetRuntimeMethods().First(m => m.Name == "Count" && m.IsGenericMethod && m.GetParameters().Length == 2);
            return (T)Convert.ChangeType(source.Provider.Execute(Expression.Call(null, mi.MakeGenericMethod(source.ElementType), new[] { source.Expression, Expression.Quote(lambda) })), typeof(T));
        }
    }

}
