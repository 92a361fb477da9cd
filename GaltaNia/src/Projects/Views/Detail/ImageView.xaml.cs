/*
 * A card for one image. The assigned model becomes the binding context. A tap on the photo pushes
 * a modal full-screen page built from the model's URL, name, creation time and verification flag.
 * The remove and edit buttons pass ImageId to whichever callback the owner assigned.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Common;
namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageView : ContentView
    {
        private ImageViewModel _ImageModel;

        /// <summary>
        /// Read by the tap handler when the photo opens full-screen, so it must be set before the
        /// card can be tapped; it is also what the card's bindings show.
        /// </summary>
        public ImageViewModel _Model
        {
            get { return _ImageModel; }
            set
            {
                _ImageModel = value;
                // Every assignment, including null, resets what the card's bindings display.
                BindingContext = value;
            }
        }

        public Guid ImageId { get; set; }

        public Guid LeadId { get; set; }

        /// <summary>
        /// Despite its name, this is raised by the remove button, not by a photo tap, and its
        /// second argument is ImageId.
        /// </summary>
        public Action<ImageView, object> OnTapped { get; set; }

        public Action<ImageView, object> OnEditTapped { get; set; }

        public ImageView()
        {
            InitializeComponent();
            EditButton.Clicked += EditButton_Clicked;
            RemoveButton.Clicked += RemoveButton_Clicked;
            // A tap on the photo opens it full-screen.
            var TapGesture = new TapGestureRecognizer();
            TapGesture.Tapped += TapGesture_Tapped;
            IconImage.GestureRecognizers.Add(TapGesture);
        }

        async void TapGesture_Tapped(object sender, EventArgs e)
        {

            var ImagePage = new ImageViewPage(_Model.ImageSourceUrl, _Model.Name, _Model.Created,_Model.IsVerified);
            // Wrapping the page in a NavigationPage gives the modal its own navigation bar.
            await Navigation.PushModalAsync(new NavigationPage(ImagePage));
        }

        void RemoveButton_Clicked(object sender, EventArgs args)
        {
            // With no callback assigned, the click does nothing. Otherwise the call is queued onto
            // the main thread.
            if (OnTapped != null)
            {
                Device.BeginInvokeOnMainThread(async () =>{

                    OnTapped.Invoke(this, ImageId);
                });
            }
        }

        void EditButton_Clicked(object sender, EventArgs args)
        {
            if (OnEditTapped != null)
            {
                Device.BeginInvokeOnMainThread(async () =>{

                    OnEditTapped.Invoke(this, ImageId);
                });
            }
        }
    }
}
