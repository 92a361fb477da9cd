/*
 * A Xamarin.Forms view holding the in-review actions for one lead: marking a location, opening the
 * lead's message thread, reporting a problem and cancelling. All four button handlers share the
 * _IsTapped flag. Each handler sets the flag before it navigates and ignores taps while the flag
 * is set, so a double tap opens only one screen. The flag is cleared when the navigation or launch
 * task finishes. The location action first makes sure at least one location permission is granted.
 * It either requests the permissions or sends the user to the app settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GaltaNia.Controls;
using GaltaNia.Customer;
using GaltaNia.Logging;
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

            // The buttons are created by the XAML, so handlers can only be attached after
            // InitializeComponent has run.
            MarkLoc.Clicked += MarkLocButton_Clicked;
            CancelButton.Clicked += CancelButton_Clicked;
            LeadId = leadId;
            SMS.Clicked += Sms_Clicked;
            Report.Clicked += Report_Clicked;
        }


        /// <summary>
        /// Starts false (new bool() is false). While it is true, taps on every action button are
        /// ignored.
        /// </summary>
        private bool _IsTapped = new bool();
        private async void MarkLocButton_Clicked(object sender, EventArgs args)
        {
            try
            {
                var status1 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                var status2 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationAlways);
                var status3 = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse);

                // One granted permission out of the three is enough. The request path runs only
                // when none of Location, LocationAlways or LocationWhenInUse is granted.
                if (status1 != Plugin.Permissions.Abstractions.PermissionStatus.Granted
                    && status2 != Plugin.Permissions.Abstractions.PermissionStatus.Granted
                    && status3 != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (CrossPermissions.Current.CanRequestPermission(Plugin.Permissions.Abstractions.Permission.Location))
                    {
                        // All three permissions are requested in one call, and each status is read
                        // back from the returned dictionary by its key.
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
                            // Nothing opens if the user grants none of the three, and the flag is
                            // left untouched.
                            await UserDialogs.Instance.AlertAsync("Permission Denied. Can not display GPS location.", "Permission Denied");
                            return;
                        }
                    }
                    else
                    {
                        // not allow to req permission
                        await UserDialogs.Instance.AlertAsync("Permission Denied. Can not display continue.", "Permission Denied");
                        // When the platform will not show a request, the handler opens the app's
                        // settings page and stops without marking a location.
                        CrossPermissions.Current.OpenAppSettings();
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while checking or requesting permissions is logged and no screen
                // opens. The flag has not been set at this point, so later taps still work.
                Logger.LogException(nameof(MarkLocButton_Clicked), e);
                return;
            }
            // The permission check runs before the flag test, so a second tap still checks
            // permissions but does not push a second page while the first is pending.
            if (!_IsTapped)
            {
                _IsTapped = true;
                await ShareLocation();
            }
        }

        public Guid LeadId { get; set; }
        /// <summary>
        /// Used only in the message thread's title. When it is null, the title is just the
        /// order-number prefix.
        /// </summary>
        public string OrderNumber { get; set; }


        private async Task ShareLocation()
        {
            await Navigation.PushModalAsync(new NavigationPage(new MarkLocation(null, LeadId)))
                                  .ContinueWith(x =>
                                  {
                                      // IsCompleted is also true for a faulted or cancelled push,
                                      // so the flag is released whatever the outcome of the push
                                      // task.
                                      if (x.IsCompleted)
                                      {
                                          _IsTapped = false;
                                      }
                                  });
        }

        private void Sms_Clicked(object sender, EventArgs e)
        {


            // This push is not awaited; the continuation alone releases the flag.
            if (!_IsTapped)
            {
                _IsTapped = true;

                // Opens the lead's message thread; the flag clears once the push has finished.
                Navigation.PushAsync(new Pages.Chatbox.Note(LeadId, Guid.Empty, false)
                {
                    Title = string.Format(GaltaNia.Resources.Global.OrderNo + "{0}", OrderNumber)
                }).ContinueWith(x => { if (x.IsCompleted) _IsTapped = false; });
            }



        }

        /// <summary>
        /// Opens the report-a-problem wizard for this lead, offering the customer issues the
        /// server lists.
        /// </summary>
        private async void Report_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                var issues = await Registry.Get<IMobileService>().GetValueType("CustomerIssues");
                await new ReportProblem(Navigation, new IssueSubmissionModel { LeadId = LeadId, CustomerIssues = issues }).LaunchAsync(true);
                // Here the flag stays set across both the issue lookup and the wizard launch, and
                // is cleared only after both awaits return.
                _IsTapped = false;
            }
        }

        /// <summary>
        /// Opens the lead's cancel wizard; further taps wait until it has opened.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            if (!_IsTapped)
            {
                _IsTapped = true;
                // The launch task is not awaited, so the handler returns at once and the
                // continuation clears the flag.
                new Leads.Cancel.LeadCancelWizard(Navigation, LeadId).LaunchAsync(true).ContinueWith(x => { if (x.IsCompleted) _IsTapped = false; });
            }
        }

    }
}
