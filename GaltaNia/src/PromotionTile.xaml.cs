/*
 * A reusable tile view that shows an image, a title and a description inside a framed background,
 * and reports taps. Its properties pass straight through to the named XAML elements, so reading
 * one returns whatever the element currently holds. A tap shrinks the frame to 90% over 100 ms and
 * starts scaling it back. It then calls OnTapped on the main thread with the tile and its
 * DataItem.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromotionTile : ContentView
    {
        public ImageSource ImageSource
        {
            get => IconImage.Source;
            set => IconImage.Source = value;
        }

        public double ImageHeight
        {
            get => IconImage.HeightRequest;
            set => IconImage.HeightRequest = value;
        }

        public Thickness FramePadding
        {
            get => ContainerFrame.Padding;
            set => ContainerFrame.Padding = value;
        }

        public double ImageWidth
        {
            get => IconImage.WidthRequest;
            set => IconImage.WidthRequest = value;
        }

        /// <summary>
        /// The tile never reads this value itself; it is only handed back to OnTapped so one
        /// handler can serve many tiles.
        /// </summary>
        public object DataItem { get; set; }

        public string Text
        {
            get => TextLabel.Text;
            set => TextLabel.Text = value;
        }

        public string Description
        {
            get => DescriptionLabel.Text;
            set => DescriptionLabel.Text = value;
        }

        public Color BgColor
        {
            get => ContainerFrame.BackgroundColor;
            set => ContainerFrame.BackgroundColor = value;
        }

        public Action<PromotionTile, object> OnTapped { get; set; }

        public PromotionTile()
        {
            InitializeComponent();

            // Default colour only; a BgColor set after construction (in XAML or an initializer)
            // replaces it.
            ContainerFrame.BackgroundColor = Xamarin.Forms.Color.Gray;

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TileClicked;
            this.GestureRecognizers.Add(tapGesture);
        }

        private void TileClicked(object sender, EventArgs e)
        {
            ContainerFrame.ScaleTo(0.9, 100)
            .ContinueWith((c) =>
            {
                // The grow-back animation is started but not awaited, so the callback below runs
                // while the tile is still returning to full size.
                ContainerFrame.ScaleTo(1, 100);
                return true;
            })
            .ContinueWith((c) =>
            {
                // In case if use changes UI in actions, we need to sync it.

                if (OnTapped != null)
                {
                    Device.BeginInvokeOnMainThread(() => OnTapped(this, DataItem));
                }
                return true;
            });
        }
    }
}
