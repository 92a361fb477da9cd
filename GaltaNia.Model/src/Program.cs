/*
 * A service program in the catalogue that loads its category and sub-programs from the in-memory
 * database on first read. It keeps the results in private fields, so once a value has been found,
 * later reads return it without querying again.
 */
using GaltaNia.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaltaNia
{
    public class Program : DomainObject
    {
        #region Members

        private ProgramCategory _Category;
        private ICollection<SubProgram> _SubPrograms;

        #endregion Members

        #region Properties

        public string Name { get; set; }


        public string TileImage { get; set; }



        public decimal CommissionPercentage { get; set; }


        public Guid? ProgramCategoryId { get; set; }


        public int? SortingOrder { get; set; }


        public virtual ProgramCategory Category
        {
            get
            {
                // A missing category leaves the field null, so every read queries again; a null
                // ProgramCategoryId is looked up as Guid.Empty.
                if (_Category == null)
                    _Category = Registry.InMemoryDb().Select<ProgramCategory>(c => c.Id == ProgramCategoryId.GetValueOrDefault()).FirstOrDefault();

                return _Category;
            }
        }

        public virtual ICollection<SubProgram> SubPrograms
        {
            get
            {
                // ToArray yields a fixed-size array, so Add or Remove on the returned collection
                // throws.
                if (_SubPrograms == null)
                    _SubPrograms = Registry.InMemoryDb().Select<SubProgram>(c => c.ProgramId == Id).ToArray();

                return _SubPrograms;
            }
        }

        public string UrduDescription { get; set; }

        public string UrduName { get; set; }



        #endregion Properties
    }
}
