/*
 * Input for cancelling a lead, holding the lead id, a chosen reason and a free-text description,
 * plus a static list of reason choices.
 */
namespace GaltaNia.Leads
{
    using GaltaNia.Api;
    using System;

    public class CancelLeadModel: LeadRequirement
    {
        public Guid LeadId { get; set; }
        public string CancelReason { get; set; }
        public string CancelDescription { get; set; }

        /// <summary>
        /// Shared by every instance as a static field; each entry's Name is its Value text with a
        /// trailing period, and the seven choices end with Others.
        /// </summary>
        public static DropDownItem[] CancelReasons = new DropDownItem[]
        {
            new DropDownItem(){Name="Pro not interested.",Value = "Pro not interested"},
            new DropDownItem(){Name="Pro bad behavior.",Value = "Pro bad behavior"},
            new DropDownItem(){Name="Pro not available.",Value = "Pro not available"},
            new DropDownItem(){Name="Price too high.",Value = "Price too high"},
            new DropDownItem(){Name="I have emergency.",Value = "I have emergency"},
            new DropDownItem(){Name="I am sick.",Value = "I am sick"},
            new DropDownItem(){Name="Others.",Value = "Others"}
        };
    }
}
