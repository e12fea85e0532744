/*
 * Code-behind for a page that starts its bound view model's first refresh when the page appears,
 * and hands a tapped item to WatchesViewModel.ItemTappedAsync.
 */
using Zalranix.Watchflix.Client.Xam.ViewModels;
using Zalranix.Watchflix.Shared.Models.Dtos;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalranix.Watchflix.Client.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WatchHistoryPage : ContentPage
    {
        public WatchHistoryPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Later appearances skip the refresh once DidInitialized is true, as does any binding
            // context that is not IRefreshable.
            if (BindingContext is IRefreshable viewmodel && !viewmodel.DidInitialized)
            {
                // The returned task is not awaited.
                viewmodel.RefreshAsync(true);
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (e is TappedEventArgs te)
            {
                // A parameter that is not a WatchDto reaches ItemTappedAsync as null.
                await WatchesViewModel.ItemTappedAsync(te.Parameter as WatchDto);
            }
        }
    }
}
