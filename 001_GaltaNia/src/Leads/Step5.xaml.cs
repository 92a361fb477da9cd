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
        /// Maps an image slot name ("Image1".."Image5") to the ToString() of its source, so it
        /// holds at most five entries. A slot only gets an entry once a photo has been picked or
        /// taken for it.
        /// </summary>
        private Dictionary<string, string> imagesDisctionary = new Dictionary<string, string>();

        public Step5 ()
		{
			InitializeComponent ();

            // All five buttons share one handler, which picks the slot from the button's ClassId.
            // Each ClassId in the XAML must match a case label exactly, or the pick is silently
            // ignored.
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
        /// async void, so every failure, including a denied permission, must be caught here.
        /// Nothing can observe it from outside.
        /// </summary>
        private async void UploadButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;

            try
            {
                await CrossMedia.Current.Initialize();

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { CompressionQuality = 60, RotateImage = true });

                if (file == null)
                    return;

                // The photo is stored only while the page is bound to a SaveLeadModel. Otherwise
                // the handler returns without touching the image or the dictionary.
                if (BindingContext is SaveLeadModel)
                {
                    switch (btn.ClassId)
                    {
                        case "UploadButton1":
                            Image1.Source = ImageSource.FromFile(file.Path);
                            // Picking again for the same slot overwrites its entry rather than
                            // adding a second upload.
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
                // Errors are logged and swallowed, so the slot keeps its previous image.
                GaltaNia.Logging.Logger.LogException("Profile Camera", ex);
            }
        }

        private void CameraButton_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            // Not awaited; OpenCamera handles its own exceptions.
            OpenCamera(btn);
        }

        private async void OpenCamera(Button btn)
        {
            try
            {
                await CrossMedia.Current.Initialize();

                // Without a camera, the user gets an alert and nothing is recorded.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert(GaltaNia.Resources.Global.NoCamera, GaltaNia.Resources.Global.NoCameraAvailable, GaltaNia.Resources.Global.Ok);
                    return;
                }

                // A GUID file name keeps each shot distinct in the album and temp storage.
                // Cropping is allowed, and rotation is left to the plugin's default.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    AllowCropping = true,
                    SaveToAlbum = true,
                    Name = $"{Guid.NewGuid().ToString("N")}.jpg",
                    RotateImage = false,
                    DefaultCamera = CameraDevice.Rear,
                    CompressionQuality = 60
                });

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

        protected override ProgressBar ProgressBar { get { return WizardProgressBar; } }

        private async void NextButton_Clicked(object sender, System.EventArgs e)
        {
            // This cast throws if the page was bound to anything other than SaveLeadModel.
            var context = (SaveLeadModel)BindingContext;

            bool changeData = false;

            // The owner segment of the storage path depends on the role: Client for client users,
            // Professional for everyone else.
            var owner = context.Role.Id == (int)GaltaNia.Model.UserType.Client
                ? GaltaNia.Model.ImageOwner.Client
                : GaltaNia.Model.ImageOwner.Professional;

            IStorage storage = Storage.Current;

            // Every image of the lead goes to this one path and is told apart only by imageName.
            // For example, owner 1, role 2, user 7, Post value 3 and lead 42 give
            // "1/2/7/1/3/Images/Post/42_1.jpeg".
            string videosPath = string.Format("{0}/{1}/{2}/{3}/{4}/Images/Post/{5}_{6}.jpeg", ((int)owner).ToString(),
                                                                               context.Role.Id,
                                                                               context.User.Id,
                                                                               1,
                                                                               ((int)GaltaNia.Model.TypeImage.Post).ToString(),
                                                                               context.Lead.Id, 1);            

            foreach (var image in imagesDisctionary)
            {
                // Skips an entry whose source is still the placeholder shown in the XAML.
                if (image.Value == "File: AddImage.jpg")
                    continue;                
                else
                {
                    string randomImageName = GetRandomName();
                    // Prefixing the slot key keeps names from different slots apart even in the
                    // same folder.
                    var imageName = image.Key + "_" + randomImageName;
                    string path = string.Empty;
                    // A FileImageSource prints as "File: <path>". For example, "File: /data/a.jpg"
                    // becomes "/data/a.jpg", which is the path opened below.
                    if (!image.Value.Contains("Xamarin"))
                        path = image.Value.Replace("File: ", "");

                    // The stream stays open until the upload awaited inside has finished, then it
                    // is disposed.
                    using (FileStream fs = new FileStream(path, FileMode.Open))
                    {
                        //upload photo
                        Task<bool> taskTaskCreateVideo = storage.SaveFile(videosPath, imageName, fs, "POST");
                        bool result = await taskTaskCreateVideo;


                        // One successful upload is enough to mark the step as changed.
                        if (result)
                            changeData = true;
                    }
                }
            }


            // If no photo was chosen, or every upload returned false, Next does nothing. The lead
            // is not updated and the wizard does not advance.
            if (changeData)
            {
                // The address fields are copied onto the lead before saving, so the update carries
                // them together with the photos.
                context.Lead.Zip = context.Address.ZipCode;
                context.Lead.City = context.Address.City;
                context.Lead.Country = context.Address.Country;
                await GaltaNia.Data.Repositories.LeadRepository.Update(context.Lead);

                // Published leads continue to the publish step; all others go to the save step.
                if (context.Archive.Id == (int)GaltaNia.Model.LeadStatus.Published)
                    NextStep(new Step6(context));
                else
                    NextStep(new Step6Save(context));
            }
        }
    }
}
