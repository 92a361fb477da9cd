/*
 * Keeps objects in process memory, one set per registered type, in a static dictionary shared by
 * all instances. Insert stamps domain objects with the logged-in client and user before storing
 * them; Select filters a type's set by a predicate, and Query narrows that result to the logged-in
 * client and user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using GaltaNia.Identity;
using GaltaNia.Leads;

namespace GaltaNia.Data
{
    public class InMemoryDb: IInMemoryDb
    {


        static Dictionary<Type, HashSet<object>> Tables;

      static  InMemoryDb()
        {
            Tables = new Dictionary<Type, HashSet<object>>();
            Tables.Add(typeof(Address), new HashSet<object>());
            Tables.Add(typeof(Phone), new HashSet<object>());
            Tables.Add(typeof(ProgramCategory), new HashSet<object>());
            Tables.Add(typeof(FeaturedProgram), new HashSet<object>());
            Tables.Add(typeof(SubProgram), new HashSet<object>());
            Tables.Add(typeof(Program), new HashSet<object>());
            Tables.Add(typeof(State), new HashSet<object>());
            Tables.Add(typeof(City), new HashSet<object>());
            Tables.Add(typeof(Area), new HashSet<object>());
            Tables.Add(typeof(CustomerLead), new HashSet<object>());

        }


        public  void Delete<T>(T obj) where T : class
        {

            // An unregistered T yields a default pair whose Value is null, so this throws
            // NullReferenceException; the set is chosen by the compile-time T, not by the object's
            // runtime type.
            Tables.Where(c => c.Key == typeof(T)).FirstOrDefault().Value.Remove(obj);

        }

        public bool Insert<T>(T obj) where T : class
        {
            UpdateDomainObject(obj);
            // Returns false, storing nothing, when an equal object is already in the set.
            return Tables.Where(c => c.Key == typeof(T)).FirstOrDefault().Value.Add(obj);


        }

        public IEnumerable<T> Query<T>(Expression<Func<T, bool>> expression) where T : GaltaNia.DomainObject
        {
            // This filter is deferred, so it reads the logged-in user's client and name at
            // enumeration time, not when Query is called.
            return Select(expression).Where(c => c.ClientId == LoggedInUser.ClientId
                          &&c.ForUserName == LoggedInUser.UserName);

        }





        public IEnumerable<T> Select<T>(Expression<Func<T, bool>> expression) where T : class
        {

            return Tables.Where(c => c.Key == typeof(T)).FirstOrDefault().
                        Value.Select(c => (T)c).AsQueryable().Where(expression);
        }

        static void UpdateDomainObject<T>(T obj) where T : class
        {
            if (obj is DomainObject)
            {
                var domainObj = obj as DomainObject;
                domainObj.ClientId = LoggedInUser.ClientId;
                // A null user name is replaced by a fixed placeholder, so objects stamped here
                // carry a non-null name.
                domainObj.ForUserName = LoggedInUser.UserName??"Undef_mobile";
            }
        }
    }
}
