/*
 * Lists the saved addresses from the mobile service and opens an edit page for the tapped one.
 * Each address becomes a CellItem holding its Id, name and a one-line detail. Tapping passes that
 * Id to AddAddressPage and subscribes to its AddressAdded event, which reloads the whole list.
 */
using System;
using System.Linq;
using GaltaNia.Identity;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListAddressess : ContentPage
    {
        public ListAddressess()
        {
            InitializeComponent();
            BindData();
        }


        protected override void OnAppearing()
        {

        }

        public void BindData()
        {
            var addresses = Registry.Get<IMobileService>().GetAddresses();
            // Detail joins AddressLine1, Area and City, e.g. "12 Elm St North, Springfield";
            // ToArray gives the list a fixed snapshot, so fresh data needs another BindData call.
            AddressList.ItemsSource = addresses.Select(x => new CellItem()
            {
                Text = x.Name,
                Id = x.Id,
                Detail = String.Format("{0} {1}, {2}", x.AddressLine1, x.Area, x.City)
            }).ToArray();
        }

        private void HandleAddressAddedSucceeded(object sender, EventArgs e)
        {
            BindData();
        }

        private async void OnSelected(object sender, ItemTappedEventArgs args)
        {
            var item = args.Item as CellItem;
            // Taps on anything that is not a CellItem are ignored.
            if (item == null)
                return;

            // A new edit page is made per tap, and each one gets its own AddressAdded handler back
            // to this list.
            var addAddressPage = new AddAddressPage();
            addAddressPage._Page = this;
            addAddressPage.AddressAdded += HandleAddressAddedSucceeded;
            addAddressPage.BindData(item.Id);
            await Navigation.PushAsync(addAddressPage);
        }
    }

    public class CellItem
    {
        public Guid Id { get; set; }

        public string Text { get; set; }

        public string Detail { get; set; }

    }
}
