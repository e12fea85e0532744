/*
 * Carries a single search text, with no paging settings attached.
 */
namespace Zalranix.Watchflix.Shared.Models.Dtos
{
    public class SearchFilterDto
    {
        public SearchFilterDto() {}

        public string Search { get; set; }
    }
}
