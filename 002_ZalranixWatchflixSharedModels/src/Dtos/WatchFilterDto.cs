/*
 * Extends paging with category, search and tag filters for watch lists.
 */
namespace Zalranix.Watchflix.Shared.Models.Dtos
{
    public class WatchFilterDto : PaginationDto
    {
        /// <summary>
        /// Starts as true unless a caller sets it false.
        /// </summary>
        public bool IgnoreCategories { get; set; } = true;

        public WatchFilterDto()
        {
        }

        public WatchFilterDto(int page, int perPage) : base(page, perPage)
        {
        }

        public WatchFilterDto(int page) : base(page)
        {
        }

        /// <summary>
        /// Null means no category id was given.
        /// </summary>
        public int? CategoryId { get; set; }

        public string Search { get; set; }

        public int[] Tags { get; set; }
    }
}
