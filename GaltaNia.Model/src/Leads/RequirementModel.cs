/*
 * One priced requirement line. TotalAmount is stored, not computed: a quantity of 2 at 500 gives
 * 1000 only if a caller sets it.
 */
namespace GaltaNia.Leads
{
    public class RequirementModel
    {
        #region Properties

        public string Code { get; set; }
        public double Quantity { get; set; }
        public double UnitAmount { get; set; }
        public double TotalAmount { get; set; }

        public string Description { get; set; }

        #endregion Properties
    }
}
