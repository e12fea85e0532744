// Stand-in for the OneSignal push service, which can't be reached here: it takes the calls App
// makes at start and does nothing with them.
namespace Com.OneSignal.Abstractions
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }
}

namespace Com.OneSignal
{
    using Com.OneSignal.Abstractions;

    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        public OneSignal StartInit(string appId) => this;

        public OneSignal InFocusDisplaying(OSInFocusDisplayOption option) => this;

        public void EndInit() { }

        public void RegisterForPushNotifications() { }

        public void SetSubscription(bool enable) { }
    }
}
