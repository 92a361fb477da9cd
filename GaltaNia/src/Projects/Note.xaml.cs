/*
 * Shows the notes of a lead or an order, using the lead whenever its id is non-empty. Bind loads
 * notes from the matching service, keeps only the logged-in user's own notes when the permission
 * is missing, and lists them by ModifiedOn, newest first. OnAppearing binds only while IsLoaded is
 * false; adding a note and leaving the page both clear it, so the list is rebuilt on the next
 * appearance.
 */
using GaltaNia.Identity;
using GaltaNia.Notes;
using GaltaNia.Projects.Pages;
using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Projects
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Note : ContentPage
    {
        public bool IsLoaded { get; set; }
        public Guid LeadId { get; set; }
        public Guid OrderId { get; set; }

        /// <summary>
        /// Both arguments are read with Value, so each must hold a value; pass Guid.Empty for the
        /// one not in use.
        /// </summary>
        public Note(Guid? LeadId, Guid? OrderId)
        {
            InitializeComponent();
            this.LeadId = LeadId.Value;
            this.OrderId = OrderId.Value;
            ToolbarItems.Add(new ToolbarItem(Global.AddNote, null, new Action(OnAddNote), ToolbarItemOrder.Default, 0));
        }

        /// <summary>
        /// Bind is awaited before IsLoaded is set, so a fresh load finishes before the flag blocks
        /// further reloads.
        /// </summary>
        protected async override void OnAppearing()
        {
            if (IsLoaded == false)
                await Bind();
            IsLoaded = true;
            base.OnAppearing();
        }

        public async Task Bind()
        {
            var NoteList = new List<NoteModel>();
            if (LeadId != Guid.Empty)
            {
                NoteList = await Registry.Get<Leads.ILeadService>().GetCustomerLeadNotes(LeadId);
            }
            else
            {
                NoteList = await Registry.Get<Orders.IOrderService>().GetCustomerOrderNotes(OrderId);
            }


            //Check if user can Add or view note
            if (LeadId != Guid.Empty)
            {
                // The permission is checked on the lead. Without it, only notes created by the
                // logged-in user remain.
                var IsAllowed = await DependencyService.Get<IPermission>().IsPermissionGranted(LeadId, PermissionList.Work_Note_Add_Edit);
                if (IsAllowed == false)
                {
                    NoteList = NoteList.Where(x => x.CreatedBy == LoggedInUser.Id).ToList();
                }
            }
            else
            {
                // For orders the production note permission is checked on the order id instead.
                var IsAllowed = await DependencyService.Get<IPermission>().IsPermissionGranted(OrderId, PermissionList.Production_Note_Add_Edit);
                if (IsAllowed == false)
                {
                    NoteList = NoteList.Where(x => x.CreatedBy == LoggedInUser.Id).ToList();
                }
            }

            NoteList?.ForEach(x => x.Date = x.Date);
            ListOfNotes.ItemsSource = NoteList.OrderByDescending(x => x.ModifiedOn).ToList();
        }
        

        private void OnAddNote()
        {
            // Cleared before navigating so that returning from the add page runs Bind again and
            // the new note appears.
            IsLoaded = false;
            if (!Equals(LeadId, Guid.Empty))
            {
               // Only one id is set and the other is Guid.Empty, the same rule Bind uses to pick
               // lead or order.
               Navigation.PushAsync(new Pages.AddNote(LeadId, Guid.Empty));
            }
            else
            {
                Navigation.PushAsync(new Pages.AddNote(Guid.Empty, OrderId));
            }
        }

        protected override void OnDisappearing()
        {
            IsLoaded = false;
        }
    }
}
