/*
 * Code-behind for a Xamarin.Forms page that refreshes its view model the first time it appears and
 * toggles the app theme from a toolbar item.
 */
using Zalranix.Watchflix.Client.Xam.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalranix.Watchflix.Client.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WatchesPage : ContentPage
    {
        public WatchesPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Refreshes only while the view model reports it is not yet initialized, and the call
            // is not awaited.
            if (BindingContext is IRefreshable refreshableVm && !refreshableVm.DidInitialized)
            {
                refreshableVm.RefreshAsync(true);
            }
        }

        private void ToolbarItem_ChangeTheme_Clicked(object sender, EventArgs e)
        {
            // Any theme other than LightTheme switches to LightTheme.
            if (App.GetTheme() == "LightTheme")
            {
                App.SetTheme("DarkTheme");
            }
            else
            {
                App.SetTheme("LightTheme");
            }
        }
    }
}
