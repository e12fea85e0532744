/*
 * Contract for view models that report whether their first load happened and can reload,
 * optionally with a parameter.
 */
namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
    public interface IRefreshable
    {
        bool DidInitialized { get; }

        void RefreshAsync(object param = null);
    }
}
