/*
 * Shows the search screen. Each time it appears, it starts a refresh if its bound view model is an
 * IRefreshable whose DidInitialized is still false, and leaves any other binding context alone.
 */
using Zalranix.Watchflix.Client.Xam.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalranix.Watchflix.Client.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loads the unfiltered list on first appearance only.
            if (BindingContext is IRefreshable refreshableVm && !refreshableVm.DidInitialized)
            {
                refreshableVm.RefreshAsync(true);
            }
        }
    }
}
