/*
 * Shows the work images of a lead or an order in rows of up to three and lets the user add, edit
 * or remove them. OnAppearing loads the list once per IsLoaded cycle, and only when the device is
 * connected. Bind asks the lead service when LeadId is set, otherwise the order service, and
 * rebuilds MainStack from scratch. Add and edit clear IsLoaded before navigating away, so
 * returning to the page triggers a fresh Bind. Remove rebinds right after the service call, and
 * ImagesCount from the last non-empty Bind gates the five-image limit.
 */
using GaltaNia.Controls;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Orders;
using GaltaNia.Projects.Pages;
using GaltaNia.Projects.Views.Detail;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using i18n = GaltaNia.Resources;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkImage : ContentPage
    {
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }
        public bool IsLoaded { get; set; }
        public int ImagesCount { get; set; }
        public WorkImage(Guid? LeadId,Guid? OrderId)
        {
            InitializeComponent();
            // Both arguments must be non-null, because Value throws on a null Guid?; callers pass
            // Guid.Empty for the id they do not use.
            this.LeadId = LeadId.Value;
            this.OrderId = OrderId.Value;
            NoDataStack.IsVisible = false;
            // The toolbar item and AddImageButton_Clicked both route to the same OnAddImage logic.
            ToolbarItems.Add(new ToolbarItem(i18n.Global.AddImage, null, OnAddImage, ToolbarItemOrder.Default, 0));
        }
        protected async override void OnAppearing()
        {
            if (!IsLoaded)
            {
                // When offline, IsLoaded stays false, so the next time the page appears the load
                // is tried again.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Set before awaiting Bind, so an OnAppearing that fires while the load is
                    // still running does not start a second one.
                    IsLoaded = true;
                    await Bind();
                }
                else
                {
                    await DisplayAlert(i18n.Global.NoInternet, i18n.Global.PleaseCheckYourInternetConnection, i18n.Global.Ok);
                }
            }
        }
        public async Task Bind()
        {
            List<ImageViewModel> AllImages = new List<ImageViewModel>();
            // When both ids are set, the lead branch wins, because LeadId is tested first.
            if (!object.Equals(this.LeadId, Guid.Empty) || !object.Equals(this.OrderId, Guid.Empty))
            {
                if (!object.Equals(this.LeadId, Guid.Empty))
                {
                    AllImages = await Registry.Get<ILeadService>().GetCustomerLeadImages(this.LeadId);
                }
                else
                {
                    AllImages = await Registry.Get<IOrderService>().GetCustomerOrderImages(this.OrderId);
                }
                // ImagesCount is only updated inside this branch, so a Bind that finds no images
                // leaves the previous value in place.
                if (AllImages.Count > 0)
                {
                    NoDataStack.IsVisible = false;
                    MainStack.Children.Clear();
                    var count = AllImages.Count;
                    ImagesCount = AllImages.Count;
                    var AddedCount = 0;
                    // This is a do-while, but the Count > 0 check above guarantees at least one
                    // image. Each pass builds one row of three, two or one views. For example, 7
                    // images give rows of 3, 3 and 1, and 5 give rows of 3 and 2.
                    do
                    {
                        var stack = new StackLayout();
                        ImageView img1 = new ImageView();
                        ImageView img2 = new ImageView();
                        ImageView img3 = new ImageView();

                        // count is the number of images not yet placed, and AddedCount is the
                        // index of the next one, so the indexes below never pass the end of the
                        // list.
                        if (count >= 3)
                        {
                            img1.OnTapped += RemoveImage;
                            img1.OnEditTapped += EditImage;
                            img1._Model = AllImages[AddedCount];
                            stack.Children.Add(img1);
                            img2.OnTapped += RemoveImage;
                            img2.OnEditTapped += EditImage;
                            img2._Model = AllImages[AddedCount + 1];
                            stack.Children.Add(img2);
                            img3.OnTapped += RemoveImage;
                            img3.OnEditTapped += EditImage;
                            img3._Model = AllImages[AddedCount + 2];
                            stack.Children.Add(img3);
                            count = count - 3;
                            AddedCount = AddedCount + 3;
                        }
                        else if (count > 1)
                        {
                            img1.OnTapped += RemoveImage;
                            img1.OnEditTapped += EditImage;
                            img1._Model = AllImages[AddedCount];
                            stack.Children.Add(img1);
                            img2.OnTapped += RemoveImage;
                            img2.OnEditTapped += EditImage;
                            img2._Model = AllImages[AddedCount + 1];
                            stack.Children.Add(img2);
                            count = count - 2;
                            AddedCount = AddedCount + 2;
                        }
                        else
                        {
                            img1.OnTapped += RemoveImage;
                            img1.OnEditTapped += EditImage;
                            img1._Model = AllImages[AddedCount];
                            stack.Children.Add(img1);
                            count = count - 1;
                            AddedCount = AddedCount + 1;
                        }
                        MainStack.Children.Add(stack);
                    }
                    while (count > 0);
                }
                else
                {
                    NoDataStack.IsVisible = true;
                    MainStack.Children.Clear();
                }
            }
            else
            {
                NoDataStack.IsVisible = true;
                MainStack.Children.Clear();
            }
        }

        private void AddImageButton_Clicked(object sender, EventArgs e)
        {
            OnAddImage();
        }
        private void OnAddImage()
        {
            // Clearing IsLoaded makes OnAppearing reload the list when the AddImage page is
            // popped.
            IsLoaded = false;
            // Adding is allowed only while fewer than five images were counted.
            if (ImagesCount < 5)
            {
                IsLoaded = false;
                // The page for adding receives the id that is set and Guid.Empty for the other,
                // matching the precedence used in Bind.
                if (!object.Equals(this.LeadId, Guid.Empty))
                {
                    Navigation.PushAsync(new AddImage(LeadId, Guid.Empty));
                }
                else
                {
                    Navigation.PushAsync(new AddImage(Guid.Empty, OrderId));
                }

            }
            else
            {
                DisplayAlert(i18n.Global.Info, i18n.Global.OnlyFiveWorkImagesAllowed, i18n.Global.Ok);
            }
        }
        private string Source(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // Builds a path by prefixing AppSettings.DocumentPath; a null or empty name yields
                // an empty string.
                return $"{AppSettings.DocumentPath}{name}";
            }
            return string.Empty;
        }
        /// <summary>
        /// Wired to each ImageView's OnTapped and runs only after the user confirms.
        /// </summary>
        private async void RemoveImage(ImageView sender, object e)
        {
            if (await DisplayAlert(i18n.Global.ConfirmationRequired, i18n.Global.AreYouSureYouWantToRemoveThisImage, i18n.Global.Yes, i18n.Global.No))
            {
                // The image id is removed through the same lead-or-order service that supplied it
                // in Bind.
                if (!object.Equals(this.LeadId, Guid.Empty))
                    await Registry.Get<ILeadService>().RemoveImage(sender._Model.Id);
                else
                    await Registry.Get<IOrderService>().RemoveImage(sender._Model.Id);
                // Rebinding rebuilds every row, so the remaining images close the gap left by the
                // removed one.
                await Bind();
            }
        }
        private async void EditImage(ImageView sender, object e)
        {
            // Cleared so that the edited image is reloaded when the edit page returns.
            IsLoaded = false;
            await Navigation.PushAsync(new EditImagePage(sender._Model));
        }
    }
}
