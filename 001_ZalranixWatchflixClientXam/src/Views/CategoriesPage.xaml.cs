/*
 * Code-behind for a category list page: it refreshes a refreshable binding context when first
 * shown, toggles the app theme from the toolbar, and on a category tap shows an ad, opens that
 * category's watches page and logs an analytics event.
 */
using Zalranix.Watchflix.Client.Xam.Services;
using Zalranix.Watchflix.Client.Xam.ViewModels;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalranix.Watchflix.Client.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriesPage : ContentPage
    {
        public CategoriesPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Look if the BindingContext Supports Refresh and did not initialized before, then do the refresh.
            if (this.BindingContext is IRefreshable refreshable)
            {
                // Refresh only when DidInitialized is false, so later appearances skip it.
                if (!refreshable.DidInitialized)
                    refreshable.RefreshAsync(true);
            }
        }

        /// <summary>Handles the Clicked event of the ToolbarItem_ChangeTheme control.</summary>
        private void ToolbarItem_ChangeTheme_Clicked(object sender, EventArgs e)
        {
            // Any theme other than "LightTheme" switches back to light.
            if (App.GetTheme() == "LightTheme")
                App.SetTheme("DarkTheme");
            else
                App.SetTheme("LightTheme");
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var gesture = sender as BindableObject;
            var dto = gesture?.BindingContext as CategoryDto;
            // Taps whose context is not a CategoryDto return before the ad or navigation.
            if (dto is null) return;
            DependencyService.Get<IAdInterstitial>().ShowAd();
            // The view model gets the category Id as a string; false pushes the page without
            // animation.
            await Navigation.PushAsync(new WatchesPage
            {
                Title = dto.Name,
                BindingContext = new WatchesViewModel(dto.Id.ToString())
            }, false);



            // This runs after the push completes, with the category name as the only property.
            Analytics.TrackEvent("Category", new Dictionary<string, string>
            {
                { "Name", dto.Name }
            });
        }
    }
}
