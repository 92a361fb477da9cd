/*
 * A tappable tile whose properties pass straight through to the child views IconImage,
 * ImageContainer and TextLabel, or to the view's own padding and background. A tap plays a short
 * shrink-and-restore animation, then calls OnTapped on the main thread.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LargeTile : ContentView
	{

		public LargeTile()
		{
			InitializeComponent();
			// This runs after InitializeComponent, so the white background replaces any XAML
			// value; BgColor can still change it later.
			this.BackgroundColor = Color.FromHex("#ffffff");
			var recognizer = new TapGestureRecognizer();
			recognizer.Tapped += TileClicked;
			this.GestureRecognizers.Add(recognizer);
		}

		public ImageSource ImageSource
		{
			get { return IconImage.Source; }
			set { IconImage.Source = value; }
		}

		public double ImageHeight
		{
			get { return ImageContainer.HeightRequest; }
			set { ImageContainer.HeightRequest = value; }
		}

		public string ProgramCode
		{
			get;set;
		}

		public double ImageWidth
		{
			get { return ImageContainer.WidthRequest; }
			set { ImageContainer.WidthRequest = value; }
		}

		public Thickness FramePadding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}


		public string Text
		{
			get { return TextLabel.Text; }
			set { TextLabel.Text = value; }
		}

		public object DataItem
        {
			get;set;
        }

		public Color BgColor
		{
			get { return base.BackgroundColor; }
			set { base.BackgroundColor = value; }
		}

		public Action<LargeTile,Object> OnTapped { get; set; }

		void TileClicked(object sender, EventArgs e)
		{
			// The tile shrinks to 90% over 100 ms, then grows back. The second continuation runs
			// once the grow has started, not finished.
			this.ScaleTo(0.9, 100).ContinueWith((c) =>
			{
				this.ScaleTo(1, 100);
				return true;
			}).ContinueWith((c)=> {
				if (OnTapped != null)
				{
					// Continuations can run off the main thread, so the callback is marshalled
					// back before it touches UI.
					Device.BeginInvokeOnMainThread(() =>
					{
						OnTapped(this,DataItem);
					});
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
