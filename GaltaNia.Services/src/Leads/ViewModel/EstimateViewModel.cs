/*
 * Display fields for one estimate entry. Amounts and dates are already formatted strings, the ids
 * are Guids, and the crew image is an ImageSource ready for binding.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Leads.ViewModel
{
    public class EstimateViewModel
    {
        public Guid Id { get; set; }
        public Guid EstimateId { get; set; }
        public string CustomerAmount { get; set; }
        public string CreatedDate { get; set; } 
        public string InstallDate { get; set; }
        public string Name { get; set; }
        public ImageSource CrewImage { get; set; }
        public string ProjectDescription { get; set; }
        public string TotalAmount { get; set; }
         
    }
}
