/*
 * Shows an image and a label as a tappable tile, and passes its appearance properties straight
 * through to the XAML elements. A tap plays a shrink-and-restore animation, then calls the owner's
 * callback with the tile and its data item on the main thread.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tile : ContentView
	{
		public string ProgramCode { get; set; }
        /// <summary>
        /// These properties hold no state of their own; they read and write the XAML elements,
        /// which exist only after InitializeComponent runs.
        /// </summary>
        public ImageSource ImageSource { get { return this.IconImage.Source; } set { this.IconImage.Source = value; } }
        public double ImageHeight { get { return this.ImageContainer.HeightRequest; } set { this.ImageContainer.HeightRequest = value; } }
        public double ImageWidth { get { return this.ImageContainer.WidthRequest; } set { this.ImageContainer.WidthRequest = value; } }
        public string Text { get { return this.TextLabel.Text; } set { this.TextLabel.Text = value; } }
        public Object DataItem { get; set; }
        public Thickness FramePadding { get { return this.Padding; } set { this.Padding = value; } }
        public Color BgColor { get { return this.BackgroundColor; } set { this.BackgroundColor = value; } }
        /// <summary>
        /// When set, this runs in place of the ProgramCode branch.
        /// </summary>
        public Action<Tile, Object> OnTapped { get; set; }

        public Tile()
		{
			InitializeComponent ();
            this.BackgroundColor = Color.Transparent;

            var tapEvent = new TapGestureRecognizer();
            tapEvent.Tapped += TileClicked;
            this.GestureRecognizers.Add(tapEvent);
        }

        void TileClicked(object sender, EventArgs e)
        {
            // The continuations run after the 100 ms shrink to 90%; the grow-back is started but
            // not awaited.
            this.ScaleTo(0.9, 100).ContinueWith(c =>
            {
                this.ScaleTo(1, 100);
                return true;
            }).ContinueWith(c =>
            {
                if (this.OnTapped != null)
                {
                    // The continuation may run off the UI thread.
                    Device.BeginInvokeOnMainThread(() => {
                        this.OnTapped(this, DataItem);
                    });
                }
                else if (!string.IsNullOrWhiteSpace(ProgramCode))
                {
                    Device.BeginInvokeOnMainThread(() => {
                    });
                }
                return true;
            });
        }
    }
}
