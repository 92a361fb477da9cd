/*
 * Lets the user attach up to five photos to a lead, each picked from the gallery or taken with the
 * camera, and then uploads them and saves the lead. All upload buttons share one handler and all
 * camera buttons share another; each reads the button's ClassId to choose a slot, shows the file
 * in that slot's Image and records the image source's text under the slot key in a dictionary. On
 * Next, each recorded file is reopened and uploaded, the uploaded names are set on the
 * SaveLeadModel held in the binding context, and the lead is saved. The wizard advances only when
 * saving succeeds.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using GaltaNia.Data.Storage;
using System.Collections.Generic;

namespace GaltaNia.Leads
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step5 : Common.StepPageBase
    {
        /// <summary>
        /// Maps slot keys "Image1" to "Image5" to the text of the chosen ImageSource; picking a
        /// slot twice keeps only the latest file, so each slot yields at most one upload.
        /// </summary>
        private Dictionary<string, string> imagesDisctionary = new Dictionary<string, string>();

        public Step5 ()
		{
			InitializeComponent ();

            // The handlers tell the buttons apart by ClassId, not by reference, so each button's
            // ClassId must match a case label or its pick is never stored.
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

        /// <summary>
        /// This is async void, so an exception here cannot reach the caller; the catch logs it
        /// instead.
        /// </summary>
        private async void UploadButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;

            try
            {
                await CrossMedia.Current.Initialize();

                // Quality 60 recompresses the picked photo, and RotateImage asks the plugin to
                // correct its orientation.
                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { CompressionQuality = 60, RotateImage = true });

                // A cancelled pick returns null and leaves the slot and the dictionary untouched.
                if (file == null)
                    return;

                // Nothing is shown or recorded unless the binding context is a SaveLeadModel, even
                // though a photo was already picked.
                if (BindingContext is SaveLeadModel)
                {
                    switch (btn.ClassId)
                    {
                        case "UploadButton1":
                            // For a file source, ToString gives "File: " followed by the path, and
                            // NextButton_Clicked later strips that prefix to reopen the file.
                            Image1.Source = ImageSource.FromFile(file.Path);
                            // Add would throw on a key that is already present, so a second pick
                            // for the same slot overwrites the entry instead.
                            if (imagesDisctionary.ContainsKey("Image1"))
                                imagesDisctionary["Image1"] = Image1.Source.ToString();
                            else
                                imagesDisctionary.Add("Image1", Image1.Source.ToString());
                            break;
                        case "UploadButton2":
                            Image2.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image2"))
                                imagesDisctionary["Image2"] = Image2.Source.ToString();
                            else
                                imagesDisctionary.Add("Image2", Image2.Source.ToString());
                            break;
                        case "UploadButton3":
                            Image3.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image3"))
                                imagesDisctionary["Image3"] = Image3.Source.ToString();
                            else
                                imagesDisctionary.Add("Image3", Image3.Source.ToString());
                            break;
                        case "UploadButton4":
                            Image4.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image4"))
                                imagesDisctionary["Image4"] = Image4.Source.ToString();
                            else
                                imagesDisctionary.Add("Image4", Image4.Source.ToString());
                            break;
                        case "UploadButton5":
                            Image5.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image5"))
                                imagesDisctionary["Image5"] = Image5.Source.ToString();
                            else
                                imagesDisctionary.Add("Image5", Image5.Source.ToString());
                            break;
                    }
                }                
            }
            catch (Exception ex)
            {
                GaltaNia.Logging.Logger.LogException("Profile Camera", ex);
            }
        }

        /// <summary>
        /// Passes the button on so OpenCamera can map its ClassId to a slot.
        /// </summary>
        private void CameraButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            OpenCamera(btn);
        }

        /// <summary>
        /// Follows the same flow as UploadButton_Clicked but takes a new photo, and its cases match
        /// the CameraButton ClassIds.
        /// </summary>
        private async void OpenCamera(Button btn)
        {
            try
            {
                await CrossMedia.Current.Initialize();

                // With no camera, or where taking photos is not supported, the user sees a
                // localized alert and no slot changes.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.NoCamera, GaltaNia.Resources.Global.NoCameraAvailable, GaltaNia.Resources.Global.Ok);
                    return;
                }

                // Each photo gets a fresh name of 32 hex digits (Guid "N" format) plus ".jpg", so
                // shots do not collide. It is also saved to the album, cropping is allowed and the
                // rear camera is the default.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    AllowCropping = true,
                    SaveToAlbum = true,
                    Name = $"{Guid.NewGuid().ToString("N")}.jpg",
                    RotateImage = false,
                    DefaultCamera = CameraDevice.Rear,
                    CompressionQuality = 60
                });

                // A cancelled capture returns null and changes nothing.
                if (file == null)
                    return;

                if (BindingContext is SaveLeadModel)
                {
                    switch (btn.ClassId)
                    {
                        case "CameraButton1":
                            Image1.Source = ImageSource.FromFile(file.Path);                            
                            if (imagesDisctionary.ContainsKey("Image1"))
                                imagesDisctionary["Image1"] = Image1.Source.ToString();
                            else
                                imagesDisctionary.Add("Image1", Image1.Source.ToString());
                            break;
                        case "CameraButton2":
                            Image2.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image2"))
                                imagesDisctionary["Image2"] = Image2.Source.ToString();
                            else
                                imagesDisctionary.Add("Image2", Image2.Source.ToString());
                            break;
                        case "CameraButton3":
                            Image3.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image3"))
                                imagesDisctionary["Image3"] = Image3.Source.ToString();
                            else
                                imagesDisctionary.Add("Image3", Image3.Source.ToString());
                            break;
                        case "CameraButton4":
                            Image4.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image4"))
                                imagesDisctionary["Image4"] = Image4.Source.ToString();
                            else
                                imagesDisctionary.Add("Image4", Image4.Source.ToString());
                            break;
                        case "CameraButton5":
                            Image5.Source = ImageSource.FromFile(file.Path);
                            if (imagesDisctionary.ContainsKey("Image5"))
                                imagesDisctionary["Image5"] = Image5.Source.ToString();
                            else
                                imagesDisctionary.Add("Image5", Image5.Source.ToString());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                GaltaNia.Logging.Logger.LogException("Profile Camera", ex);
            }
        }

        /// <summary>
        /// Gives the base step page this page's WizardProgressBar to use.
        /// </summary>
        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        private async void NextButton_Clicked(object sender, System.EventArgs e)
        {
            // The cast throws if the binding context is not a SaveLeadModel.
            var context = (SaveLeadModel)BindingContext;

            bool saved = false;

            // Every photo is uploaded under its own name, which the lead then carries.
            var storage = Registry.ApiService();
            // The list is rebuilt on every press, so pressing Next again after a failed save
            // uploads the photos again under new names and keeps only those.
            context.RelatedWorkImages = new List<string>();

            foreach (var image in imagesDisctionary)
            {
                // An entry whose text equals this placeholder source is skipped and not uploaded.
                if (image.Value == "File: AddImage.jpg")
                    continue;                
                else
                {
                    string randomImageName = Guid.NewGuid().ToString("N");
                    // For example, slot key "Image2" with a Guid of 32 hex digits gives "Image2_"
                    // followed by those digits, with no file extension added.
                    var imageName = image.Key + "_" + randomImageName;
                    string path = string.Empty;
                    // Strips the "File: " prefix from the recorded source text to get the file
                    // path back.
                    if (!image.Value.Contains("Xamarin"))
                        path = image.Value.Replace("File: ", "");

                    // The stream is disposed only after the upload finishes, because the await
                    // sits inside the using block.
                    using (FileStream fs = new FileStream(path, FileMode.Open))
                    {
                        //upload photo
                        bool result = await storage.UploadAsync(imageName, fs);


                        // Only names whose upload reported success are attached; a failed upload
                        // drops that photo without notice and the loop goes on.
                        if (result)
                            context.RelatedWorkImages.Add(imageName);
                    }
                }
            }


            // The chosen address is copied onto the lead before saving, so the lead carries it
            // together with the photos.
            context.Prepare();
            // Saving runs even when some or all of the uploads failed.
            saved = await Registry.Get<ILeadService>().SaveLead(context);

            // If the lead is not saved, Next does nothing and the wizard does not advance.
            if (saved)
            {
                // Moves the wizard past this step.
                await Wizard.NextAsync(this);
            }
        }
    }
}
