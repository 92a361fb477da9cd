// Stand-in for the Xam.Plugins.Forms.ImageCircle package (not served here): CircleImage is a plain Image that keeps
// its border settings; nothing is clipped.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public Color BorderColor { get; set; }
        public float BorderThickness { get; set; }
    }
}
