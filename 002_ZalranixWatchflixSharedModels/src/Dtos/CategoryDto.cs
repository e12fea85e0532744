/*
 * Holds a category id, name and nullable item count.
 */
namespace Zalranix.Watchflix.Shared.Models.Dtos
{
    public class CategoryDto
    {
        public CategoryDto()
        {
        }

        public CategoryDto(int id, string name, int count = 0)
        {
            Id = id;
            Name = name;
            // Through this constructor Count is never null; it gets 0 unless a count is passed.
            Count = count;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int? Count { get; set; }

        /// <summary>
        /// Shows the category by its Name alone.
        /// </summary>
        public override string ToString() => Name;
    }
}
