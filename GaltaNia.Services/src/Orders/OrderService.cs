/*
 * Client-side order service: each public method builds one request object, sends it through the
 * ApiService taken from Registry, and maps the reply into models or view models for the app.
 * Customer-scoped calls take the id from LoggedInUser.CustomerId, so a user must be signed in
 * before they run. Error handling differs per method: most catch and return an empty model, false
 * or a fresh response, while GetSubprogramServices, AddImage, SaveOrder, CancelOrder and
 * GetMessagesByOrder let exceptions reach the caller. Private helpers turn raw orders into display
 * rows with "Rs." amounts and dd/MM/yyyy dates. GetServiceHeading alone reads the in-memory
 * database instead of the API.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using GaltaNia.Api;
using GaltaNia.Crews;
using GaltaNia.Helpers;
using GaltaNia.Identity;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Logging;
using GaltaNia.Notes;
using GaltaNia.Orders.ViewModel;
using Xamarin.Forms;

namespace GaltaNia.Orders
{
   

    public class OrderService : IOrderService
    {
        public async Task<ICollection<ProjectModel>> GetCustomerProjectsAsync()
        {
            // Returned when Data is null or the call throws; the bare catch swallows every
            // exception, so a failed call and a customer with no projects look the same to the
            // caller.
            var projects = new List<ProjectModel>();
            IApiService apiService = Registry.ApiService();
            try
            {
                var response =  await apiService.ExecuteAsync<GetCustomerProjectsResponse>(new GetCustomerProjectsRequest() { CustomerId = LoggedInUser.CustomerId });

                if (response.Data != null)
                {
                    return response.Data.Projects;
                }
            }
            catch  { }
           

            return projects;
        }

        public async Task<bool> HireCrew(HireCrewModel model)
        {
            try
            {
                var result = await Registry.ApiService().ExecuteAsync<HireCrewResponse>(new HireCrewRequest()
                {Model = model});

                // Results.IsSuccess carries the server's verdict; any exception, including one
                // from a missing Results, is logged and reported as false.
                return result.Results.IsSuccess;
            }
            catch (Exception ex)
            {
                Logger.LogException("", ex);
                return false;
            }
        }

        /// <summary>
        /// Each row shows its own order's install date, or "NA" when the order has no StartDate.
        /// </summary>
        List<HireViewModel> TransformToHireViewModel(List<CustomerOrder> model)
        {
            // An empty Description becomes "NA" and an empty CrewImage becomes "noimage.jpg";
            // otherwise CrewImage goes through CommonHelper.ProfileSource. With no StartDate the
            // install text is "NA, " plus TimeFrame, e.g. "NA, Morning"; with one it is "Install:
            // dd/MM/yyyy, Morning".
            return model.Select(m => new HireViewModel

            {
                Program = m.SubProgramName,
                 
                CreatedDate=CommonHelper.TimeAgo(m.Created),
                Crew = m.Name,
                EstimatedAmount="Rs." + m.EstimatedAmount.ToString(),
                InstallDate= string.Format("{0}, {1}",  m.StartDate!=null?"Install: "+ m.StartDate.Value.ToString("dd/MM/yyyy"):"NA", m.TimeFrame),
                ProjectDesc=string.IsNullOrEmpty(m.Description)?"NA":m.Description,
                CrewImage=string.IsNullOrEmpty(m.CrewImage)?"noimage.jpg":CommonHelper.ProfileSource(m.CrewImage),
                Type=m.Type,
                IsActive=m.IsActive,
                OrderId=m.Id,
                OrderNo=m.OrderNbr

            })
            .ToList();
        }
        public async Task<ObservableCollection<ProjectViewGroup>> GetCustomerOrders()
        {
            var Projects = new ObservableCollection<ProjectViewGroup>();
            try
            {
                // ContinueWith runs whether the request succeeded, faulted or was cancelled. The
                // status check means only a completed, error-free response is grouped, and
                // awaiting the continuation keeps Projects filled before it is returned. A faulted
                // request therefore yields an empty collection without reaching the catch.
                await Registry.ApiService().ExecuteAsync<GetCustomerOrdersResponse>(new GetCustomerOrdersRequest() { CustomerId = LoggedInUser.CustomerId }).ContinueWith(x =>
                {
                    if (x.Status == TaskStatus.RanToCompletion && x.IsCompleted && !x.Result.Errors.Any())
                    {
                        
                        // Gives one group per distinct Type, in the order each Type first appears
                        // in Data, with orders keeping their server order inside a group. For
                        // example, types A, B, A give group A with the first and third orders,
                        // then group B.
                        foreach (var item in x.Result.Data.GroupBy(g => g.Type))
                        {
                            ProjectViewGroup pv = new ProjectViewGroup();
                            pv.Type = item.Key;
                            foreach (var subitem in item)
                            {
                                pv.Add(subitem);
                            }
                            Projects.Add(pv);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                
                // Exceptions thrown inside the continuation, such as from a null Data, surface
                // here through the await and leave Projects empty or partly filled.
                Trace.TraceError(ex.ToLogString());
             
            }
              
         

            return Projects;
        }
        public async Task<List<LeadOrderCombinationModel>> GetAllCustomerOrders()
        {
            var projects = new List<LeadOrderCombinationModel>();
            try
            {

      

           // Sends the same request with the same success check as GetCustomerOrders, but copies
           // the orders into one flat list without grouping.
           await Registry.ApiService().ExecuteAsync<GetCustomerOrdersResponse>(new GetCustomerOrdersRequest() { CustomerId = LoggedInUser.CustomerId }).ContinueWith(x =>
            {
                if (x.Status == TaskStatus.RanToCompletion && x.IsCompleted && !x.Result.Errors.Any())
                {

                            foreach (var item in x.Result.Data)
                            {
                                projects.Add(item);
                            }
                       

                    
                }
            });
            }
            catch (Exception ex)
            {

                Trace.TraceError(ex.ToLogString());

            }



            return projects;
        }
        public async Task<CustomerOrder> GetCustomerOrder(Guid orderId)
        {
            var Order = new CustomerOrder();
            var apiService = Registry.ApiService();
            try
            {
                var response = await apiService.ExecuteAsync<GetCustomerOrderResponse>(new GetCustomerOrderRequest() { OrderId = orderId });
            

                // The response's Data is returned as is; only an exception falls through to the
                // empty CustomerOrder created above.
                return response.Data;
            }
            catch
            {

            }

            return Order;
        }

        public async Task<List<ServiceModel>> GetSubprogramServices(Guid subProgramId)
        {
            var services = new List<ServiceModel>();
                // There is no try/catch here, so a failed request throws to the caller; only a
                // null Services list maps to an empty result.
                var response = await Registry.ApiService().ExecuteAsync<GetSubProgramServicesResponse>(new GetSubProgramServicesRequest() { SubProgramId = subProgramId });

            if (response.Services != null)
            {
                return response.Services.ToList();
            }

            return services;
        }
        public async Task<GetSubProgramServicesResponse> GetSubprogramMetaData(Guid subProgramId)
        {
            // Starts as an empty response, so a request that throws still returns a non-null
            // object rather than null.
            var response =new GetSubProgramServicesResponse();
            try
            {
                // Sends the same request as GetSubprogramServices but keeps the whole response,
                // not only its Services list.
                response =
 await Registry.ApiService()
     .ExecuteAsync<GetSubProgramServicesResponse>(
         new GetSubProgramServicesRequest() { SubProgramId = subProgramId });

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToLogString());
            }
            return response;

           
        }
        public async Task<OrderEstimateDetailViewModel> GetCustomerOrderWithEstimate(Guid orderId)
        {
            var Order = new OrderEstimateDetailViewModel();
            var apiService = Registry.ApiService();
            try
            {
                var response = await apiService.ExecuteAsync<GetCustomerOrderWithEstimateResponse>(new GetCustomerOrderWithEstimateRequest() { OrderId = orderId });
                // A null response returns the empty view model. Exceptions from the request or
                // from TransformOrderDetail are swallowed the same way, leaving ProProfile,
                // JobSummary, JobDetail and JobAddress null and the lists empty.
                if (response != null)
                {
                    return TransformOrderDetail(response.Data);
                }
            }
            catch
            {

            }

            return Order;
        }

        /// <summary>
        /// Builds the estimate view: profile, summary, job detail, address with a static map image,
        /// and an itemised bill. A missing JobStart leaves the date part of JobTime blank, and both
        /// detail lists must be non-null.
        /// </summary>
        OrderEstimateDetailViewModel TransformOrderDetail(HireDetailViewModel model)
        {

            // Review reads, for example, Rating 4.5 and ReviewCount 12 as "4.5( 12 Reviews )". The
            // map URL formats latitude and longitude with the invariant culture, so the decimal
            // separator stays a dot in any device locale, and pins a green marker labelled S at
            // zoom 17 on a 400x400 image.
            OrderEstimateDetailViewModel viewModel = new OrderEstimateDetailViewModel()
            {

                ProProfile = new ProProfileViewModel()
                {
                    Address = model.Address,
                    Rating = model.Rating.ToString(),
                    Review = model.Rating.ToString() + "( " + model.ReviewCount.ToString() + " Reviews )",
                    BusinessName = model.BusinessName,
                    ProfileImage = CommonHelper.ProfileSource(model.ProfileImage)
                },
                JobSummary = new Orders.ViewModel.JobSummaryModel()
                {

                     
                        Amount="Rs."+model.Amount.ToString(),
                        OrderNo=model.OrderNo,
                        PaymentType=model.PaymentType,
                        JobTitle=model.SubProgram,
                        Created=CommonHelper.TimeAgo(model.Created)
                   
                },
                JobDetail=new Orders.ViewModel.JobDetailModel()
                {
                    Detail=model.ProjectDescription,
                    JobAppt=model.JobAppt,
                    JobStart=model.JobStart,
                    JobEnd=model.JobEnd,
                    JobTime=string.Format("{0}, {1}",model.JobStart?.ToString("dd/MM/yyyy"),model.JobTime)
                },
                JobAddress=new JobAddressModel()
                {
                    Address=model.JobAddress,
                    CityPlusCountry=model.JobCity,
                    LocationImage= string.Format(System.Globalization.CultureInfo.InvariantCulture, "https://maps.googleapis.com/maps/api/staticmap?center={0},{1}&markers=color:{2}%7Clabel:S%7C{0},{1}&zoom=17&size=400x400", model.Latitude, model.Longitude, "Green")
                },
                JobId=model.JobId,
                OrderId=model.OrderId,
                LeadId=model.LeadId,
                LabourDetail=model.LaborDetail,
                MaterialDetail=model.MaterialDetail,
                Phone=model.PhoneNumber,
                EmployeeId=model.EmployeeId,
                SubProgramId = model.SubProgramId,
                BusinessName=model.BusinessName,
                EmployeeRating=model.EmployeeRating,
                EmployeeReview=model.EmployeeReview,
                OrderNo = model.OrderNo,
                OtherRequirments = model.SurveyAnswers
                


            };

            // Each labour line becomes a "Service Charges" row. For example, Quantity 2,
            // Description "Tap fitting", Amount 150 and Total 300 give Name "2 Tap fitting x
            // Rs.150.00" and Value "Rs.300.00"; N2 adds two decimals and the current culture's
            // group separators.
            if (model.LaborDetail.Count>0)
            {
                foreach (var row in model.LaborDetail)
                {
                    viewModel.EstimateSummary.Add(

                            new EstimateBillRow() {

                                Type="Service Charges",
                                Name=string.Format("{0} {1} x Rs.{2:N2}",row.Quantity,row.Description,row.Amount),
                                Value=string.Format("Rs.{0:N2}",row.Total)
                            }
                        );
                }
            }
            // Material lines follow the labour lines with the same formatting, so the bill lists
            // all service charges before any material charges.
            if (model.MaterialDetail.Count > 0)
            {
                foreach (var row in model.MaterialDetail)
                {
                    viewModel.EstimateSummary.Add(
                            new EstimateBillRow()
                            {

                                Type = "Material Charges",
                                Name = string.Format("{0} {1} x Rs.{2:N2}", row.Quantity, row.Description, row.Amount),
                                Value = string.Format("Rs.{0:N2}", row.Total)
                            }
                        );
                }
            }


            // The three summary rows are appended even when both detail lists are empty, always in
            // the order Sub Total, Discount, Total.
            viewModel.EstimateSummary.Add(
                           new EstimateBillRow()
                           {

                               Type = "Sub Total",
                               Name = "Sub Total",
                               Value = string.Format("Rs.{0:N2}", model.SubTotal)
                           }
                       );

            // The minus sign is part of the format, so a DiscountAmount of 50 shows as
            // "Rs.-50.00", and a zero discount still gets a row reading "Rs.-0.00".
            viewModel.EstimateSummary.Add(
                          new EstimateBillRow()
                          {

                              Type = "Discount",
                              Name = "Discount",
                              Value = string.Format("Rs.-{0:N2}", model.DiscountAmount)
                          }
                      );


         

            // Total shows the server's CustomerAmount as given; it is not computed here from
            // SubTotal and DiscountAmount.
            viewModel.EstimateSummary.Add(
                          new EstimateBillRow()
                          {

                              Type = "Total",
                              Name = "Total",
                              Value = string.Format("Rs.{0:N2}", model.CustomerAmount)
                          }
                      );

                
            return viewModel;
        }

        public async Task<List<ImageViewModel>> GetCustomerOrderImages(Guid orderId)
        {
            var model = new List<ImageViewModel>();
            IApiService apiService = Registry.ApiService();
            try
            {
                var response =  await apiService.ExecuteAsync<GetCustomerOrderImagessResponse>(new GetCustomerOrderImagesRequest() { OrderId =orderId });
                // Data is returned only when it has items; an empty list returns the fresh list
                // instead, and a null Data throws inside the try and is logged, giving the same
                // empty result.
                if(response.Data.Count>0)
                {
                    return response.Data;
                }
            }
            catch(Exception ex)
            {
                Trace.TraceError(ex.ToLogString());
                return model;
            }
            return model;
        }

        public async Task<bool> AddImage(AddImageViewModel model)
        {
            IApiService apiService = Registry.ApiService();
            var reuslt = false;
            
                // Unlike RemoveImage this has no exception handling, so a failed request
                // propagates; only a true Result counts as success.
                var response = await apiService.ExecuteAsync<AddCustomerOrderImageResponse>(new AddCustomerOrderImageRequest() { Model = model });
                if (response.Result)
                {
                    reuslt= true;
                }
           
            return reuslt;
        }

        public async Task<bool> RemoveImage(Guid ImageId)
        {
            IApiService apiService = Registry.ApiService();
            var reuslt = false;
            try
            {
                // Any exception is logged by its message only and reported as false.
                var response = await apiService.ExecuteAsync<RemoveOrderImageResponse>(new RemoveOrderImageRequest() { ImageId = ImageId});
                if (response.Result)
                {
                    reuslt = true;
                }
            }
            catch(Exception ex)
            {
                Trace.TraceError(ex.Message);
                reuslt = false;
            }

            return reuslt;
        }

        public async  Task<List<Notes.NoteModel>> GetCustomerOrderNotes(Guid OrderId)
        {
            var Notes = new List<Notes.NoteModel>();
            IApiService apiService = Registry.ApiService();
            try
            {
                var response = await apiService.ExecuteAsync<GetOrderNotesResponse>(new GetOrderNotesRequest() { OrderId = OrderId });
                // Null and empty Data both fall back to the empty list; exceptions are logged by
                // message and also give the empty list.
                if(response.Data!=null && response.Data.Count > 0)
                {
                    Notes = response.Data.ToList();
                }
                

            }
            catch(Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return Notes;
        }

        public async Task<bool> SaveOrderNote(AddOrderNoteModel model)
        {
            try
            {
                var response = await Registry.ApiService().ExecuteAsync<AddOrderNoteResponse>(new AddOrderNoteRequest() { Model = model });
                // The response's Results value is returned directly as the success flag, while
                // exceptions are logged and give false.
                return response.Results;
            }
            catch (Exception ex)
            {
                Logger.LogException("", ex);
                return false;
            }
        }

        public async Task<bool> SaveOrder(SaveOrderModel model)
        {
            
                // Exceptions from the request reach the caller; the save counts as successful only
                // when Results.IsSuccess is true.
                var response = await Registry.ApiService().ExecuteAsync<SaveOrderResponse>(new SaveOrderRequest() { Model = model });
                return response.Results.IsSuccess;
         
           
        }


        public async Task<bool> CancelOrder(CancelOrderModel model)
        {

            // Follows the same pattern as SaveOrder: there is no catch, and success comes from
            // Results.IsSuccess.
            var response = await Registry.ApiService().ExecuteAsync<CancelOrderResponse>(new CancelOrderRequest() { Model = model });
            return response.Results.IsSuccess;


        }

        public async Task<List<MessageCellModel>> GetMessagesByOrder()
        {
            var Messages = new List<MessageCellModel>();
            IApiService apiService = Registry.ApiService();
            try
            {
                // Fetches messages for all of the logged-in customer's orders. Null or empty Data
                // gives an empty list, while exceptions are rethrown to the caller.
                var response = await apiService.ExecuteAsync<GetMessagesByOrderResponse>(new GetMessagesByOrderRequest() {CustomerId = LoggedInUser.CustomerId });
                if (response.Data != null && response.Data.Count>0)
                {
                    Messages = response.Data.ToList();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Messages;
        }

        public SubProgram GetServiceHeading(Guid subProgramId)
        {

            // Reads the local in-memory database, not the API, and returns the default value when
            // no SubProgram has the given id.
            return Registry.InMemoryDb().Select<SubProgram>(p => p.Id == subProgramId).FirstOrDefault();

        }
    
    }
}
