namespace Zalranix.Watchflix.Shared.Models
{
    public enum PostOrderType
    {
        /// <summary>
        /// Descending is the first member, so it is the default value.
        /// </summary>
        Descending,

        Ascending
    }
}
