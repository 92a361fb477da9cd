/*
 * A named state record with no other data.
 */
namespace GaltaNia
{
    public class State : DomainObject
    {
        public string Name { get; set; }
    }
}
