/*
 * Builds a tabbed project screen whose tabs are chosen once, in the constructor, from a status
 * string and a lead or order id. On Android, the tab bar sits at the bottom and the selected tab
 * is tinted with the app's "Primary" colour. The note view and the order-based details view are
 * kept in fields. This lets callers later jump to the notes tab or put a details view into review
 * mode without rebuilding the tabs.
 */
using System;
using Acr.UserDialogs;
using GaltaNia.Projects.Pages;
using GaltaNia.Projects.Pages.Chatbox;
using GaltaNia.Projects.Pages.Done;
using GaltaNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace GaltaNia.Projects
{
    public class ProjectDetailTabbed : Xamarin.Forms.TabbedPage
    {
        private readonly Note _NoteView;

        private HireDetailPage _HiredDetailsView;

        private readonly Pages.Done.DetailPage _DoneDetailsView;

        public string ProjectNo { get; set; }
        public string CrewImage { get; private set; }

        /// <summary>
        /// "Done" and "Cancel" are matched exactly, and "Cancel" leaves the page with no tabs and a
        /// null note view; any other type opens the project in progress, by order when an order id
        /// is set, else by lead.
        /// </summary>
        public ProjectDetailTabbed(Guid? LeadId, Guid? OrderId, string Type,string projectNo = null)
        {
            NavigationPage.SetHasBackButton(this, true);

            ProjectNo = projectNo;

            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            // The resource indexer throws if "Primary" is missing, and the cast throws if the
            // resource is not a Color.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetBarSelectedItemColor(this, (Color)Xamarin.Forms.Application.Current.Resources["Primary"]);

            switch (Type)
            {
                case "In Progress":
                // A null Type also lands here, because a null string matches no case label in a
                // switch.
                default:
                    // String concatenation treats a null ProjectNo as empty, so the title is then
                    // just the Global.OrderNo text.
                    Title = Global.OrderNo + ProjectNo;

                    // An order ID takes precedence over a lead ID; Guid.Empty counts as unset. With
                    // neither set, LeadId.Value throws InvalidOperationException.
                    if (OrderId.GetValueOrDefault() != Guid.Empty)
                    {
                        _NoteView = new Note(Guid.Empty, OrderId.Value) { Icon = "job_notes.png", Title = Global.Notes };

                        Title = Global.OrderNo + ProjectNo;

                        _DoneDetailsView = new Pages.Done.DetailPage(OrderId.Value, "In Progress") { Icon = "job_details.png", Title = Global.Details };

                        Children.Add(_DoneDetailsView);
                        Children.Add(_NoteView);

                        Children.Add(new WorkImage(Guid.Empty, OrderId) { Icon = "job_images.png", Title = Global.Images });

                    }
                    else
                    {
                        _NoteView = new Note(LeadId.Value, Guid.Empty) { Icon = "job_notes.png", Title = Global.Notes };

                        // Lead-based projects use the Pages.DetailPage, not the done variant, and
                        // get a fourth Estimate tab with no icon.
                        Children.Add(new Pages.DetailPage(LeadId.Value) { Icon = "job_details.png", Title = Global.Details });
                        Children.Add(_NoteView);

                        Children.Add(new WorkImage(LeadId, Guid.Empty) { Icon = "job_images.png", Title = Global.Images });
                        Children.Add(new Estimate(LeadId.Value) { Title = Global.Estimate });

                    }
                    break;
                case "Done":
                    // Here OrderId is not checked first: a null OrderId throws
                    // InvalidOperationException, and Guid.Empty is passed through as is.
                    _NoteView = new Note(Guid.Empty, OrderId.Value) { Icon = "job_notes.png", Title = Global.Notes };

                    Title = Global.OrderNo + ProjectNo;

                    // Unlike the in-progress branch, the detail page receives "Done" rather than
                    // "In Progress".
                    _DoneDetailsView = new Pages.Done.DetailPage(OrderId.Value, Type) { Icon = "job_details.png", Title = Global.Details };

                    Children.Add(_DoneDetailsView);
                    Children.Add(_NoteView);

                    Children.Add(new WorkImage(Guid.Empty, OrderId) { Icon = "job_images.png", Title = Global.Images });
                    break;
                case "Cancel":
                    break;
            }

        }

        public void SetNoteAsSelected()
        {
            SelectedItem = _NoteView;
        }

        public void OpenForReview()
        {
            // If neither view is set, as for lead-based projects built above, the call does
            // nothing.
            if (_HiredDetailsView != null)
                _HiredDetailsView.SetOpenReview();
            else if (_DoneDetailsView != null)
                _DoneDetailsView.SetOpenReview();
        }

    }
}
