/*
 * Fetches a customer's projects through GetCustomerMobileProjects; the response wraps them in
 * CustomerProjectModel, whose Projects collection holds ProjectModel entries.
 */
using GaltaNia.Api;
using GaltaNia.Projects;
using System;
using System.Collections.Generic;

namespace GaltaNia.Orders
{
    public class GetCustomerProjectsRequest : RestRequest
    {
        public override string Resource => "api/command/GetCustomerMobileProjects";

        public Guid CustomerId { get; set; }
    }

    public class GetCustomerProjectsResponse : RestResponse
    {
        #region Input Parameters

        public CustomerProjectModel Data { get; set; }
        #endregion
    }

    public class CustomerProjectModel
    {
        /// <summary>
        /// Projects starts empty, not null, on construction.
        /// </summary>
        public CustomerProjectModel()
        {
            Projects = new List<ProjectModel>();
        }
        public ICollection<ProjectModel> Projects { get; set; }
    }
}
