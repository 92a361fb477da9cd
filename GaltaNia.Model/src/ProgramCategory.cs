/*
 * A program category that finds its programs in the in-memory database by ProgramCategoryId on
 * first read and caches them.
 */
using GaltaNia.Data;
using System.Collections.Generic;
using System.Linq;

namespace GaltaNia
{
    public class ProgramCategory : DomainObject
    {
        #region Members

        private ICollection<Program> _Programs;

        #endregion Members

        #region Properties

        public string Name { get; set; }

        public string TileFilePath { get; set; }

        public int? SortingOrder { get; set; }

        public string ProgramCategoryDisplayName { get; set; }

        public virtual ICollection<Program> Programs
        {
            get
            {
                // The cache is an array fixed at first read: programs added later are not seen,
                // and calling Add on it throws.
                if (_Programs == null)
                    _Programs = Registry.InMemoryDb().Select<Program>(c => c.ProgramCategoryId == Id).ToArray();

                return _Programs;
            }
        }

        public string UrduDescription { get; set; }

        public string UrduName { get; set; }

        public string IconImage { get; set; }

        #endregion Properties
    }
}
