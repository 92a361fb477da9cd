/*
 * Request/response pair that creates an order by hiring a crew: HireCrewModel carries the crew,
 * sub-program, start date, payment type, quoted amounts and image references to
 * CreateOrderFromMobile.
 */
using GaltaNia.Api;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class HireCrewModel : LeadRequirement
    {
        public string MaterialDescription { get; set; }
        public double MaterialAmount { get; set; }
        public string LaborDescription { get; set; }
        public double LaborAmount { get; set; }
        public string OtherDescription { get; set; }
        public Guid CrewId { get; set; }
        public Guid SubProgramId { get; set; }
        /// <summary>
        /// ProjectStartDate is not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime ProjectStartDate { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// RelatedWorkImages has no initialiser and stays null unless assigned.
        /// </summary>
        public List<string> RelatedWorkImages { get; set; }
    }

    public class HireCrewRequest : RestRequest
    {
        public override string Resource => "api/command/CreateOrderFromMobile";

        public HireCrewModel Model { get; set; }
    }
    public class HireCrewResponse : RestResponse
    {
        public SaveResults Results { get; set; }
    }
}
