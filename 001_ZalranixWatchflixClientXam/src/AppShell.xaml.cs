/*
 * Registers WatchPage under the "Watch" route for Shell navigation, and a toolbar handler toggles
 * the app between the light and dark themes.
 */
using System;
using Zalranix.Watchflix.Client.Xam.ViewModels;
using Zalranix.Watchflix.Client.Xam.Views;
using Zalranix.Watchflix.Shared.Globalization.Resources;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute("Watch", typeof(WatchPage));
        }

        private void ToolbarItem_ChangeTheme_Clicked(object sender, EventArgs e)
        {
            // Only an exact "LightTheme" switches to dark; any other value switches to
            // "LightTheme".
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
