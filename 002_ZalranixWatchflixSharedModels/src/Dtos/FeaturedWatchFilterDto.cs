/*
 * Adds a search text to the inherited page and page-size settings.
 */
namespace Zalranix.Watchflix.Shared.Models.Dtos
{
    public class FeaturedWatchFilterDto : PaginationDto
    {
        public FeaturedWatchFilterDto() {}

        public string Search { get; set; }
    }
}
