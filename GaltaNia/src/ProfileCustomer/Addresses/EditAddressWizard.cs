/*
 * Runs an address-editing wizard over a ProfileAddressModel. The wizard is titled with the
 * localized address text. Its pages come in order: address details, then a map, then a finish page
 * carrying the thank-you and saved-address messages.
 */
using System;
using System.Collections.Generic;
using GaltaNia.Common;
using GaltaNia.Resources;
using Plugin.FacebookClient.Abstractions;
using Plugin.Geolocator.Abstractions;
using Xamarin.Auth;
using Xamarin.Forms;

namespace GaltaNia.ProfileCustomer.Addresses
{
    public class EditAddressWizard : Wizard<ProfileAddressModel>
    {
        private City _SelectedCity { get; set; }
        private string _SelectedState { get; set; }
        private Position _Position { get; set; }
        private Guid? _Id { get; set; }

        /// <summary>
        /// Each wizard instance starts from its own fresh, empty model, which Model hands to the
        /// base class.
        /// </summary>
        private ProfileAddressModel _Model = new ProfileAddressModel();
        protected override ProfileAddressModel Model => _Model;

        protected override string Title
        {
            get { return Global.Address; }
        }

        /// <summary>
        /// The pages are yielded one at a time in this order, and the finish page comes last with
        /// its texts set.
        /// </summary>
        protected override IEnumerable<IWizardPage> RegisterPages()
        {
            yield return new AddressDetailsPage();
            yield return new AddressMapPage();
            yield return new FinishPage
            {
                ThankYou = Global.ThankYou,
                Description = Global.YourAddressHasBeenSavedSuccessfully,
            };
        }

        public EditAddressWizard(INavigation navigation, Guid? addressId) : base(navigation)
        {
        }
    }
}
