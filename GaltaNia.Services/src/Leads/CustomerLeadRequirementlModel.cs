/*
 * One requirement line of a lead, with a computed quantity display string.
 */
namespace GaltaNia.Leads
{
    using System;
    using GaltaNia.Helpers;

    public class CustomerLeadRequirementlModel
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
        public Guid LeadId { get; set; }
        public Guid? ServiceId { get; set; }
        public double Total { get; set; }
        public double Quantity { get; set; }
        public string QuantityFormatted
        {
            get
            {
                // A quantity of zero or less yields an empty string; otherwise it is formatted per
                // Unit and followed by Unit, or Each when Unit is null.
                if (Quantity > 0)
                {
                    return Quantity.ToString(UoMHelper.GetNumberFormat(Unit)) + " " + (Unit ?? "Each");
                }
                return "";
            }
        }
        public double Amount { get; set; }
        public string Code { get; set; }
        public string Unit { get; set; }
    }
}
