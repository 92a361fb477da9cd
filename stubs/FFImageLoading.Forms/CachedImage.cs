// Stand-in for the Xamarin.FFImageLoading.Forms package (not served here): CachedImage shows its Source as a plain
// Image; nothing is downloaded or cached, and transformations are kept but not applied.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType { None }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    using FFImageLoading.Cache;
    using FFImageLoading.Work;

    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
        public ImageSource DefaultPlaceholder { get; set; }
        public TimeSpan? CacheDuration { get; set; }
        public CacheType? CacheType { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        // Nothing is cached, so reloading only tells the viewers that Source is to be read again.
        public void ReloadImage() => OnPropertyChanged(nameof(Source));
    }
}
