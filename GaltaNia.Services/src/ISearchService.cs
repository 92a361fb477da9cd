/*
 * Search contract: by term, without a term, or the top five, each returning an array of
 * SearchResults.
 */
using System;
using GaltaNia;
using GaltaNia.Data;

namespace GaltaNia {
	public interface ISearchService {
		SearchResults[] Search(String term);
		SearchResults[] Search();
		SearchResults[] SearchTopFive();
	}
}
