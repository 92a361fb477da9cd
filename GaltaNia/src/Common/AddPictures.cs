/*
 * Runs a wizard step where the user attaches up to five work photos, from the camera or the
 * gallery, and then moves on to the next step. AddButton_Clicked checks the photo count and
 * connectivity, then starts OpenCameraApp or OpenGalleryPhotos. Each of these reads the chosen
 * file into base64, gives it a new server file name, and adds a Photo tile and its ImageInfo to
 * Pictures on the main thread. It then starts the upload through UploadImage. Pictures is bound
 * two-way to the binding-context member named by PropertyName, and the layout shows a PhotoHelp
 * placeholder whenever it holds no photo.
 */
using GaltaNia.Controls;
using GaltaNia.Logging;
using GaltaNia.Orders;
using Microsoft.WindowsAzure.Storage;
using Plugin.Connectivity;
using Plugin.Media;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPictures : StepPageBase
    {
        /// <summary>
        /// Default value is null, so Pictures must be bound through PropertyName, or assigned,
        /// before the add button reads Pictures.Count.
        /// </summary>
        public static readonly BindableProperty PicturesProperty = BindableProperty.Create(nameof(Pictures), typeof(List<ImageInfo>), typeof(List<ImageInfo>), null, BindingMode.OneWay);

        public List<ImageInfo> Pictures
        {
            get => (List<ImageInfo>)GetValue(PicturesProperty);
            set => this.SetValue(PicturesProperty, value);
        }

        string _PropertyName = string.Empty;

        public string PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                _PropertyName = value;
                // Setting the name binds Pictures two-way to that member of the binding context,
                // so Pictures.Add and Remove act on the list object the model holds.
                this.SetBinding(PicturesProperty, value, BindingMode.TwoWay);
            }
        }

        public EventHandler Finished { get; set; }
        /// <summary>
        /// Set to true by SubmitOrderAsync, and set back to false on appearing and on each upload
        /// or read failure.
        /// </summary>
        public bool IsNextClicked = false;

        public string Question
        {
            get => QuestionLabel.Text;
            set => QuestionLabel.Text = value;
        }

        protected override ProgressBar ProgressBar
        {
            get => WizardProgressBar;
        }

        bool _IsTapped;

        public AddPictures()
        {
            InitializeComponent();

            this.NextButton.Clicked += NextButtonClicked;
            // The page starts with the placeholder as its only child; AddPhoto takes it out when
            // the first photo arrives.
            PicturesLayout.Children.Add(new PhotoHelp());

            // Android gets a negative top margin of 6 on the progress bar; other platforms get
            // zero.
            if (Device.RuntimePlatform == Device.Android)
                WizardProgressBar.Margin = new Thickness(0, -6, 0, 0);
            else
                WizardProgressBar.Margin = 0;
        }

        protected override void OnAppearing()
        {
            // Both flags are cleared each time the page appears, including on a return from a
            // later step.
            _IsTapped = false;
            IsNextClicked = false;

            // The custom back action is set only when the context is a SaveOrderModel with no
            // CrewModel; other contexts keep the default back handling.
            if (this.BindingContext is SaveOrderModel tmp && tmp.CrewModel == null)
            {
                this.CustomBackButtonAction = OnWizardBackSkip;
            }
        }

        private async void OnWizardBackSkip()
        {
            // The wizard is told about the step back before the page is popped from the navigation
            // stack.
            this.Wizard.Back(this);
            await this.Navigation.PopAsync();
        }

        private async void AddButton_Clicked(object sender, EventArgs e)
        {
            // Count includes every listed entry, even one whose upload failed. With 4 entries a
            // fifth can be added; with 5 the limit alert is shown.
            if (Pictures.Count < 5)
            {
                var msg = await DisplayActionSheet(GaltaNia.Resources.Global.Addphotos, GaltaNia.Resources.Global.Cancel, null, "Open Camera", "Open Gallery");
                // Connectivity is checked only after the sheet is answered, so choosing Cancel
                // while offline still shows the no-internet alert.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Both handlers are async void, so this handler returns before the photo is
                    // taken, listed or uploaded.
                    if (msg == "Open Camera")
                        OpenCameraApp();
                    if (msg == "Open Gallery")
                        OpenGalleryPhotos();
                }
                else
                {
                    IsNextClicked = false;
                    await DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
                }
            }

            else
                await DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.OnlyFiveWorkImagesAllowed, GaltaNia.Resources.Global.Ok);
        }

        private async void OpenCameraApp()
        {
            var imageInfo = new ImageInfo();
            string base64Image = string.Empty;

            // If storage permission is refused, the method ends without a message.
            if (await CrossMedia.Current.RequestPermissionAsync(Plugin.Media.Abstractions.StorageAction.Create))
            {
                await CrossMedia.Current.Initialize();

                // The camera image is saved as JPEG at quality 60, with its longer side capped at
                // 1024 pixels.
                var mediaOptions = new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    AllowCropping = false,
                    JpegQuality = 60,
                    MaxWidthHeight = 1024
                };

                var file = await CrossMedia.Current.TakePhotoAsync(mediaOptions);

                // A null file means no photo came back, so nothing is added.
                if (file == null)
                    return;

                try
                {
                    // The whole file is read into one array and encoded as base64. This string is
                    // what UploadImage later decodes back to bytes.
                    using (FileStream source = File.Open(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        byte[] result = new byte[source.Length];
                        await source.ReadAsync(result, 0, (int)source.Length);
                        base64Image = Convert.ToBase64String(result);
                    }

                    // The server name is AppSettings.ImagePath, then a new GUID, then ".jpg". The
                    // fresh GUID keeps each picture's name distinct even when the same photo is
                    // added twice.
                    imageInfo.ServerImageUrl = $"{AppSettings.ImagePath}{Guid.NewGuid()}.jpg";

                    // The tile and the list entry are created together on the main thread, so the
                    // bound list and the layout change in the same step.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var image = new Photo()
                        {
                            Source = ImageSource.FromStream(() =>
                           {
                               // The displayed image comes from the plugin's rotated copy of the
                               // photo, not from the bytes that were uploaded.
                               var stream = file.GetStreamWithImageRotatedForExternalStorage();
                               file.Dispose();
                               return stream;
                           }),
                            ImageInfo = imageInfo
                        };

                        // The entry is listed before the upload finishes and is not taken out if
                        // the upload fails.
                        Pictures.Add(imageInfo);

                        AddPhoto(image);
                    });

                    // The continuation runs whatever the upload's outcome. Only a faulted or
                    // cancelled upload clears both flags and shows the server-problem alert.
                    Task t = UploadImage(base64Image, imageInfo.ServerImageUrl).ContinueWith((x) =>
                    {
                        if (x.IsCompleted)
                        {
                            if (x.IsFaulted || x.IsCanceled)
                            {
                                IsNextClicked = false;
                                _IsTapped = false;
                                DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.ThereIsAProblemWithServerPleaseTryAgainLater, GaltaNia.Resources.Global.Ok);
                            }
                        }
                    });

                    try
                    {
                        await t;
                    }
                    catch (StorageException ex)
                    {

                    }
                    catch (TaskCanceledException ex)
                    {
                        // A cancelled wait clears the flags and shows the same server-problem
                        // alert, marshalled to the main thread.
                        IsNextClicked = false;
                        _IsTapped = false;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.ThereIsAProblemWithServerPleaseTryAgainLater, GaltaNia.Resources.Global.Ok);
                        });
                    }
                }

                catch (Exception exception)
                {
                    // Any failure while reading or preparing the file clears both flags and shows
                    // the compression-error alert on the main thread. The exception is then logged
                    // under the "AddPictures" tag.
                    IsNextClicked = false;
                    _IsTapped = false;
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.DisplayAlert(GaltaNia.Resources.Global.MyPhotos_CompressionError, GaltaNia.Resources.Global.Global_ContactForAssistance, GaltaNia.Resources.Global.Ok);
                    });
                    Logger.LogException("AddPictures", exception);
                }
            }
        }

        private async void OpenGalleryPhotos()
        {
            var imageInfo = new ImageInfo();
            string base64Image = string.Empty;

            // When the platform cannot pick photos, the method stops with an alert before asking
            // for any permission.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await this.DisplayAlert(GaltaNia.Resources.Global.Info, "Photos Not Supported", GaltaNia.Resources.Global.Ok);
                return;
            }

            if (await CrossMedia.Current.RequestPermissionAsync(Plugin.Media.Abstractions.StorageAction.Create))
            {
                try
                {
                    // Default pick options are used, so unlike the camera path, no JPEG quality or
                    // size cap is applied before encoding.
                    var file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions());

                    // A null file means the picker returned nothing, so nothing is added.
                    if (file == null)
                        return;
                    try
                    {
                        // From here the steps match the camera path: read to base64, name, list
                        // and show on the main thread, then upload.
                        using (FileStream source = File.Open(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            byte[] result = new byte[source.Length];
                            await source.ReadAsync(result, 0, (int)source.Length);
                            base64Image = Convert.ToBase64String(result);
                        }

                        imageInfo.ServerImageUrl = $"{AppSettings.ImagePath}{Guid.NewGuid()}.jpg";

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var image = new Photo()
                            {
                                Source = ImageSource.FromStream(() =>
                               {
                                   var stream = file.GetStreamWithImageRotatedForExternalStorage();
                                   file.Dispose();
                                   return stream;
                               }),
                                ImageInfo = imageInfo
                            };

                            Pictures.Add(imageInfo);
                            AddPhoto(image);
                        });

                        Task t = UploadImage(base64Image, imageInfo.ServerImageUrl).ContinueWith((x) =>
                        {
                            if (x.IsCompleted)
                            {
                                if (x.IsFaulted || x.IsCanceled)
                                {
                                    IsNextClicked = false;
                                    _IsTapped = false;
                                    DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.ThereIsAProblemWithServerPleaseTryAgainLater, GaltaNia.Resources.Global.Ok);
                                }
                            }
                        });

                        try
                        {
                            await t;
                        }
                        catch (StorageException ex)
                        {

                        }
                        catch (TaskCanceledException ex)
                        {
                            IsNextClicked = false;
                            _IsTapped = false;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.ThereIsAProblemWithServerPleaseTryAgainLater, GaltaNia.Resources.Global.Ok);
                            });
                        }
                    }

                    catch (Exception exception)
                    {
                        IsNextClicked = false;
                        _IsTapped = false;
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                        {
                            await this.DisplayAlert(GaltaNia.Resources.Global.MyPhotos_CompressionError, GaltaNia.Resources.Global.Global_ContactForAssistance, GaltaNia.Resources.Global.Ok);
                        });
                        // The failure is logged after the alert is queued to the main thread.
                        Logger.LogException("AddPictures", exception);
                    }
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// Advances the wizard on the main thread only when the upload task ran to completion
        /// without fault or cancellation. Otherwise it clears both flags and shows the
        /// server-problem alert.
        /// </summary>
        private async Task NextOnUploadCompletedAsync(Task<bool> x)
        {
            if (x.IsCompleted)
            {
                if (!x.IsFaulted && !x.IsCanceled)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Wizard.NextAsync(this);
                    });
                }
                else
                {
                    IsNextClicked = false;
                    _IsTapped = false;
                    await DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.ThereIsAProblemWithServerPleaseTryAgainLater, GaltaNia.Resources.Global.Ok);
                }
            }
        }

        private void RemovePhoto(Photo photo)
        {
            // The tile fades out over 250 ms, and only then are the tile and its entry removed on
            // the main thread.
            photo.FadeTo(0, 250).ContinueWith((x) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    PicturesLayout.Children.Remove(photo);
                    ImageInfo image = photo.ImageInfo;
                    Pictures.Remove(image);

                    // When the last photo is removed, the placeholder comes back, so the layout is
                    // never left empty.
                    if (PicturesLayout.Children.Count == 0)
                        PicturesLayout.Children.Add(new PhotoHelp());
                });
            });
        }

        private void AddPhoto(Photo photo)
        {
            // The placeholder can only be there as the sole child, so the check runs only when
            // there is exactly one child. For example, with two photos shown the count is 2 and
            // nothing is removed.
            if (PicturesLayout.Children.Count == 1)
            {
                var photoHelp = PicturesLayout.Children[0] as PhotoHelp;
                if (photoHelp != null)
                    PicturesLayout.Children.Remove(photoHelp);
            }

            PicturesLayout.Children.Add(photo);
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // When connected, Next does nothing unless the binding context is a
                // LeadRequirement.
                var models = this.BindingContext as LeadRequirement;

                if (models != null)
                {
                    await SubmitOrderAsync();
                }
            }
            else
            {
                await DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
            }
        }

        private async Task SubmitOrderAsync()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Connectivity is checked again here, and the flag is set before navigation is
                // queued.
                IsNextClicked = true;

                // The sign-in token is kept by AuthenticationService and sent with every call, so
                // there is no refresh to wait for before moving on.
                Device.BeginInvokeOnMainThread(async () =>
                 {
                     // Navigation is queued on the main thread and not awaited, so
                     // SubmitOrderAsync returns as soon as it has been scheduled.
                     await Wizard.NextAsync(this);
                 });
            }
            else
            {
                await DisplayAlert(GaltaNia.Resources.Global.NoInternet, GaltaNia.Resources.Global.PleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Ok);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Sends the base64 picture to the server's storage under the file name of its address.
        /// </summary>
        private static Task<bool> UploadImage(string picture, string path)
        {
            // The base64 string is decoded back into bytes, and only the file-name part of the
            // path is sent; for example, a path ending in "/abc.jpg" is sent as "abc.jpg". The
            // task and its bool result come straight from the API service.
            return Registry.ApiService().UploadAsync(Path.GetFileName(path), new MemoryStream(Convert.FromBase64String(picture)));
        }
    }
}
