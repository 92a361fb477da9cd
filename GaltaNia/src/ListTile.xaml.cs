/*
 * A tappable tile whose properties read and write straight through to the XAML-defined IconImage,
 * TextLabel, DescriptionLabel and ContainerFrame. A tap briefly shrinks the frame, starts scaling
 * it back, then hands the tile and its DataItem to OnTapped on the main thread.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListTile : ContentView
	{
        public ImageSource ImageSource
        {
            get { return IconImage.Source; }
            set { IconImage.Source = value; }
        }
        public double ImageHeight
        {
            get { return IconImage.HeightRequest; }
            set { IconImage.HeightRequest = value; }
        }
        public Thickness FramePadding
        {
            get { return ContainerFrame.Padding; }
            set { ContainerFrame.Padding = value; }
        }
        public double ImageWidth
        {
            get { return IconImage.WidthRequest; }
            set { IconImage.WidthRequest = value; }
        }
        public string Text
        {
            get { return TextLabel.Text; }
            set { TextLabel.Text = value; }
        }
        public Color BgColor
        {
            get { return ContainerFrame.BackgroundColor; }
            set { ContainerFrame.BackgroundColor = value; }
        }
        public string Description
        {
            get { return DescriptionLabel.Text; }
            set { DescriptionLabel.Text = value; }
        }
        /// <summary>
        /// Payload the tile never reads itself; it is only passed back as OnTapped's second
        /// argument.
        /// </summary>
        public Object DataItem { get; set; }
        public Action<ListTile, Object> OnTapped { get; set; }
        public ListTile ()
		{
			// Must run first, because it creates ContainerFrame and the other named elements used
			// below.
			InitializeComponent ();
            ContainerFrame.BackgroundColor = Color.LightGray;
            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += TileClicked;
            GestureRecognizers.Add(tgr);
            
        }
        void TileClicked(object sender, EventArgs e)
        {

            // Scales to 0.9 over 100 ms; the first continuation starts the return to full size
            // without awaiting it, so the callback can fire before that animation ends.
            ContainerFrame.ScaleTo(0.9, 100).ContinueWith(c =>
            {
                ContainerFrame.ScaleTo(1, 100);
                return true;
            }).ContinueWith(c =>
            {
                if (OnTapped != null)
                {
                    // Continuations are not tied to the UI thread, so the callback is marshalled
                    // back before touching views.
                    Device.BeginInvokeOnMainThread(()=>
                    {
                        OnTapped(this, DataItem);
                    });
                }
                return true; 
            });
                                    
        }

    }
}
