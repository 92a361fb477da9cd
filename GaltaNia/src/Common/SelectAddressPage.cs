/*
 * A wizard step for choosing one address from a framed RadioButtonList, with a button to add a new
 * one. As on the other wizard pages, PropertyName binds the selection to a BindingContext
 * property. When an Address is sent under the SelectAddressPage message, the page reloads its
 * options from the registered IMobileService and selects the one whose Id matches. The _IsTapped
 * flag keeps Next from running twice: it is set on the first tap and cleared after the alert or
 * whenever the page appears again.
 */
using GaltaNia.Controls;
using GaltaNia.ProfileCustomer.Addresses;
using System;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Common
{
    public class SelectAddressPage : StepPageBase
    {

        protected readonly ProgressBar WizardProgressBar;
        protected readonly Label QuestionLabel;
        protected readonly RadioButtonList RadioButtonList;
        protected readonly Button NextButton;
        protected readonly Button AddNewButton;

        private static readonly Style _NextButtonStyle = (Style)Application.Current.Resources["WizardButton"];
        private static readonly Style _AddNewButtonStyle = (Style)Application.Current.Resources["AddNewButton"];
        private static readonly Style _QuestionLabelStyle = (Style)Application.Current.Resources["WizardQuestion"];
        // 19-01-2020: Added for double tap
        private bool _IsTapped;
        private string _PropertyName = string.Empty;

        // 19-01-2020: Added for double tap
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the flag here re-arms Next when the user returns to this page, for example
            // by going back from the next step.
            _IsTapped = false;
        }

        public DropDownItem[] DataSource
        {
            get
            {
                return RadioButtonList.DataSource.ToArray();
            }
            set
            {
                RadioButtonList.DataSource = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return _PropertyName;
            }
            set
            {
                _PropertyName = value;
                // One way to source: the chosen value is written to the bound property but never
                // read from it.
                RadioButtonList.SetBinding(RadioButtonList.SelectedValuesProperty, value, BindingMode.OneWayToSource);
            }
        }

        public string Question
        {
            get { return QuestionLabel.Text; }
            set { QuestionLabel.Text = value; }
        }

        protected override ProgressBar ProgressBar
        {
            get
            {
                return WizardProgressBar;
            }
        }

        public SelectAddressPage()
        {
            var MainStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // Marks the outer stack as headless, so Xamarin.Forms layout compression can skip
            // creating a native view for it.
            CompressedLayout.SetIsHeadless(MainStackLayout, true);

            WizardProgressBar = new ProgressBar { VerticalOptions = LayoutOptions.Start, MinimumHeightRequest = 1, Margin = Device.RuntimePlatform == Device.iOS ? 0 : new Thickness(0, -6, 0, 0) };

            var StackLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 5
            };

            QuestionLabel = new Label { Style = _QuestionLabelStyle, HorizontalTextAlignment = TextAlignment.Start, TextColor = ((Color)Application.Current.Resources["Primary"]), Margin = new Thickness(5,0,0,0) };
            RadioButtonList = new RadioButtonList();

            NextButton = new Button { Text = GaltaNia.Resources.Global.Next, Style = _NextButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand };
            NextButton.Clicked += NextButtonClicked;

            AddNewButton = new Button { Text = GaltaNia.Resources.Global.AddNewAddress, Style = _AddNewButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, BackgroundColor = (Color)Application.Current.Resources["DarkBackgroundColor"] };
            AddNewButton.Clicked += AddNewButtonClicked;

            MainStackLayout.Children.Add(WizardProgressBar);


            // The question sits outside the framed inner stack, so it stays above the border.
            MainStackLayout.Children.Add(QuestionLabel);
            StackLayout.Children.Add(new Frame
            {
                Content = RadioButtonList,   
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = (Color)Application.Current.Resources["LightBackgroundColor"],
                Padding = 10,
                CornerRadius = 5,
                HasShadow = false
            });
            MainStackLayout.Children.Add(StackLayout);


            MainStackLayout.Children.Add(AddNewButton);
            MainStackLayout.Children.Add(NextButton);

            this.Content = MainStackLayout;

            // Receives messages whose sender is an Address; the subscription is tied to this page
            // instance.
            MessagingCenter.Subscribe<GaltaNia.Identity.Address>(this, "SelectAddressPage", AddressAddedSucceeded);
        }

        private async void NextButtonClicked(object sender, EventArgs e)
        {
            // 19-01-2020: Added for double tap
            if (!_IsTapped)
            {
                _IsTapped = true;
                // Convert.ToString maps a missing selection to an empty string, which leads to the
                // alert.
                if (!string.IsNullOrEmpty(Convert.ToString(RadioButtonList.GetValue(RadioButtonList.SelectedValuesProperty))))
                    await Wizard.NextAsync(this);
                else
                {
                    await DisplayAlert("Alert", GaltaNia.Resources.Global.PleaseSelectTheAddressFirst, GaltaNia.Resources.Global.Ok);
                    // 19-01-2020: Added for double tap
                    _IsTapped = false;

                }                
            }
        }

        public void HandleAddressAddedSucceeded(object sender, EventArgs e)
        {
            // Reloads the options but leaves the selection to the user.
            this.BindData();
        }

        public void AddressAddedSucceeded(GaltaNia.Identity.Address sender)
        {
            this.BindData();

            // Ids are compared as strings because Value holds Id.ToString(). If no item matches,
            // FirstOrDefault passes null to SetSelectedItem.
            RadioButtonList.SetSelectedItem(this.DataSource.Where(x => x.Value.ToString() == sender.Id.ToString()).FirstOrDefault());
        }

        private void BindData()
        {
            // Fetches every address from the service on each call and replaces the whole option
            // list.
            var addresses = Registry.Get<GaltaNia.IMobileService>().GetAddresses();
            // Example: AddressLine1 "A", Landmark "L" and City "C" give the description "A, L, C";
            // a blank or whitespace Landmark gives "A, C". Reverse flips the order the service
            // returned.
            DataSource = addresses.Select(x => new DropDownItem
            {
                Description = string.Format("{0}, {1}{2}", x.AddressLine1, (string.IsNullOrWhiteSpace(x.Landmark) ? string.Empty : x.Landmark + ", "), x.City),
                Name = x.Area,
                Value = x.Id.ToString()
            }).Reverse().ToArray();
        }

        private void AddNewButtonClicked(object sender, EventArgs e)
        {
            // This only launches the address editor. The page learns of a new address only through
            // the SelectAddressPage message subscribed to in the constructor.
            var editAddress = new EditAddressWizard(Navigation, null);
            editAddress.Launch(true);
        }

        protected override bool OnBackButtonPressed()
        {
            // Defers to StepPageBase, which calls Wizard.Back before the default back handling.
            return base.OnBackButtonPressed();
        }
    }
}
