/*
 * Holds paging settings that default to page 1 with 16 items per page.
 */
namespace Zalranix.Watchflix.Shared.Models.Dtos
{
    public class PaginationDto
    {
        public int Page { get; set; } = 1;

        public int PerPage { get; set; } = 16;

        public PaginationDto() { }

        public PaginationDto(int page)
        {
            Page = page;
        }

        /// <summary>
        /// Chains to the one-argument constructor so Page is set before PerPage.
        /// </summary>
        public PaginationDto(int page, int perPage) : this(page)
        {
            PerPage = perPage;
        }
    }
}
