/*
 * A lead with its program, install-site address and coordinates, zone, client and customer ids,
 * and lists of requirements, appointments and notes.
 */
using System;
using System.Collections.Generic;

namespace GaltaNia.Leads
{
    public class LeadModel
    {
        #region Constructors

        /// <summary>
        /// Starts each list empty so callers can add items at once; the setters are public, so a
        /// caller can still replace a list with null.
        /// </summary>
        public LeadModel()
        {
            Requirements = new List<RequirementModel>();

            Appointments = new List<AppointmentModel>();

            Notes = new List<NoteModel>();
        }

        #endregion Constructors

        #region Properties

        public string Program { get; set; }

        public string SubProgram { get; set; }

        public string ProgramCode { get; set; }


        /// <summary>
        /// Coordinates are held as strings here, so any code that needs numbers must parse them
        /// first.
        /// </summary>
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string InstAddress { get; set; }

        public string InstAddress2 { get; set; }

        public string InstSiteComment { get; set; }
        public string InstCity { get; set; }
        public string InstZip { get; set; }
        public string InstState { get; set; }
        public string InstCountry { get; set; }
        public string InstCounty { get; set; }

        /// <summary>
        /// ZoneId is not nullable, so an unset zone reads as Guid.Empty.
        /// </summary>
        public Guid ZoneId { get; set; }
        public string InstArea { get; set; }

        public int ClientId { get; set; }

        public System.Guid CustomerId { get; set; }

        public ICollection<RequirementModel> Requirements { get; set; }

        public ICollection<AppointmentModel> Appointments { get; set; }

        public ICollection<NoteModel> Notes { get; set; }
        #endregion Properties
    }
}
