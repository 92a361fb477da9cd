/*
 * Base for locally stored records: SQLite keys each row by an auto-incremented MobileId, while
 * every new object also gets a Guid Id, indexed for lookups alongside ClientId and ForUserName.
 */
using GaltaNia.Identity;
using SQLite;
using System;
using System.Xml.Serialization;

namespace GaltaNia
{
    public class DomainObject
    {
        public DomainObject()
        {
            Id = Guid.NewGuid();
        }

        [AutoIncrement]
        [PrimaryKey]
        [NotNull]
        public virtual int MobileId { get; set; }

        [Indexed]
        public virtual Guid Id { get; set; }

        [Indexed]
        public int ClientId { get; set; }

        [Indexed]
        public string ForUserName { get; set; }

    }

}
