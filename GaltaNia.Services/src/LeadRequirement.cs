/*
 * Base for lead requirement models holding client, program and customer fields; Prepare stamps a
 * fixed ClientId of 1 and the logged-in user's CustomerId.
 */
using System;
using GaltaNia.Api;
using GaltaNia.Identity;

namespace GaltaNia
{
    public abstract class LeadRequirement: IWizardModel
    {
        public int ClientId { get; set; }
        public string Program { get; set; }
        public string SubProgram { get; set; }
        public string ProgramCode { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// Overrides that do not call base.Prepare() leave ClientId and CustomerId with whatever
        /// values they already had.
        /// </summary>
        public virtual void Prepare()
        {
            this.ClientId = 1;
            this.CustomerId = LoggedInUser.CustomerId;
        }
    }
}
