/*
 * Wraps crew-related API calls. Each method builds a request object, hands it to the API service
 * obtained from Registry, and turns the typed response into a model, a list or a success flag.
 * Only the program lookup catches exceptions; the others let them reach the caller. The review
 * call also logs the server's errors before returning false.
 */
using GaltaNia.Api;
using GaltaNia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GaltaNia.Crews
{
    public class CrewService : ICrewService
    {
        /// <summary>
        /// Returns the response's Data unchanged; both the crew ID and the sub-program ID travel in
        /// the request.
        /// </summary>
        public async Task<CrewModel> GetCrewsById(Guid crewId, Guid subProgramId)
        {
            var model = new CrewModel();
            var userId = Guid.Empty;
            var req = new GetCrewRequest()
            {
                CrewId = crewId,
                SubProgramId= subProgramId
            };
            var res = await Registry.ApiService().ExecuteAsync<GetCrewResponse>(req);
            return res.Data;
        }
        /// <summary>
        /// Returns the response's IsSuccess flag, with the crew ID sent in the request's EmployeeId
        /// field.
        /// </summary>
        public async Task<bool> UpdateCrewView(Guid crewId)
        {

            var req = new UpdateCrewViewRequest()
            {
                EmployeeId = crewId

            };
            var res = await Registry.ApiService().ExecuteAsync<UpdateCrewViewResponse>(req);
            if (res.IsSuccess)
            {
                return true;
            }
            return false;
        }
        public async Task<ICollection<CrewModel>> GetCrewsByProgram(Guid programId)
        {
            List<CrewModel> vm = new List<CrewModel>();
            // Any exception thrown by the call or by copying Data is logged here. The caller then
            // gets the empty list created above instead of an exception.
            try
            {
                var userId = Guid.Empty;
                var req = new GetCrewsRequest()
                {
                    ProgramId = programId
                };
                var res = await Registry.ApiService().ExecuteAsync<GetCrewsResponse>(req);
                vm = res.Data.ToList();
                return vm;
            }
            catch (Exception ex)
            {
                Logger.LogException("", ex);
                return vm;
            }

        }
        /// <summary>
        /// Copies the four filters into one request without checking them, and returns the
        /// response's Data copied into a new list.
        /// </summary>
        public async Task<ICollection<EmployeeSearchModel>> GetCrewsByServicesAndArea(Guid[] serviceIds, string area, DateTime date, string timeframe)
        {
            var model = new List<EmployeeSearchModel>();
            var req = new GetCrewsByServicesAndAreaRequest()
            {
                ServiceIds = serviceIds,
                Area = area,
                Date = date,
                Timeframe = timeframe
            };


            var res = await Registry.ApiService().ExecuteAsync<GetCrewsByServicesAndAreaResponse>(req);
            return res.Data.ToList();
        }
        public async Task<bool> ReviewCrew(ReviewCrewModel model)
        {
            var req = new ReviewCrewRequest()
            {
                Model = model
            };
            var res = await Registry.ApiService().ExecuteAsync<ReviewCrewResponse>(req);
            if (res.IsSuccess)
            {
                return true;
            }
            // On failure the server's errors are joined with commas before false is returned, so
            // errors "A" and "B" are logged as "A,B".
            Logger.LogError("Review Crew", string.Join(",", res.Errors.ToArray()));
            return false;

        }
    }
}
