// Stand-in for the Xamarin.FFImageLoading.Transformations package (not served here): the crops CachedImage is given;
// they keep their settings and draw nothing.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }

    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }
}
