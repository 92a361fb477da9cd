/*
 * Display row for one customer project, with business details, address and two parallel sets of
 * figures prefixed Est and Qtd for payment type, date, amount, labour and material.
 */
namespace GaltaNia.Projects
{
    /// <summary>
    /// Every member is a string, including Rating, dates and amounts, so numeric and date values
    /// are held as text and must be parsed before any arithmetic or comparison.
    /// </summary>
    public class ProjectModel
    {
        public string ProgramName { get; set; }
        public string BusinessName { get; set; }
        public string Rating { get; set; }
        public string Reviews { get; set; }
        public string BusinessDesc { get; set; }
        public string CrewImage { get; set; }
        public string EstPaymentType { get; set; }
        public string EstDate { get; set; }
        public string EstAmount { get; set; }
        public string QtdPaymentType { get; set; }
        public string QtdDate { get; set; }
        public string QtdAmount { get; set; }
        public string JobDesc { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string AddressType { get; set; }
        public string Address { get; set; }
        public string QtdLabourDesc { get; set; }
        public string EstLabourDesc { get; set; }
        public string EstLabourAmount { get; set; }
        public string QtdLabourAmount { get; set; }
        public string EstMaterialDesc { get; set; }
        public string QtdMaterialDesc { get; set; }
        public string EstMaterialAmount { get; set; }
        public string QtdMaterialAmount { get; set; }
    }
}
