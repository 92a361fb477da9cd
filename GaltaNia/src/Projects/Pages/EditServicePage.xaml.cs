/*
 * Lets the user change which services a lead's labor detail covers, then save that selection. The
 * constructor schedules a fetch of the sub-program's service catalogue on the main thread. The
 * catalogue is kept both in Services and as BindingContext. A quantity cell is built for each
 * service that is on the lead or already flagged IsSelected. Removing a cell clears that flag and
 * drops the cell; adding opens a catalogue page over the same list and rebuilds the cells when it
 * reports new services. Saving sends every flagged service for the lead, then notifies listeners
 * and pops the page.
 */
using GaltaNia.Controls;
using GaltaNia.Leads;
using GaltaNia.Leads.ViewModel;
using GaltaNia.Orders;
using GaltaNia.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditServicePage : ContentPage
    {
        bool _Isloaded;
        /// <summary>
        /// Guards against repeated taps. Both the save and add handlers set this flag.
        /// </summary>
        bool _IsTapped;
        public LaborDetailModel _Model { get; set; }
        public System.Collections.Generic.List<ServiceModel> Services { get; set; }
        public EditServicePage(LaborDetailModel model)
        {
            InitializeComponent();
            _Model = model;
            // These controls stay hidden until BindData finds a non-empty catalogue.
            SaveButton.IsVisible = false;
            AddButton.IsVisible = false;
            LableQuestion.IsVisible = false;
            // The constructor cannot await, so loading is queued on the main thread, where Bind's
            // changes to controls must run.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Bind();
            });
        }
        async Task Bind()
        {
            try
            {
                // Any failure is swallowed here, which leaves the page with its controls hidden.
                // The list is the sub-program's catalogue; the lead's own lines are marked in it.
                Services = await Registry.Get<IOrderService>().GetSubprogramServices(_Model.SubProgramId);
                BindingContext = Services;
                BindData(Services);


            }
            catch (TaskCanceledException ex)
            {
            }
            catch (System.Exception ex)
            {

            }
        }
        void BindData(System.Collections.Generic.List<ServiceModel> data)
        {
            if (data != null && data.Count() > 0)
            {
                SaveButton.IsVisible = true;
                AddButton.IsVisible = true;
                LableQuestion.IsVisible = true;
                // Clearing first lets BindData run again after services are added without
                // duplicating cells.
                ServicesLayout.Children.Clear();
                foreach (var service in data)
                {
                    // A service gets a cell if the lead has a line for it or if it is already
                    // flagged on the shared list.
                    if (_Model.Data.Any(x => x.ServiceId == service.Id) || service.IsSelected)
                    {
                        var obj = _Model.Data.Where(x => x.ServiceId == service.Id).FirstOrDefault();
                        service.IsSelected = true;
                        // The lead's quantity wins; a service that is only flagged starts at 1.
                        // For example, a lead line with Quantity 3 gives 3m.
                        service.Quantity = obj != null ? Convert.ToDecimal(obj.Quantity) : 1m;
                        ServicesLayout.Children.Add(new ServiceQuantityCell(service, OnServiceRemoved));
                    }
                }
            }
        }
        void OnServiceRemoved(ServiceQuantityCell cell, ServiceModel data)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var services = BindingContext as System.Collections.Generic.List<ServiceModel>;
                // The last selected service cannot be removed. With two selected, removing one
                // leaves one; a second removal is refused.
                if (services.Count(c => c.IsSelected) == 1)
                {
                    DisplayAlert(GaltaNia.Resources.Global.PleaseCorrectFollowing, "Atleast one service is required.", GaltaNia.Resources.Global.Ok);
                }
                else
                {
                    data.IsSelected = false;
                    // Services added from the catalogue have no lead line, so val can be null, and
                    // Remove then changes nothing.
                    var val = _Model.Data.Where(x => x.ServiceId == data.Id).FirstOrDefault();
                    _Model.Data.Remove(val);
                    ServicesLayout.Children.Remove(cell);

                }
            });
        }
        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (_IsTapped)
                return;
            _IsTapped = true;
            try
            {
                if (await DisplayAlert(GaltaNia.Resources.Global.ModifingText, GaltaNia.Resources.Global.AreYouWantToModify, GaltaNia.Resources.Global.Yes, GaltaNia.Resources.Global.No))
                {
                    // Only the IsSelected flags on Services decide what is sent. Removals from
                    // _Model.Data affect only what this page rebuilds.
                    if (await Registry.Get<ILeadService>().EditJobServices(Services.Where(c => c.IsSelected).ToList(), _Model.LeadId))
                    {
                        await DisplayAlert(GaltaNia.Resources.Global.Success, GaltaNia.Resources.Global.RequestToModifyMessage, GaltaNia.Resources.Global.Ok);
                        // The detail page reloads; the finally block still runs after this return.
                        MessagingCenter.Send(this, "EditServicePage");
                        await Navigation.PopAsync();
                        return;
                    }
                    else
                        await DisplayAlert(GaltaNia.Resources.Global.Fail, GaltaNia.Resources.Global.OperationFailed, GaltaNia.Resources.Global.Ok);
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.LogException("SaveButton_Clicked", ex);
                await DisplayAlert(GaltaNia.Resources.Global.Fail, GaltaNia.Resources.Global.OperationFailed, GaltaNia.Resources.Global.Ok);
            }
            finally
            {
                _IsTapped = false;
            }
        }

        void AddButton_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Raising the flag makes a save tap return early while the modal page is being
                // pushed.
                _IsTapped = true;
                // The catalogue page offers the services not yet selected; those ticked there get
                // a cell here once it closes.
                var addServices = new AddServices(Services) { SubProgramId = _Model.SubProgramId };
                // The handler rebuilds the cells from the same Services list the catalogue page
                // was given.
                addServices.NewServicesAdded += (s, args) => BindData(Services);
                await Navigation.PushModalAsync(new NavigationPage(addServices));
                // The flag is cleared once the push has finished, so saving works again after the
                // modal page appears.
                if (_IsTapped)
                    _IsTapped = false;
            });
        }

    }
}
