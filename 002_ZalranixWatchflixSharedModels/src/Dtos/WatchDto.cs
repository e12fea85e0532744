/*
 * Describes one watch post with its title, dates, status, HTML content, source list, featured
 * media URL and categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Zalranix.Watchflix.Shared.Models.Dtos
{
    public class WatchDto
    {
        public WatchDto() {}

        public int Id { get; set; }

        public string Title { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        public PostStatus Status { get; set; }

        public string ContentHtml { get; set; }

        public IList<string> Sources { get; set; }

        public string FeaturedMediaUrl { get; set; }

        public IList<CategoryDto> Categories { get; set; }

        /// <summary>
        /// Left out of JSON output; joins category names with commas, e.g. "Drama, Comedy", and is
        /// null when Categories is null.
        /// </summary>
        [JsonIgnore]
        public string CategoriesSummary => Categories != null ? string.Join(", ", Categories?.Select(s => s.Name)) : null;
    }
}
