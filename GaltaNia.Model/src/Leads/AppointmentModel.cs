/*
 * A start and an end time for one appointment slot in a lead.
 */
using System;

namespace GaltaNia.Leads
{
    public class AppointmentModel
    {
        #region Properties

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        #endregion Properties
    }
}
