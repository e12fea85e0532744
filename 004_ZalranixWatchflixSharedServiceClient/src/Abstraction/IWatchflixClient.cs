/*
 * Names the three reads the app makes from the API, for watches, featured watches and categories;
 * each takes a filter DTO and returns its list inside a ServiceResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalranix.Watchflix.Shared.Models.Dtos;

namespace Zalranix.Watchflix.Shared.ServiceClient.Abstraction
{
    public interface IWatchflixClient
    {
        Task<ServiceResult<IList<WatchDto>>> GetWatchesAsync(WatchFilterDto filter);

        Task<ServiceResult<IList<WatchDto>>> GetFeaturedWatchesAsync(FeaturedWatchFilterDto filter);

        /// <summary>
        /// A null filter asks for every category.
        /// </summary>
        Task<ServiceResult<IList<CategoryDto>>> GetCategoriesAsync(SearchFilterDto filter);
    }
}
