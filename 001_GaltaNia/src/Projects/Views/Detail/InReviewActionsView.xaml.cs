using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GaltaNia.Controls;
using GaltaNia.Projects.Pages;
using GaltaNia.Resources;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects.Views.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InReviewActionsView : ContentView
    {
        public InReviewActionsView(Guid leadId)
        {
            InitializeComponent();

            MarkLoc.Clicked += MarkLocButton_Clicked;
            CancelButton.Clicked += CancelButton_Clicked;
            LeadId = leadId;
            SMS.Clicked += Sms_Clicked;
            Report.Clicked += Report_Clicked;
        }


        private bool _IsTapped = new bool();
        private async void MarkLocButton_Clicked(object sender, EventArgs args)
        {
            try
            {
                var status1 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                var status2 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationAlways);
                var status3 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse);

                // The map opens when any one of the three location permissions is granted; a
                // request is made only when all three are missing.
                if (status1 != Plugin.Permissions.Abstractions.PermissionStatus.Granted
                    && status2 != Plugin.Permissions.Abstractions.PermissionStatus.Granted
                    && status3 != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (CrossPermissions.Current.CanRequestPermission(Plugin.Permissions.Abstractions.Permission.Location))
                    {
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location,
                                                                                             Plugin.Permissions.Abstractions.Permission.LocationAlways,
                                                                                             Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);
                        status1 = results[Plugin.Permissions.Abstractions.Permission.Location];
                        status2 = results[Plugin.Permissions.Abstractions.Permission.LocationAlways];
                        status3 = results[Plugin.Permissions.Abstractions.Permission.LocationWhenInUse];
                        if (status1 != Plugin.Permissions.Abstractions.PermissionStatus.Granted
                            && status2 != Plugin.Permissions.Abstractions.PermissionStatus.Granted
                            && status3 != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        {
                            await UserDialogs.Instance.AlertAsync("Permission Denied. Can not display GPS location.", "Permission Denied");
                            return;
                        }
                    }
                    else
                    {
                        // not allow to req permission
                        await UserDialogs.Instance.AlertAsync("Permission Denied. Can not display continue.", "Permission Denied");
                        // The app cannot show a permission prompt here, so the user is sent to the
                        // app settings to grant it by hand.
                        CrossPermissions.Current.OpenAppSettings();
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // A failed permission check is tracked and the tap is dropped without opening the
                // map; _IsTapped is not touched on this path.
                e.Track();
                return;
            }
            // _IsTapped is shared by the map, report and message buttons, so only one of these
            // actions can run at a time; a tap while one is running is ignored.
            if (!_IsTapped)
            {
                _IsTapped = true;
                await ShareLocation();
            }
        }

        public Guid LeadId { get; set; }
        public string OrderNumber { get; set; }


        private async Task ShareLocation()
        {
            await Navigation.PushModalAsync(new NavigationPage(new MarkLocation(null, LeadId)))
                                  .ContinueWith(x =>
                                  {
                                      // IsCompleted is also true for a faulted or canceled push,
                                      // so the flag is cleared once the push task ends, whatever
                                      // its outcome.
                                      if (x.IsCompleted)
                                      {
                                          _IsTapped = false;
                                      }
                                  });
        }

        private void Sms_Clicked(object sender, EventArgs e)
        {


            if (!_IsTapped)
            {
                _IsTapped = true;

                // The flag is set and cleared in the same synchronous call, so it only keeps this
                // send from starting while another action holds the flag.
                MessagingCenter.Instance.Send(this, MessageType.ShowCallPage, "Sending Done-From Message");

                _IsTapped = false;
            }



        }

        private async void Report_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                var reasons = await ReportService.GetMasterDataList(MasterDataType.ReportReasonType);
                var viewModel = new ReportViewModel();

                // Dropdown indexes start at 1 and follow the order of the returned reasons.
                var index = 1;
                var dropDownList = new List<DropDownItem>();

                foreach (var reason in reasons)
                {
                    dropDownList.Add(new DropDownItem
                    {
                        Id = Guid.NewGuid(),
                        Name = reason.Name,
                        Index = index
                    });
                    index++;
                }

                // Aggregate throws on an empty sequence, so the width is set only when at least
                // one reason exists.
                if (dropDownList.Count > 0)
                {
                    // The title width is the longest reason name's length times 14, rounded; a
                    // longest name of 10 characters gives 140.
                    viewModel.TitleWidth = Math.Round((dropDownList.Select(x => x.Name).Aggregate((a, b) => a.Length > b.Length ? a : b).Length * 14.0), 0);
                }



                var popup = new ReportPopup("Please Select Your Reason for Report!", dropDownList, viewModel);
                var res = await popup.Show();
                if (res.IsSuccess)
                {
                    var selectedReasonIndex = (int)res.Data;
                    var lead = await LeadRepository.GetById(LeadId);
                    // The note gets the reason whose Index equals the chosen value; if none
                    // matches, FirstOrDefault yields null and only the prefix and a space remain.
                    lead.Note = Translate.Localize("ReportPrefix") + " " + reasons.Where(x => x.Index == selectedReasonIndex).Select(x => x.Name).FirstOrDefault();

                    // The action is recorded before the push to the API, and the deleted message
                    // is sent last, so listeners hear of the lead only after both have finished.
                    await LeadService.TakeAction(LeadActionType.Report, lead);

                    await UserDialogs.Instance.AlertAsync("Order reported successfully.", "Done!");

                    await LeadService.PushToAPI(false);

                    MessagingCenter.Instance.Send(this, MessageType.ReportLeadDeleted, LeadId);
                }
                _IsTapped = false;
            }
        }

    }
}
