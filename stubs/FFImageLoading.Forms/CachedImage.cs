// Stand-in for the Xamarin.FFImageLoading.Forms plugin (not served here): an Image with the
// CacheDuration that DRAREZA's XAML sets ("7" and "7.00:00:00", both seven days).
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public TimeSpan CacheDuration { get; set; }
    }
}
