/*
 * Lets the user pick one saved address for a job and writes it into the JobAddressModel given to
 * the constructor. When the page appears, it loads addresses from the mobile service into a radio
 * button list and preselects the one whose id matches the model's AddressId. IsLoaded is cleared
 * when the page disappears, so the list reloads each time the page shows again, including after
 * the pushed add-address page is popped. Save looks up the chosen id, copies that address into the
 * model and sends the lead update; on success it broadcasts "AddressesPage" through
 * MessagingCenter and pops. The add-new button pushes an address entry page, which on platforms
 * other than iOS first goes through a location permission check.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using GaltaNia.Common;
using GaltaNia.Controls;
using GaltaNia.Helpers;
using GaltaNia.Identity;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace GaltaNia.Projects.Pages
{
    public class AddressesPage : ContentPage
    {
        #region Fields

        protected readonly Label QuestionLabel;
        protected readonly RadioButtonList RadioButtonList;
        protected readonly Button NextButton;
        protected readonly Button AddNewButton;

        /// <summary>
        /// These styles are read once, when the type is first used, so Application.Current and
        /// these resource keys must exist before the first AddressesPage is constructed.
        /// </summary>
        private static readonly Style _NextButtonStyle = (Style) Application.Current.Resources["WizardButton"];

        private static readonly Style _AddNewButtonStyle = (Style) Application.Current.Resources["AddNewButton"];

        private static readonly Style _QuestionLabelStyle = (Style) Application.Current.Resources["WizardQuestion"];
        private string _PropertyName = string.Empty;

        /// <summary>
        /// Set by BindData and cleared by OnDisappearing, so a page that is shown again reloads its
        /// list instead of keeping stale addresses.
        /// </summary>
        public bool IsLoaded = false;

        private bool _IsTapped = false;

        #endregion

        #region Constructor

        public AddressesPage(JobAddressModel model)
        {
            _Model = model;

            StackLayout mainStack = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The stack has no background or gestures, so it can be flattened out of the native
            // view tree.
            CompressedLayout.SetIsHeadless(mainStack, true);

            QuestionLabel = new Label()
            {
                Style = _QuestionLabelStyle,
                HorizontalTextAlignment = TextAlignment.Start
            };

            var questionStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding =10
            };

            QuestionLabel = new Label()
            {
                Style = _QuestionLabelStyle,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)Application.Current.Resources["Primary"],
                Margin=2
            };

            RadioButtonList = new RadioButtonList();

            NextButton = new Button()
            {
                Text = GaltaNia.Resources.Global.Save,
                Style = _NextButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            NextButton.Clicked += SaveButtonClicked;

            AddNewButton = new Button()
            {
                Text = GaltaNia.Resources.Global.AddNewAddress,
                Style = _AddNewButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = (Color) Application.Current.Resources["DarkBackgroundColor"]
            };

            AddNewButton.Clicked += AddNewButtonClicked;

            questionStack.Children.Add(QuestionLabel);
            // The radio list sits inside a light-bordered frame below the question label.
            questionStack.Children.Add(new Frame()
            {
                Content = RadioButtonList,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = (Color) Application.Current.Resources["LightBackgroundColor"],
                Padding = 10,
                CornerRadius = 5,
                HasShadow =false
            });

            mainStack.Children.Add(questionStack);

            // Both buttons use EndAndExpand, so they settle at the bottom, with add-new placed
            // above save.
            mainStack.Children.Add(AddNewButton);
            mainStack.Children.Add(NextButton);

            Content = mainStack;
        }

        #endregion

        #region Properties

        public JobAddressModel _Model { get; set; }

        /// <summary>
        /// Each read builds a new array from the list's current source, so repeated reads do not
        /// share one array.
        /// </summary>
        public DropDownItem[] DataSource
        {
            get => RadioButtonList.DataSource.ToArray();
            set => RadioButtonList.DataSource = value;
        }

        /// <summary>
        /// Each set binds the list's selected values two-way to the BindingContext path named by
        /// the value, replacing the earlier binding on that property.
        /// </summary>
        public string PropertyName
        {
            get => _PropertyName;
            set
            {
                _PropertyName = value;
                RadioButtonList.SetBinding(RadioButtonList.SelectedValuesProperty, value, BindingMode.TwoWay);
            }
        }

        public string Question
        {
            get => QuestionLabel.Text;
            set => QuestionLabel.Text =  value;
        }

        #endregion

        #region Events

        protected override void OnAppearing()
        {
            if (!IsLoaded)
            {
                BindData();
            }
        }

        protected override void OnDisappearing()
        {
            IsLoaded = false;
        }

        private void BindData()
        {
            IsLoaded = true;
            
            // Addresses are fetched synchronously on every load; nothing is cached between
            // appearances.
            var list = Registry.Get<IMobileService>().GetAddresses();
            
            DataSource = list.Select(x =>
            {
                var item = new DropDownItem();
                // The description joins three fields with commas, for example "A", "B", "C" gives
                // "A,B,C"; an empty or null landmark gives "A,,C".
                item.Description = x.AddressLine1 + "," + x.Landmark + "," + x.City;
                item.Name = x.Area;
                // The Guid is stored as its string form, and both the preselection below and
                // SaveButtonClicked parse it back.
                item.Value = x.Id.ToString();
                return item;
            }).ToArray();

            // Each item's Value is parsed and compared with the model's AddressId; FirstOrDefault
            // yields null when no address matches, as with a model whose AddressId is still empty.
            RadioButtonList.SetSelectedItem(DataSource.Where(x => Guid.Parse(x.Value.ToString()) ==_Model.AddressId)
                .FirstOrDefault());
        }

        private async void AddNewButtonClicked(object sender, EventArgs e)
        {
            // _IsTapped guards against double taps pushing several AddAddressPage instances. It is
            // cleared when the push completes or the user declines location access. If the user
            // accepts the prompt, it is cleared after AccessLocationAsync returns.
            if (!_IsTapped)
            {
                _IsTapped = true;
                            
                // On iOS no permission request is made before pushing the entry page.
                if (Device.RuntimePlatform == "iOS")
                {
                    // IsCompleted is also true for a faulted or canceled push, so the guard is
                    // cleared however the push ends.
                    await Navigation.PushAsync(new AddAddressPage()).ContinueWith(x =>
                    {
                        if (x.IsCompleted)
                            _IsTapped = false;
                    });
                    return;
                }
                // The request's outcome is not used directly; the status is read again below to
                // decide what to do.
                await PermissionHelper.RequestLocationPermissionAsync(this);
                var locationPermission =
                    await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (locationPermission == PermissionStatus.Granted)
                {
                    await Navigation.PushAsync(new AddAddressPage()).ContinueWith(x =>
                    {
                        if (x.IsCompleted)
                            _IsTapped = false;
                    });
                }
                else
                {
                    // Reached when the permission is still not granted after the request; the user
                    // can choose to open location access or give up.
                    var needAccessingLocation = await DisplayAlert($"{GaltaNia.Resources.Global.GaltaNiaNeedsLocationAccess}",
                        "Do you want access you location", "Yes", "No");
                    if (needAccessingLocation)
                    {
                        await PermissionHelper.AccessLocationAsync(this);
                        _IsTapped = false;
                         
                    }
                    else
                        _IsTapped = false;
                }
            }
        }

        private async void SaveButtonClicked(object sender, EventArgs e)
        {
            // Save requires a selection; with none, the model is left untouched and the page stays
            // open.
            if (string.IsNullOrEmpty(RadioButtonList.SelectedValue))
            {
                await DisplayAlert("Address Error",
                    "Select preferred address from the grid", "OK");
                return;
            }

            // The selected value must be the Guid string produced in BindData.
            var id = Guid.Parse(RadioButtonList.SelectedValue);

            var result = Registry.Get<IMobileService>().GetAddresById(id);
            _Model.AddressId = result.Id;
            // LocationAddress joins the first address line and the area with a space, so "A" and
            // "B" give "A B".
            _Model.LocationAddress = result.AddressLine1 + " " + result.Area;
            _Model.City = result.City;
            _Model.Address1 = result.AddressLine1;
            _Model.Address2 = result.AddressLine2;
            _Model.Landmark = result.Landmark;
            _Model.Country = result.Country;
            _Model.Area = result.Area;
            _Model.State = result.State;
            // The model's Pincode takes the address's Zip value.
            _Model.Pincode = result.Zip;
            _Model.Latitude = result.Latitude;
            _Model.Longitude = result.Longitude;

            // The lead takes the chosen address; the detail page reloads and this page moves back
            // to it.
            if (!await Registry.Get<ILeadService>().EditLeadJobAddress(_Model))
            {
                // On failure the page stays open, and the model keeps the address values copied in
                // above.
                await DisplayAlert(GaltaNia.Resources.Global.Error, GaltaNia.Resources.Global.SomethingWentWrongCouldSave, GaltaNia.Resources.Global.Ok);
                return;
            }
            // The message is keyed "AddressesPage" and sent with this page as sender, so
            // subscribers must register for that key and sender type to receive it.
            MessagingCenter.Send(this, "AddressesPage");
            await Navigation.PopAsync();
        }

        #endregion
    }
}
