/*
 * Plays a video from one of a watch item's source URLs in a web view, and switches to fullscreen
 * in landscape. The constructor turns the DTO's sources into labeled view-model entries and
 * selects the first one. The navigation handlers keep the web view on the selected source's host,
 * hiding it behind a running indicator while a page loads and showing it when loading ends.
 * Orientation changes and the back button move the bottom view and call the platform layout
 * service to enter or leave fullscreen.
 */
using Zalranix.Watchflix.Client.Xam.Services;
using Zalranix.Watchflix.Client.Xam.ViewModels;
using Zalranix.Watchflix.Shared.Globalization.Resources;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Zalranix.Watchflix.Client.Xam.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WatchPage : ContentPage
    {
        /// <summary>
        /// Last orientation handled by OnSizeAllocated, so repeated size allocations in the same
        /// orientation do not redo the layout switch.
        /// </summary>
        private DeviceOrientation lastState;

        public WatchPage()
        {
            InitializeComponent();
        }

        public WatchViewModel ViewModel => BindingContext as WatchViewModel;

        public WatchPage(WatchDto model) : this()
        {
            // If the binding context is not a WatchViewModel, the model is ignored.
            if (BindingContext is WatchViewModel viewModel)
            {
                // Labels use a 1-based index, so the second source is shown as Texts.Source
                // followed by " 2".
                viewModel.Sources = model.Sources.Select((s, i) => new WatchViewModel.WatchSource(CheckUrlScheme(s), Texts.Source + " " + (i + 1))).ToList();
                viewModel.SelectedSource = viewModel.Sources.FirstOrDefault();
                viewModel.IsBusy = true;
            }
        }

        private string CheckUrlScheme(string url)
        {
            if (url.StartsWith("//"))
            {
                return "https:" + url;
            }

            return url;
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                Uri sourceUri = new Uri(ViewModel.SelectedSource.Value);
                Uri navUri = new Uri(e.Url);

                if (sourceUri.Host != navUri.Host && sourceUri.Host != ("www." + navUri.Host))
                {
                    e.Cancel = true;
                    webView.IsVisible = true;
                    indicator.IsRunning = false;
                    return;
                }

                webView.IsVisible = false;
                indicator.IsRunning = true;
            }
            catch (Exception ex)
            {
                // A null selected source or an unparsable URL lands here, and the navigation goes
                // ahead without being cancelled.
                Crashes.TrackError(ex);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (lastState == Device.Info.CurrentOrientation)
            {
                return;
            }

            lastState = Device.Info.CurrentOrientation;

            if (Device.Info.CurrentOrientation == DeviceOrientation.Landscape)
            {
                SetFullscreen();
                return;
            }

            SetNormalScreen();
        }

        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
            {
                // A failed or timed-out load closes the page by popping the top modal page.
                await Navigation.PopModalAsync();
                return;
            }

            webView.IsVisible = true;
            indicator.IsRunning = false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Leaves fullscreen before the page closes.
            SetNormalScreen();

            return base.OnBackButtonPressed();
        }

        private async void SetFullscreen()
        {
            // In fullscreen the bottom view moves to row 0 and is hidden.
            Grid.SetRow(bottomView, 0);
            bottomView.IsVisible = false;

            DependencyService.Get<ILayoutService>().SetFullScreen();
        }

        private void SetNormalScreen()
        {
            Grid.SetRow(bottomView, 1);
            bottomView.IsVisible = true;

            DependencyService.Get<ILayoutService>().ClearFullScreen();
        }
    }
}
