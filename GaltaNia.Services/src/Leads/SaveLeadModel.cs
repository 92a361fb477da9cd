/*
 * Payload for creating a lead; it extends LeadRequirement with labor, material, address, service,
 * picture and question data. Prepare first runs the base preparation and then fills a default
 * description. Next it copies the chosen stored address into the Inst fields and resolves the zone
 * from the area name. Last it cuts the service list down to the selected entries.
 */
using GaltaNia.Orders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaltaNia.Leads
{
    public class SaveLeadModel : LeadRequirement
    {
        /// <summary>
        /// The three collections start empty, so Prepare's filter on ServiceList and callers adding
        /// pictures or questions never meet null. RelatedWorkImages and AddressesList stay null
        /// until they are set.
        /// </summary>
        public SaveLeadModel()
        {
            ServiceList = new List<ServiceModel>();
            Pictures = new List<ImageInfo>();
            Questions = new List<QuestionModelForMobile>();
        }
        public string MaterialDescription { get; set; }
        public double MaterialAmount { get; set; }
        public string LaborDescription { get; set; }
        public double LaborAmount { get; set; }
        public string OtherDescription { get; set; }
        public string Note { get; set; }
        public Guid SubProgramId { get; set; }
        public Guid ProgramId { get; set; }
        public DateTime ProjectStartDate { get; set; }
        public List<string> RelatedWorkImages { get; set; }
        public DropDownItem[] AddressesList { get; set; }
        public List<ServiceModel> ServiceList { get; set; }
        public string SelectedService { get; set; }
        public string SelectedAddress { get; set; }
        public string InstAddress { get; set; }
        public string InstAddress2 { get; set; }
        public string InstSiteComment { get; set; }
        public string InstCity { get; set; }
        public string InstZip { get; set; }
        public string InstState { get; set; }
        public string InstCountry { get; set; }
        public Guid ZoneId { get; set; }
        public string InstArea { get; set; }
        public string PaymentType { get; set; }
        public double? InstLongitude { get; set; }
        public string InstLandmark { get; set; }
        public double? InstLatitude { get; set; }
        public double? InstAccuracy { get; set; }
        public List<ImageInfo> Pictures { get; set; }
        public string Timeframe { get; set; }
        public List<QuestionModelForMobile> Questions { get; set; }

        public override void Prepare()
        {
            base.Prepare();
            ILeadService leadService = Registry.Get<ILeadService>();
            // A blank or whitespace OtherDescription gets a fixed note that points to the labor
            // section.
            if (string.IsNullOrWhiteSpace(OtherDescription))
            {
                OtherDescription = "Please check labor section for project details.";
            }
            // SelectedAddress must hold Guid text, because Guid.Parse throws on null or malformed
            // input. When no stored address matches, the Inst fields and ZoneId keep whatever the
            // caller set.
            var address = leadService.GetInstallationAddress(Guid.Parse(SelectedAddress));
            if (address != null)
            {
                // ZoneId changes only when the address's Area name matches a known area; otherwise
                // it keeps its earlier value.
                var area = Registry.Get<IMobileService>().GetAreaByName(address.Area);
                if (area != null)
                {
                    ZoneId = area.Id;
                }
                InstAddress = address.AddressLine1;
                InstAddress2 = address.AddressLine2;
                InstCity = address.City;
                InstArea = address.Area;
                InstCountry = address.Country;
                InstState = address.State;
                InstZip = address.Zip;
                InstLatitude = address.Latitude;
                InstLongitude = address.Longitude;
                InstLandmark = address.Landmark;
            }
            // Drops the unselected services so only IsSelected entries are sent. A second run of
            // Prepare leaves the list the same.
            ServiceList = (ServiceList.Where(c => c.IsSelected)).ToList();
        }
    }
}
