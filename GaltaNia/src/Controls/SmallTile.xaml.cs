/*
 * A tappable tile showing an image and a label, whose properties forward to the XAML-created
 * IconImage and TextLabel or to the view's own Padding and BackgroundColor. Each tap shrinks the
 * tile to 90% over 100 ms, starts scaling it back, then hands the tile and DataItem to OnTapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SmallTile : ContentView
	{
         public SmallTile()
        {
            // Must come first, because it creates IconImage and TextLabel, which the property
            // accessors below read and write.
            InitializeComponent();
            this.BackgroundColor = Color.Transparent;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TileClicked;
            this.GestureRecognizers.Add(tapGestureRecognizer);
        }
        public ImageSource ImageSource
        {
            get { return IconImage.Source; }
            set { IconImage.Source = value; }
        }

        public Thickness FramePadding
        {
            get { return this.Padding; }
            set { this.Padding = value; }
        }

        public string ProgramCode { get; set; }
        public string Text
        {
            get { return TextLabel.Text; }
            set { TextLabel.Text = value; }
        }
        public object DataItem { get; set; }
        public Color BgColor
        {
            get { return this.BackgroundColor; }
            set { this.BackgroundColor = value; }
        }

        
        public Action<SmallTile, object> OnTapped { get; set; }
        void TileClicked(object sender, EventArgs e)
        {
            this.ScaleTo(0.9, 100).ContinueWith((c) =>
            {
                // Scaling back is started but not awaited, so the next continuation runs as the
                // restore begins rather than after it ends.
                this.ScaleTo(1, 100);
                return true;
            }).ContinueWith(c =>
            {
            // OnTapped takes precedence over ProgramCode and is called on the UI thread.
            if (OnTapped != null)
            {
                // The null-conditional checks OnTapped again on the main thread, so nothing is
                // called if it was cleared in the meantime.
                Device.BeginInvokeOnMainThread(() => OnTapped?.Invoke(this, DataItem));
            }
            else if (!string.IsNullOrWhiteSpace(ProgramCode))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });

            }
            return true;
            });
        }
    }
}
