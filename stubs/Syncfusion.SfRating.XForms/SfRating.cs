// Stand-in for the Syncfusion.Xamarin.SfRating package (not served here): SfRating keeps its value and settings and
// draws nothing; setting Value is how a rating is given.
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.SfRating.XForms
{
    public enum Precision { Standard, Exact }

    // XAML also writes it as a markup extension ({rating:SfRatingSettings ...}), which gives the settings themselves.
    public class SfRatingSettings : BindableObject, IMarkupExtension<SfRatingSettings>
    {
        public Color RatedFill { get; set; }
        public Color UnRatedFill { get; set; }
        public double RatedStrokeWidth { get; set; }
        public double UnRatedStrokeWidth { get; set; }
        public SfRatingSettings ProvideValue(System.IServiceProvider serviceProvider) => this;
        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider) => this;
    }

    public class SfRating : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0.0, BindingMode.TwoWay);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int ItemCount { get; set; } = 5;
        public double ItemSize { get; set; }
        public Precision Precision { get; set; }
        public bool ReadOnly { get; set; }
        public bool IsReadOnly { get; set; }
        public Color ReadOnlyFillColor { get; set; }
        public SfRatingSettings RatingSettings { get; set; }
    }
}
