// Stand-ins for the phone's platform services that the app asks DependencyService for: the
// interstitial ad only says it was shown, and full screen is shown in the screen's header.
using Zalranix.Watchflix.Client.Xam.Services;

namespace Watchflix.Device
{
    public class AdInterstitial : IAdInterstitial
    {
        public void ShowAd() => ConsoleDevice.Current.Note("an interstitial ad was shown");
    }

    public class LayoutService : ILayoutService
    {
        public void SetFullScreen() => ConsoleDevice.Current.FullScreen = true;

        public void ClearFullScreen() => ConsoleDevice.Current.FullScreen = false;
    }
}
