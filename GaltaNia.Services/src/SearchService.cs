/*
 * Finds sub-programs matching what the user types, working only on local data. The constructor
 * copies program categories, programs and sub-programs from Registry.InMemoryDb() into arrays
 * once, and every search reads only those arrays, so rows added to the store later are not seen by
 * that instance. Search(term) matches sub-program names, keywords or parent program names against
 * the lower-cased term and puts prefix matches first. An empty term or Search() gives a short
 * default list, and SearchTopFive gives a fixed set of named services.
 */
using GaltaNia.Data;
using System;
using System.Linq;

namespace GaltaNia
{
    public class SearchService : ISearchService
    {
        /// <summary>
        /// A (smaller table of) program categories that we use locally to store all required program
        /// listing information so that we don't bother by going back to the server when the user starts
        /// typing something--our local LINQ code will take over to find the best matches
        /// (we also store all local programs and subprograms).
        /// </summary>
        private readonly ProgramCategory[] _ProgramCategories;
        /// <summary>
        /// Used only to collect the Ids of programs whose name contains the search term.
        /// </summary>
        private readonly Program[] _Programs;
        private readonly SubProgram[] _SubPrograms;

        /// <summary>
        /// Reads the in-memory store once, so an instance built before the store is filled keeps
        /// empty arrays for its whole life.
        /// </summary>
        public SearchService()
        {
              var context = Registry.InMemoryDb();
              _ProgramCategories = context.Query<ProgramCategory>(x => x.Id != Guid.Empty).ToArray();
              _Programs = context.Query<Program>(x => x.Id != Guid.Empty).ToArray();
              _SubPrograms = context.Query<SubProgram>(x => x.Id != Guid.Empty).ToArray();
        }

        /// <summary>
        /// Lower-cases the term, collects up to 20 hits ordered by SortingOrder then Name, and
        /// finally moves hits whose name starts with the term ahead of the rest, keeping each
        /// group's order. For the term "plu", hits ["Drain Plumbing", "Plumber"] become ["Plumber",
        /// "Drain Plumbing"].
        /// </summary>
        public SearchResults[] Search(string term)
        {
            term = term.ToLowerInvariantSafe();
            var context = Registry.InMemoryDb();
            if (string.IsNullOrWhiteSpace(term))
            {
                return Search();
            }

            // our precious LINQ code where we implement/define our logic to find matches 
            // against our users input are here:  

            var matchingPrograms = (from c
                                            in _Programs
                                    where c.Name.ToLowerInvariantSafe().Contains(term)
                                    select c.Id).ToArray();

            // A sub-program matches when its own name or keywords contain the term, or when its
            // parent program's name does. The 20-item cap is applied before the prefix reordering,
            // so a prefix match sorted 21st is dropped.
            var allResults = (from c
                                              in _SubPrograms
                              where(c.Name.ToLowerInvariantSafe().Contains(term)
                              || (c.ProgramId.HasValue && matchingPrograms.Contains(c.ProgramId.Value))
                              || c.Keywords.ToLowerInvariantSafe().Contains(term)
                              )
                              orderby c.SortingOrder, c.Name
                              select new SearchResults
                              {
                                  Id = c.Id,
                                  Name = c.Name,
                                  ProgramId = c.ProgramId,
                                  UrduName = Resources.Language.IsEnglish() ? string.Empty : c.UrduName,
                                  Description = c.Description,
                                  Code = c.AccountCode,
                                  ShowQuantityStep = c.ShowQuantityStep
                              }).Take(20).ToArray();

            var result = new System.Collections.Generic.List<SearchResults>();
            // Order by "starts with" what the user has been typing
            result.AddRange(allResults.Where(c => c.Name.ToLowerInvariantSafe().StartsWith(term)));
            // plus including whatever is left
            result.AddRange(allResults.Where(c => !c.Name.ToLowerInvariantSafe().StartsWith(term)));

            return result.ToArray();
        }

        /// <summary>
        /// Default list when there is no term: the first five sub-programs ordered by parent
        /// program SortingOrder, then their own SortingOrder, then name. It reads c.Program, so
        /// each sub-program needs its Program set.
        /// </summary>
        public SearchResults[] Search()
        {
            return (from c
                                    in _SubPrograms
                    where c.Id != Guid.Empty
                    orderby c.Program.SortingOrder,c.SortingOrder, c.Name
                    select new SearchResults
                    {
                        Id = c.Id,
                        Name = c.Name,
                        UrduName = Resources.Language.IsEnglish() ? string.Empty : c.UrduName,
                        ProgramId = c.ProgramId,
                        Description = c.Description,
                        Code = c.AccountCode,
                        ShowQuantityStep = c.ShowQuantityStep
                    }).Take(5).ToArray();
        }
        /// <summary>
        /// Keeps only sub-programs whose Name equals one of the fixed strings exactly,
        /// case-sensitively, in the same order as Search(), with at most six results.
        /// </summary>
        public SearchResults[] SearchTopFive()
        {
            string[] programNames = new string[] { "Geyser Install or Repair", "Electrician Services", "AC Install and Repair Services", "Pest Control", "Deep Cleaning Service", "Plumbing Services" };

            return (from c
                                    in _SubPrograms
                    where c.Id != Guid.Empty && programNames.Contains(c.Name)
                    orderby c.Program.SortingOrder,c.SortingOrder, c.Name
                    select new SearchResults
                    {
                        Id = c.Id,
                        Name = c.Name,
                        UrduName = Resources.Language.IsEnglish() ? string.Empty : c.UrduName,
                        ProgramId = c.ProgramId,
                        Description = c.Description,
                        Code = c.AccountCode,
                        ShowQuantityStep = c.ShowQuantityStep
                    }).Take(6).ToArray();
        }
    }
}
