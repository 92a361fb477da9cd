/*
 * Keeps a local in-memory copy of the mobile home catalogue in step with the server and builds
 * view models from it. SyncMobileHomeData fetches one response and reconciles seven record sets in
 * turn (categories, featured programs, sub-programs, programs, states, cities and areas). For each
 * set it inserts unknown ids, overwrites fields on known ids and deletes stored ids the server no
 * longer sends. The read methods query the same store from Registry.InMemoryDb(), so they only see
 * what an earlier sync wrote, and they join records in memory through ProgramCategoryId, ProgramId
 * and FeaturedProgramId. ChangePassword stands apart and only forwards a request to the API.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using GaltaNia.Api;
using GaltaNia.Data;
using GaltaNia.Logging;

namespace GaltaNia.Admin
{
    public class AdminService : IAdminService
    {
        /// <summary>
        /// Always returns true when it finishes, including when the response carries no Data and
        /// nothing is changed. Exceptions from the API call or from a null server id are not caught
        /// here and reach the caller.
        /// </summary>
        public async Task<bool> SyncMobileHomeData()
        {
            // Every query below filters on Id != Guid.Empty, so a stored row whose id is
            // Guid.Empty is never read, updated or deleted by this sync.
            Guid emptyGuid = Guid.Empty;


            var response = await Registry.ApiService().ExecuteAsync<GetMobileHomeDataResponse>(new GetMobileHomeDataRequest { });

            IInMemoryDb db = Registry.InMemoryDb();

            // With null Data the local store is left exactly as it was, so stale data stays until
            // a later sync returns data.
            if (response.Data != null)
            {
                //save to local db : categories

                ProgramCategory[] existingCategories = db.Query<ProgramCategory>(x => x.Id != emptyGuid).ToArray();

                // existingCategories was captured before this loop, so rows inserted here are not
                // in it and cannot be picked up by the deletion pass below.
                foreach (var each in response.Data.Categories)
                {
                   ProgramCategory existingOne = existingCategories.Where(x => x.Id == each.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        ProgramCategory newOne = new ProgramCategory();
                        // Id is nullable on the server item; a null Id makes .Value throw
                        // InvalidOperationException and aborts the whole sync part way through.
                        newOne.Id = each.Id.Value;
                        newOne.Name = each.Name;
                        newOne.UrduName = each.UrduName;
                        newOne.UrduDescription = each.UrduDescription;
                        newOne.IconImage = each.IconImage;
                        newOne.TileFilePath = each.TileFilePath;
                        newOne.SortingOrder = each.SortingOrder;
                        newOne.ProgramCategoryDisplayName = each.ProgramCategoryDisplayName;
                        db.Insert(newOne);
                    }
                    else
                    {
                        // A known category is updated by assigning onto the object the snapshot
                        // query returned; Id is kept and every other synced field is overwritten
                        // with the server value, even when that value is null.
                        existingOne.TileFilePath = each.TileFilePath;
                        existingOne.Name = each.Name;
                        existingOne.IconImage = each.IconImage;
                        existingOne.SortingOrder = each.SortingOrder;
                        existingOne.UrduName = each.UrduName;
                        existingOne.UrduDescription = each.UrduDescription;
                        existingOne.ProgramCategoryDisplayName = each.ProgramCategoryDisplayName;
                    }
                }
                //remove any category , if deleted at server

                var deletedCategories = existingCategories.Where(p => !(response.Data.Categories.Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                // Example: stored ids {A, B}, server ids {B, C}. B was updated, C inserted above,
                // and only A is deleted here. The server id array is rebuilt for each stored row
                // while filtering, so the cost grows with stored rows times server rows.
                foreach (var each in deletedCategories)
                {
                    db.Delete(each);
                }



                //save to local db : featured programs

                FeaturedProgram[] existingFeaturedPrograms = db.Query<FeaturedProgram>(x => x.Id != emptyGuid).ToArray();

                // Featured programs follow the same insert, update, delete pattern; SubProgramIds
                // is copied as sent in SelectedSubPrograms and not checked against the stored
                // sub-programs.
                foreach (var each in response.Data.FeaturePrograms)
                {
                    FeaturedProgram existingOne = existingFeaturedPrograms.Where(x => x.Id == each.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        FeaturedProgram newOne = new FeaturedProgram();
                        newOne.Id = each.Id.Value;
                        newOne.Name = each.Name;
                        newOne.UrduName = each.UrduName;
                        newOne.UrduDescription = each.UrduDescription;
                        newOne.SortingOrder = each.SortingOrder;
                        newOne.SubProgramIds = each.SelectedSubPrograms;
                        db.Insert(newOne);
                    }
                    else
                    {
                        existingOne.Name = each.Name;
                        existingOne.SortingOrder = each.SortingOrder;
                        existingOne.SubProgramIds = each.SelectedSubPrograms;
                        existingOne.UrduName = each.UrduName;
                        existingOne.UrduDescription = each.UrduDescription;
                    }
                }
                //remove any featured program , if deleted at server

                var deletedFeaturedPrograms = existingFeaturedPrograms.Where(p => !(response.Data.FeaturePrograms.Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                foreach (var each in deletedFeaturedPrograms)
                {
                    db.Delete(each);
                }


                //save to local db : SubPrograms

                var existingSubPrograms = db.Query<SubProgram>(x => x.Id != emptyGuid).ToArray();
                // Only sub-programs visible to customers are inserted or updated. The deletion
                // pass below checks against the visible items only, so hidden ones are removed.
                foreach (var item in response.Data.SubPrograms.Where(p=>p.IsVisibleForCustomer))
                {
                    // Lookup is by id against the snapshot taken before this loop, so a server
                    // list with the same id twice inserts the first and then treats the second as
                    // an insert again.
                    SubProgram existingOne = existingSubPrograms.Where(x => x.Id == item.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        SubProgram newOne = new SubProgram();
                        newOne.Id = item.Id.Value;
                        newOne.Name = item.SubProgramName;
                        newOne.TileFilePath = item.TileFilePath;
                        newOne.DetailFilePath = item.DetailFilePath;
                        newOne.FeaturedProgramId = item.FeaturedProgramId;
                        newOne.ProgramId = item.ProgramId;
                        newOne.UrduName = item.UrduName;
                        newOne.UrduDescription = item.UrduDescription;
                        newOne.AccountCode = item.AccountCode;
                        newOne.SortingOrder = item.SortingOrder;
                        newOne.IsFeatured = item.IsFeatured;
                        newOne.Description = item.Description;
                        newOne.Keywords = item.Keywords;
                        newOne.IsQuantityNotNeeded = item.IsQuantityNotNeeded;
                        // Always true at this point, because the loop only walks items with
                        // IsVisibleForCustomer set.
                        newOne.IsVisibleForCustomer = item.IsVisibleForCustomer;
                        newOne.ShowQuantityStep = item.ShowQuantityStep;
                        newOne.ServicesHeading = item.ServicesHeading;
                        newOne.ServicesHeadingUrdu = item.ServicesHeadingUrdu;
                        db.Insert(newOne);
                    }
                    else
                    {

                        existingOne.TileFilePath = item.TileFilePath;
                        existingOne.DetailFilePath = item.DetailFilePath;
                        existingOne.Name = item.SubProgramName;
                        existingOne.UrduName = item.UrduName;
                        existingOne.UrduDescription = item.UrduDescription;
                        existingOne.FeaturedProgramId = item.FeaturedProgramId;
                        existingOne.ProgramId = item.ProgramId;
                        existingOne.AccountCode = item.AccountCode;
                        existingOne.SortingOrder = item.SortingOrder;
                        existingOne.IsFeatured = item.IsFeatured;
                        existingOne.Description = item.Description;
                        existingOne.Keywords = item.Keywords;
                        existingOne.IsQuantityNotNeeded = item.IsQuantityNotNeeded;
                        // Also always true here, for the same reason as on insert.
                        existingOne.IsVisibleForCustomer = item.IsVisibleForCustomer;
                        existingOne.ShowQuantityStep = item.ShowQuantityStep;
                        existingOne.ServicesHeading = item.ServicesHeading;
                        existingOne.ServicesHeadingUrdu = item.ServicesHeadingUrdu;
                    }
                }
                //remove any Sub program  , if deleted at server

                var deletedSubPrograms = existingSubPrograms.Where(p => !(response.Data.SubPrograms.Where(x => x.IsVisibleForCustomer).Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                // Example: stored sub-program S was visible at the last sync and now arrives with
                // IsVisibleForCustomer false. S is not in the visible id set, so it is deleted
                // here even though the server still sends it.
                foreach (var each in deletedSubPrograms)
                {
                    //remove from local db
                    db.Delete(each);
                }


                //save to local db : Programs

                var existingProgram = db.Query<Program>(x => x.Id != emptyGuid).ToArray();
                // Unlike sub-programs, every program in the response is kept; there is no
                // visibility filter.
                foreach (var item in response.Data.Programs)
                {
                    Program existingOne = existingProgram.Where(x => x.Id == item.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        Program newOne = new Program();
                        newOne.Id = item.Id.Value;
                        newOne.Name = item.Name;
                        // The server's TileFilePath is stored under the local name TileImage;
                        // GetProgramDataForList and GetProgramsDataForList do not read it.
                        newOne.TileImage = item.TileFilePath;
                        newOne.UrduName = item.UrduName;
                        newOne.UrduDescription = item.UrduDescription;
                        
                        newOne.SortingOrder = item.SortingOrder;
                        newOne.ProgramCategoryId = item.ProgramCategoryId;
                        db.Insert(newOne);
                    }
                    else
                    {

                        existingOne.TileImage = item.TileFilePath;
                        existingOne.Name = item.Name;
                        existingOne.UrduName = item.UrduName;
                        existingOne.UrduDescription = item.UrduDescription;
                        
                        existingOne.SortingOrder = item.SortingOrder;
                        existingOne.ProgramCategoryId = item.ProgramCategoryId;
                    }
                }
                //remove any programs , if deleted at server

                var deletedPrograms = existingProgram.Where(p => !(response.Data.Programs.Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                foreach (var each in deletedPrograms)
                {
                    //remove from local db
                    db.Delete(each);
                }


                //save to local db : state

                var existingState = db.Query<State>(x => x.Id != emptyGuid).ToArray();
                // Only Name is kept for a state; the Id links it to cities through City.StateId.
                foreach (var item in response.Data.States)
                {
                    State existingOne = existingState.Where(x => x.Id == item.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        State newOne = new State();
                        newOne.Id = item.Id.Value;
                        newOne.Name = item.Name;
                        db.Insert(newOne);
                    }
                    else
                    {
                        existingOne.Name = item.Name;
                    }
                }
                //remove any state , if deleted at server

                var deletedStates = existingState.Where(p => !(response.Data.States.Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                foreach (var each in deletedStates)
                {
                    //remove from local db
                    db.Delete(each);
                }


                //save to local db : City

                var existingCity = db.Select<City>(x => x.Id != emptyGuid).ToArray();
                // Cities are synced after states but nothing checks that StateId refers to a
                // stored state; the same holds for Area.CityId below.
                foreach (var item in response.Data.Cities)
                {
                    City existingOne = existingCity.Where(x => x.Id == item.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        City newOne = new City();
                        newOne.Id = item.Id.Value;
                        newOne.Name = item.Name;
                        newOne.StateId = item.StateId;
                        newOne.SortingOrder = item.SortingOrder;
                        db.Insert(newOne);
                    }
                    else
                    {
                        existingOne.Name = item.Name;
                        existingOne.SortingOrder = item.SortingOrder;
                        existingOne.StateId = item.StateId;
                    }
                }
                //remove any City , if deleted at server

                var deletedCity = existingCity.Where(p => !(response.Data.Cities.Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                foreach (var each in deletedCity)
                {
                    //remove from local db
                    db.Delete(each);
                }



                //save to local db : Area

                var existingArea = db.Select<Area>(x => x.Id != emptyGuid).ToArray();
                // Areas are the last set reconciled, so a failure in any earlier section leaves
                // them untouched for this run.
                foreach (var item in response.Data.Areas)
                {
                    Area existingOne = existingArea.Where(x => x.Id == item.Id).FirstOrDefault();
                    if (existingOne == null)
                    {
                        Area newOne = new Area();
                        newOne.Id = item.Id.Value;
                        newOne.Name = item.Name;
                        newOne.CityId = item.CityId;

                        db.Insert(newOne);
                    }
                    else
                    {
                        existingOne.Name = item.Name;
                        existingOne.CityId = item.CityId;
                    }
                }
                //remove any Area , if deleted at server
                var deletedArea = existingArea.Where(p => !(response.Data.Areas.Select(x => x.Id).ToArray().Contains(p.Id))).ToArray();
                foreach (var each in deletedArea)
                {
                    //remove from local db
                    db.Delete(each);
                }

            }

            // Reached whenever no exception was thrown, whether or not Data was present.
            return true;
        }

        /// <summary>
        /// Builds the home screen model from the store alone with no server call. Categories and
        /// featured programs come back in store order with no sorting applied.
        /// </summary>
        public MobileHomeModel GetMobileHomeData()
        {
            Guid emptyGuid = Guid.Empty;

            MobileHomeModel result = new MobileHomeModel();

            IInMemoryDb db = Registry.InMemoryDb();


            var categories = db.Query<ProgramCategory>(x => x.Id != emptyGuid).ToArray();
            var featuredPrograms = db.Query<FeaturedProgram>(x => x.Id != emptyGuid).ToArray();
            var subPrograms = db.Query<SubProgram>(x => x.Id != emptyGuid).ToArray();

            result.Categories = categories.Select(x => new ProgramCategoryModel
            {
                Id = x.Id,
                Name = x.Name,
                TileFilePath = x.TileFilePath,
                ProgramCategoryDisplayName=x.ProgramCategoryDisplayName,
                UrduName = x.UrduName,
                UrduDescription = x.UrduDescription

            }).ToList();


            // Each featured program gets the sub-programs whose FeaturedProgramId equals its Id,
            // found by rescanning the whole sub-program array per featured program. A sub-program
            // whose FeaturedProgramId matches no stored featured program appears in no list, and
            // one can belong to at most one featured program.
            result.FeaturePrograms = featuredPrograms.Select(x => new FeatureProgramModel
            {
                Id = x.Id,
                Name = x.Name,
                SortingOrder = x.SortingOrder,
                UrduName = x.UrduName,
                UrduDescription = x.UrduDescription,

                SubProgramModel = (from c in subPrograms
                                   where c.FeaturedProgramId == x.Id
                                   select new SubProgramModel
                                   {
                                       // Sub-programs keep store order here; their SortingOrder is
                                       // copied but not used to order the list.
                                       Id = c.Id,
                                       SubProgramName = c.Name,
                                       
                                       
                                       ProgramId=c.ProgramId,
                                       TileFilePath = c.TileFilePath,
                                       DetailFilePath = c.DetailFilePath,
                                       AccountCode = c.AccountCode,
                                       SortingOrder = c.SortingOrder,
                                       UrduName = c.UrduName,
                                       UrduDescription = c.UrduDescription,
                                       ShowQuantityStep=c.ShowQuantityStep


                                   }).ToList()
            }).ToList();

            return result;
        }
        /// <summary>
        /// Returns stored categories sorted by ascending SortingOrder; LINQ OrderBy is stable, so
        /// ties keep store order.
        /// </summary>
        public ProgramCategory[] GetCategories()
        {
            IInMemoryDb db = Registry.InMemoryDb();
            Guid emptyGuid = Guid.Empty;
            return db.Query<ProgramCategory>(x => x.Id != emptyGuid).OrderBy(x => x.SortingOrder).ToArray();
        }

        /// <summary>
        /// Works in two steps: collect the ids of programs whose ProgramCategoryId equals Id, then
        /// keep sub-programs whose ProgramId is one of them. Example: category K owns programs P1
        /// and P2, so sub-programs of both come back in one flat array sorted by SortingOrder, not
        /// grouped per program. An unknown Id yields an empty array.
        /// </summary>
        public SubProgram[] GetSubProgramsByCategory(Guid Id)
        {
            IInMemoryDb db = Registry.InMemoryDb();
            Guid emptyGuid = Guid.Empty;
            var programIds = db.Query<Program>(x => x.Id != emptyGuid && x.ProgramCategoryId==Id).Select(c => c.Id).ToArray();
            var allSubPrograms = db.Query<SubProgram>(x => x.Id != emptyGuid).ToArray();
            // Stored sub-programs that have no ProgramId are skipped.
            return allSubPrograms.Where(x => x.ProgramId.HasValue && programIds.Contains(x.ProgramId.Value)).OrderBy(x => x.SortingOrder).ToArray();
        }


        /// <summary>
        /// Returns one group per program in the category, ordered by SortingOrder then Name, each
        /// group holding that program's sub-programs. Programs without sub-programs still produce
        /// an empty group; GetProgramsDataForList differs by leaving them out.
        /// </summary>
        public ObservableCollection<GroupedSubProgramModel> GetProgramDataForList(Guid categoryId)
        {
            ObservableCollection<GroupedSubProgramModel> result = new ObservableCollection<GroupedSubProgramModel>();

            //GET PROGRAM
            IInMemoryDb db = Registry.InMemoryDb();
            Guid emptyGuid = Guid.Empty;
            var programs = db.Query<Program>(x=>x.Id != emptyGuid && x.ProgramCategoryId == categoryId).OrderBy(c => c.SortingOrder).ThenBy(c=>c.Name).ToArray();

            var subPrograms = db.Query<SubProgram>(x => x.Id != emptyGuid).ToArray();
            foreach (var program in programs)
            {
                GroupedSubProgramModel newGroup = new GroupedSubProgramModel();
                newGroup.Name = program.Name;
                newGroup.UrduName = program.UrduName;
                newGroup.SortingOrder = program.SortingOrder;
                newGroup.Id = program.Id;

                // A sub-program with a null ProgramId never equals program.Id, so it is placed in
                // no group.
                var childSubPrograms = subPrograms.Where(c => c.ProgramId == program.Id).OrderBy(c => c.SortingOrder).ThenBy(c=>c.Name).ToArray();

                foreach (var item in childSubPrograms)
                {
                    newGroup.Add(new SubProgramListModel
                    {
                        Name = item.Name,
                        UrduName = item.UrduName,
                        Description = item.Description, 
                        Code = item.AccountCode,
                        Image = Source(item.TileFilePath),
                        Keywords = item.Keywords,
                        SortingOrder = item.SortingOrder,
                        Id = item.Id,
                        ProgramId = item.ProgramId.GetValueOrDefault()
                    });
                }

                result.Add(newGroup);
            }

            return result;
        }

        /// <summary>
        /// Same query and ordering as GetProgramDataForList, but returns view models with
        /// ShowQuantityStep. Programs with no sub-programs are not added, so the count can be lower
        /// than the number of programs in the category.
        /// </summary>
        public List<ProgramViewModel> GetProgramsDataForList(Guid categoryId)
        {
            List<ProgramViewModel> result = new List<ProgramViewModel>();

            //GET PROGRAM
            IInMemoryDb db = Registry.InMemoryDb();
            Guid emptyGuid = Guid.Empty;
            var programs = db.Query<Program>(x => x.Id != emptyGuid && x.ProgramCategoryId == categoryId).OrderBy(c => c.SortingOrder).ThenBy(c => c.Name).ToArray();

            var subPrograms = db.Query<SubProgram>(x => x.Id != emptyGuid).ToArray();
            foreach (var program in programs)
            {
                ProgramViewModel newGroup = new ProgramViewModel();
                newGroup.Name = program.Name;
                newGroup.UrduName = program.UrduName;
                newGroup.SortingOrder = program.SortingOrder;
                newGroup.Id = program.Id;

                var childSubPrograms = subPrograms.Where(c => c.ProgramId == program.Id).OrderBy(c => c.SortingOrder).ThenBy(c => c.Name).ToArray();
                // Adding the group only inside this branch is what drops empty programs from the
                // result.
                if (childSubPrograms.Any())
                {
                    foreach (var item in childSubPrograms)
                    {
                        newGroup.SubPrograms.Add(new SubProgramViewListModel
                        {
                            Name = item.Name,
                            UrduName = item.UrduName,
                            Description = item.Description,
                            Code = item.AccountCode,
                            Image = Source(item.TileFilePath),
                            Keywords = item.Keywords,
                            SortingOrder = item.SortingOrder,
                            Id = item.Id,
                            ProgramId = item.ProgramId.GetValueOrDefault(),
                           ShowQuantityStep=item.ShowQuantityStep
                        });
                    }

                    result.Add(newGroup);
                }
                

                
            }

            return result;
        }



        /// <summary>
        /// Turns a stored file name into a remote image source by plain concatenation. Example:
        /// ImagePath P and name "tile.png" give the Uri P + "tile.png", so P must already end with
        /// any separator it needs. The Uri constructor throws UriFormatException if the joined text
        /// is not an absolute Uri.
        /// </summary>
        ImageSource Source(string name)
        {
            if (!string.IsNullOrEmpty(name))
                return ImageSource.FromUri(new Uri($"{AppSettings.ImagePath}{name}"));

            // Null or empty names return string.Empty, which goes through ImageSource's implicit
            // conversion from string rather than FromUri.
            return string.Empty;
        }


        /// <summary>
        /// Returns true only when the API reports Success. A false Success, or any exception thrown
        /// during the call, yields false. An exception is logged under the label "Change Password"
        /// and is not rethrown.
        /// </summary>
        public async Task<bool> ChangePassword(ChangePasswordModel model)
        {
            bool success = false;
            try
            {
                var response = await Registry.ApiService().ExecuteAsync<ChangePasswordResponse>(new ChangePasswordRequest { Model = model });
                if (response.Success)
                {
                    success = true;

                }


            }
            catch (Exception exception)
            {
                Logger.LogException("Change Password", exception);
            }
            return success;
        }
    }
}
