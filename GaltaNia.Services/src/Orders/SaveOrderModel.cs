/*
 * Order payload sent by SaveOrderRequest: it extends the lead requirement with crew, price,
 * service and installation-address fields. The constructor creates the list and collection
 * properties, apart from the AddressesList array, so callers can add to them without null checks.
 * Prepare must run after SelectedAddress and ServiceList are set, because it copies the chosen
 * stored address into the Inst* fields, resolves the zone from the address's area, and keeps only
 * the selected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaltaNia.Crews;
using GaltaNia.Identity;
using GaltaNia.Leads;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace GaltaNia.Orders
{
    public class SaveOrderModel : LeadRequirement, ICrewDisplayModel
    {
        public SaveOrderModel()
        {
            ServiceList = new List<ServiceModel>();
            Pictures = new List<ImageInfo>();
            Questions = new List<QuestionModelForMobile>();
            Crews = new List<EmployeeSearchModel>();
            RelatedWorkImages = new List<string>();
        }

        public Guid CrewId { get; set; }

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

        public double? InstLatitude { get; set; }

        public double? InstAccuracy { get; set; }

        public string Timeframe { get; set; }

        public string InstLandmark { get; set; }

        public List<ImageInfo> Pictures { get; set; }

        /// <summary>
        /// Excluded from JSON, so the crew details stay on the device and only the other fields,
        /// such as CrewId, are sent with the order.
        /// </summary>
        [JsonIgnore]
        public CrewModel CrewModel { get; set; }

        public double CustomerAmount { get; set; }

        public double SubTotal { get; set; }

        public List<QuestionModelForMobile> Questions { get; set; }

        public bool ShowQuantityStep { get; set; }

        public ICollection<EmployeeSearchModel> Crews { get; set; }

        public override void Prepare()
        {
            // The base preparation runs first, then this class fills in its own fields.
            base.Prepare();
            var leadService = Registry.Get<ILeadService>();

            // A blank or whitespace OtherDescription is replaced with a localized message pointing
            // to the labour section.
            if (string.IsNullOrWhiteSpace(this.OtherDescription))
            {
                this.OtherDescription = Resources.Global.PleaseCheckLaborSectionForProjectDetails;
            }


            // SelectedAddress holds a stored installation address id as text. Guid.Parse throws on
            // null or malformed text, which stops Prepare before the address fields or ServiceList
            // change.
            var addr = leadService.GetInstallationAddress(Guid.Parse(SelectedAddress));




            // When no address matches, the Inst* fields keep whatever values they already had.
            if (addr != null)
            {
                var areaMatch =
                    Registry.Get<IMobileService>().GetAreaByName(addr.Area);
                // ZoneId changes only when the area name matches a known area; otherwise it keeps
                // its previous value, which is Guid.Empty on a new model.
                if (areaMatch != null)
                {
                    ZoneId = areaMatch.Id;
                }
                InstAddress = addr.AddressLine1;
                InstAddress2 = addr.AddressLine2;
                InstCity = addr.City;
                InstArea = addr.Area;
                InstCountry = addr.Country;
                InstState = addr.State;
                InstZip = addr.Zip;
                InstLatitude = addr.Latitude;
                InstLongitude = addr.Longitude;
                InstAccuracy = addr.Accuracy;
                InstLandmark = addr.Landmark;
            }



            // Deselected services are dropped from the model itself, so they are gone after
            // Prepare; calling it again keeps the same list.
            ServiceList = ServiceList.Where(c => c.IsSelected == true).ToList();

        }
    }
}
