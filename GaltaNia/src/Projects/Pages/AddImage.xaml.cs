/*
 * Lets the user attach a photo to a lead or an order. The camera or the gallery returns a file,
 * whose path is kept in _Model and shown in ProfileImage. Save copies the order id into the model
 * and uploads the file through the API service. It then records the file name with the order
 * service when an order id is set, or with the lead service otherwise, and closes the page. A
 * photo must be picked before Save, because SaveImageAsync opens _Model.ImagePath and fails
 * without it. Errors while picking are only logged, while save errors are logged and shown in an
 * alert.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;
using GaltaNia.Resources;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using GaltaNia.Leads.ViewModel;  
using GaltaNia.Leads;
using GaltaNia.Orders;
using System.Threading.Tasks;

namespace GaltaNia.Projects.Pages 
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddImage : ContentPage
	{
		bool result = false;

        public string _Type { get; set; }
        public Guid _OrderId { get; set; }
        public AddImageViewModel _Model = new AddImageViewModel();

		/// <summary>
		/// Both ids must be non-null, because .Value throws InvalidOperationException on a null
		/// Guid?. The tap handlers are attached after InitializeComponent, since the recognizers do
		/// not exist before it runs.
		/// </summary>
		public AddImage (Guid? LeadId, Guid? OrderId)
        {
            this.Title = Global.NewProjectImage;
            InitializeComponent ();
            btnTakePicture.Tapped += BtnTakePicture_Tapped;
            btnUploadPicture.Tapped += BtnUploadPicture_Tapped;

            _Model.LeadId = LeadId.Value;
            _OrderId = OrderId.Value;
		}

        private void BtnUploadPicture_Tapped(object sender, EventArgs e)
        {
            OpenGalleryPhotos();
        }

        private void BtnTakePicture_Tapped(object sender, EventArgs e)
        {
            OpenCamera();
        }

        /// <summary>
        /// Runs the same gallery pick as OpenGalleryPhotos. A cancelled pick returns null, so the
        /// earlier path and preview stay as they were.
        /// </summary>
        private async void UploadButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // CrossMedia is initialized before any other call to it in each flow.
                await Plugin.Media.CrossMedia.Current.Initialize();

                var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    CompressionQuality = 90,
                    PhotoSize = PhotoSize.Medium,
                    RotateImage = false });

                if (file == null)
                    return;
                _Model.ImagePath = file.Path;
                ProfileImage.Source = ImageSource.FromFile(file.Path);
            }
            catch (Exception ex)
            {

                Logging.Logger.LogException("Profile Camera", ex);
            }
        }
        void CameraButton_Clicked(object sender, EventArgs e)
        {
            OpenCamera();
        }

        private async void OpenGalleryPhotos()
        {
            try
            {

                await Plugin.Media.CrossMedia.Current.Initialize();

                var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    CompressionQuality = 90,
                    PhotoSize = PhotoSize.Medium,
                    RotateImage = false
                });

                if (file == null)
                    return;
                _Model.ImagePath = file.Path;
                ProfileImage.Source = ImageSource.FromFile(file.Path);


            }
            catch (Exception ex)
            {

                Logging.Logger.LogException("Profile Camera", ex);
            }
        }
        /// <summary>
        /// Has the same result as a gallery pick, but it stops with an alert when the device cannot
        /// take photos.
        /// </summary>
        private async void OpenCamera()
        {
            try
            {
                await Plugin.Media.CrossMedia.Current.Initialize();


                // Both checks are needed: a camera may be present while photo capture is
                // unsupported. In either case nothing in _Model changes.
                if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.NoCamera, GaltaNia.Resources.Global.NoCameraAvailable, GaltaNia.Resources.Global.Ok);
                    return;
                }
                // The "N" format gives 32 hex digits without dashes, so each shot gets a new file
                // name. The photo is also saved to the device album.
                var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    AllowCropping = true,
                    SaveToAlbum = true,
                    RotateImage = false,
                    Name = Guid.NewGuid().ToString("N") + ".jpg",
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 90
                });

                if (file == null)
                    return;
                _Model.ImagePath = file.Path;


                ProfileImage.Source = ImageSource.FromFile(file.Path);





            }
            catch (Exception ex)
            {

                Logging.Logger.LogException("Profile Camera", ex);
            }
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The constructor stores the order id only in _OrderId, so it is copied here.
                // SaveImageAsync uses it to choose between the order and the lead.
                _Model.OrderId = _OrderId;

                await SaveImageAsync();
				// The page closes only if the save throws nothing. On failure it stays open and
				// shows the alert instead.
				await Navigation.PopAsync();

            }
            catch (Exception ex)
            {
                Logging.Logger.LogException("Add Image", ex);
                await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.ErrorTryAgain, GaltaNia.Resources.Global.Ok);
            }
        }

        /// <summary>
        /// Sends the picked file to the server's storage, then adds it to the order's images when
        /// there is an order, else to the lead's; throws when either step is refused.
        /// </summary>
        private async Task SaveImageAsync()
        {
            // Only the bare name leaves the device. For example, a path ending in "/abc.jpg" is
            // sent and recorded as "abc.jpg".
            var fileName = Path.GetFileName(_Model.ImagePath);
            // The stream is disposed right after the upload, before the record is added.
            using (var stream = File.OpenRead(_Model.ImagePath))
            {
                if (!await Registry.ApiService().UploadAsync(fileName, stream))
                    throw new InvalidOperationException("Upload refused: " + fileName);
            }
            var model = new AddImageViewModel { LeadId = _Model.LeadId, OrderId = _Model.OrderId, ImagePath = fileName, Name = Description.Text };
            // Guid.Empty as the order id sends the image to the lead.
            var saved = model.OrderId != Guid.Empty ? await Registry.Get<IOrderService>().AddImage(model) : await Registry.Get<ILeadService>().AddImage(model);
            if (!saved)
                throw new InvalidOperationException("Image not saved: " + fileName);
        }
    }
}
