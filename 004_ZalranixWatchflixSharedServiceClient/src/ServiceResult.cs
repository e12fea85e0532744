namespace Zalranix.Watchflix.Shared.ServiceClient
{
    /// <summary>
    /// Outcome of one API call: Success is false when the request failed or the status was not a
    /// success, and Data is then left at its default.
    /// </summary>
    public class ServiceResult<T>
    {
        public bool Success { get; set; }

        public T Data { get; set; }
    }
}
