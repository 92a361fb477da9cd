/*
 * Customer project as returned by OrderService.GetCustomerProjectsAsync, with program and
 * subprogram ids and names, start and end dates, a project address and a separate billing address.
 */
using System;

namespace GaltaNia.Orders
{
    public class ProjectModel
    {

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// These ids and dates are nullable, so any of them may be absent and must be checked
        /// before use.
        /// </summary>
        public Guid? ProjectOwnerId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public Guid? ProjectStatusId { get; set; }
        public Guid? ProgramId { get; set; }
        public Guid? SubProgramId { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// Billing fields are stored apart from the project address above and may differ from it.
        /// </summary>
        public string BillingAddressLine1 { get; set; }
        public string BillingAddressLine2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingCountry { get; set; }
        public string BillingZip { get; set; }
        public string ProgramName { get; set; }
        public string SubProgramName { get; set; }
    }







}
