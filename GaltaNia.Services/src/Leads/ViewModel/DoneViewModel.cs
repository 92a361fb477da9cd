/*
 * Display fields for a completed-job card. Dates and amounts are already formatted strings, and
 * the crew image is a Xamarin.Forms ImageSource ready for binding.
 */
using System;
using Xamarin.Forms;

namespace GaltaNia.Leads.ViewModel
{
    public class DoneViewModel
    {
        public string Program { get; set; }
        public string CreatedDate { get; set; } 
        public string Crew { get; set; }        
        public string InstallDate { get; set; }
        public string EstimatedAmount { get; set; }        
        public string ProjectDesc { get; set; }
        public ImageSource CrewImage { get; set; }
        public string Type { get; set; }
        public bool IsActive { get; set; }
        
    }
}
