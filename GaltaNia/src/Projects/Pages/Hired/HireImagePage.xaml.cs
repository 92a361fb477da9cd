/*
 * Shows the images attached to one order as tappable cards, removes an image when its card is
 * tapped, and opens an add-image page from a toolbar button. Images load on first appearance.
 * OnAddImage clears IsLoaded, so the next appearance reloads the list, and a successful removal
 * reloads it directly. The add button checks ImagesCount, taken from the last load, against a
 * limit of five.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Orders;
using GaltaNia.Projects.Views.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages.Hired
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HireImagePage : ContentPage
    {
        public Guid _OrderId { get; set; }

        /// <summary>
        /// Guards OnAppearing so the list is fetched once per load cycle, not on every return to
        /// the page.
        /// </summary>
        public bool IsLoaded { get; set; }
        public int ImagesCount { get; set; }
        public HireImagePage(Guid OrderId)
        {
            InitializeComponent();
            _OrderId = OrderId;
            ToolbarItems.Add(new ToolbarItem(GaltaNia.Resources.Global.AddImage, null, OnAddImage));
        }
        protected override async void OnAppearing()
        {
            if (!IsLoaded)
            {
                IsLoaded = true;
                await Bind();
            }
        }

        public async Task Bind()
        {
            MainStack.Children.Clear();
            // The service call runs inside a StartNew task and is waited on there with Result,
            // rather than on the page's own thread.
            var list = await Task<List<ImageViewModel>>.Factory.StartNew(() =>
            {
                var imageService = Registry.Get<IOrderService>();
                return imageService.GetCustomerOrderImages(_OrderId).Result;
            });
            // A null list counts as zero, so adding stays allowed.
            ImagesCount = list == null ? 0 : list.Count;
            // One image card each, with no edit action and the remove action below.
            list?.ForEach(x => MainStack.Children.Add(new ImageView { _Model = x, ImageId = x.Id, BindingContext = x, OnTapped = RemoveImage }));

        }
        private void OnAddImage()
        {
            // Cleared even when the alert is shown, so the page reloads on its next appearance.
            IsLoaded = false;
            // With five images loaded, ImagesCount is 5 and the alert replaces navigation.
            if(ImagesCount < 5) { 
            Navigation.PushAsync(new AddImage(Guid.Empty, _OrderId));
            }
            else
                DisplayAlert(GaltaNia.Resources.Global.Info, GaltaNia.Resources.Global.OnlyFiveWorkImagesAllowed, GaltaNia.Resources.Global.Ok);
        }
        private string Source(string name) {
            return !string.IsNullOrEmpty(name) ? $"{AppSettings.DocumentPath}{name}" : string.Empty;
        }

        private async void RemoveImage(ImageView sender, object e)
        {
            var imageService = Registry.Get<IOrderService>();
            try
            {
                // A false result does nothing, while an exception from the call shows the failure
                // alert below.
                var success = await imageService.RemoveImage(sender.ImageId);
                if (success)
                {

                    await DisplayAlert(GaltaNia.Resources.Global.Success, GaltaNia.Resources.Global.ImageHasBeenRemovedSuccessfully, GaltaNia.Resources.Global.Ok);
                    await Bind();
                }
            }
            catch (Exception)
            {
                await DisplayAlert(GaltaNia.Resources.Global.Failed, GaltaNia.Resources.Global.SomethingWentWrongPleaseCheckYourInternetConnection, GaltaNia.Resources.Global.Cancel);
            }
        }
    }
}
