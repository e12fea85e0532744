namespace Zalranix.Watchflix.Shared.Models
{
    public enum PostStatus
    {
        /// <summary>
        /// Publish is the only member and therefore the default value.
        /// </summary>
        Publish
    }
}
