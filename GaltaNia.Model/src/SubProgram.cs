/*
 * A service under a program, with display, commission, keyword and visibility settings. It loads
 * its parent program from the in-memory database on first read and caches it.
 */
using GaltaNia.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaltaNia
{
    public class SubProgram : DomainObject
    {
        #region Members

        private Program _Program;

        #endregion Members

        #region Properties

        public string Name { get; set; }

        public Guid? FeaturedProgramId { get; set; }

        public string TileFilePath { get; set; }

        public string Description { get; set; }

        public string DetailFilePath { get; set; }

        /// <summary>
        /// The Program property reads only ProgramId; ProgramIds is a separate string that it
        /// ignores.
        /// </summary>
        public Guid? ProgramId { get; set; }

        public string ProgramIds { get; set; }

        public string AccountCode { get; set; }

        public decimal CommissionPercentage { get; set; }


        public int? SortingOrder { get; set; }

        public string Keywords { get; set; }

        /// <summary>
        /// IsFeatured and FeaturedProgramId are set independently; nothing here ties one to the
        /// other.
        /// </summary>
        public bool IsFeatured { get; set; }

        public bool IsQuantityNotNeeded { get; set; }

        public bool IsVisibleForCustomer { get; set; }

        public bool ShowQuantityStep { get; set; }

        public string ServicesHeading { get; set; }

        public string ServicesHeadingUrdu { get; set; }

        public virtual Program Program
        {
            get
            {
                // A null ProgramId is looked up as Guid.Empty, and a miss leaves the cache null,
                // so the next read queries again.
                if (_Program == null)
                    _Program = Registry.InMemoryDb().Select<Program>(c => c.Id == ProgramId.GetValueOrDefault()).FirstOrDefault();

                return _Program;
            }
        }

        public string UrduName { get; set; }

        public string UrduDescription { get; set; }

        #endregion Properties
    }
}
