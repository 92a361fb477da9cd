/*
 * Shows a wizard step where the user picks a crew for the order or skips that choice. Tapping a
 * crew stores its Id in the SaveOrderModel held as BindingContext and moves to the next step,
 * while the next button or the free-estimates tap clears any crew and skips ahead. The list is
 * filled either by a "BindCrewList" message or by a refresh that asks ICrewService again. The
 * _IsTapped flag allows only one of these navigations until the page appears again.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GaltaNia.Common;
using GaltaNia.Crews;
using GaltaNia.Orders;

#endregion

namespace GaltaNia.EmergencyHire
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectPro : StepPageBase
    {
        /// <summary>
        /// Set by the first crew or skip tap and cleared only in OnAppearing, so later taps do
        /// nothing until the page is shown again.
        /// </summary>
        bool _IsTapped;
        bool IsLoaded;

		protected override ProgressBar ProgressBar
		{
			get { return WizardProgressBar; }
		}

		public SelectPro()
		{
			InitializeComponent();

            var getFreeEstimateTap = new TapGestureRecognizer();
            getFreeEstimateTap.Tapped += GetFreeEstimatesClicked;
            NextButtonContainer.GestureRecognizers.Add(getFreeEstimateTap);
            // Any sender publishing a List of EmployeeSearchModel under "BindCrewList" replaces
            // the rows shown here.
            MessagingCenter.Subscribe<List<GaltaNia.Crews.EmployeeSearchModel>>(this, "BindCrewList", BindCrewList);

            CrewsList.ItemAppearing += CrewsList_ItemAppearing;
        }

        private void CrewsList_ItemAppearing(object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
        }


        private void BindCrewList(List<EmployeeSearchModel> obj)
        {
            // Setting null first makes the list rebind even when the same list instance is passed
            // again.
            CrewsList.ItemsSource = null;

            CrewsList.ItemsSource = obj;
        }

        async void OnCrewSelected(Guid crewId)
		{
			if (!_IsTapped)
			{
				_IsTapped = true;
                var saveOrderModel = BindingContext as SaveOrderModel;
                if (saveOrderModel != null && Wizard != null)
                {
                    saveOrderModel.CrewId = crewId;
                    // If BindingContext is not a SaveOrderModel or Wizard is null, _IsTapped stays
                    // true and further crew taps are ignored.
                    await Wizard.NextAsync(this);
                }
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			_IsTapped = false;
		}

		protected void OnRefreshing()
		{
			GetCrews();
		}

        async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (Wizard != null && !_IsTapped)
            {
                _IsTapped = true;
                var saveOrderModel = BindingContext as SaveOrderModel;

                saveOrderModel.CrewId = Guid.Empty;
                saveOrderModel.CrewModel = null;
                // Clearing CrewId and CrewModel lets the order go on with no crew before skipping
                // ahead.
                await Wizard.SkipToNextPage(this, 3, true);
            }
        }


        async void GetFreeEstimatesClicked(object sender, EventArgs e)
        {
            if (Wizard != null && !_IsTapped)
            {
                _IsTapped = true;
                var saveOrderModel = BindingContext as SaveOrderModel;

                saveOrderModel.CrewId = Guid.Empty;
                saveOrderModel.CrewModel = null;
                await Wizard.SkipToNextPage(this, 3, true);
            }
        }

        private void CrewsList_Refreshing(object sender, EventArgs e)
        {
            GetCrews();
            // GetCrews is async void and not awaited, so the spinner stops as soon as the lookup
            // starts.
            CrewsList.IsRefreshing = false;
        }

        /// <summary>
        /// Looks the crews up again for the services, area, date and time chosen so far.
        /// </summary>
        async void GetCrews()
        {
            var saveOrderModel = BindingContext as SaveOrderModel;
            // Only services marked IsSelected contribute their Ids.
            var serviceIds = saveOrderModel.ServiceList.Where(c => c.IsSelected).Select(x => x.Id).ToArray();
            // First throws if no address has a Value equal to SelectedAddress; the matched entry's
            // Name is sent as the area.
            var area = saveOrderModel.AddressesList.First(x => Equals(x.Value, saveOrderModel.SelectedAddress)).Name;
            saveOrderModel.Crews = await Registry.Get<ICrewService>().GetCrewsByServicesAndArea(serviceIds, area, saveOrderModel.ProjectStartDate.Date, saveOrderModel.Timeframe);
            BindCrewList(saveOrderModel.Crews.ToList());
        }

        void CrewsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped row's Id becomes the order's CrewId.
            OnCrewSelected(((EmployeeSearchModel)e.Item).Id);
        }

        private void CrewsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selection is cleared at once, so rows never stay selected and ItemTapped does the
            // handling.
            CrewsList.SelectedItem = null;
        }
    }
}
