/*
 * Holds a lead's images; Data has no initializer, so it is null until assigned.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using GaltaNia.Leads.ViewModel;
    using System.Collections.Generic;

    public class GetCustomerLeadImagessResponse : RestResponse
    {
        public List<ImageViewModel> Data { get; set; }
    }
}
