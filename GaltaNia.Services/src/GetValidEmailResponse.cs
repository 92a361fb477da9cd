/*
 * Reply to GetValidEmail, reduced to one IsValid flag.
 */
using GaltaNia.Api;

namespace GaltaNia
{
    public class GetValidEmailResponse : RestResponse
    {
        public bool IsValid { get; set; }
    }
}
