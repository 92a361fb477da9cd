/*
 * Runs one page of a hiring wizard where the user fills up to five photo slots from the gallery or
 * the camera, then uploads them when moving on. Both pickers use the pressed button's ClassId to
 * choose one of five Image controls. They show the chosen file there and record the slot name in a
 * shared dictionary. The Next handler later walks that dictionary, uploads each recorded slot's
 * file under a fresh random name and stores the names on the HireCrewModel binding context before
 * asking the wizard to advance. Slots that were never filled are neither uploaded nor listed.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GaltaNia.Resources;
using GaltaNia.Orders;

using GaltaNia.Common;
using GaltaNia.Data.Storage;
using GaltaNia.Logging;

namespace GaltaNia.HireCrew
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step5 : StepPageBase
    {
        /// <summary>
        /// Holds the slot names ("Image1" to "Image5") of images that have received a photo, one
        /// entry per slot. Picking again for a slot leaves the count unchanged. Both pickers fill
        /// it and NextButton_Clicked reads it.
        /// </summary>
        private Dictionary<string, string> imagesDisctionary = new Dictionary<string, string>();

        public Step5() : base()
        {
            // InitializeComponent must run first because it creates the named buttons and images
            // from the XAML, and subscribing before it would hit null fields.
            InitializeComponent();
            // All five upload buttons share one handler, which tells them apart by ClassId; the
            // camera buttons below work the same way.
            UploadButton1.Clicked += UploadButton_Clicked;
            UploadButton2.Clicked += UploadButton_Clicked;
            UploadButton3.Clicked += UploadButton_Clicked;
            UploadButton4.Clicked += UploadButton_Clicked;
            UploadButton5.Clicked += UploadButton_Clicked;
            
            CameraButton1.Clicked += CameraButton_Clicked;
            CameraButton2.Clicked += CameraButton_Clicked;
            CameraButton3.Clicked += CameraButton_Clicked;
            CameraButton4.Clicked += CameraButton_Clicked;
            CameraButton5.Clicked += CameraButton_Clicked;
            
        }
        

        #region Gallery

        /// <summary>
        /// Lets the user pick a gallery photo for the slot tied to the pressed button. Errors from
        /// the picker or from file handling are logged and swallowed, and the user sees no message.
        /// </summary>
        async private void UploadButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            try
            {
                // Initialize is awaited on every press before any other CrossMedia call.
                await CrossMedia.Current.Initialize();
                MediaFile mediaFile = await CrossMedia.Current.PickPhotoAsync(
                new PickMediaOptions()
                {
                    CompressionQuality = 60,
                    RotateImage = false
                });

                // A null file means the user cancelled the picker, and no slot changes.
                if (mediaFile == null)
                    return;

                // Slots are only updated while the page is bound to a HireCrewModel. The model
                // itself is not touched here; only its type is checked.
                if (this.BindingContext is HireCrewModel modelContext)
                {
                    // ClassId must equal one of these exact strings. For example, "UploadButton3"
                    // fills Image3; any other value falls to default and the pick is discarded.
                    switch (btn.ClassId)
                    {
                        case "UploadButton1":
                            Image1.Source = ImageSource.FromFile(mediaFile.Path);
                            // Refilling a slot overwrites its entry instead of adding a new one,
                            // because Dictionary.Add throws on a duplicate key. Picking twice for
                            // slot 2 therefore leaves one "Image2" entry, and the image shows the
                            // later photo.
                            if (imagesDisctionary.ContainsKey("Image1"))
                            {
                                imagesDisctionary["Image1"] = Image1.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image1", Image1.Source.ToString());
                            }
                            break;
                        case "UploadButton2":
                            Image2.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image2"))
                            {
                                imagesDisctionary["Image2"] = Image2.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image2", Image2.Source.ToString());
                            }
                            break;
                        case "UploadButton3":
                            Image3.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image3"))
                            {
                                imagesDisctionary["Image3"] = Image3.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image3", Image3.Source.ToString());
                            }
                            break;
                        case "UploadButton4":
                            Image4.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image4"))
                            {
                                imagesDisctionary["Image4"] = Image4.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image4", Image4.Source.ToString());
                            }
                            break;
                        case "UploadButton5":
                            Image5.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image5"))
                            {
                                imagesDisctionary["Image5"] = Image5.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image5", Image5.Source.ToString());
                            }
                            break;
                        default:
                            break;
                    }

                }



            }
            catch (Exception ex)
            {
                Logger.LogException("Profile Camera", ex);
            }
        }

        #endregion

        #region Camera

        /// <summary>
        /// Forwards the pressed camera button to OpenCamera, which does the work.
        /// </summary>
        private void CameraButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            OpenCamera(btn);
        }
        /// <summary>
        /// Takes a photo with the device camera and places it in the slot tied to the button. It
        /// follows the same slot rules as the gallery handler but matches on "CameraButton1" to
        /// "CameraButton5".
        /// </summary>
        async private void OpenCamera(Button btn)
        {
            try
            {
                await CrossMedia.Current.Initialize();

                // If no camera is usable, the user gets an alert and no slot changes.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(Global.NoCamera, Global.NoCameraAvailable, Global.Ok);
                    return;
                }

                // The front camera is preferred and the shot is also saved to the album. Its name
                // is 32 hex digits from a new Guid plus .jpg, so repeated shots get distinct
                // names.
                MediaFile mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    AllowCropping = true,
                    SaveToAlbum = true,
                    Name = Guid.NewGuid().ToString("N") + ".jpg",
                    RotateImage = false,
                    DefaultCamera = CameraDevice.Front,
                    CompressionQuality = 60
                });

                // A null file means the user cancelled the capture, and nothing changes.
                if (mediaFile == null)
                    return;

                if (this.BindingContext is HireCrewModel modelContext)
                {
                    switch (btn.ClassId)
                    {
                        case "CameraButton1":
                            Image1.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image1"))
                            {
                                imagesDisctionary["Image1"] = Image1.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image1", Image1.Source.ToString());
                            }
                            break;
                        case "CameraButton2":
                            Image2.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image2"))
                            {
                                imagesDisctionary["Image2"] = Image2.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image2", Image2.Source.ToString());
                            }
                            break;
                        case "CameraButton3":
                            Image3.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image3"))
                            {
                                imagesDisctionary["Image3"] = Image3.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image3", Image3.Source.ToString());
                            }
                            break;
                        case "CameraButton4":
                            Image4.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image4"))
                            {
                                imagesDisctionary["Image4"] = Image4.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image4", Image4.Source.ToString());
                            }
                            break;
                        case "CameraButton5":
                            Image5.Source = ImageSource.FromFile(mediaFile.Path);
                            if (imagesDisctionary.ContainsKey("Image5"))
                            {
                                imagesDisctionary["Image5"] = Image5.Source.ToString();
                            }
                            else
                            {
                                imagesDisctionary.Add("Image5", Image5.Source.ToString());
                            }
                            break;
                        default:
                            break;
                    }

                }



            }
            catch (Exception ex)
            {
                // Failures here, including any from the no-camera alert, are logged and not shown
                // to the user.
                Logger.LogException("Profile Camera", ex);
            }

        }

        #endregion

        /// <summary>
        /// Hands this page's WizardProgressBar to the base page through the overridden property.
        /// </summary>
        protected override ProgressBar ProgressBar => this.WizardProgressBar;

        #region Uploads

        /// <summary>
        /// Uploads every recorded slot, then advances the wizard. Any upload or navigation failure
        /// shows a save-error alert and keeps the user on this page. Names added before the failure
        /// stay in RelatedWorkImages until the next press replaces the list.
        /// </summary>
        async private void NextButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Without a HireCrewModel context nothing is uploaded, yet the wizard still
                // advances.
                if (this.BindingContext is HireCrewModel modelContext)
                {
                    var storage = Registry.ApiService();

                    await System.Threading.Tasks.Task.Delay(100);

                    // Only the keys are used here: each filled slot uploads the photo shown in its
                    // image and adds the stored name, so two photos give two names and an empty map
                    // adds none. Dictionary enumeration order is not guaranteed, so the names may
                    // not follow slot order.
                    modelContext.RelatedWorkImages = new List<string>();
                    // Uploads run one after another, each awaited before the next starts.
                    foreach (var item in imagesDisctionary)
                    {
                        switch (item.Key)
                        {
                            case "Image1":
                                modelContext.RelatedWorkImages.Add(await UploadAsync(storage, Image1));
                                break;
                            case "Image2":
                                modelContext.RelatedWorkImages.Add(await UploadAsync(storage, Image2));
                                break;
                            case "Image3":
                                modelContext.RelatedWorkImages.Add(await UploadAsync(storage, Image3));
                                break;
                            case "Image4":
                                modelContext.RelatedWorkImages.Add(await UploadAsync(storage, Image4));
                                break;
                            case "Image5":
                                modelContext.RelatedWorkImages.Add(await UploadAsync(storage, Image5));
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Reached only after all uploads succeed; an exception earlier skips navigation.
                await Wizard.NextAsync(this);

            }
            catch (Exception)
            {
                await this.DisplayAlert(Global.Error, Global.ErrorSavingData, Global.Ok);

            }
        }

        /// <summary>
        /// Uploads the photo shown in the image and returns the name it is stored under.
        /// </summary>
        async System.Threading.Tasks.Task<string> UploadAsync(GaltaNia.Api.IApiService storage, Image image)
        {
            // Each call draws a new name, so pressing Next again uploads the same photos once more
            // under different names.
            var name = Guid.NewGuid().ToString("N") + ".jpg";
            // The cast holds because both pickers set sources with ImageSource.FromFile, which
            // returns a FileImageSource. The file read is the path the picker returned.
            using (var stream = System.IO.File.OpenRead(((FileImageSource)image.Source).File))
            {
                // The stream is disposed whether the upload completes or throws, and a throw
                // propagates to NextButton_Clicked.
                await storage.UploadAsync(name, stream);
            }
            return name;
        }
        #endregion
    }
}
