// Stand-in for FFImageLoading's CachedImage: a plain Forms Image with the caching and fading
// settings the app's XAML sets, which have no effect here.
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public enum CacheType
    {
        Memory,
        Disk,
        All
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public CacheType? CacheType { get; set; }

        public bool FadeAnimationEnabled { get; set; }

        public bool FadeAnimationForCachedImages { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public int RetryCount { get; set; }
    }
}
