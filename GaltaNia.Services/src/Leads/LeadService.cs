/*
 * Turns lead, estimate, image and order operations into REST calls through the API service from
 * Registry, and maps backend detail models into view models for screens. Most methods build a
 * request object that carries a model or id, await ExecuteAsync with the matching response type,
 * and reduce the reply to a bool, a list or a view model. Error handling differs by method: some
 * trace the error and return an empty default, some rethrow, and some have no catch at all.
 * Address and customer-lead lookups read local databases rather than the API.
 */
using GaltaNia.Api;
using GaltaNia.Helpers;
using GaltaNia.Identity;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Notes;
using GaltaNia.Orders;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GaltaNia.Leads
{
    public class LeadService : ILeadService
    {
        #region Lead
        /// <summary>
        /// Checks connectivity before any request. When offline it returns a failed result with an
        /// offline error message and makes no API call. When online it overwrites CustomerId and
        /// ClientId on the caller's model with the logged-in user's ids, so callers need not set
        /// them. It then returns the backend's Results as received.
        /// </summary>
        public async Task<SaveResults> Save(LeadModel model)
        {
            SaveResults responseResults = new SaveResults();
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    IApiService apiService = Registry.ApiService();
                    model.CustomerId = LoggedInUser.CustomerId;
                    model.ClientId = LoggedInUser.ClientId;
                    var response = await apiService.ExecuteAsync<UpdateLeadResponse>(new UpdateLeadRequest() { Model = model });
                    responseResults = response.Results;
                    return responseResults;
                }
                else
                {
                    // Both flags are set to false, so callers treat the offline case as a failed
                    // save that did not add a lead.
                    responseResults.IsAdd = false;
                    responseResults.IsSuccess = false;
                    responseResults.Errors.Add("You are not connected to internet, please make sure you are connected to internet.");
                    return responseResults;
                }
            }
            catch (Exception ex)
            {
                // A failure in the request or in reading the reply ends here. The caller gets the
                // SaveResults created at the top, not an exception, and it carries no offline
                // message.
                Logging.Logger.LogException("Creating Lead", ex);
                return responseResults;
            }
        }

        /// <summary>
        /// Reads from the local database, not the API, and returns null when no address has this
        /// id. SaveLeadModel.Prepare uses it to fill the installation fields.
        /// </summary>
        public GaltaNia.Identity.Address GetInstallationAddress(Guid Id)
        {
            var dbContext = Registry.DbContext();
            return dbContext.Query<GaltaNia.Identity.Address>(c => c.Id == Id).FirstOrDefault();
        }

        // customer
        public async Task<System.Collections.Generic.List<GaltaNia.Leads.CustomerLeadModel>> GetCustomerLeads()
        {
            var leads = new System.Collections.Generic.List<GaltaNia.Leads.CustomerLeadModel>();
            var service = Registry.ApiService();
            try
            {
                // Requests the leads of the logged-in customer. A null response gives the empty
                // list, and an exception from the request is traced and also gives the empty list.
                // ToList hands back a new list rather than the response's own collection.
                var response = await service.ExecuteAsync<CustomerLeadsResponse>(new CustomerLeadsRequest() { CustomerId = LoggedInUser.CustomerId });
                if (response != null)
                {

                    return response.Data.ToList();
                }
                return leads;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToLogString());
                return leads;
            }
        }

        /// <summary>
        /// Looks the lead up in the in-memory database rather than the API, and returns null when
        /// it is absent.
        /// </summary>
        public CustomerLead GetCustomerLeadById(Guid Id)
        {
            var dbContext = Registry.InMemoryDb();
            return dbContext.Query<CustomerLead>(c => c.Id == Id).FirstOrDefault();
        }

        /// <summary>
        /// Fetches the lead detail and maps it with TransformCustomerLeadDetail. On a null
        /// response, or when the call or the mapping throws, the error is traced and the empty view
        /// model is returned. In that view model only OtherRequirments is set, and the section
        /// properties are null.
        /// </summary>
        public async Task<CustomerLeadDetailViewModel> GetCustomerLeadDetail(Guid LeadId)
        {
            var lead = new CustomerLeadDetailViewModel();
            try
            {
                var response = await Registry.ApiService().ExecuteAsync<CustomerLeadDetailResponse>(new CustomerLeadDetailRequest() { LeadId = LeadId });
                if (response != null)
                {
                    lead = TransformCustomerLeadDetail(response.Data);
                }

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToLogString());
            }
            return lead;
        }

        /// <summary>
        /// Flattens one backend detail model into the section view models of the detail screen.
        /// Each section carries LeadId and IsProAttached, so it can be passed on its own to
        /// EditJobSummary, EditJobDetal, EditLeadJobAddress, EditLaborDetail or EditMaterialDetail.
        /// </summary>
        private CustomerLeadDetailViewModel TransformCustomerLeadDetail(CustomerLeadDetailModel model)
        {
            // Worked example: Rating 4.5 with ReviewCount 12 gives Rating "4.50" and Review
            // "4.50(12 Reviews )". N2 uses the current culture. LabourAmount 500 plus
            // MaterialAmount 250 gives Amount "Rs.750". A null ProspectStartDate becomes the
            // default DateTime. Requirements are split by Code "Labor" and "Material", and
            // requirements with any other code go to neither section. The map image URL formats
            // the coordinates with the invariant culture, so a comma-decimal culture cannot break
            // the query string.
            var record = new CustomerLeadDetailViewModel
            {
                EmployeeId = model.EmployeeId,
                SubProgramId = model.SubProgramId,
                ProProfile = new ProProfileViewModel
                {
                    Address = model.EmployeeAddress,
                    Rating = model.Rating.ToString("N2"),
                    Review = model.Rating.ToString("N2") + "(" + model.ReviewCount.ToString() + " Reviews )",
                    BusinessName=model.BusinessName,
                    ProfileImage = CommonHelper.ProfileSource(model.ProfileImage)
                },
                JobSummary = new JobSummaryModel
                {
                    Number = model.Number,
                    Amount = "Rs." + (model.LabourAmount + model.MaterialAmount).ToString(),
                    Date = model.ProspectStartDate.GetValueOrDefault(),
                    PaymentType = model.PaymentType,
                    JobTitle = model.SubProgramName,
                    Timeframe = model.Timeframe,
                    Created = "Posted " + CommonHelper.TimeAgo(model.Created),
                    LeadId = model.LeadId,
                    IsProAttached = model.IsProAttached
                },
                JobDetail = new JobDetailModel
                {
                    JobDetail = model.Description,
                    LeadId = model.LeadId,
                    IsProAttached = model.IsProAttached
                },
                JobAddress = new JobAddressModel
                {
                    AddressType = model.AddressType,
                    Address = model.Address,
                    CityPlusCountry = model.City,
                    LocationImage = string.Format(System.Globalization.CultureInfo.InvariantCulture, "https://maps.googleapis.com/maps/api/staticmap?center={0},{1}&markers=color:{2}%7Clabel:S%7C{0},{1}&zoom=17&size=400x400", model.Latitude, model.Longitude, "Green"),
                    LeadId = model.LeadId,
                    AddressId = model.AddressId,
                    HasEstimate = model.HasEstimate,
                    Latitude = model.Latitude,
                    Longitude = model.Longitude,
                    IsProAttached = model.IsProAttached
                },
                LabourDetail = new LaborDetailModel
                {
                    LeadId = model.LeadId,
                    SubProgramId = model.SubProgramId,
                    Data = model.Requirements.Where(c => c.Code == "Labor").ToList(),
                    IsProAttached = model.IsProAttached,
                    ShowQuantityStep = model.ShowQuantityStep
                },
                MaterialDetail = new MaterialDetailModel
                {
                    LeadId = model.LeadId,
                    Data = model.Requirements.Where(c => c.Code == "Material").ToList(),
                    IsProAttached = model.IsProAttached
                },
                OtherRequirments = model.SurveyAnswers
            };
            return record;
        }

        /// <summary>
        /// There is no catch, so API exceptions reach the caller. A null or empty Data gives a new
        /// empty list.
        /// </summary>
        public async Task<List<Notes.NoteModel>> GetCustomerLeadNotes(Guid LeadId)
        {
            var note = new List<Notes.NoteModel>();
            var response = await Registry.ApiService().ExecuteAsync<GetCustomerLeadNotesResponse>(new GetCustomerLeadNotesRequest() { LeadId = LeadId });
            if (response.Data != null && response.Data.Count > 0)
            {
                note = response.Data.ToList();
            }
            return note;
        }

        /// <summary>
        /// Returns the backend's bool Results directly, with no catch.
        /// </summary>
        public async Task<bool> SaveLeadNote(AddLeadNoteModel model)
        {
            var response = await Registry.ApiService().ExecuteAsync<AddLeadNoteResponse>(new AddLeadNoteRequest() { Model = model });
            return response.Results;
        }

        /// <summary>
        /// The continuation runs after the request task finishes. It sets result only when that
        /// task ran to completion and the response holds no errors, so a faulted or canceled
        /// request returns false. Exceptions raised here are traced, and the method also returns
        /// false.
        /// </summary>
        public async Task<bool> CancelLead(CancelLeadModel model)
        {
            var result = false;
            try
            {
                await Registry.ApiService().ExecuteAsync<CancelLeadResponse>(new CancelLeadRequest() { Model = model })
                    .ContinueWith(x =>
                    {
                        if (x.Status == TaskStatus.RanToCompletion && x.IsCompleted && !x.Result.Errors.Any())
                        {
                            result = true;
                        }
                    });
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToLogString());
            }
            return result;
        }

        /// <summary>
        /// Returns the response's own list when it has items, otherwise a new empty list. There is
        /// no catch.
        /// </summary>
        public async Task<List<ImageViewModel>> GetCustomerLeadImages(Guid LeadId)
        {
            var model = new List<ImageViewModel>();
            var response = await Registry.ApiService().ExecuteAsync<GetCustomerLeadImagessResponse>(new GetCustomerLeadImagesRequest() { LeadId = LeadId });
            if (response.Data.Count > 0)
            {
                return response.Data;
            }
            return model;
        }

        /// <summary>
        /// Reduces the SaveResults to IsSuccess. Unlike Save, it makes no connectivity check and
        /// stamps no user ids.
        /// </summary>
        public async Task<bool> SaveLead(SaveLeadModel model)
        {
            var response = await Registry.ApiService().ExecuteAsync<SaveLeadResponse>(new SaveLeadRequest() { Model = model });
            return response.Results.IsSuccess;
        }

        #endregion
        #region Estimate
        /// <summary>
        /// Returns the estimates for a lead, or an empty list when Data is null or empty.
        /// Exceptions propagate.
        /// </summary>
        public async Task<List<GaltaNia.Leads.CustomerLeadEstimateModel>> GetCustomerLeadEstimates(Guid LeadId)
        {
            var model = new GaltaNia.Leads.CustomerLeadModel();
            var service = Registry.ApiService();
            var Estimatelist = new List<CustomerLeadEstimateModel>();

            var response = await service.ExecuteAsync<CustomerLeadEstimatesResponse>(new CustomerLeadEstimatesRequest() { LeadId = LeadId });
            if (response.Data != null && response.Data.Count > 0)
            {
                Estimatelist = response.Data.ToList();
            }
            return Estimatelist;
        }

        //Add Picture
        public async Task<bool> AddImage(AddImageViewModel model)
        {
            var service = Registry.ApiService();
            bool result = false;
            try
            {
                // A true Result maps to true. Any exception is rethrown to the caller.
                var response = await service.ExecuteAsync<AddCustomerImageResponse>(new AddCustomerImageRequest() { Model = model });
                if (response.Result)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Deletes the image by id through RemoveImageRequest and returns the backend's Result.
        /// There is no catch.
        /// </summary>
        public async Task<bool> RemoveImage(Guid ImageId)
        {
            var service = Registry.ApiService();
            var result = false;
            var response = await service.ExecuteAsync<RemoveImageResponse>(new RemoveImageRequest() { ImageId = ImageId });
            if (response.Result)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns null when the response is null, so callers must handle null. Otherwise it
        /// returns the mapped estimate detail.
        /// </summary>
        public async Task<LeadEstimateDetailViewModel> GetCustomerEstimateDetail(Guid EstimateId)
        {
            var model = new CustomerLeadDetailViewModel();
            var service = Registry.ApiService();
            LeadEstimateDetailResponse response = await service.ExecuteAsync<LeadEstimateDetailResponse>(new LeadEstimateDetailRequest() { LeadEstimateId = EstimateId });
            if (response != null)
            {
                return TransformProLeadEstimateDetail(response.Data);
            }
            return null;
        }

        /// <summary>
        /// Builds the estimate view and its bill rows in a fixed order: one row per labor item, one
        /// per material item, then Sub Total, Discount and Total. Example: Quantity 2, Description
        /// "Tap fix", Amount 150 and Total 300 give Name "2 Tap fix x Rs.150.00" and Value
        /// "Rs.300.00". DiscountAmount 50 gives "Rs.-50.00". Date uses the "g" short date-and-time
        /// pattern.
        /// </summary>
        private LeadEstimateDetailViewModel TransformProLeadEstimateDetail(ProLeadEstimateDetail model)
        {
            var record = new LeadEstimateDetailViewModel
            {
                ProProfile = new ProProfileViewModel
                {
                    Address = model.Address,
                    Rating = model.Rating.ToString("N2"),
                    Review = model.Rating.ToString("N2") + "(" + model.ReviewCount.ToString() + " Reviews )",
                    BusinessName = model.BusinessName,
                    ProfileImage = CommonHelper.ProfileSource(model.ProfileImage)
                },
                JobSummary = new EstimateSummaryModel
                {
                    Amount = "Rs." + model.CustomerAmount.ToString(),
                    Date = model.JobDate.ToString("g"),
                    PaymentType = model.PaymentType,
                    JobTitle = model.SubProgram,
                    Guarantee = model.Guarantee,
                    Created = "Applied " + CommonHelper.TimeAgo(model.CreatedDate),
                },
                JobDetail = new EstimateDetailModel
                {
                    JobDetail = model.JobDetail,
                },
                JobAddress = new JobAddressModel
                {
                    Address = model.Address,
                },
                LeadId = model.LeadId,
                LabourDetail = model.LaborDetail,
                MaterialDetail = model.MaterialDetail,
                Phone = model.PhoneNumber,
                EmployeeId = model.EmployeeId,
                SubProgramId = model.SubProgramId,
                BusinessName = model.BusinessName
            };
            foreach (var labor in model.LaborDetail)
            {
                record.EstimateSummary.Add(new EstimateBillRow { Type = "Service Charges", Name = string.Format("{0} {1} x Rs.{2:N2}", labor.Quantity, labor.Description, labor.Amount), Value = string.Format("Rs.{0:N2}", labor.Total) });
            }
            foreach (var material in model.MaterialDetail)
            {
                record.EstimateSummary.Add(new EstimateBillRow { Type = "Material Charges", Name = string.Format("{0} {1} x Rs.{2:N2}", material.Quantity, material.Description, material.Amount), Value = string.Format("Rs.{0:N2}", material.Total) });
            }
            // The summary rows take SubTotal, DiscountAmount and CustomerAmount from the backend
            // as given. They are not recomputed from the item rows.
            record.EstimateSummary.Add(new EstimateBillRow { Type = "Sub Total", Name = "Sub Total", Value = string.Format("Rs.{0:N2}", model.SubTotal) });
            record.EstimateSummary.Add(new EstimateBillRow { Type = "Discount", Name = "Discount", Value = string.Format("Rs.-{0:N2}", model.DiscountAmount) });
            record.EstimateSummary.Add(new EstimateBillRow { Type = "Total", Name = "Total", Value = string.Format("Rs.{0:N2}", model.CustomerAmount) });


            return record;
        }

        #endregion

        #region Orders
        /// <summary>
        /// Hires the employee for the lead. It returns the backend response when the request task
        /// ran to completion. A faulted or canceled task leaves the new empty response in place,
        /// and exceptions are traced.
        /// </summary>
        public async Task<HireCrewThrowEstimateResponse> HireCrewThrowEstimate(Guid employeeId, Guid leadId)
        {
            var service = Registry.ApiService();
            HireCrewThrowEstimateResponse response = new HireCrewThrowEstimateResponse();
            try
            {
                await service.ExecuteAsync<HireCrewThrowEstimateResponse>(new HireCrewThrowEstimateRequest() { EmployeeId = employeeId, LeadId = leadId })
                    .ContinueWith(x =>
                    {
                        if (x.Status == TaskStatus.RanToCompletion && x.IsCompleted)
                        {
                            response = x.Result;
                        }
                    });
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToLogString());
            }
            return response;
        }

        /// <summary>
        /// Maps orders to hire cards with fallbacks: a null StartDate gives "NA", an empty
        /// Description gives "NA", and an empty CrewImage gives "noimage.jpg". Other images go
        /// through ProfileSource. Example: EstimatedAmount 1200 gives "Rs.1200".
        /// </summary>
        private List<HireViewModel> TransformToHireViewModel(List<CustomerOrder> model)
        {
            return model.Select(m => new HireViewModel
            {
                Program = m.SubProgramName,
                CreatedDate = CommonHelper.TimeAgo(m.Created),
                Crew = m.Name,
                EstimatedAmount = "Rs." + m.EstimatedAmount.ToString(),
                InstallDate = m.StartDate == null ? "NA" : "Install: " + m.StartDate.Value.ToShortDateString(),
                ProjectDesc = string.IsNullOrEmpty(m.Description) ? "NA" : m.Description,
                CrewImage = string.IsNullOrEmpty(m.CrewImage) ? "noimage.jpg" : GaltaNia.Helpers.CommonHelper.ProfileSource(m.CrewImage),
                Type = m.Type,
                IsActive = m.IsActive,                
                OrderId = m.Id
            }).ToList();
        }

        #endregion

        /// <summary>
        /// Returns true only when the backend Result is true, which equals returning Result.
        /// Exceptions propagate.
        /// </summary>
        public async Task<bool> EditJobDetal(JobDetailModel model)
        {
            var result = false;
            var response = await Registry.ApiService().ExecuteAsync<EditJobDetailResponse>(new EditJobDetailRequest() { Model = model });
            if (response.Result)
            {
                result = response.Result;
            }
            return result;
        }

        /// <summary>
        /// Returns the backend's Result as is; failures still surface as
        /// exceptions.
        /// </summary>
        public async Task<bool> EditLaborDetail(LaborDetailModel model)
        {
            var result = false;
            var service = Registry.ApiService();

            try
            {
                // The request goes out with the labor section as edited. Its bool Result is passed
                // back unchanged.
                var response = await service.ExecuteAsync<EditLaborDetailResponse>(new EditLaborDetailRequest() { Model = model });
                result = response.Result;

            }
            catch (Exception ex)
            {
                throw ex;
            }




            return result;
        }

        /// <summary>
        /// Returns true only when the backend Result is true. There is no catch.
        /// </summary>
        public async Task<bool> EditMaterialDetail(MaterialDetailModel model)
        {
            var result = false;
            var response = await Registry.ApiService().ExecuteAsync<EditMaterialDetailResponse>(new EditMaterialDetailRequest() { Model = model });
            if (response.Result)
            {
                result = response.Result;
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the backend Result is true. There is no catch.
        /// </summary>
        public async Task<bool> EditJobSummary(JobSummaryModel model)
        {
            var result = false;
            var response = await Registry.ApiService().ExecuteAsync<EditJobSummaryResponse>(new EditJobSummaryRequest() { Model = model });
            if (response.Result)
            {
                result = response.Result;
            }
            return result;
        }

        /// <summary>
        /// Sends the edited address section and returns Result directly. Exceptions are rethrown.
        /// </summary>
        public async Task<bool> EditLeadJobAddress(JobAddressModel model)
        {
            var result = false;
            var service = Registry.ApiService();

            try
            {
                var response = await service.ExecuteAsync<EditLeadJobAddressResponse>(new EditLeadJobAddressRequest() { Model = model });
                result = response.Result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the backend Result is true. There is no catch.
        /// </summary>
        public async Task<bool> EditImage(ImageViewModel model)
        {
            var result = false;
            var response = await Registry.ApiService().ExecuteAsync<EditImageResponse>(new EditImageRequest() { Model = model });
            if (response.Result)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sends the whole service list together with the lead id in one request and returns
        /// Result. There is no catch.
        /// </summary>
        public async Task<bool> EditJobServices(List<ServiceModel> model, Guid LeadId)
        {
            var response = await Registry.ApiService().ExecuteAsync<EditLeadJobServicesResponse>(new EditLeadJobServicesRequest() { Model = model, LeadId = LeadId });
            return response.Result;
        }
    }
}
