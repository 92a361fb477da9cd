/*
 * Lets the user set a sign-up profile picture, either by taking a photo or by picking one from the
 * gallery. Each tap starts an async routine that asks for storage permission and reads the chosen
 * file fully into memory. It then passes the bytes to UploadProfilePicture and, on the main
 * thread, writes the local path and the stored name into the SignUpModel held in BindingContext
 * and hides NoDataLayout. A storage failure shows a no-internet alert, while a canceled task or
 * any other exception ends the routine silently.
 */
using GaltaNia.Resources;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GaltaNia.Identity;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace GaltaNia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakeUploadImageViewCell : ContentView
    {
        public bool IsNextClicked { get; set; }

        public TakeUploadImageViewCell()
        {
            InitializeComponent();
            // The handlers are attached after InitializeComponent because the named tap elements
            // exist only once the XAML has loaded.
            btnTakePicture.Tapped += BtnTakePicture_Tapped;
            btnUploadPicture.Tapped += BtnUploadPicture_Tapped;
        }

        private void BtnUploadPicture_Tapped(object sender, EventArgs e)
        {
            OpenGalleryPhotos();
        }

        private void BtnTakePicture_Tapped(object sender, EventArgs e)
        {
            OpenCameraApp();
        }

        /// <summary>
        /// This is async void, so nothing awaits it; every exception has to be caught here or it
        /// would escape the tap handler.
        /// </summary>
        private async void OpenCameraApp()
        {
            try
            {
                if (await CrossMedia.Current.RequestPermissionAsync(StorageAction.Create))
                {
                    // The model is captured before the camera opens, so it is the model that later
                    // receives the paths.
                    var model = BindingContext as SignUpModel;
                    // The name joins the user id, "ProfileImage", the current ticks and ".jpg".
                    // For example, id 7 and ticks 500 give "7ProfileImage500.jpg", and the ticks
                    // keep repeated shots apart.
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Name = LoggedInUser.Id + "ProfileImage" + DateTime.Now.Ticks + ".jpg" });

                    if (file != null && BindingContext is SignUpModel && model != null)
                    {
                        // send to azure storage
                        var memoryStream = new MemoryStream();
                        // The whole image is copied into memory so the upload can send it as a
                        // byte array.
                        file.GetStream().CopyTo(memoryStream);

                        var fileStream = memoryStream.ToArray();

                        string imageName = null;

                        // When the upload is refused, this is null, so ProfileImagePath becomes
                        // null while ProfileImage still shows the local file.
                        imageName = await UploadProfilePicture(Path.GetFileName(file.Path), fileStream);


                        // The model and layout are updated on the main thread because the code
                        // after the await may run on another thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            model.ProfileImage = file.Path;
                            model.ProfileImagePath = imageName;
                            NoDataLayout.IsVisible = false;
                        });
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException tae)
            {
                // do nothing ebcause this exception is caused when we switch activitirs before connection is completed of attempts to connect
            }
            catch (Microsoft.WindowsAzure.Storage.StorageException stex)
            {
                // A storage error is reported to the user as a lost connection.
                await App.Current.MainPage.DisplayAlert(
                Global.NoInternet,
                Global.PleaseCheckYourInternetConnection,
                Global.Ok
                );
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same flow as OpenCameraApp, but for an existing picture; the uploaded name is the
        /// gallery file's own name.
        /// </summary>
        private async void OpenGalleryPhotos()
        {
            try
            {
                if (await CrossMedia.Current.RequestPermissionAsync(StorageAction.Create))
                {
                    var model = BindingContext as SignUpModel;
                    var file = await CrossMedia.Current.PickPhotoAsync();

                    if (file != null && BindingContext is SignUpModel && model != null)
                    {
                        // send to azure storage
                        var memoryStream = new MemoryStream();
                        file.GetStream().CopyTo(memoryStream);

                        var fileStream = memoryStream.ToArray();

                        string imageName = null;

                        imageName = await UploadProfilePicture(Path.GetFileName(file.Path), fileStream);


                        Device.BeginInvokeOnMainThread(() =>
                        {
                            model.ProfileImage = file.Path;
                            model.ProfileImagePath = imageName;
                            NoDataLayout.IsVisible = false;
                        });
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException tae)
            {
                // do nothing ebcause this exception is caused when we switch activitirs before connection is completed of attempts to connect
            }
            catch (Microsoft.WindowsAzure.Storage.StorageException stex)
            {
                await App.Current.MainPage.DisplayAlert(
                Global.NoInternet,
                Global.PleaseCheckYourInternetConnection,
                Global.Ok
                );
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends the picture to the server's storage and gives back the name it is kept under, or
        /// null when the upload is refused.
        /// </summary>
        private static async System.Threading.Tasks.Task<string> UploadProfilePicture(string imageName, byte[] picture)
        {
            // The bytes are wrapped in a fresh stream, and the name comes back only when
            // UploadAsync returns true.
            return await Registry.ApiService().UploadAsync(imageName, new MemoryStream(picture)) ? imageName : null;
        }
    }
}
