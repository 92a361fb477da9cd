/*
 * A crew member record holding first and last name, email and user name, with no behaviour.
 */
using GaltaNia.Data;

namespace GaltaNia
{
    public class Crew : DomainObject
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }


    }
}
